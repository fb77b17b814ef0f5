/*
 * Exception that carries an unmatched rule method name; Message wraps the stored name in
 * surrounding text each time it is read.
 */
namespace Dranefen.PluginsInterface.Automation
{
	public sealed class UnknownRuleMethodException : System.Exception
	{
		private string m_MethodName;
		public UnknownRuleMethodException(string methodName)
		{
			m_MethodName = methodName;
		}
		public override string Message
		{
			get
			{
				return a.ag(2099786270) + m_MethodName + a.ag(2099787175);
			}
		}
		public string MethodName
		{
			get
			{
				return m_MethodName;
			}
		}
	}
}
