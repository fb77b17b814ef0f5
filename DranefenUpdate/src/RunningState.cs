namespace Dranefen.Update
{
	/// <summary>
	/// Specifies our update state.
	/// </summary>
	public enum RunningState
	{
		/// <summary>
		/// Aborting marks an update that is running but being stopped.
		/// </summary>
		Idle,
		Running,
		Aborting
	}
}
