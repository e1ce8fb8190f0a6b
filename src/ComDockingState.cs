// Values of CommandModule.DockingState: -1 none, 0 queued or approaching, 1 docking.
public static class ComDockingState
{
	public const int Undocked = -1;
}
