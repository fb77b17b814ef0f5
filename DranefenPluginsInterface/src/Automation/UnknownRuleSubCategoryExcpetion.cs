/*
 * Exception that carries an unmatched rule subcategory name; no message goes to the base class, so
 * the overridden Message builds the text around the stored name.
 */
namespace Dranefen.PluginsInterface.Automation
{
	public sealed class UnknownRuleSubCategoryExcpetion : System.Exception
	{
		private string m_SubCategoryName;
		public UnknownRuleSubCategoryExcpetion(string subCategoryName)
		{
			m_SubCategoryName = subCategoryName;
		}
		public override string Message
		{
			get
			{
				return a.ag(2099787260) + m_SubCategoryName + a.ag(2099787175);
			}
		}
		public string SubCategoryName
		{
			get
			{
				return m_SubCategoryName;
			}
		}
	}
}
