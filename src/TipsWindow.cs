/*
 * Shows one tip object at a time from Tips. The previous and next buttons step the index, a label
 * shows a 1-based counter, and each button is disabled at its end of the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsWindow : MonoBehaviour
{
    public int CurrentTipID = 0;
    public GameObject[] Tips;

    [Header("GUI")]
    public Text CurrentTipText;
    public Button ButtonPrevious;
    public Button ButtonNext;

    // Start is called before the first frame update
    void Start()
    {
        UpdateCurrentTip();
    }

    public void PreviousTip()
    {
        CurrentTipID--;
        UpdateCurrentTip();
    }
    public void NextTip()
    {
        CurrentTipID++;
        UpdateCurrentTip();
    }

    private void UpdateCurrentTip()
    {
        // Clamping makes extra clicks past either end harmless; with 5 tips, index 4 shows "5 / 5"
        // and disables Next.
        CurrentTipID = Mathf.Clamp(CurrentTipID, 0, Tips.Length - 1);
        CurrentTipText.text = (CurrentTipID + 1) + " / " + Tips.Length;

        for (int i = 0; i < Tips.Length; i++)
        {
            if (i == CurrentTipID)
            {
                Tips[i].SetActive(true);
            }
            else
            {
                Tips[i].SetActive(false);
            }
        }

        ButtonPrevious.interactable = true;
        ButtonNext.interactable = true;
        if (CurrentTipID == 0)
            ButtonPrevious.interactable = false;
        if (CurrentTipID == Tips.Length - 1)
            ButtonNext.interactable = false;
    }
}
