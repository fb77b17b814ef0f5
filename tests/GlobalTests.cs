using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dranefen.General.Mail;
using Dranefen.Global;
using Dranefen.Global.Licensing;
using Dranefen.Global.Mail;
using Dranefen.Global.Recommendation;
using Dranefen.Global.UsageStatistics;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Part 005, the program-wide services: registration, the launch hook, usage statistics and
	/// e-mail, through the classes as the program joins them, under Xvfb.
	/// </summary>
	public class GlobalTests
	{
		[Fact]
		public void WithoutLicenceTheCheckFailsAndAMadeUpSerialIsRefused()
		{
			LicensingController controller = new LicensingController(new ProductData("Visions Album Creator", "1.0"));
			Assert.Throws<LicenseException>(() => controller.Validate());

			string message = null;
			using (RegistrationForm form = new RegistrationForm(controller))
			{
				form.Show();
				Application.DoEvents();
				TextBoxes(form)["textBox_firstName"].Text = "Ann";
				TextBoxes(form)["textBox_lastName"].Text = "Smith";
				TextBoxes(form)["textBox_email"].Text = "ann@example.org";
				TextBoxes(form)["textBox_serialNumber"].Text = "1234-5678-MADE-UP";

				WhenFormShown(f => f != form, box =>
				{
					message = string.Join(" ", ControlsOf(box).Select(c => c.Text));
					box.Close();
				});
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "okButton").PerformClick();

				Assert.True(form.Visible);
			}

			Assert.Contains("Serial number is invalid.", message);
			Assert.Null(controller.License);
		}

		[Fact]
		public void TheThirdLaunchOpensTheShareForm()
		{
			MainApplication.Configuration.TotalApplicationLaunches = 1;
			bool shown = false;
			WhenFormShown(f => f is VisionsSharerForm, form =>
			{
				shown = true;
				form.Close();
			});

			MainApplication.NotifyLaunch(null);
			MainApplication.NotifyLaunch(null);

			Assert.True(shown);
			Assert.Equal(3, MainApplication.Configuration.TotalApplicationLaunches);
		}

		[Fact]
		public void UsageEventsAreKeptOnlyWhileTheUserAllowsThem()
		{
			bool allowed = MainApplication.Configuration.SendAnonymousUsageData;
			try
			{
				MainApplication.Configuration.SendAnonymousUsageData = false;
				MainApplication.Configuration.UsageInformationEvents = string.Empty;
				UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.ErrorSendingInformation, new UsageParameter("ErrorInformation", "opted out"));
				Assert.Equal(string.Empty, MainApplication.Configuration.UsageInformationEvents);

				MainApplication.Configuration.SendAnonymousUsageData = true;
				UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.ErrorSendingInformation, new UsageParameter("ErrorInformation", "allowed"));
				Assert.Contains("<Parameter name=\"ErrorInformation\">allowed</Parameter>", MainApplication.Configuration.UsageInformationEvents);
			}
			finally
			{
				MainApplication.Configuration.SendAnonymousUsageData = allowed;
			}
		}

		[Fact]
		public void ImagesSentThroughTheMailClientArriveWithTheirFiles()
		{
			string outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			Environment.SetEnvironmentVariable("MAPI_STUB_OUTBOX", outbox);
			string photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
			using (Bitmap bitmap = new Bitmap(64, 48))
			{
				bitmap.SetResolution(96, 96);
				bitmap.Save(photo, ImageFormat.Jpeg);
			}
			MainApplication.Configuration.ResizeOnSendChoice = CustomSizes.Original;

			ImageMailer.SendImages(new[] { photo }, null, EmailSendMethod.Mapi, false, false);

			string sent = File.ReadAllText(outbox);
			Assert.Contains("Attachment: " + photo, sent);
			Assert.Contains(Path.GetFileName(photo), sent.Substring(sent.IndexOf('\n')));
		}

		[Fact]
		public void SavingAsJpegKeepsTheQualityChosenInTheDialog()
		{
			MainApplication.Configuration.DefaultJPEGQuality = 60;
			using (Bitmap bitmap = new Bitmap(120, 80))
			{
				// libgdiplus gives a new bitmap no resolution, and the preview thumbnail needs one.
				bitmap.SetResolution(96, 96);
				using (SaveImageDialog dialog = new SaveImageDialog(new[] { bitmap }, ImageFormat.Jpeg, true))
				{
					dialog.SaveAs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
					WhenFormShown(f => f == dialog, form =>
					{
						ControlsOf(form).OfType<ComboBox>().Single(c => c.Name == "_cmbPredefinedValues").SelectedIndex = 0;
						ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Text == "Save").PerformClick();
					});

					Assert.Equal(DialogResult.OK, dialog.ShowDialog());
					Assert.Equal("image/jpeg", dialog.Codec.MimeType);
				}
			}

			Assert.Equal(95L, MainApplication.Configuration.DefaultJPEGQuality);
		}

		[Fact]
		public void AnAccountCreatedInTheAccountWindowIsSavedAsTheDefault()
		{
			using (SmtpAccountsConfigWindow window = new SmtpAccountsConfigWindow())
			{
				window.Show();
				Application.DoEvents();
				Func<string, Dranefen.GUI.Button> Named = name => ControlsOf(window).OfType<Dranefen.GUI.Button>().Single(b => b.Name == name);

				Named("createAccountButton").PerformClick();
				TextBox host = ControlsOf(window).OfType<Dranefen.Mail.SmtpAccountConfigPanel>().Last().Controls.OfType<TextBox>().ElementAt(3);
				host.Text = "127.0.0.1";
				Named("deleteAccountButton").PerformClick();
				Named("OkButton").PerformClick();
			}

			SmtpAccount account = MainApplication.Configuration.DefaultEmailAccount;
			Assert.NotNull(account);
			Assert.Equal("127.0.0.1", account.Server.Host);
			Assert.Contains(MainApplication.Configuration.EmailSettings.Accounts, a => a.Server.Host == "127.0.0.1");
		}

		private static Dictionary<string, TextBox> TextBoxes(Form form)
		{
			return ControlsOf(form).OfType<TextBox>().ToDictionary(t => t.Name);
		}

		private static void WhenFormShown(Func<Form, bool> which, Action<Form> action)
		{
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && which(f));
				if (form == null)
				{
					return;
				}
				timer.Dispose();
				action(form);
			};
			timer.Start();
		}

		private static IEnumerable<Control> ControlsOf(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				yield return control;
				foreach (Control child in ControlsOf(control))
				{
					yield return child;
				}
			}
		}
	}
}
