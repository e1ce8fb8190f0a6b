// Station dialog and crew: the crew panels' slots as 16 px raycast targets in a grid on the module's screen point.
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupStation()
        {
            CrewCore crew = Get<CrewCore>();
            crew.CrewModulePanelPrefab.IconsGroup.gameObject.AddComponent<UiGrid>();
            GameObject slot = crew.CrewSlotPrefab.gameObject;
            slot.AddComponent<RectTransform>().sizeDelta = new Vector2(16, 16);
            slot.AddComponent<Image>();
        }
    }
}
