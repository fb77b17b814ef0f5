namespace Dranefen.Global.Licensing
{
	/// <summary>
	/// Texts of the licensing and the registration form.
	/// </summary>
	internal static class Strings
	{
		internal const string LicensingUnLicensedUse = "This copy of the program is not licensed.";

		internal const string LicenseFormRegisterButton = "Register";
		internal const string LicenseFormClearLicenseButton = "Remove license";
		internal const string LicenseFormCancelButton = "Close";
		internal const string LicenseFormCancelTrialButton = "Continue trial";
		internal const string LicenseFormNoLicenseButton = "Exit";

		/// <summary>
		/// The link takes the last 8 characters ("Buy now!").
		/// </summary>
		internal const string LicenseFormBuyButton = "No serial number yet? Buy now!";

		/// <summary>
		/// {0}: days left in the trial. The link takes the last 8 characters ("Buy now!").
		/// </summary>
		internal const string LicenseFormTrialBuyButton = "{0} days left in your trial. Buy now!";

		internal const string LicenseFormRemoveLicenseQuestion = "Do you want to remove the license from this computer?";
		internal const string LicenseFormRemoveLicenseCaption = "Remove license";

		/// <summary>
		/// {0}: product name.
		/// </summary>
		internal const string LicenseFormRegistrationOK = "Thank you for registering {0}.";
		internal const string LicenseFormRegistrationOKTitle = "Registration complete";

		/// <summary>
		/// {0}: product name, {1}: the reason.
		/// </summary>
		internal const string LicenseFormRegistrationFailed = "{0} could not be registered: {1}";
		internal const string LicenseFormRegistrationFailedTitle = "Registration failed";
	}
}
