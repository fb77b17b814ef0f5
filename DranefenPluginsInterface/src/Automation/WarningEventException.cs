/*
 * Exception that carries a warning text; Message and Warning both return the string that was
 * passed in.
 */
namespace Dranefen.PluginsInterface.Automation
{
	public sealed class WarningEventException : System.Exception
	{
		private string m_Warning;
		public WarningEventException(string warning)
		{
			m_Warning = warning;
		}
		public override string Message
		{
			get
			{
				return m_Warning;
			}
		}
		public string Warning
		{
			get
			{
				return m_Warning;
			}
		}
	}
}
