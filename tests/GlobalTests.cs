/*
 * Drives the program's forms, dialogs and command-line handler and checks what they leave in
 * files, registry keys, MainApplication.Configuration, or the mail and web servers from StandIns
 * started in this process. Dialogs are answered through WhenFormShown, which is set up before the
 * call that shows them. Its WinForms timer ticks inside the modal loop, finds the matching visible
 * form and clicks its controls, which ControlsOf finds at any depth. Services gives a test a web
 * host over a new folder, stopped in Dispose, while SmtpSink starts one mail server for the whole
 * process. MainApplication.Configuration is static and shared across tests, so tests set the
 * values they rely on first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dranefen.General.Mail;
using Dranefen.Global;
using Dranefen.Global.Licensing;
using Dranefen.Global.Mail;
using Dranefen.Global.Recommendation;
using Dranefen.Global.UsageStatistics;
using Dranefen.Global.Virality;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Part 005, the program-wide services: registration, the launch hook, usage statistics,
	/// e-mail, printing, saving, file types, the thumbnail cache, recommendation,
	/// the SMTP provider search, the SlimDX download and the wallpaper, through the classes as the
	/// program joins them (the command line switches as Program.Main hands them on), under Xvfb,
	/// against the stand-ins of stubs/ started in this process.
	/// </summary>
	public class GlobalTests : IDisposable
	{
		[Fact]
		public void WithoutLicenceTheCheckFailsAndAMadeUpSerialIsRefused()
		{
			// Without a licence, Validate throws before the form is even opened.
			LicensingController controller = new LicensingController(new ProductData("Visions Album Creator", "1.0"));
			Assert.Throws<LicenseException>(() => controller.Validate());

			string message = null;
			using (RegistrationForm form = new RegistrationForm(controller))
			{
				form.Show();
				Application.DoEvents();
				// TextBoxes is built afresh for each line; every box is found by its Name.
				TextBoxes(form)["textBox_firstName"].Text = "Ann";
				TextBoxes(form)["textBox_lastName"].Text = "Smith";
				TextBoxes(form)["textBox_email"].Text = "ann@example.org";
				TextBoxes(form)["textBox_serialNumber"].Text = "1234-5678-MADE-UP";

				// Set up before the click, because the error box the OK button opens is modal and
				// PerformClick returns only once the box is closed; f != form takes the first
				// other visible form.
				WhenFormShown(f => f != form, box =>
				{
					message = string.Join(" ", ControlsOf(box).Select(c => c.Text));
					box.Close();
				});
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "okButton").PerformClick();

				// The refused serial leaves the registration form open and controller.License
				// unset.
				Assert.True(form.Visible);
			}

			Assert.Contains("Serial number is invalid.", message);
			Assert.Null(controller.License);
		}

		[Fact]
		public void TheThirdLaunchOpensTheShareForm()
		{
			// Starting from 1, the two calls below raise the count to 3, and the share form is
			// expected on that third launch.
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
		public void ImagesSentThroughTheMailClientArriveWithTheirFiles()
		{
			// A new outbox file per test; the message handed to the mail client is read back from
			// the file named by MAPI_STUB_OUTBOX.
			string outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			Environment.SetEnvironmentVariable("MAPI_STUB_OUTBOX", outbox);
			string photo = NewPhoto(64, 48);
			// Size choice and send method are set here, since the shared configuration may hold
			// other values from earlier tests.
			MainApplication.Configuration.ResizeOnSendChoice = CustomSizes.Original;
			MainApplication.Configuration.EmailSendMethod = EmailSendMethod.Mapi;

			// "-A" takes one photo path, unlike "-ATMP" with a list file in the SMTP test.
			CommandLine("-ETMP", "-A", photo);

			string sent = File.ReadAllText(outbox);
			Assert.Contains("Attachment: " + photo, sent);
			// The substring skips the first line, so the file name must also appear in the rest of
			// the message.
			Assert.Contains(Path.GetFileName(photo), sent.Substring(sent.IndexOf('\n')));
		}

		[Fact]
		public void TheDesignIsSavedAsJpegWithTheQualityChosenAndAsPng()
		{
			// Runs the static constructor of VisionsAlbumCreatorTests before the plugin list below
			// is searched for a controller whose Instance is its CardTemplate.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(VisionsAlbumCreatorTests).TypeHandle);
			// Set to 60, so the 95 checked at the end can only come from the choice made in the
			// save dialog.
			MainApplication.Configuration.DefaultJPEGQuality = 60;
			string jpeg = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
			string png = Path.ChangeExtension(jpeg, ".png");
			using (Form form = new Form())
			{
				AutoDesignerPanel panel = new AutoDesignerPanel { Dock = DockStyle.Fill };
				form.Controls.Add(panel);
				form.Show();
				panel.CreateNewDesign(Dranefen.PluginServices.PluginsManager.AutoDesignerPlugins.Cast<Dranefen.PluginServices.AutoDesigner.AutoDesignerPluginController>().First(c => c.Instance is VisionsAlbumCreatorTests.CardTemplate).Instance);
				// ExportDesign shows the output size dialog and then the save dialog, both modal,
				// so each call sets up both handlers first. In the save dialog, choose sets the
				// format or quality, SaveAs sets the path, and the Save button ends it.
				Action<string, Action<Form>> export = (file, choose) =>
				{
					WhenFormShown(f => f.Text == "Output size", sizes => sizes.AcceptButton.PerformClick());
					WhenFormShown(f => f is SaveImageDialog, dialog =>
					{
						choose(dialog);
						((SaveImageDialog)dialog).SaveAs = file;
						ControlsOf(dialog).OfType<Dranefen.GUI.Button>().Single(b => b.Text == "Save").PerformClick();
					});
					panel.ExportDesign();
				};

				// Index 0 of the predefined values is picked for the JPEG, which leaves 95 as the
				// default quality afterwards.
				export(jpeg, dialog => ControlsOf(dialog).OfType<ComboBox>().Single(c => c.Name == "_cmbPredefinedValues").SelectedIndex = 0);
				export(png, dialog =>
				{
					// The PNG entry is the format whose extensions include "png".
					ComboBox formats = ControlsOf(dialog).OfType<ComboBox>().Single(c => c.Name == "SaveImageDialogFormatList");
					formats.SelectedItem = formats.Items.Cast<ImageFormatObject>().Single(o => o.Extensions.Contains("png"));
				});
			}

			Assert.Equal(95L, MainApplication.Configuration.DefaultJPEGQuality);
			// RawFormat comes from the file content, so these checks do not rest on the extension.
			using (Image saved = Image.FromFile(jpeg))
			{
				Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
			}
			using (Image saved = Image.FromFile(png))
			{
				Assert.Equal(ImageFormat.Png, saved.RawFormat);
			}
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
				// The last config panel is the one createAccountButton just added; its fourth text
				// box (ElementAt(3)) takes the host, so the order of boxes in that panel matters.
				TextBox host = ControlsOf(window).OfType<Dranefen.Mail.SmtpAccountConfigPanel>().Last().Controls.OfType<TextBox>().ElementAt(3);
				host.Text = "127.0.0.1";
				Named("deleteAccountButton").PerformClick();
				Named("OkButton").PerformClick();
			}

			// After OK, the new account is both the default and in the account list.
			SmtpAccount account = MainApplication.Configuration.DefaultEmailAccount;
			Assert.NotNull(account);
			Assert.Equal("127.0.0.1", account.Server.Host);
			Assert.Contains(MainApplication.Configuration.EmailSettings.Accounts, a => a.Server.Host == "127.0.0.1");

			// Loaded again, the manager lists each account once; with another account made, the
			// default is removed, and no account is saved as the default.
			using (SmtpAccountsConfigWindow window = new SmtpAccountsConfigWindow())
			{
				// LoadAccounts runs before Show; one hosted panel per configured account shows
				// that none is listed twice.
				ControlsOf(window).OfType<Dranefen.Mail.SmtpAccountManager>().Single().LoadAccounts();
				Assert.Equal(MainApplication.Configuration.EmailSettings.Accounts.Count, ControlsOf(window).OfType<Dranefen.Mail.SmtpAccountHostedPanel>().Count());
				window.Show();
				Func<string, Dranefen.GUI.Button> Named = name => ControlsOf(window).OfType<Dranefen.GUI.Button>().Single(b => b.Name == name);
				Named("createAccountButton").PerformClick();
				ControlsOf(window).OfType<ComboBox>().Single(c => c.Name == "smtpAccountsComboBox").SelectedItem = account;
				Named("remoteAccountButton").PerformClick();
				Named("OkButton").PerformClick();
			}
			Assert.Null(MainApplication.Configuration.DefaultEmailAccount);
		}

		[Fact]
		public void ImagesMailedFromTheCommandLineArriveResizedAtTheSmtpServer()
		{
			// Started first so its port is known when the account is filled in below; the GUID
			// address tells this test's mail apart in the shared sink folder.
			string mail = SmtpSink();
			string list = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tmp");
			// Two photos larger than 640×480, one path per line of the list file.
			File.WriteAllLines(list, new[] { NewPhoto(1000, 800), NewPhoto(900, 700) });
			MainApplication.Configuration.EmailSendMethod = EmailSendMethod.Smtp;
			// With no size choice and no default account set, the handlers below answer the resize
			// and account windows.
			MainApplication.Configuration.ResizeOnSendChoice = CustomSizes.Undefined;
			MainApplication.Configuration.DefaultEmailAccount = null;
			string address = Guid.NewGuid().ToString("N") + "@example.org";

			WhenFormShown(f => f is ResizeImagesDialog, form =>
			{
				ControlsOf(form).OfType<Dranefen.GUI.RadioButton>().Single(r => r.Name == "radioButton4").Checked = true;
				ControlsOf(form).OfType<Dranefen.GUI.RadioButton>().Single(r => r.Name == "RadSmall").Checked = true;
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Text == "OK").PerformClick();
			});
			WhenFormShown(f => f is SmtpAccountSelectionWindow, form =>
			{
				// Set up inside the selection handler, just before the button that opens the
				// accounts window, whose modal loop keeps PerformClick from returning until OK is
				// clicked.
				WhenFormShown(f => f is SmtpAccountsConfigWindow, window =>
				{
					ControlsOf(window).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "createAccountButton").PerformClick();
					Control panel = ControlsOf(window).OfType<Dranefen.Mail.SmtpAccountConfigPanel>().Last();
					// The account name carries the address, so this account's row in the list view
					// is found by its text below.
					panel.Controls.OfType<TextBox>().ElementAt(0).Text = "sink " + address;
					panel.Controls.OfType<TextBox>().ElementAt(2).Text = "me@example.org";
					panel.Controls.OfType<TextBox>().ElementAt(3).Text = "127.0.0.1";
					panel.Controls.OfType<NumericUpDown>().Single().Value = StandIns.SmtpSink.Port;
					ControlsOf(window).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "OkButton").PerformClick();
				});
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Text == "Configure email accounts").PerformClick();
				ControlsOf(form).OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(i => i.Text == "sink " + address).Selected = true;
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Text == "OK").PerformClick();
			});
			WhenFormShown(f => f is EmailRecipientsEditDialog, form =>
			{
				ControlsOf(form).OfType<TextBox>().First().Text = address;
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "buttonOk").PerformClick();
			});

			CommandLine("-ETMP", "-ATMP", list);

			// Single requires exactly one mail in the sink to hold this test's address.
			string sent = Directory.GetFiles(mail).Select(File.ReadAllText).Single(m => m.Contains(address));
			// Each match is one attachment part: its header lines, the blank line, then the base64
			// body lines, which are decoded and opened to read the image size.
			List<Size> attached = Regex.Matches(sent, "content-disposition: attachment[^\\r]*\\r\\n(?:[^\\r]+\\r\\n)*\\r\\n([A-Za-z0-9+/=\\r\\n]+)", RegexOptions.IgnoreCase)
				.Cast<Match>().Select(m => Image.FromStream(new MemoryStream(Convert.FromBase64String(m.Groups[1].Value))).Size).ToList();
			Assert.Equal(2, attached.Count);
			// Both 1000×800 and 900×700 must come out within 640×480 after the sizes chosen in the
			// resize dialog.
			Assert.All(attached, size => Assert.True(size.Width <= 640 && size.Height <= 480));

			// An account made in code has no reply-to address, and its mail is sent all the same.
			SmtpMailComposer composer = new SmtpMailComposer(new SmtpAccount("code", new SmtpEmail("me@example.org", "Me"), new SmtpServer("127.0.0.1", StandIns.SmtpSink.Port, false), new SmtpCredentials(string.Empty, string.Empty, string.Empty)));
			// Either event ends the wait, so a failed send does not hang the test; the check after
			// it tells success from failure by the mail in the sink.
			bool ended = false;
			composer.SendCompleted += (s, e) => ended = true;
			composer.SendFailed += (s, e) => ended = true;
			string other = Guid.NewGuid().ToString("N") + "@example.org";
			composer.Send(new System.Net.Mail.MailMessage("me@example.org", other, "From code", "Body"));
			GuiTests.PumpUntil(() => ended);
			Assert.Contains(Directory.GetFiles(mail).Select(File.ReadAllText), m => m.Contains(other));
		}

		[Fact]
		public void PrintingFromTheCommandLineShowsThePhotoInThePreview()
		{
			// The printer is the CUPS stand-in of stubs/printer. The photo is a PNG: the JPEGs
			// libgdiplus writes have no resolution, which the preview gives its copy of a photo.
			Bitmap page = null;
			// PreviewedPage stays null until the preview has its pages, so the predicate waits for
			// them too; the page is copied before the dialog is closed.
			WhenFormShown(f => PreviewedPage(f) != null, form =>
			{
				page = PreviewedPage(form);
				form.Close();
			});

			CommandLine("-E", "-A", NewPhoto(64, 48, true));

			// An opaque pixel with every channel under 30 shows the black photo was drawn on the
			// page.
			Assert.Contains(Pixels(page), c => c.A == 255 && c.R < 30 && c.G < 30 && c.B < 30);
		}

		/// <summary>
		/// The first page a print preview dialog shows, once it has computed its pages.
		/// </summary>
		internal static Bitmap PreviewedPage(Form form)
		{
			// Pages are read only from the program's own PrintPreviewDialog; new Bitmap copies the
			// first page so it stays usable after the dialog closes.
			PreviewPageInfo[] pages = form is Dranefen.GUI.Dialogs.PrintPreviewDialog ? ControlsOf(form).OfType<Dranefen.GUI.Dialogs.PrintPreviewControl>().Single().PageInfo : null;
			return pages == null ? null : new Bitmap(pages[0].Image);
		}

		internal static IEnumerable<Color> Pixels(Bitmap bitmap)
		{
			// Every second row and column, a quarter of the pixels: a 100×80 page gives 50×40 =
			// 2000 samples.
			for (int y = 0; y < bitmap.Height; y += 2)
			{
				for (int x = 0; x < bitmap.Width; x += 2)
				{
					yield return bitmap.GetPixel(x, y);
				}
			}
		}

		[Fact]
		public void FileTypesAreAssociatedAndTheirOldCommandRestored()
		{
			// appName is what the associated command is expected to become; item records the first
			// list row.
			StandIns.Program.Install(AppDomain.CurrentDomain.BaseDirectory, DateTime.Now);
			string appName = MainApplication.ProductName + " File";
			string item = null;
			Action<string> run = button =>
			{
				using (FileAssociationDialog dialog = new FileAssociationDialog())
				{
					// The ?? keeps the row read on the first run; later runs do not overwrite it.
					item = item ?? ControlsOf(dialog).OfType<ListView>().Single().Items[0].Text;
					// Set up before ShowDialog; inside the dialog's loop it clicks the chosen
					// button and then OK.
					WhenFormShown(f => f == dialog, form =>
					{
						ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == button).PerformClick();
						ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "OkButton").PerformClick();
					});
					dialog.ShowDialog();
				}
			};
			// An earlier command, "viewer", is put under the Photos class before associating, so
			// cancelBtn has something to restore.
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"Photos\shell\open\command"))
			{
				key.SetValue(string.Empty, "viewer");
			}

			run("okBtn");
			Assert.Equal("Photos", item);
			Assert.Equal(appName, Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Photos\shell\open\command").GetValue(string.Empty));
			run("cancelBtn");
			Assert.Equal("viewer", Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Photos\shell\open\command").GetValue(string.Empty));
		}

		[Fact]
		public void ThumbnailsArePreCachedForAFolderAndClearedFromTheGeneralPreferences()
		{
			// A new folder with two photos; the thumbnail data is cleared first so every file
			// counted later comes from this caching run.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.Move(NewPhoto(300, 200), Path.Combine(folder, "a.jpg"));
			File.Move(NewPhoto(200, 300), Path.Combine(folder, "b.jpg"));
			Dranefen.Thumbnails.ThumbnailsManager.ClearThumbnailsData();

			using (ImagesCaching caching = new ImagesCaching(new List<string> { folder }))
			{
				caching.ShowAndStart(null);
			}
			// The thumbnail database file is left out, so only thumbnail files are counted.
			Func<string[]> cached = () => Directory.GetFiles(Dranefen.Thumbnails.ThumbnailsManager.ThumbnailsFolder).Where(f => Path.GetFileName(f) != Dranefen.Thumbnails.ThumbnailsManager.DBFileName).ToArray();
			int count = cached().Length;
			Assert.NotEqual(0, count);
			// With a.jpg gone, the range check after the clean button expects at least one
			// thumbnail removed and at least one kept.
			File.Delete(Path.Combine(folder, "a.jpg"));

			string cleaned = null;
			using (Form form = new Form())
			{
				form.Controls.Add(MainApplication.Configuration.ConfigurationPanel);
				form.Show();
				// The first other visible form is the result box of the clean button; its text is
				// kept and it is closed so PerformClick returns.
				WhenFormShown(f => f != form, box =>
				{
					cleaned = string.Join(" ", ControlsOf(box).Select(c => c.Text));
					box.Close();
				});
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "btnCleanThumbnailsData").PerformClick();
				Assert.InRange(cached().Length, 1, count - 1);
				// The clear button asks first; Yes confirms, after which no thumbnail file may be
				// left.
				WhenFormShown(f => f != form, Yes);
				ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "btnClearThumbnailsData").PerformClick();
			}
			Assert.Contains("thumbnails were deleted from the cache.", cleaned);
			Assert.Empty(cached());
		}

		[Fact]
		public void APictureSetAsWallpaperReachesTheDesktop()
		{
			// The file is deleted first, so the image read below must have been written by
			// SetWallpaper.
			string wallpaper = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");
			File.Delete(wallpaper);
			WhenFormShown(f => f.Text == "set wallpaper", Yes);

			MainApplication.SetWallpaper(NewPhoto(120, 90), null);

			using (Image image = Image.FromFile(wallpaper))
			{
				// The wallpaper keeps the photo's 120×90 size, and TileWallpaper under the desktop
				// key is "0".
				Assert.Equal(new Size(120, 90), image.Size);
			}
			Assert.Equal("0", Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop").GetValue("TileWallpaper"));
		}

		[Fact]
		public void UsageStatisticsReachTheServerOnlyWhileTheUserAllowsThem()
		{
			// received counts the files kept in the statistics folder of a fresh web host.
			string kept = Path.Combine(Path.Combine(Services(), "global"), "statistics");
			Func<int> received = () => Directory.Exists(kept) ? Directory.GetFiles(kept).Length : 0;
			int before = received();
			// The setting is shared across tests, so it is put back in finally even when an assert
			// fails.
			bool allowed = MainApplication.Configuration.SendAnonymousUsageData;
			try
			{
				MainApplication.Configuration.SendAnonymousUsageData = false;
				UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.ErrorSendingInformation, new UsageParameter("ErrorInformation", "opted out"));
				// With sending turned off, the forced send leaves no new file.
				UsageStatisticsManager.SendUsageInformation(true);
				Assert.Equal(before, received());

				MainApplication.Configuration.SendAnonymousUsageData = true;
				UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.ErrorSendingInformation, new UsageParameter("ErrorInformation", "allowed"));
				// Turned on, one more file arrives; the last file by name is checked for the
				// ProductID field.
				UsageStatisticsManager.SendUsageInformation(true);
			}
			finally
			{
				MainApplication.Configuration.SendAnonymousUsageData = allowed;
			}

			// The body's separators come from d.bn, so they stay "#" + id; the fields still arrive.
			Assert.Equal(before + 1, received());
			Assert.Contains("ProductID", File.ReadAllText(Directory.GetFiles(kept).Max()));
		}

		[Fact]
		public void ARecommendationIsPostedAndAGeneratedMessageOpensInTheMailClient()
		{
			// The share folder of a fresh web host, and a new MAPI outbox file.
			string shared = Path.Combine(Path.Combine(Services(), "global"), "share");
			string outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			Environment.SetEnvironmentVariable("MAPI_STUB_OUTBOX", outbox);
			string friend = Guid.NewGuid().ToString("N") + "@example.org";
			string answer = null;
			using (VisionsSharerForm form = new VisionsSharerForm())
			{
				// The form's own handlers run while ShowDialog pumps messages; the answer box is
				// told apart by carrying the form's title.
				WhenFormShown(f => f == form, f =>
				{
					ControlsOf(form).OfType<TextBox>().Single(t => t.Name == "recommenderNameTextBox").Text = "Ann";
					ControlsOf(ControlsOf(form).OfType<EmailRecipentsEditor>().Single()).OfType<TextBox>().First().Text = friend;
					WhenFormShown(box => box != form && box.Text == form.Text, box =>
					{
						answer = string.Join(" ", ControlsOf(box).Select(c => c.Text));
						box.Close();
					});
					ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "buttonOk").PerformClick();
				});
				Assert.Equal(DialogResult.OK, form.ShowDialog());
			}
			Assert.Contains("Recommendations sent successfully.", answer);
			// The posted recommendation, kept in the share folder, names the friend.
			Assert.Contains(friend, Directory.GetFiles(shared).Select(File.ReadAllText).Last());

			using (VisionsSharerForm form = new VisionsSharerForm())
			{
				WhenFormShown(f => f == form, f =>
				{
					LinkLabel link = ControlsOf(form).OfType<LinkLabel>().Single(l => l.Name == "detailLink");
					// LinkLabel has no public way to raise LinkClicked, so its protected
					// OnLinkClicked is called through reflection with the first link.
					typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
						.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
				});
				Assert.Equal(DialogResult.OK, form.ShowDialog());
			}
			// The name is typed only in the first form, yet the generated message in the outbox
			// reads "Ann recommends".
			Assert.Contains("Ann recommends", File.ReadAllText(outbox));
		}

		[Fact]
		public void AnSmtpServerFoundInTheProviderSearchFillsTheAccount()
		{
			Services();
			SmtpSink();
			using (SmtpProviderFinder finder = new SmtpProviderFinder())
			{
				WhenFormShown(f => f == finder, f =>
				{
					ControlsOf(finder).OfType<TextBox>().Single(t => t.Name == "tbName").Text = "sink";
					ControlsOf(finder).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "btnSearch").PerformClick();
					// The result shows up some time after the search click, so a second timer
					// polls every 100 ms; it is disposed before the click so it cannot fire again.
					Timer wait = new Timer { Interval = 100 };
					wait.Tick += (o, e) =>
					{
						SmtpProviderDetails found = ControlsOf(finder).OfType<SmtpProviderDetails>().FirstOrDefault();
						if (found != null)
						{
							wait.Dispose();
							ControlsOf(found).OfType<Dranefen.GUI.Button>().Single(b => b.Name == "btnSelectProvider").PerformClick();
						}
					};
					wait.Start();
				});
				Assert.Equal(DialogResult.OK, finder.ShowDialog());
				Assert.Equal("127.0.0.1", finder.SelectedProvider.Configuration.Host);
				Assert.Equal(StandIns.SmtpSink.Port, finder.SelectedProvider.Configuration.Port);
			}
		}

		[Fact]
		public void TheSlimDxSetupPackageIsDownloadedForItsInstaller()
		{
			// The package bytes are a fresh 16-byte GUID, so a match proves this download and not
			// an older file.
			string downloads = Path.Combine(Services(), "downloads");
			Directory.CreateDirectory(downloads);
			byte[] package = Guid.NewGuid().ToByteArray();
			File.WriteAllBytes(Path.Combine(downloads, "SlimDX.msi"), package);
			byte[] downloaded = null;
			// The installer (msiexec) is the host's; these machines have none, so the dialog asks
			// whether to run it again.
			WhenFormShown(f => f.Text == "SlimDX Installation Failed", box =>
			{
				// Read inside the failure box, after the download, before "No" is chosen; the "&"
				// of a mnemonic is stripped before the button text is compared.
				downloaded = File.ReadAllBytes(Path.Combine(Path.GetTempPath(), "SlimDX.msi"));
				ControlsOf(box).OfType<System.Windows.Forms.Button>().Single(b => b.Text.Replace("&", string.Empty) == "No").PerformClick();
			});

			using (SlimDXDownloadDialog dialog = new SlimDXDownloadDialog())
			{
				// Refusing the retry ends the dialog with Cancel.
				Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
			}

			Assert.Equal(package, downloaded);
		}

		/// <summary>
		/// Set by Services and stopped in Dispose; xUnit makes a new instance for each test.
		/// </summary>
		IDisposable served;

		/// <summary>
		/// Serves the web service stand-in over a new data folder, where tests/App.config points
		/// ServicesBaseUrl, until the test ends; gives the folder.
		/// </summary>
		private string Services()
		{
			// Each call serves a new, empty folder.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			served = ServicesHost.Serve(new StandIns.Global(folder));
			return folder;
		}

		public void Dispose()
		{
			if (served != null)
			{
				served.Dispose();
			}
		}

		/// <summary>
		/// Hands the arguments to the program's command line handler, as Program.Main does.
		/// </summary>
		private static void CommandLine(params string[] args)
		{
			// i = 0 starts the handler at the first argument; the asserts require the switch to be
			// handled and continueLoading to be cleared.
			bool continueLoading = true;
			int i = 0;
			Assert.True(MainApplication.HandleCmdLineArgument(args, ref i, ref continueLoading));
			Assert.False(continueLoading);
		}

		/// <summary>
		/// A black photo, a JPEG or a PNG.
		/// </summary>
		internal static string NewPhoto(int width, int height, bool png = false)
		{
			// A GUID name in the temp folder; the file is left for the caller.
			string photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + (png ? ".png" : ".jpg"));
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.Black);
				}
				// The resolution is kept in PNG files, which the print preview test relies on.
				bitmap.SetResolution(96, 96);
				bitmap.Save(photo, png ? ImageFormat.Png : ImageFormat.Jpeg);
			}
			return photo;
		}

		/// <summary>
		/// Starts the SMTP sink stand-in once, on a free port; gives the folder it keeps mail in.
		/// </summary>
		private static string SmtpSink()
		{
			// One sink per process: the port goes into SMTP_SINK_PORT before the sink is created,
			// and tests read it back through StandIns.SmtpSink.Port; mail lands in the "mail"
			// subfolder.
			if (sinkFolder == null)
			{
				sinkFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
				Environment.SetEnvironmentVariable("SMTP_SINK_PORT", new Random().Next(20000, 40000).ToString());
				new StandIns.SmtpSink(sinkFolder);
			}
			return Path.Combine(sinkFolder, "mail");
		}

		private static string sinkFolder;

		/// <summary>
		/// Answers Yes in a message box (its button texts are hidden strings).
		/// </summary>
		private static void Yes(Form box)
		{
			((Dranefen.GUI.Button)box.GetType().GetField("button4ButtonYesNo1Yes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box)).PerformClick();
		}

		/// <summary>
		/// ToDictionary throws if two text boxes share a Name, so this suits only forms whose boxes
		/// all have different names.
		/// </summary>
		private static Dictionary<string, TextBox> TextBoxes(Form form)
		{
			return ControlsOf(form).OfType<TextBox>().ToDictionary(t => t.Name);
		}

		/// <summary>
		/// A WinForms timer ticks on the UI thread's message loop, including the loop of a modal
		/// dialog, so it must be started before the call that shows the form, which returns only
		/// once the form closes. If no form ever matches, the timer keeps ticking.
		/// </summary>
		private static void WhenFormShown(Func<Form, bool> which, Action<Form> action)
		{
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				// Only visible forms count, and the first match in Application.OpenForms wins.
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && which(f));
				if (form == null)
				{
					return;
				}
				// Disposed before the action, since the action often opens further modal loops in
				// which this timer would otherwise tick and act again.
				timer.Dispose();
				action(form);
			};
			timer.Start();
		}

		/// <summary>
		/// Depth first, each control before its children, so buttons nested in panels are found
		/// too.
		/// </summary>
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
