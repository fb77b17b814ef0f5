/*
 * Exception that holds a property name, the original text and a message from the caller; Message
 * returns that message unchanged, since none is passed to the base constructor.
 */
namespace Dranefen.PluginsInterface.Automation
{
	public sealed class VariableParsingException : System.Exception
	{
		private string m_Property;
		private string m_OriginalValue;
		private string m_Message;
		public VariableParsingException(string property, string originalValue, string message)
		{
			m_Property = property;
			m_OriginalValue = originalValue;
			m_Message = message;
		}
		public string Property
		{
			get
			{
				return m_Property;
			}
		}
		public string OriginalValue
		{
			get
			{
				return m_OriginalValue;
			}
		}
		public override string Message
		{
			get
			{
				return m_Message;
			}
		}
	}
}
