/// <summary>
/// Texts of the main window. The resource texts are not part of the project.
/// </summary>
internal static class Strings
{
	internal const string PluginsPreferencesMenuItem = "Plugins";
	internal const string VisionsPreferencesMenuItem = "Online accounts";
	internal const string BackupPreferencesMenuItem = "Online backup";
	internal const string VisionsSettingsPreferencesMenuItem = "Designer settings";
	internal const string GeneralPreferencesMenuItem = "General";
	internal const string ReadMeFile = "ReadMe.txt";
	internal const string VisionsWebsiteUrl = Dranefen.Global.MainApplication.WebsiteLink;
}
