/// <summary>
/// Element and attribute names of the design file that TemplateUserState reads and writes.
/// </summary>
internal static class XmlIds
{
	/// <summary>
	/// Changing a value here changes the names written to design files; XML names are
	/// case-sensitive, so files already saved under the old name carry a different name from the
	/// new one, even when only the case differs.
	/// </summary>
	public const string ATTR_VERSION = "version";
	public const string ATTR_HASPARAMETERS = "hasParameters";
	public const string ATTR_PARAMSTYPEGUID = "paramsType";
	public const string ATTR_PAGETYPE = "pageType";
	public const string ATTR_TITLE = "title";
	public const string ATTR_FLIPVERT = "flipVertically";
	public const string ATTR_FLIPHORZ = "flipHorizontally";
	public const string ATTR_ISCOPY = "isCopy";
	public const string ATTR_COPYIDX = "copyOf";
	public const string ATTR_LAYER = "layer";
	public const string ATTR_VISIBLE = "visible";
	public const string ATTR_HASCFG = "hasConfiguration";
	public const string ATTR_LAYERTYPE = "configurationType";
	public const string ELM_PLUGINGUID = "plugin";
	public const string ELM_PARAMS = "parameters";
	public const string ELM_PAGES = "pages";
	public const string ELM_PAGE = "page";
	public const string ELM_IELM = "item";
}
