using UnityEngine;

/// <summary>
/// Becomes done once EventManager reports the named event; Done stays true after that.
/// </summary>
public class TutorialTrigger : MonoBehaviour
{
    // Часть TutorialManager и TutorialStage. Задачи этого скрипта - следить за событиями, которые отслеживает EventManager.
    // PRIVATE: None
    // PUBLIC: Done, Target, WaitForEvent

    public bool Done;
    public Transform Target;
    public string WaitForEvent;

    void Update()
    {
        // An empty event name means the trigger is only completed by setting Done from outside.
        if (WaitForEvent != string.Empty) {
            if (EventManager.Global.GetEventState(WaitForEvent) == true) {
                Done = true;
            }
        }
    }
}
