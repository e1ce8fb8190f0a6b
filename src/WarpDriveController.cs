/*
 * A singleton that aims the selected warp drive. Each frame it writes the target position and
 * velocity into the selected drive if that drive is built. With orbital mechanics on, these come
 * from the orbital planner handles, and otherwise from a plain target marker with zero velocity.
 * It also shows the bubble circle, the trajectory line and, in orbital mode, the predicted arrival
 * orbit. After BeginSetTargetFor, the target follows the cursor until a left click.
 */
using UnityEngine;

public class WarpDriveController : MonoBehaviour {

    public static WarpDriveController Global;
    public PointLineRenderer TrajectoryLine;
    public Transform TargetHandlerAeroMode;
    public Rigidbody ArrivalObject;
    public OrbitalPlanner Handler;
    WarpDrive SelectedWarpDrive;
    WarpDrive SetTargetFor;

    void Awake()
    {
        Global = this;
    }

    public void OnGameStarted()
    {
        // Prefab fields are replaced by their spawned instances, so this must run before Update
        // uses them.
        TrajectoryLine = Instantiate(TrajectoryLine);
        if (GameManager.Global.OrbitalMechanics == true)
        {
            ArrivalObject = Instantiate(ArrivalObject);
            Handler = Instantiate(Handler);
        }
        else
        {
            TargetHandlerAeroMode = Instantiate(TargetHandlerAeroMode);
        }
    }

	void Update () 
    {
        TrajectoryLine.gameObject.SetActive(false);
        // Uses the previous frame's selection, because the field is reset just after.
        Handler.gameObject.SetActive(SelectedWarpDrive);
        SelectedWarpDrive = null;
        if (SelectionManager.Selected != null)
        {
            SelectedWarpDrive = SelectionManager.Selected.GetComponent<WarpDrive>();
            if (SelectedWarpDrive != null && SelectedWarpDrive.moduleCore.Built == true)
            {
                if (GameManager.Global.OrbitalMechanics == true)
                {
                    SelectedWarpDrive.ArrivalPos = Handler.PositionObject.position;
                    // Target velocity is the vector from the position handle to the velocity
                    // handle.
                    SelectedWarpDrive.TargetVelocity = Handler.VelocityObject.position - Handler.PositionObject.position;
                }
                else
                {
                    SelectedWarpDrive.ArrivalPos = TargetHandlerAeroMode.position;
                    SelectedWarpDrive.TargetVelocity = Vector3.zero;
                }
                CircleDisplayer.DisplayFor(SelectedWarpDrive.transform, Color.white, SelectedWarpDrive.Radius, SelectedWarpDrive.Radius);
                TrajectoryLine.gameObject.SetActive(true);
                TrajectoryLine.From = SelectedWarpDrive.transform.position;
                TrajectoryLine.To = SelectedWarpDrive.ArrivalPos;
                TrajectoryLine.Update();
                if (GameManager.Global.OrbitalMechanics == true)
                {
                    ArrivalObject.position = SelectedWarpDrive.ArrivalPos;
                    ArrivalObject.velocity = SelectedWarpDrive.TargetVelocity;
                    ArrivalObject.GetComponent<OrbitTrajectory>().Render = true;
                    ArrivalObject.GetComponent<OrbitTrajectory>().OrbitRenderer.color = Color.yellow;
                }
            }
        }
        if (SetTargetFor != null)
        {
            if (GameManager.Global.OrbitalMechanics == true)
            {
                Handler.transform.position = SelectionManager.CursorPos;
                // In orbital mode only the handler moves, and the selected drive reads the new
                // target in the block above on later frames.
                Handler.VelocityGizmo.localPosition = AutoStartOrbiting.GetForceAtPoint(SelectionManager.CursorPos) / Handler.GizmoExtendFactor;
            }
            else
            {
                TargetHandlerAeroMode.position = SelectionManager.CursorPos;
                SetTargetFor.ArrivalPos = SelectionManager.CursorPos;
                SetTargetFor.TargetVelocity = Vector3.zero;
            }
            // A left click fixes the target and stops the cursor following.
            if (Input.GetMouseButtonDown(0))
            {
                SetTargetFor = null;
            }
        }
	}

    public void BeginSetTargetFor(WarpDrive warpDrive)
    {
        SetTargetFor = warpDrive;
    }

}
