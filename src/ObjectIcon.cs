/*
 * A radar icon that follows its target's root rigidbody centre of mass in screen space and
 * destroys itself once the target is gone. On start it places itself, then styles itself by what
 * the target is: minerals and debris get a dot, modules get a diamond tinted by faction. Clicking
 * selects the target's first ModuleCore. The style is set only in Start and in later UpdateColor
 * calls, not every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectIcon : MonoBehaviour
{
    public VisibleOnRadar ConnectedTo;

    public Image Diamond;
    public Image Dot;
    public Button button;

    private void Start ()
    {
        // Calling Update first places the icon before its first frame, so it does not flash at its
        // spawn position.
        Update ();
        UpdateColor ();
    }

    private void Update ()
    {
        if (ConnectedTo != null)
        {
            Rigidbody RootRigidbody = ConnectedTo.transform.root.GetComponent<Rigidbody>();
            if (RootRigidbody != null)
            {
                transform.position = GameUtility.WorldToScreenPoint(RootRigidbody.worldCenterOfMass);
            }
        }
        else
        {
            Destroy (gameObject);
        }
    }

    public void Select ()
    {
        // Targets with no ModuleCore, such as plain debris, cannot be selected.
        ModuleCore ConnectedModule = ConnectedTo.GetComponentInChildren<ModuleCore>();
        if (ConnectedModule != null)
        {
            SelectionManager.Global.SelectObject (ConnectedModule.transform);
        }
    }

    /// <summary>
    /// Checks run in priority order: mineral, then debris, then faction. A target with none of
    /// these keeps whatever look it already had.
    /// </summary>
    public void UpdateColor ()
    {
        if (ConnectedTo.GetComponentInChildren<AsteroidMineral>() != null)
        {
            SetButtonColor(new Color(0.9f, 0.8f, 0.4f));
            button.targetGraphic = Dot;
            Diamond.gameObject.SetActive(false);
            Dot.gameObject.SetActive(true);
            return;
        }
        if (ConnectedTo.GetComponent<Debris>() != null)
        {
            SetButtonColor(new Color(0.5f, 0.5f, 0.5f));
            button.targetGraphic = Dot;
            Diamond.gameObject.SetActive(false);
            Dot.gameObject.SetActive(true);
            return;
        }
        int Faction = 0;
        ModuleCore ConnectedModule = ConnectedTo.GetComponentInChildren<ModuleCore>();
        if (ConnectedModule != null)
        {
            Faction = ConnectedModule.Faction;
            // Factions from 1000 upward all share one purple, and the faction manager is not asked
            // for their colour.
            if (Faction >= 1000)
            {
                SetButtonColor(new Color(0.8f, 0.2f, 0.8f));
                button.targetGraphic = Diamond;
                Diamond.gameObject.SetActive(true);
                Dot.gameObject.SetActive(false);
                return;
            }
            SetButtonColor(FactionManager.Global.GetColor(Faction));
            button.targetGraphic = Diamond;
            Diamond.gameObject.SetActive(true);
            Dot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the normal colour carries the tint; highlighted and pressed states show as white.
    /// </summary>
    private void SetButtonColor (Color NewColor)
    {
        ColorBlock cb = ColorBlock.defaultColorBlock;
        cb.normalColor = NewColor;
        cb.highlightedColor = Color.white;
        cb.pressedColor = Color.white;
        cb.colorMultiplier = 1;
        button.colors = cb;
    }
}
