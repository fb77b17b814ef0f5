/*
 * Exception that carries a RuleType value that was not handled; Message puts that value's ToString
 * text inside surrounding text.
 */
using Dranefen.PluginsInterface.Automation;

namespace Dranefen.PluginsInterface.Automation
{
	public sealed class UnknownRuleTypeException : System.Exception
	{
		private RuleType m_Type;
		public UnknownRuleTypeException(RuleType type)
		{
			m_Type = type;
		}
		public override string Message
		{
			get
			{
				return a.ag(2099787197) + m_Type.ToString() + a.ag(2099787175);
			}
		}
		public RuleType Type
		{
			get
			{
				return m_Type;
			}
		}
	}
}
