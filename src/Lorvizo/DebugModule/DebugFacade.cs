namespace Lorvizo.DebugModule
{
	// Release build: the debug windows (free purchases among them) never open.
	public static class DebugFacade
	{
		public static readonly bool isDebug = false;
	}
}
