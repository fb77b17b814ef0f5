using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dranefen.BoxNetServices;
using Dranefen.Global;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 001, the online backup: the backup dialog started by the program's -D switch, its
    /// sign-in and the connector and uploader it drives, against the Box.net stand-in
    /// (stubs/services/Box.cs) on 127.0.0.1.
    /// </summary>
    public class BoxNetServicesTests : IDisposable
    {
        internal const string Login = "user@example.com";
        const string Password = "secret";

        readonly IDisposable served;
        readonly string data = Path.Combine(Path.GetTempPath(), "box" + Guid.NewGuid().ToString("N"));
        internal readonly List<string> messages = new List<string>();

        /// <summary>
        /// Starts the stand-in with one account, points the program's Box.net addresses at it and
        /// forgets the stored account.
        /// </summary>
        public BoxNetServicesTests()
        {
            Directory.CreateDirectory(Path.Combine(data, "box"));
            File.WriteAllText(Path.Combine(data, "box", "users.txt"), Login + " " + Password);
            served = ServicesHost.Serve(new StandIns.Box(data));
            string box = new Uri(MainApplication.ServicesBaseUrl).GetLeftPart(UriPartial.Authority) + "/box";
            WebServices.RESTServer = box + "/api";
            WebServices.Login = box;
            WebServices.Upload = box + "/upload/";
            BoxNetConfiguration.Instance.CurrentAuthKey = string.Empty;
            BoxNetConfiguration.Instance.CurrentAccountTitle = string.Empty;
            BoxNetConfiguration.Instance.BackupFolderNameStyle = BackupFolderNameStyle.Normal;
        }

        public void Dispose()
        {
            served.Dispose();
            Directory.Delete(data, true);
        }

        string NewFile(string name, int size)
        {
            string path = Path.Combine(data, name);
            var bytes = new byte[size];
            new Random(size).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Runs the program's command line as its start does; the dialogs it opens are driven by
        /// the handlers given for them.
        /// </summary>
        void RunCommandLine(params string[] args)
        {
            int i = 0;
            bool continueLoading = true;
            MainApplication.HandleCmdLineArgument(args, ref i, ref continueLoading);
            Assert.False(continueLoading);
        }

        /// <summary>
        /// Signs in on the login page of the dialog as a user does: the site link, the address
        /// copied to the clipboard and opened (here fetched with the account's login), then
        /// "continue after login".
        /// </summary>
        internal static void SignIn(AuthenticationDialog dialog)
        {
            Link(Named<LinkLabel>(dialog, "loginLabel"));
            Link(Named<LinkLabel>(dialog, "openInBrowserLabel"));
            ((ToolStripMenuItem)dialog.GetType().GetField("copyUrlToClipboardMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
            new WebClient().DownloadString(Clipboard.GetText() + "&login=" + Uri.EscapeDataString(Login) + "&password=" + Password);
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Named<LinkLabel>(dialog, "nextButtonLabel"), new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Once the backup dialog has finished (its button reads Close), keeps the text of its
        /// report of the failures (if any, which it then closes) and its status line, and closes it
        /// with the mouse (keeping what that throws).
        /// </summary>
        internal void CloseWhenDone(BackupDialog dialog)
        {
            var button = Named<Dranefen.GUI.Button>(dialog, "closeButton");
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                if (button.Text != "Close")
                    return;
                Form report = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Owner == dialog);
                if (report != null)
                {
                    if (!report.Visible)
                        return;
                    messages.Add(string.Join(" ", Controls(report).OfType<Label>().Select(l => l.Text)));
                    Controls(report).OfType<Dranefen.GUI.Button>().First(b => b.Visible).PerformClick();
                    return;
                }
                timer.Dispose();
                messages.Add(Named<Label>(dialog, "statusLabel").Text);
                try
                {
                    MouseClick(button);
                }
                catch (Exception e)
                {
                    messages.Add(e.Message);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Presses and releases the left mouse button on the control, as its window gets them.
        /// </summary>
        internal static void MouseClick(Control control)
        {
            const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, MK_LBUTTON = 1;
            Message down = Message.Create(control.Handle, WM_LBUTTONDOWN, (IntPtr)MK_LBUTTON, (IntPtr)((5 << 16) | 5));
            Message up = Message.Create(control.Handle, WM_LBUTTONUP, IntPtr.Zero, (IntPtr)((5 << 16) | 5));
            control.WindowTarget.OnMessage(ref down);
            control.WindowTarget.OnMessage(ref up);
        }

        internal static Folder BackupFolder(string token)
        {
            FolderTree tree = new BoxNetConnector("YOUR_BOXNET_API_KEY", token).GetAccountTree(0, new[] { "nozip" });
            Folder root = tree.GetFolder("Visions Backup", false);
            return root == null ? null : root.GetFolder(DateTime.Now.ToString("yyyy-MM-dd"), false);
        }

        /// <summary>
        /// Signs the account in through a ticket, as the sign-in page does, and gives its token.
        /// </summary>
        static string NewToken()
        {
            var connector = new BoxNetConnector("YOUR_BOXNET_API_KEY", null);
            string ticket = connector.GetTicket();
            new WebClient().DownloadString(connector.GetAuthUrl(ticket) + "&login=" + Uri.EscapeDataString(Login) + "&password=" + Password);
            return connector.GetAuthToken(ticket).AuthTokenString;
        }

        [Fact]
        public void DropSwitchWithOneFileSignsInAndBacksItUp()
        {
            string file = NewFile("photo.jpg", 40000);
            WhenShown<AuthenticationDialog>(SignIn);
            WhenShown<BackupDialog>(CloseWhenDone);

            RunCommandLine("-D", "-D", file);

            Assert.Equal(new[] { "1 file(s) backed up." }, messages);
            Assert.Equal(Login, BoxNetConfiguration.Instance.CurrentAccountTitle);
            FolderFile uploaded = BackupFolder(BoxNetConfiguration.Instance.CurrentAuthKey).Files.Single();
            Assert.Equal("photo.jpg", uploaded.FileName);
            Assert.Equal(40000, uploaded.Size);
        }

        [Fact]
        public void DropListSwitchCreatesAnAccountAndBacksUpTheListedFiles()
        {
            string list = Path.Combine(data, "list.tmp");
            File.WriteAllLines(list, new[] { NewFile("a.jpg", 100), NewFile("b.jpg", 70000) });
            WhenShown<AuthenticationDialog>(dialog =>
            {
                Named<TextBox>(dialog, "txtProfileEmail").Text = "new@example.com";
                Named<TextBox>(dialog, "txtProfileConfPwd").Text = "password";
                Named<TextBox>(dialog, "txtProfileConfEmail").Text = "password";
                Named<Dranefen.GUI.Button>(dialog, "btnCreateProfile").PerformClick();
            });
            WhenShown<BackupDialog>(CloseWhenDone);

            RunCommandLine("-D", "-DT", list);

            Assert.Equal(new[] { "2 file(s) backed up." }, messages);
            Assert.Equal("new@example.com", BoxNetConfiguration.Instance.CurrentAccountTitle);
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, BackupFolder(BoxNetConfiguration.Instance.CurrentAuthKey).Files.Select(f => f.FileName).OrderBy(n => n));
        }

        [Fact]
        public void DropListSwitchWithAnEmptyListSaysSoAndBacksUpNothing()
        {
            string list = Path.Combine(data, "empty.tmp");
            File.WriteAllText(list, string.Empty);
            WhenShown<Form>(form =>
            {
                messages.Add(string.Join(" ", Controls(form).OfType<Label>().Select(l => l.Text).Where(t => t.Length > 0)));
                Controls(form).OfType<Dranefen.GUI.Button>().First(b => b.Visible).PerformClick();
            });

            RunCommandLine("-D", "-DT", list);

            Assert.Contains("No image files found.", messages.Single());
            Assert.Equal(string.Empty, BoxNetConfiguration.Instance.CurrentAuthKey);
        }

        [Fact]
        public void BackupWithARevokedAccountReportsTheFailure()
        {
            string token = NewToken();
            new BoxNetConnector("YOUR_BOXNET_API_KEY", token).Logout();
            BoxNetConfiguration.Instance.CurrentAuthKey = token;
            string list = Path.Combine(data, "list.tmp");
            File.WriteAllLines(list, new[] { NewFile("a.jpg", 10), NewFile("b.jpg", 20) });
            WhenShown<BackupDialog>(CloseWhenDone);

            RunCommandLine("-D", "-DT", list);

            Assert.Equal(2, messages.Count);
            Assert.Contains("The user is not authenticated", messages[0]);
            // It failed before the first file: neither is backed up.
            Assert.Equal("2 of 2 file(s) could not be backed up.", messages[1]);
        }

        [Fact]
        public void AnUploadWhoseReplyFailsRaisesUploadFailed()
        {
            var connector = new BoxNetConnector("YOUR_BOXNET_API_KEY", NewToken());
            WebServices.Upload = WebServices.Login + "/nowhere/";
            var failures = new List<string>();
            var uploader = new BoxNetFileUploader(connector, File.OpenRead(NewFile("a.jpg", 40000)), "a.jpg", UploadMode.Upload, "0", false);
            uploader.UploadFailed += (sender, e) => failures.Add(e.UploadResult.Status);

            uploader.UploadPhotoAndWait();

            Assert.Contains("404", failures.Single());
        }

        /// <summary>
        /// Runs the action on the UI thread once a form of the type is shown (after the timer's
        /// tick, as what the action starts may open a message box).
        /// </summary>
        static void WhenShown<T>(Action<T> action) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                form.BeginInvoke(new Action(() => action(form)));
            };
            timer.Start();
        }

        static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in Controls(control))
                    yield return child;
            }
        }

        static T Named<T>(Control parent, string name) where T : Control
        {
            return Controls(parent).OfType<T>().Single(c => c.Name == name);
        }

        static void Link(LinkLabel label)
        {
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0]) });
        }
    }
}
