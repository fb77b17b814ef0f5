namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The controls a variable parameter can be edited with, named in the Platforms attribute of its
	/// description.
	/// </summary>
	[System.Flags]
	public enum VariableEditPlatforms
	{
		TrackBar = 1,
		NumericUpDown = 2,
		Ranged = 4,
		Browsable = 8,
		Advanced = 16,
		MultiValue = 32
	}
}
