using UnityEngine;

/// <summary>
/// One tutorial step: its text and the triggers that must all be done before it ends.
/// </summary>
public class TutorialStage : MonoBehaviour
{
    // Часть скрипта TutorialManager
    // Этот класс хранит в себе реплики и условия, при выполнении которых реплика считается завершённой.
    // Класс назначается прикрепляется к папке - с одним уроком. В инспекторе появляются поля для настройки
    // текста и события. Каждый класс может содержать более одного триггера.
    // PUBLIC: Description, WaitForNext, Tiggers[], HighlightGUIElement, TextID

    [TextArea(5, 20)]
    public string Description;
    public bool WaitForNext;
    public TutorialTrigger[] Triggers;
    public Transform HighlightGUIElement;
    // If the string has been localized write an ID here
    public int TextID = -1;

    void Awake() {
        // Assign the new description
        if (TextID != -1) {
            // Runs in Awake so the localized text replaces the inspector text before the manager
            // reads Description.
            Description = LocalizationCore.GetTextByID(TextID);
        }
    }

    void Update() {
        bool Done = true;

        // A stage with no triggers never completes by itself and needs the Next button.
        if (Triggers.Length == 0) { Done = false; }

        foreach (TutorialTrigger trigger in Triggers) {
            if (trigger.Done == false) { Done = false; }
        }

        if (Done) {
            TutorialManager.Global.ActivateNextStage();
            // Disabling the stage stops Update, so it cannot advance the tutorial a second time.
            gameObject.SetActive(false);
        }
    }
}
