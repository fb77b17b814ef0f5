namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A numeric variable parameter whose value lies between a minimum and a maximum.
	/// </summary>
	public sealed class AvailableRangedParameterValue : AvailableParameterValue
	{
		private double minimum;
		private double maximum;

		public AvailableRangedParameterValue(string displayName, VariableEditPlatforms availableIn, string helpText, double minimum, double maximum)
			: base(displayName, availableIn, helpText)
		{
			this.minimum = minimum;
			this.maximum = maximum;
		}

		public double Minimum { get { return this.minimum; } }
		public double Maximum { get { return this.maximum; } }
	}
}
