/*
 * While networked, broadcasts the cursor position to the linked WeaponManager by RPC every frame.
 * A right click on a module the player does not own sets it as the target of the turret on the
 * selected own module.
 */
using UnityEngine;

public class WeaponInput : MonoBehaviour {

    public static WeaponInput Global;
    public TurretTargetFinder TrgetFinderPrefab;
    public WeaponManager ConnectedWeaponManager;

    [Header("GUI")]
    //  Weapon group selection screen
    public GameObject Root;
    public WeaponGroupButton[] Buttons;
    public Transform TargetIcon;


    [Header("Turret Renderers Prefabs")]
    public TurretRangeVisualizer TurretRendererPrefab;
    public TurretTargetRenderer TurretTargetRendererPrefab;

    [Header("Prefabs")]
    public Material RocketArmColor;


    void Awake()
    {
        // Set in Awake; ShipSwitcher.SwitchTo reaches it through Global to link the active ship's
        // WeaponManager.
        Global = this;
    }
    // Update is called once per frame
    void Update()
    {
        //  Updating local coordinates
        if (ConnectedWeaponManager != null && Network.peerType!= NetworkPeerType.Disconnected)
            ConnectedWeaponManager.GetComponent<NetworkView>().RPC("SetLocalTargetPos", RPCMode.All, SelectionManager.CursorPos);

        //  GUI
        if (SelectionManager.SelectedModuleCore != null)
            if (SelectionManager.SelectedModuleCore.isMine)
            {
                // Reached only when the selected module is the player's own; the hovered module
                // must also not belong to the player.
                TurretController TC = SelectionManager.SelectedModuleCore.GetComponentInChildren<TurretController>();
                if (TC != null)
                    if (SelectionManager.HoverModuleCore != null)
                        if (!SelectionManager.HoverModuleCore.isMine)
                        {
                            if (Input.GetMouseButtonDown(1))
                                TC.SetTargetCallRPC(SelectionManager.HoverOn, true);
                            // The hover text is set every frame these conditions hold, whether or
                            // not the button was pressed.
                            OnHoverInfoDisplayer.Global.SetText("Attack");
                        }
            }
}
}
