/*
 * Exception that carries the rule category name that could not be matched, and whose Message
 * builds its text around that name on every read.
 */
namespace Dranefen.PluginsInterface.Automation
{
	public sealed class UnknownRuleCategoryExcpetion : System.Exception
	{
		private string m_CategoryName;
		public UnknownRuleCategoryExcpetion(string categoryName)
		{
			m_CategoryName = categoryName;
		}
		public override string Message
		{
			get
			{
				return a.ag(2099787230) + m_CategoryName + a.ag(2099787175);
			}
		}
		public string CategoryName
		{
			get
			{
				return m_CategoryName;
			}
		}
	}
}
