using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Dranefen.Global;
using Dranefen.Update;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 010, updates: the update wizard against the update-server stand-in
    /// (stubs/services/Update.cs) on 127.0.0.1, and the file-level update engine.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// The product name written into every manifest and passed to the wizard.
        /// </summary>
        const string Product = "Visions Album Creator";

        readonly IDisposable served;
        /// <summary>
        /// xunit creates one instance per test, so each test gets its own folder of manifests and
        /// its own installed file.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "updates" + Guid.NewGuid().ToString("N"));
        readonly string installed;
        readonly UpdateServerDetails server;
        readonly List<string> messages = new List<string>();

        /// <summary>
        /// Starts the stand-in with the manifests of 1.0.0.0 (the running version), 1.1.0.0 (final)
        /// and 1.2.0.0 (beta). The installer of 1.1.0.0 is a program (started by Mono on Linux)
        /// that writes its arguments to the file its first argument names.
        /// </summary>
        public UpdateTests()
        {
            // Mono keeps the registry in files under MONO_REGISTRY_PATH, read at the first use.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
            // The file that the compiled installer, and tool.exe in the engine test, write their
            // arguments to; Installed() polls for it.
            installed = Path.Combine(data, "installed.txt");
            string updates = Path.Combine(data, "updates");
            Directory.CreateDirectory(updates);
            CompileInstaller(Path.Combine(updates, "Setup-1.1.0.0.exe"));
            WriteManifest("1.0.0.0", "Final", string.Empty);
            // The path is quoted so that a temp path with spaces stays one argument; the installer
            // then writes "<path> /quiet", which the first test expects.
            WriteManifest("1.1.0.0", "Final", "<DirectDownloadUrl>Setup-1.1.0.0.exe</DirectDownloadUrl><InstallerArguments>\"" + installed + "\" /quiet</InstallerArguments>");
            WriteManifest("1.2.0.0", "Beta", string.Empty);

            // Kept so Dispose can end the serving; after that, ServicesHost answers every request
            // with 404.
            served = ServicesHost.Serve(new StandIns.Update(data));
            server = new UpdateServerDetails(MainApplication.ServicesBaseUrl.TrimEnd('/'), null, null, "Updates");
        }

        public void Dispose()
        {
            // Serving ends before the folder is deleted, so no request is answered from a
            // half-deleted folder.
            served.Dispose();
            Directory.Delete(data, true);
        }

        static void CompileInstaller(string path)
        {
            var options = new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = path };
            // The program writes to the file its first argument names all its arguments joined by
            // spaces, so that file's own path is the first word of its content.
            var result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(options,
                "class Installer { static void Main(string[] args) { System.IO.File.WriteAllText(args[0], string.Join(\" \", args)); } }");
            // A compile error fails the test here rather than later as a missing file.
            Assert.Empty(result.Errors);
        }

        /// <summary>
        /// What the installer wrote, once it has written it (or null after a few seconds).
        /// </summary>
        string Installed()
        {
            // Up to 50 polls of 100 ms, about five seconds, until the file exists and isn't empty,
            // since it is written by another process that may create it before filling it.
            for (int i = 0; i < 50 && (!File.Exists(installed) || new FileInfo(installed).Length == 0); i++)
                Thread.Sleep(100);
            // Null means the installer never wrote anything, which the wrong-hash test expects.
            return File.Exists(installed) ? File.ReadAllText(installed) : null;
        }

        void WriteManifest(string version, string stage, string installer)
        {
            File.WriteAllText(Path.Combine(data, "updates", version + ".xml"),
                "<ProductVersion><Product>" + Product + "</Product>" + installer + "<Version>" + version + "</Version>"
                + "<MinimumVersionRequired>1.0.0.0</MinimumVersionRequired><Stage>" + stage + "</Stage>"
                + "<Meta><Changes><Change Type=\"New\">New in " + version + "</Change><Change Type=\"Fix\">Fixed in " + version + "</Change></Changes></Meta>"
                + "</ProductVersion>");
        }

        /// <summary>
        /// The wizard as the menu opens it, driven through its pages: Next to look for updates,
        /// then Next to download and install; each message box is answered by the button at the
        /// place the choice gives (0 for OK or Yes, 1 for No).
        /// </summary>
        void RunWizard(Func<string, int> answer)
        {
            // Set to true so the first page's check box is ticked, which the run records as
            // "Non-final True" before unticking it; the first test expects the preference false
            // afterwards.
            MainApplication.Configuration.CheckForNonFinalVersions = true;
            using (UpdateWizard wizard = new UpdateWizard(ApplicationLocations.FromRunningApplication(), server, Product, new SerializableVersion("1.0.0.0"), ReleaseStage.Final, true))
            {
                int step = 0;
                // A box stays visible for some ticks after its click is queued; the set makes each
                // box be recorded and answered only once.
                var answered = new HashSet<Form>();
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                // Buttons are pressed after the tick, as what they start may open a message box.
                timer.Tick += delegate
                {
                    // Any visible form other than the wizard is taken as a message box to answer.
                    Form box = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f != wizard);
                    if (box != null)
                    {
                        if (!answered.Add(box))
                            return;
                        // The recorded text is the caption, a colon, then the non-empty label
                        // texts joined by spaces, such as "PleaseWait: UpdateDownloaded"; answer
                        // chooses from this text.
                        string text = box.Text + ": " + string.Join(" ", Controls(box).OfType<Label>().Select(l => l.Text).Where(t => t.Length > 0));
                        messages.Add(text);
                        // answer's result indexes the box's visible skinned buttons in depth-first
                        // order; ElementAt throws for an index past the last one.
                        box.BeginInvoke(new Action(Controls(box).OfType<Dranefen.GUI.Button>().Where(b => b.Visible).ElementAt(answer(text)).PerformClick));
                    }
                    else if (step < 2 && wizard.Visible && Named<Dranefen.GUI.Button>(wizard, "_butNext").Enabled)
                    {
                        // The box on the first page opens as the preferences say; unticked, it
                        // asks for final versions only.
                        if (step == 0)
                        {
                            // The check box is read before it is unticked, so the message shows
                            // what the preference opened it with.
                            messages.Add("Non-final " + Named<Dranefen.GUI.CheckBox>(wizard, "checkBoxNonFinalSearch").Checked);
                            Named<Dranefen.GUI.CheckBox>(wizard, "checkBoxNonFinalSearch").Checked = false;
                        }
                        // True on the second page only: step is 0 at the first Next and 1 at the
                        // second, and at 2 the branch stops pressing Next.
                        if (step++ == 1)
                        {
                            messages.Add(Named<Label>(wizard, "labelCurrentVersion").Text + " -> " + Named<Label>(wizard, "labelNewVersion").Text);
                            messages.AddRange(Named<ListView>(wizard, "listViewNews").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
                        }
                        wizard.BeginInvoke(new Action(Named<Dranefen.GUI.Button>(wizard, "_butNext").PerformClick));
                    }
                };
                timer.Start();
                // ShowDialog runs the message loop the timer ticks on and returns when the wizard
                // closes; only then is the timer disposed.
                wizard.ShowDialog();
                timer.Dispose();
            }
        }

        [Fact]
        public void WizardShowsTheNewVersionDownloadsAndStartsItsInstaller()
        {
            // Every box is answered with its first button.
            RunWizard(message => 0);

            Assert.Equal(new[]
            {
                "Non-final True",
                "CurrentAppVersionIs 1.0.0.0 Final -> CurrentAppVersionIs 1.1.0.0 Final",
                "New New in 1.1.0.0",
                "Fix Fixed in 1.1.0.0",
                "PleaseWait: UpdateDownloaded",
            }, messages);
            // The installer got the quoted path and /quiet from the manifest's arguments and wrote
            // them joined by a space.
            Assert.Equal(installed + " /quiet", Installed());
            // Unticking the box on the first page is expected to be saved back to the preference.
            Assert.False(MainApplication.Configuration.CheckForNonFinalVersions);
        }

        [Fact]
        public void InstallerWithAWrongHashIsOfferedAgainAndNotStarted()
        {
            WriteManifest("1.1.0.0", "Final", "<DirectDownloadUrl>Setup-1.1.0.0.exe</DirectDownloadUrl><InstallerMD5Hash>00000000000000000000000000000000</InstallerMD5Hash><InstallerArguments>\"" + installed + "\"</InstallerArguments>");

            // messages already holds the text when answer runs, so a message's first showing has
            // count 1 and gets button 0, and its second has count 2 and gets button 1.
            RunWizard(message => messages.Count(m => m == message) < 2 ? 0 : 1);

            // Button 0 on the first hash error offers the download again, and button 1 on the
            // second ends the run.
            Assert.Equal(2, messages.Count(m => m == "InvalidUpdaterDownloaded: InvalidUpdaterMD5"));
            // The installer never ran, so Installed() gives null after its wait.
            Assert.Null(Installed());
        }

        /// <summary>
        /// The file-level engine on two manifests of an application folder: an upgrade whose file
        /// and registry value changed, are new and are gone is backed up, applied as its items say
        /// and restored; the pre-process command runs from the application folder, and the pending
        /// actions are written and read back.
        /// </summary>
        [Fact]
        public void EngineBacksUpAndRestoresAndKeepsPendingActions()
        {
            string app = Path.Combine(data, "app");
            Directory.CreateDirectory(app);
            // tool.exe is the same argument-writing program, used below as the pre-process
            // command.
            CompileInstaller(Path.Combine(app, "tool.exe"));
            // A unique key under HKCU, so runs share no values; it is deleted after the restore
            // check.
            string key = @"Software\UpdateTests" + Guid.NewGuid().ToString("N");
            Func<string, string, string> value = (name, text) => "<RegistryValue><Hive>CurrentUser</Hive><Key>" + key + "</Key><ValueKind>String</ValueKind><ValueName>" + name + "</ValueName><Value>" + text + "</Value></RegistryValue>";
            // The text "old" or "new" goes into the MD5Hash field, so the item list below shows
            // which manifest each file came from.
            Func<string, string, string> file = (name, hash) => "<File><Name>" + name + "</Name><LocalPath>%APPLICATION_FOLDER%</LocalPath><MD5Hash>" + hash + "</MD5Hash></File>";
            Func<string, string, string, ProductVersion> manifest = (version, text, only) => UpdateInfoManager.GetProductVersionDetails(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(
                "<ProductVersion><Product>Engine</Product><Version>" + version + "</Version>"
                + "<PreprocessCommands><Command><Filename>%APPLICATION_FOLDER%/tool.exe</Filename><Arguments>\"" + installed + "\" pre-process</Arguments><Wait>true</Wait></Command></PreprocessCommands>"
                + "<Content><Registry>" + value("Setting", text) + value(only + "Setting", text) + "</Registry>"
                + "<Files>" + file("Data.txt", text) + file(only + ".txt", text) + "</Files></Content></ProductVersion>")));
            ProductVersion current = manifest("1.0.0.0", "old", "Old"), next = manifest("1.1.0.0", "new", "New");
            File.WriteAllText(Path.Combine(app, "Data.txt"), "installed");
            File.WriteAllText(Path.Combine(app, "Old.txt"), "installed");
            foreach (VersionRegistryValue installedValue in current.Content.Registry)
                installedValue.SetValue();
            // Gives the contents of Data.txt, New.txt and Old.txt, then the values Setting,
            // NewSetting and OldSetting, with "-" for each one that is missing.
            Func<string[]> state = () =>
            {
                using (RegistryKey values = Registry.CurrentUser.OpenSubKey(key))
                    return new[] { "Data.txt", "New.txt", "Old.txt" }.Select(name => File.Exists(Path.Combine(app, name)) ? File.ReadAllText(Path.Combine(app, name)) : "-")
                        .Concat(new[] { "Setting", "NewSetting", "OldSetting" }.Select(name => (string)values.GetValue(name) ?? "-")).ToArray();
            };

            // AvailableVersion is loaded by name from the assembly of UpdateItem and created and
            // called by reflection, with the locations, the new manifest and then the installed
            // one.
            Type availableVersion = typeof(UpdateItem).Assembly.GetType("Dranefen.Update.AvailableVersion");
            object update = Activator.CreateInstance(availableVersion, new ApplicationLocations(app, Path.Combine(app, "main.exe")), next, current);
            var items = (List<UpdateItem>)availableVersion.GetMethod("GetUpdatedItems").Invoke(update, null);
            Assert.Equal(UpdateType.Upgrade, availableVersion.GetMethod("GetUpdateType").Invoke(update, null));
            // Shared items are Updated, New ones Added and Old ones Deleted; Added and Updated
            // items carry the new manifest's text, Deleted ones the old one's.
            Assert.Equal(new[] { "Updated Data.txt new", "Added New.txt new", "Deleted Old.txt old", "Added NewSetting new", "Deleted OldSetting old", "Updated Setting new" },
                items.Select(i => i.State + " " + (i.Item is VersionFile ? ((VersionFile)i.Item).Name + " " + ((VersionFile)i.Item).MD5Hash : ((VersionRegistryValue)i.Item).ValueName + " " + ((VersionRegistryValue)i.Item).Value)).ToArray());
            // Every item is backed up with its state before any change, so Restore below has the
            // old file or value to put back, or knows to remove an added one.
            foreach (UpdateItem item in items)
                ((IRestorable)item.Item).Backup(item.State);
            // Applies the update by hand: deleted items are removed, values are set from the new
            // manifest, and other files are overwritten with "changed".
            foreach (UpdateItem item in items)
            {
                VersionFile itemFile = item.Item as VersionFile;
                if (itemFile == null && item.State == VersionObjectState.Deleted)
                    ((VersionRegistryValue)item.Item).DeleteValue();
                else if (itemFile == null)
                    ((VersionRegistryValue)item.Item).SetValue();
                else if (item.State == VersionObjectState.Deleted)
                    File.Delete(itemFile.FullName);
                else
                    File.WriteAllText(itemFile.FullName, "changed");
            }
            Assert.Equal(new[] { "changed", "changed", "-", "new", "new", "-" }, state());
            foreach (UpdateItem item in items)
                ((IRestorable)item.Item).Restore(item.State);
            Assert.Equal(new[] { "installed", "-", "installed", "old", "-", "old" }, state());
            Registry.CurrentUser.DeleteSubKeyTree(key);

            // Installing a version where none is: an upgrade that adds everything.
            object install = availableVersion.GetMethod("CreateForCurrentApplication").Invoke(null, new object[] { new ApplicationLocations(app, Path.Combine(app, "main.exe")), next });
            // With no installed version, only the new manifest is given, and every item is
            // expected to come out Added.
            Assert.Equal(UpdateType.Upgrade, availableVersion.GetMethod("GetUpdateType").Invoke(install, null));
            Assert.All((List<UpdateItem>)availableVersion.GetMethod("GetUpdatedItems").Invoke(install, null), i => Assert.Equal(VersionObjectState.Added, i.State));

            // Runs tool.exe with the quoted path and "pre-process", which Installed() then reads
            // back as "<path> pre-process".
            next.PreprocessCommands[0].Execute();
            Assert.Equal(installed + " pre-process", Installed());

            // The replacement file exists beside Data.txt under the pending-action extension
            // before the action names it.
            File.WriteAllText(Path.Combine(app, "Data.txt." + FileHelper.PendingActionFileExtension), "new");
            // The process IDs and the command given here are checked after the XML round trip.
            var pending = new PendingActions(new[] { 42 }, app, "main.exe", true);
            pending.AddPendingFileAction(new PendingFileAction("Replace", "Data.txt." + FileHelper.PendingActionFileExtension, "Data.txt", app));
            pending.AddPendingCommand(next.PreprocessCommands[0]);
            var serializer = new XmlSerializer(typeof(PendingActions));
            var written = new StringWriter();
            serializer.Serialize(written, pending);
            var read = (PendingActions)serializer.Deserialize(new StringReader(written.ToString()));
            // Count is expected to be 1 after one file action and one command were added.
            Assert.Equal(1, read.Count);
            Assert.Equal(new[] { 42 }, read.MainModuleProcesIDs);
            Assert.Equal("main.exe", read.CommandToExecuteWhenDone);
            var rewritten = new StringWriter();
            serializer.Serialize(rewritten, read);
            // Serializing what was read must give the same XML again, so no serialized field is
            // lost in the round trip.
            Assert.Equal(written.ToString(), rewritten.ToString());
        }

        static IEnumerable<Control> Controls(Control parent)
        {
            // Each control is yielded before its children, recursively, so controls nested in
            // panels are found.
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in Controls(control))
                    yield return child;
            }
        }

        static T Named<T>(Control parent, string name) where T : Control
        {
            // Single throws unless exactly one control of the type has the name.
            return Controls(parent).OfType<T>().Single(c => c.Name == name);
        }
    }
}
