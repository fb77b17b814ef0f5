namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The value of a variable's parameter, as text.
	/// </summary>
	[System.Serializable]
	public class ParameterValue : IReadableParameterValue, System.ICloneable
	{
		private string m_Value;
		public ParameterValue(string value)
		{
			m_Value = value;
		}
		public string Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}
		/// <summary>
		/// The clone is a plain value, whatever kind of parameter this is.
		/// </summary>
		public object Clone()
		{
			return new ParameterValue(m_Value);
		}
	}
}
