/*
 * Runs the tutorial as an ordered array of TutorialStage objects and keeps only the current one
 * active. ActivateStage removes the previous highlight and pointer and hides the current stage. It
 * then shows the new stage's text, plays a sound, and spawns a GUI highlight or a pointer to the
 * first trigger's Target when the stage defines them. Moving past the last stage exits through
 * MainMenu without saving, and reaching the last stage reveals GuideButton. ActivateNextStage
 * advances by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {
    

	// Класс отвечает за запуск обучения, для отображения реплик использует празаначенные для этого папели GUI.
    // PUBLIC: static Global, CurrentStage, Stages[]

    public static TutorialManager Global;

    public int CurrentStage;

    public TutorialStage[] Stages;

    public AudioClip NextStageSound;

    [HeaderAttribute("GUI")]
    public GameObject TutorialWindow;
    public Text DescriptionText;
    public GameObject NextButton;
    public GameObject GuideButton;

    [HeaderAttribute("Pointers")]
    public Transform GUIPointersHolder;
    public Transform HighlightGUIPrefab;
    private Transform GUIHighlighter;
    public TutorialObjectPointer TutorialObjectPointerPrefab;
    private TutorialObjectPointer TutorialObjectPointerInstance;


    void Awake() {
        Global = this;
    }


    public void ActivateStage(int Index) {
        if (GUIHighlighter != null) {
            Destroy(GUIHighlighter.gameObject);
        }
        if (TutorialObjectPointerInstance != null) {
            Destroy(TutorialObjectPointerInstance.gameObject);
        }

        // The old stage is hidden before the bounds check, so finishing the tutorial also hides
        // the last stage.
        Stages[CurrentStage].gameObject.SetActive(false);

        if (Index >= Stages.Length) {
            MainMenu.Global.ExitWithoutSave();
            return;
        }

        // Устанавливаем текущий урок
        CurrentStage = Index;
        Stages[Index].gameObject.SetActive(true);
        if (!TutorialWindow.activeSelf) { TutorialWindow.SetActive(true); }

        DescriptionText.text = Stages[Index].Description;
        // Forces an immediate vertical relayout so the panel fits the new description.
        DescriptionText.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        AudioManager.Global.Play(NextStageSound, 1);

        // Выставляем GUI Панель TutorialWindow относительно состояния различных свойств урока
        NextButton.gameObject.SetActive(Stages[Index].WaitForNext);

        if (Stages[Index].HighlightGUIElement != null) {
            GUIHighlighter = Instantiate(HighlightGUIPrefab);
            GUIHighlighter.transform.parent = GUIPointersHolder;
            GUIHighlighter.transform.position = Stages[Index].HighlightGUIElement.transform.position;
        }

        if (Stages[Index].Triggers.Length != 0) {
            if (Stages[Index].Triggers[0].Target != null) {
                Debug.Log("Tutorial object highlighted");
                TutorialObjectPointerInstance = Instantiate(TutorialObjectPointerPrefab);
                // Passing false keeps the prefab's local layout under the pointer holder instead
                // of preserving its world position.
                TutorialObjectPointerInstance.transform.SetParent(GUIPointersHolder, false);
                TutorialObjectPointerInstance.Target = Stages[Index].Triggers[0].Target;
            }
        }

        if (Index == Stages.Length - 1) {
            GuideButton.SetActive(true);
        }
    }

    public void ActivateNextStage() {
        ActivateStage(CurrentStage + 1);
    }
}
