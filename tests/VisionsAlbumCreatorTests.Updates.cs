using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dranefen.Global;
using Dranefen.Update;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 010 from the program's start: the update check of the main window as it loads, and the
    /// -update switch, against the update-server stand-in served where ServicesBaseUrl points.
    /// </summary>
    public partial class VisionsAlbumCreatorTests
    {
        /// <summary>
        /// The running version, as the program reads it from its assembly, and a newer one.
        /// </summary>
        static readonly string ProgramVersion = ((AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(typeof(MainForm).Assembly, typeof(AssemblyInformationalVersionAttribute))).InformationalVersion;
        static readonly string NewerVersion = new Version(new Version(ProgramVersion).Major + 1, 0, 0, 0).ToString();

        /// <summary>
        /// Serves the update stand-in over the final manifests of the running version and of the
        /// newer one, if given.
        /// </summary>
        static IDisposable UpdateServer(string newer)
        {
            string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            foreach (string version in new[] { ProgramVersion, newer }.Where(v => v != null))
            {
                File.WriteAllText(Path.Combine(data, version + ".xml"),
                    "<ProductVersion><Product>" + ((AssemblyProductAttribute)Attribute.GetCustomAttribute(typeof(MainForm).Assembly, typeof(AssemblyProductAttribute))).Product + "</Product><Version>" + version + "</Version>"
                    + "<MinimumVersionRequired>0.0.0.0</MinimumVersionRequired><Stage>Final</Stage></ProductVersion>");
            }
            return ServicesHost.Serve(new StandIns.Update(data));
        }

        /// <summary>
        /// Opens the main window with an update check due and waits for the check to end; gives
        /// the type and texts of what it opened, if anything, which is then closed (a message box
        /// with its "don't show again" box ticked).
        /// </summary>
        static string CheckAtStart()
        {
            MainApplication.Configuration.TotalApplicationLaunches = 10;
            MainApplication.Configuration.CheckForUpdates = true;
            MainApplication.Configuration.LastUpdateCheck = DateTime.MinValue;
            string seen = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            using (MainForm main = new MainForm(null))
            {
                timer.Tick += (sender, e) =>
                {
                    Form opened = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f != main);
                    if (opened == null)
                    {
                        return;
                    }
                    timer.Stop();
                    seen = opened.GetType().Name + ": " + string.Join(" ", AllControls(opened).Select(c => c.Text).Where(t => t.Length > 0));
                    if (opened is UpdateWizard)
                    {
                        opened.Close();
                        return;
                    }
                    AllControls(opened).OfType<Dranefen.GUI.CheckBox>().Single().Checked = true;
                    AllControls(opened).OfType<Dranefen.GUI.Button>().First(b => b.Visible).PerformClick();
                };
                timer.Start();
                main.Show();
                ((Thread)typeof(UpdateUtils).GetField("updateThread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Join(30000);
                DateTime end = DateTime.Now.AddSeconds(2);
                while (DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            }
            return seen;
        }

        [Fact]
        public void UpdateCheckAtStartOpensTheWizardOnANewerVersion()
        {
            using (UpdateServer(NewerVersion))
            {
                string seen = CheckAtStart();

                Assert.StartsWith("UpdateWizard: ", seen);
            }
        }

        [Fact]
        public void UpdateCheckAtStartStaysQuietWithNoNewerVersion()
        {
            MainApplication.Configuration.ShowUpdateCheckErrors = true;
            using (UpdateServer(null))
            {
                string seen = CheckAtStart();
                Assert.True(seen == null, seen);
            }
        }

        [Fact]
        public void UpdateCheckAtStartWithTheServerDownShowsItsErrorUntilToldNotTo()
        {
            MainApplication.Configuration.ShowUpdateCheckErrors = true;

            Assert.Contains("An error occurred retrieving latest update data.", CheckAtStart());
            Assert.Null(CheckAtStart());
        }

        [Fact]
        public void UpdateSwitchRunsTheWizardAloneAgainstTheServer()
        {
            using (UpdateServer(NewerVersion))
            {
                Installed(DateTime.Now);
                Thread program = StartProgram("-update");
                PressButton(Shown<Dranefen.Global.Licensing.RegistrationForm>(), "cancelButton");
                UpdateWizard wizard = Shown<UpdateWizard>();
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>().ToArray(), f => f is MainForm && f.Visible);

                On(wizard, () => Named<Dranefen.GUI.Button>(wizard, "_butNext").PerformClick());
                WaitFor(() => ((string)wizard.Invoke(new Func<string>(() => Named<Label>(wizard, "labelNewVersion").Text)) ?? string.Empty).Contains(NewerVersion));
                Dismiss(wizard);

                Assert.True(program.Join(30000));
            }
        }
    }
}
