/*
 * VariableBase holds the four fields that identify a variable: source plugin guid, category,
 * subcategory and name. All of them can be set after construction, and GetVariableHeader formats
 * them into one string.
 */
namespace Dranefen.PluginsInterface.Automation
{
	[System.Serializable]
	public class VariableBase
	{
		private string m_Category;
		private string m_SubCategory;
		private string m_Name;
		private System.Guid m_SourcePluginGuid = System.Guid.Empty;
		public VariableBase(System.Guid sourcePluginGuid, string category, string subCategory, string name)
		{
			m_SourcePluginGuid = sourcePluginGuid;
			m_Category = category;
			m_SubCategory = subCategory;
			m_Name = name;
		}
		public System.Guid SourcePluginGuid
		{
			get
			{
				return m_SourcePluginGuid;
			}
			set
			{
				m_SourcePluginGuid = value;
			}
		}
		public string Category
		{
			get
			{
				return m_Category;
			}
			set
			{
				m_Category = value;
			}
		}
		public string SubCategory
		{
			get
			{
				return m_SubCategory;
			}
			set
			{
				m_SubCategory = value;
			}
		}
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}
		/// <summary>
		/// The format string gets guid, category, subcategory and name as arguments 0 to 3, in that
		/// order; a null field is formatted as empty text.
		/// </summary>
		public string GetVariableHeader()
		{
			object[] values = new object[4];
			values[0] = SourcePluginGuid.ToString();
			values[1] = Category;
			values[2] = SubCategory;
			values[3] = Name;
			return string.Format(a.ag(2099787394), values);
		}
	}
}
