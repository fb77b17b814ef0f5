/*
 * Exception that records a property and the value that did not match it; Message joins five pieces
 * in order: text, the value, text, the property, then the same call as the first piece.
 */
namespace Dranefen.PluginsInterface.Automation
{
	public sealed class UnknownRuleValueException : System.Exception
	{
		private string m_Property;
		private string m_Value;
		public UnknownRuleValueException(string property, string value)
		{
			m_Property = property;
			m_Value = value;
		}
		public override string Message
		{
			get
			{
				string[] parts = new string[5];
				parts[0] = a.ag(2099786242);
				parts[1] = m_Value;
				parts[2] = a.ag(2099786298);
				parts[3] = m_Property;
				parts[4] = a.ag(2099786242);
				return string.Concat(parts);
			}
		}
		public string Property
		{
			get
			{
				return m_Property;
			}
		}
		public string Value
		{
			get
			{
				return m_Value;
			}
		}
	}
}
