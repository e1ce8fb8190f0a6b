using UnityEngine;

/// <summary>
/// Keeps a screen-space marker over a world object; it removes itself once the target is destroyed.
/// </summary>
public class TutorialObjectPointer : MonoBehaviour
{
    // Подсвечивает объект Target, используется в туториале.
    // Часть обучения - TutorialManager
    // PRIVATE: None
    // PUBLIC: Target

    public Transform Target;

    void Update()
    {
        if (Target == null) {
            Destroy(gameObject);
            return;
        }
        // Only x and y place the marker on screen; a target behind the camera still projects to a
        // point.
        transform.position = Camera.main.WorldToScreenPoint(Target.position);
    }
}
