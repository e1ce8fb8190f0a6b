/*
 * Screen-space marker for one Storage: each frame it follows the storage, shrinks as the camera's
 * focus distance grows, writes the trade order as BUY, SELL or BOTH, and shows either a content
 * icon for the stored resource or an empty-slot icon for the storage's content type. It destroys
 * itself once the storage is gone. Hovered acts as a one-frame flag, so the border stays visible
 * only while something sets it again every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageIcon : MonoBehaviour {
    public Storage ConnectedStorage;
    public ResourceInStorage ContentIcon;
    public ResourceInStorage ContentIconPrefab;

    public bool Hovered = false;
    public GameObject OnHoverBorder;

    public GameObject SolidContentIcon;
    public GameObject LiquidContentIcon;
    public GameObject PowerContentIcon;

    public Text BuyOrSell;

    // Use this for initialization
    void Start () {
        Update();
	}
	
	// Update is called once per frame
	void Update () {
		if (ConnectedStorage == null)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = GameUtility.WorldToScreenPoint(ConnectedStorage.transform.position);

        float minSize = 2;
        float maxSize = 20;

        // Maps focus distance onto 0 to 1; e.g. distance 2 gives t = 0 and full size, 11 gives 0.5
        // and half size, 20 gives 1 and zero size. Vector3.Lerp clamps t, so closer than 2 stays
        // at full size and farther than 20 stays hidden.
        float t = (CameraController.Global.DistanceToFocus - minSize) / (maxSize - minSize);
        transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);

        // Cleared first so any other trade order leaves the label blank.
        BuyOrSell.text = string.Empty;

        if (ConnectedStorage.TradeOrder == TradeOrders.Buy)
            BuyOrSell.text = "BUY";

        if (ConnectedStorage.TradeOrder == TradeOrders.Sell)
            BuyOrSell.text = "SELL";

        if (ConnectedStorage.TradeOrder == TradeOrders.Both)
            BuyOrSell.text = "BOTH";

        // ContentID -1 marks an empty storage; a content icon is created only when content appears
        // and none exists yet.
        if (ConnectedStorage.ContentID != -1 && ContentIcon == null)
        {
            ContentIcon = Instantiate(ContentIconPrefab);
            // Passing false keeps the icon's local layout instead of its world position when
            // parenting.
            ContentIcon.transform.SetParent(transform, false);
            ContentIcon.transform.localPosition = Vector3.zero;
            ContentIcon.ConnectedStorage = ConnectedStorage;
        }

        // Once the destroyed icon compares equal to null, a later refill can create a fresh one.
        if (ConnectedStorage.ContentID == -1 && ContentIcon != null)
            Destroy(ContentIcon.gameObject);

        OnHoverBorder.SetActive(Hovered);
        // Reset after use so hover must be reported again next frame.
        Hovered = false;

        // Each empty-slot icon shows only when the storage is empty and matches its content type.
        LiquidContentIcon.SetActive(ConnectedStorage.ForContentType == ContentTypes.PressurisedLiquid && ConnectedStorage.ContentID == -1);
        SolidContentIcon.SetActive(ConnectedStorage.ForContentType == ContentTypes.Solid && ConnectedStorage.ContentID == -1);
        PowerContentIcon.SetActive(ConnectedStorage.ForContentType == ContentTypes.Power && ConnectedStorage.ContentID == -1);
    }
}
