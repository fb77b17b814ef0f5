namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The controls a rule property can be edited with, named in the Platforms attribute of its
	/// description.
	/// </summary>
	[System.Flags]
	public enum EditPlatforms
	{
		Ranged = 1,
		NumericUpDown = 2,
		TrackBar = 4,
		ListBox = 8,
		ComboBox = 16,
		MultiValue = 32,
		TreeBox = 64,
		WebColor = 128,
		Advanced = 256
	}
}
