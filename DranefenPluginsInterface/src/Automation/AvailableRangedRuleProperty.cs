namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A numeric rule property whose value lies between a minimum and a maximum.
	/// </summary>
	public sealed class AvailableRangedRuleProperty : AvailableRuleProperty
	{
		private double minimum;
		private double maximum;

		public AvailableRangedRuleProperty(string guid, string parameterType, string displayName, string category, bool isEditable, EditPlatforms availableIn, double minimum, double maximum)
			: base(guid, parameterType, displayName, category, isEditable, availableIn)
		{
			this.minimum = minimum;
			this.maximum = maximum;
		}

		public double Minimum { get { return this.minimum; } }
		public double Maximum { get { return this.maximum; } }
	}
}
