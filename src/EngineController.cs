/*
 * Turns a ship-wide MovementVector into per-engine Factor requests and reaction-wheel targets each
 * physics step. It collects every Engine and ReactionWheel under the root only while the parent
 * CommandModule is Active. Each AutoMode engine's thrust direction, opposite its forward, is
 * projected onto the movement vector in the centre-of-mass frame, and a yaw term from the engine's
 * lateral offset is added. Player input arrives by RPC and is ignored while ControlledByAI, and an
 * optional stabilizer feeds the root body's yaw rate back into MovementVector.y.
 */
using UnityEngine;

public class EngineController : MonoBehaviour
{
	public Vector3 InputVectorFromAI;
	/// <summary>
	/// InputVector keeps the last player input; MovementVector is what drives the engines, and the
	/// stabilizer or AI can change it.
	/// </summary>
	public Vector3 InputVector;
	public Vector3 MovementVector;

	public bool StabilizerEnabled;
	public bool ControlledByAI;
    public bool PreferReactionWheel;

	[Header("Engines")] public Engine[] AllEngines;
    public ReactionWheel[] reactionWheels;

	[Header("Links")] 
    public CrewModule crewModule;
	public CommandModule commandModule;

	public Transform CenterOfMassObject;

	public bool DebugMode;

    /// <summary>
    /// CenterOfMassObject is created here, so FixedUpdate depends on Start having run first.
    /// </summary>
    void Start()
    {
        UpdateParts();

        CenterOfMassObject = new GameObject("Center of Mass").transform;
        CenterOfMassObject.parent = this.transform;
        CenterOfMassObject.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Rescans on each call; commandModule must be found in a parent, otherwise reading Active
    /// throws.
    /// </summary>
    public void UpdateParts()
    {
        if (commandModule == null)
        {
            commandModule = GetComponentInParent<CommandModule>();
        }
        if (commandModule.Active)
        {
            AllEngines = transform.root.GetComponentsInChildren<Engine>();
            reactionWheels = transform.root.GetComponentsInChildren<ReactionWheel>();
        }
        else
        {
            ClearEngines();
        }
    }

    public void ClearEngines()
    {
        // Empty arrays rather than null, so the loops in FixedUpdate simply run zero times.
        AllEngines = new Engine[0];
        reactionWheels = new ReactionWheel[0];
    }

	void FixedUpdate()
	{
        // Moved to the world centre of mass each step while keeping this transform's rotation, so
        // engine directions and positions below are measured in ship axes around that point.
        CenterOfMassObject.position = transform.root.GetComponent<Rigidbody>().worldCenterOfMass;

        if (StabilizerEnabled && InputVector.y == 0f) // If the ship is turning without player input, adjust MovementVector to stop turning
        {
            float turnSpeed = transform.root.GetComponent<Rigidbody>().angularVelocity.y * Mathf.Rad2Deg;

            // Example: a yaw rate of 40 deg/s sets MovementVector.y to 2. Rates within ±0.001
            // deg/s leave it unchanged.
            if (turnSpeed > 0.001f || turnSpeed < -0.001f)
            {
                MovementVector.y = turnSpeed / 20f;

                if (DebugMode)
                    Debug.Log("Stabilizer enabled, MovementVector.y: " + MovementVector.y);
            }            
        }

        foreach (Engine engine in AllEngines) // Update engines
        {
            if (!engine.AutoMode || engine.IgnoreEngineController) // The Engine is not controlled by EngineController
                continue;

            Vector3 ForwardVector = CenterOfMassObject.InverseTransformDirection(engine.transform.forward); // Engine's forward vector, converted to local
            // Example: thrust pointing along local +z with MovementVector (0,0,1) gives 1; the
            // opposite engine gets -1, which Engine clamps down to zero.
            float ResultFactor = Vector3.Dot(MovementVector, -ForwardVector); // Get the dot product of the forward vector and the MovementVector

            engine.ForwardVector = ForwardVector;
            engine.MovementFactor = ResultFactor;

            Vector3 RightVector = CenterOfMassObject.InverseTransformDirection(engine.transform.right);
            Vector3 PartPosition = CenterOfMassObject.InverseTransformPoint(engine.transform.position);

            // The engine's offset along its own -right axis acts as a lever arm, so engines on
            // opposite sides get opposite shares of the yaw input.
            float XVectorValue = Vector3.Dot(PartPosition, -RightVector);
            float AdditionalFactor = XVectorValue * MovementVector.y;

            // With at least one reaction wheel and PreferReactionWheel set, engines add nothing
            // for yaw.
            if (PreferReactionWheel && reactionWheels.Length > 0)
            {
                AdditionalFactor = 0f;
            }

            engine.Factor = ResultFactor + AdditionalFactor;
        }

        foreach (ReactionWheel RW in reactionWheels) // Update reaction wheels
        {
            RW.TargetFactor = MovementVector.y;
        }
	}

    public void SwitchStabilizerRPC (bool ToState)
    {
        NetworkView NetView = GetComponent<NetworkView>();
        // A missing NetworkView tests false, in which case the call does nothing.
        if (NetView)
            NetView.RPC("SwitchStabilizer", RPCMode.All, ToState);
    }

	[RPC]
	public void SwitchStabilizer(bool ToState)
	{
		StabilizerEnabled = ToState;
	}

    public void SetMovementVectorRPC(Vector3 NewVector)
    {
        GetComponent<NetworkView>().RPC("SetMovementVector", RPCMode.All, NewVector);
    }

    [RPC]
    public void SetMovementVector(Vector3 NewVector)
    {
        // While AI-controlled, a nonzero player vector is not applied; it clears the AI waypoints,
        // and only the owning peer shows a notice. A zero vector is ignored.
        if (!ControlledByAI)
        {
            InputVector = NewVector;
            MovementVector = NewVector;
        }
        else
        {
            if (NewVector != Vector3.zero)
            {
                commandModule.coreAI.waypointsSystem.ClearWaypoints();
                if (commandModule.moduleCore.isMine)
                {
                    NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(205), 4f, null);
                }
            }
        }
    }

    public void SetMovementVectorFromAIRPC(Vector3 NewVector)
    {
        GetComponent<NetworkView>().RPC("SetMovementVectorFromAI", RPCMode.All, NewVector);
    }

    [RPC]
    public void SetMovementVectorFromAI(Vector3 NewVector)
    {
        MovementVector = NewVector;
    }
}
