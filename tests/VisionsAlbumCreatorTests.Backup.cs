/*
 * Tests the main window's backup button and the online backup page of its preferences against the
 * local Box.net service that BoxNetServicesTests starts. Each test queues dialog handlers with
 * WhenShown before the click that opens those dialogs. It then checks what the service recorded
 * and what the configuration's stored auth key can reach.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dranefen.BoxNetServices;
using Dranefen.Global;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 001 in the main window: its backup button and the online backup page of its
    /// preferences, against the Box.net stand-in as BoxNetServicesTests starts it.
    /// </summary>
    public partial class VisionsAlbumCreatorTests
    {
        [Fact]
        public void BackupButtonSignsInAndBacksUpTheSavedDesign()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "design.xml");
            using (var box = new BoxNetServicesTests())
            using (MainForm main = OpenPhotoCard())
            {
                SaveAs(main, path);
                // These handlers are queued before the click, since the dialogs the click opens
                // are handled from within it.
                WhenShown<AuthenticationDialog>(BoxNetServicesTests.SignIn);
                WhenShown<BackupDialog>(box.CloseWhenDone);

                Named<Dranefen.GUI.IconButton>(main, "backupButton").PerformClick();

                Assert.Equal(new[] { "1 file(s) backed up." }, box.messages);
                // The upload is looked up in the backup folder of the account whose key the
                // configuration now holds.
                FolderFile uploaded = BoxNetServicesTests.BackupFolder(BoxNetConfiguration.Instance.CurrentAuthKey).Files.Single();
                Assert.Equal("design.xml", uploaded.FileName);
                // The uploaded size must equal the saved design file's size on disk.
                Assert.Equal(new FileInfo(path).Length, uploaded.Size);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void OnlineBackupPageOfThePreferencesSignsInAndShowsTheAccount()
        {
            string shown = null;
            using (new BoxNetServicesTests())
            {
                using (MainForm main = NewMainForm(null))
                {
                    WhenShown<ApplicationPreferences>(preferences =>
                    {
                        // Opens the page whose button's Tag is the BoxNetConfiguration instance.
                        Named<Panel>(preferences, "panel1").Controls.OfType<Dranefen.GUI.IconButton>().Single(b => b.Tag == BoxNetConfiguration.Instance).PerformClick();
                        // Queued here because the sign-in dialog only opens from this page's login
                        // button.
                        WhenShown<AuthenticationDialog>(BoxNetServicesTests.SignIn);
                        Named<Dranefen.GUI.Button>(preferences, "loginButton").PerformClick();
                        // Kept in an outer variable so it is asserted after the dialog and window
                        // have closed.
                        shown = Named<LinkLabel>(preferences, "currentUserNameLabel").Text;
                        Named<Dranefen.GUI.Button>(preferences, "OkButton").PerformClick();
                    });

                    Item<ToolStripMenuItem>(main, "generalPreferencesMenuItem").PerformClick();
                }

                Assert.Equal(BoxNetServicesTests.Login, shown);
                // The stored account is the signed-in one: its token lists the account.
                Assert.NotNull(new BoxNetConnector("YOUR_BOXNET_API_KEY", BoxNetConfiguration.Instance.CurrentAuthKey).GetAccountTree(0, new[] { "nozip" }).Folder);
            }
        }
    }
}
