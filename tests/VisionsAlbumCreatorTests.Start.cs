using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Dranefen.FlickrServices;
using Dranefen.General.Forms;
using Dranefen.Global;
using Dranefen.Global.Licensing;
using Dranefen.Global.UsageStatistics;
using Dranefen.Thumbnails;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 011, the program's start: Program.Main run on an STA thread of its own, as the program
    /// starts, with its registration form, main window, preferences, About and exception dialog.
    /// </summary>
    public partial class VisionsAlbumCreatorTests
    {
        /// <summary>
        /// What the installer leaves on the given date, and a first start's configuration: the
        /// install date the configuration keeps from its first read is dropped from its file.
        /// </summary>
        static void Installed(DateTime date)
        {
            StandIns.Program.Install(AppDomain.CurrentDomain.BaseDirectory, date);
            MainApplication.Configuration.SaveConfiguration();
            string file = Path.Combine(Path.Combine(Dranefen.General.Globals.CustomRoamingAppData, ".Config"), "Unimon.NET.Settings.xml.cfg");
            XDocument settings = XDocument.Load(file);
            settings.Root.Elements("parameter").Where(p => (string)p.Attribute("name") == "InstallationDate").Remove();
            settings.Save(file);
            MainApplication.Configuration = new Dranefen.Global.GlobalConfiguration();
            // Past the launch that opens the share form, and with no update check (no update server).
            MainApplication.Configuration.TotalApplicationLaunches = 3;
            MainApplication.Configuration.CheckForUpdates = false;
        }

        /// <summary>
        /// The shared photo cache's sizes before the program first ran here: the program's online
        /// accounts settings set them from their defaults, which are hidden strings.
        /// </summary>
        static long[] photoCacheSizes;

        static Thread StartProgram(params string[] args)
        {
            ICachingManager cache = FlickrConnector.CacheManager;
            photoCacheSizes = photoCacheSizes ?? new[] { cache.MaximumCacheFolderSize, cache.MaximumCacheBufferSize, cache.MinimumCacheItemSize };
            Thread thread = new Thread(() => Program.Main(args)) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Waits for a shown form of the type that matches, on whatever thread it runs.
        /// </summary>
        static T Shown<T>(Func<T, bool> match = null) where T : Form
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < end)
            {
                try
                {
                    T form = Application.OpenForms.Cast<Form>().ToArray().OfType<T>().FirstOrDefault(f => f.Visible && f.IsHandleCreated && (match == null || match(f)));
                    if (form != null)
                    {
                        return form;
                    }
                }
                catch (InvalidOperationException)
                {
                    // The list changed while it was read.
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("No " + typeof(T).Name + " was shown.");
        }

        static void On(Control control, Action action)
        {
            control.Invoke(action);
        }

        /// <summary>
        /// Clicks on the control's thread without waiting, for clicks that open a modal dialog.
        /// </summary>
        static void ClickLater(Control control, Action click)
        {
            control.BeginInvoke(click);
        }

        /// <summary>
        /// Closes a dialog, again until it has gone: a close that comes before its modal loop is lost.
        /// Then waits for the end of that loop, when ShowDialog destroys the dialog's window.
        /// </summary>
        static void Dismiss(Form form)
        {
            for (int i = 0; i < 50 && form.Visible; i++)
            {
                On(form, form.Close);
                Thread.Sleep(200);
            }
            Assert.False(form.Visible);
            WaitFor(() => !form.IsHandleCreated);
        }

        static void PressButton(Form form, string name)
        {
            On(form, () => Named<Dranefen.GUI.Button>(form, name).PerformClick());
        }

        /// <summary>
        /// Starts the program in its trial and goes past the registration form to the main window.
        /// </summary>
        static MainForm StartInTrial(out Thread program, params string[] args)
        {
            Installed(DateTime.Now);
            program = StartProgram(args);
            PressButton(Shown<RegistrationForm>(), "cancelButton");
            return Shown<MainForm>();
        }

        /// <summary>
        /// A menu of the main window, or one of its items.
        /// </summary>
        static T Item<T>(MainForm main, string name)
        {
            return (T)typeof(MainForm).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(main);
        }

        /// <summary>
        /// Closes the main window, after any dialog a failed test left open, so that the program
        /// ends and the next start is not taken for a second instance.
        /// </summary>
        static void Close(MainForm main, Thread program)
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToArray().Where(f => f != main && f.Visible))
            {
                open.BeginInvoke(new Action(open.Close));
            }
            On(main, main.Close);
            Assert.True(program.Join(30000), "Still open: " + string.Join(", ", Application.OpenForms.Cast<Form>().ToArray().Select(f => f.GetType().Name + (f.Visible ? string.Empty : " (hidden)"))));
            FlickrConnector.CacheManager.SetCacheFolderSize(photoCacheSizes[0]);
            FlickrConnector.CacheManager.SetCacheBufferSize(photoCacheSizes[1]);
            FlickrConnector.CacheManager.SetMinimumCacheItemSize(photoCacheSizes[2]);
        }

        [Fact]
        public void StartOpensTheMainWindowOnTheDesignersWelcomePage()
        {
            Thread program;
            MainForm main = StartInTrial(out program);

            On(main, () => Assert.Equal("welcomeHostedPanel", Named<Dranefen.GUI.PanelsHost>(main, "mainPanelsHost").SelectedPanel.Name));

            Close(main, program);
        }

        /// <summary>
        /// Mono's named mutexes hold within one process only (Mono 6.8; MONO_ENABLE_SHM no longer
        /// shares them), so this holds for a second start in the same process, not for a second
        /// "mono VisionsAlbumCreator.exe".
        /// </summary>
        [Fact]
        public void ASecondStartWhileTheProgramRunsOpensNoSecondWindow()
        {
            Thread program;
            MainForm main = StartInTrial(out program);

            Thread second = StartProgram();
            PressButton(Shown<RegistrationForm>(), "cancelButton");
            Assert.True(second.Join(30000));

            Assert.Single(Application.OpenForms.Cast<Form>().ToArray().OfType<MainForm>());
            Close(main, program);
        }

        [Fact]
        public void AFolderArgumentOpensTheWindowOnThatFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Thread program;
            MainForm main = StartInTrial(out program, folder);

            On(main, () => Assert.Equal(folder, Named<Control>(main, "statusLabel").Text));

            Close(main, program);
            Directory.Delete(folder);
        }

        /// <summary>
        /// Opens the preferences from the Settings button's General item, on the General page.
        /// </summary>
        static ApplicationPreferences OpenPreferences(MainForm main)
        {
            On(main, () =>
            {
                Named<Dranefen.GUI.IconButton>(main, "preferencesButton").PerformClick();
                Assert.True(Item<ContextMenuStrip>(main, "preferencesContextMenu").Visible);
            });
            ClickLater(main, () => Item<ToolStripMenuItem>(main, "generalPreferencesMenuItem").PerformClick());
            return Shown<ApplicationPreferences>();
        }

        /// <summary>
        /// Opens the preferences on the General page, tries another colour, opens the pages, ticks the designer's
        /// "discard layers with transparent areas" and leaves with the named button.
        /// </summary>
        static void ChangeInPreferences(MainForm main, string leaveWith)
        {
            ApplicationPreferences preferences = OpenPreferences(main);
            On(preferences, () =>
            {
                Dranefen.GUI.PanelsHost pages = Named<Dranefen.GUI.PanelsHost>(preferences, "panelsHost");
                Dranefen.GUI.IconButton[] buttons = Named<Panel>(preferences, "panel1").Controls.OfType<Dranefen.GUI.IconButton>().ToArray();
                Assert.Equal(5, buttons.Length);
                Assert.IsType<Dranefen.Global.GlobalConfiguration>(buttons.Single(b => b.Pushed).Tag);
                // A colour tried on the General page re-skins the dialog, and again when it closes.
                NumericUpDown red = Named<NumericUpDown>(preferences, "numRed");
                red.Value = red.Value == 0 ? 1 : 0;
                // Not the online accounts page: its cache sizes default to hidden strings, whose
                // stand-in numbers lie outside its ranges, so it opens only once in-range sizes
                // have been saved.
                foreach (Dranefen.GUI.IconButton button in buttons.Where(b => !(b.Tag is FlickrConfiguration)))
                {
                    button.PerformClick();
                    Assert.IsAssignableFrom<Dranefen.General.ConfigurationPanel>(pages.SelectedPanel.Controls[0]);
                }
                buttons.Single(b => b.Tag == AutoDesignerPanel.Settings).PerformClick();
                Dranefen.GUI.CheckBox discard = Named<Dranefen.GUI.CheckBox>(preferences, "discardLayersWithTransparentAreasCheckBox");
                discard.Checked = !discard.Checked;
                Named<Dranefen.GUI.Button>(preferences, leaveWith).PerformClick();
            });
            // The click returns before the dialog's modal loop ends; ShowDialog then destroys its
            // window, and the main window disposes it, with no exception dialog in between.
            // Closing the main window inside that loop would leave the program running.
            WaitFor(() => preferences.IsDisposed);
        }

        [Fact]
        public void PreferencesKeepAChangeAfterOkAndDropItAfterCancel()
        {
            bool before = AutoDesignerPanel.Settings.DiscardLayersWithTransparentAreas();
            Thread program;
            MainForm main = StartInTrial(out program);
            try
            {
                ChangeInPreferences(main, "OkButton");
                Assert.Equal(!before, new AutoDesignerConfiguration().DiscardLayersWithTransparentAreas());

                ChangeInPreferences(main, "CancelButton");
                Assert.Equal(!before, AutoDesignerPanel.Settings.DiscardLayersWithTransparentAreas());
                Assert.Equal(!before, new AutoDesignerConfiguration().DiscardLayersWithTransparentAreas());
            }
            finally
            {
                Close(main, program);
                AutoDesignerPanel.Settings.SetDiscardLayersWithTransparentAreas(before);
                AutoDesignerPanel.Settings.SaveConfiguration();
            }
        }

        /// <summary>
        /// The thumbnails a job switch makes (the print preview's Pages of -E -ETMP) are in the index
        /// the program's end saves and its next start loads (a new process begins with an empty
        /// index): the General preferences' Clean then deletes only the one whose photo is gone.
        /// </summary>
        [Fact]
        public void ThumbnailsOfAJobSwitchStayCachedAndCleanDeletesOnlyThoseOfDeletedPhotos()
        {
            ThumbnailsManager.ClearThumbnailsData();
            string[] photos = { GlobalTests.NewPhoto(64, 48, true), GlobalTests.NewPhoto(48, 64, true) };
            string list = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tmp");
            File.WriteAllLines(list, photos);
            Installed(DateTime.Now);
            Thread program = StartProgram("-E", "-ETMP", list);
            PressButton(Shown<RegistrationForm>(), "cancelButton");
            Form preview = Shown<Dranefen.GUI.Dialogs.PrintPreviewDialog>();
            WaitFor(() => (bool)preview.Invoke(new Func<bool>(() => Named<Dranefen.GUI.Button>(preview, "btnPageSettings").Visible)));
            PressButton(preview, "btnPageSettings");
            WaitFor(() => (int)preview.Invoke(new Func<int>(() => Named<FlowLayoutPanel>(preview, "flpThumbnails").Controls.Count)) == 2);
            Dismiss(preview);
            Assert.True(program.Join(30000));
            typeof(ThumbnailsManager).GetField("_thumbsData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ThumbnailCollectionData());
            File.Delete(photos[1]);

            MainForm main = StartInTrial(out program);
            ApplicationPreferences preferences = OpenPreferences(main);
            WaitFor(() => (string)preferences.Invoke(new Func<string>(() => Named<Label>(preferences, "lblCachedThumbnailsCount").Text)) == "2");
            ClickLater(preferences, () => Named<Dranefen.GUI.Button>(preferences, "btnCleanThumbnailsData").PerformClick());
            Assert.Contains("1 thumbnails were deleted", DismissedText(f => f != main && f != preferences));
            Assert.Single(Directory.GetFiles(ThumbnailsManager.ThumbnailsFolder, "*" + ThumbnailsManager.ThumbnailExtension));

            Dismiss(preferences);
            Close(main, program);
        }

        [Fact]
        public void AboutOpensFromTheHelpMenu()
        {
            Thread program;
            MainForm main = StartInTrial(out program);
            On(main, () =>
            {
                Named<Dranefen.GUI.IconButton>(main, "readMeButton").PerformClick();
                Assert.True(Item<ContextMenuStrip>(main, "helpStrip").Visible);
            });

            ClickLater(main, () => Item<ToolStripMenuItem>(main, "aboutMenuItem").PerformClick());
            Dranefen.GUI.About about = Shown<Dranefen.GUI.About>();
            Dismiss(about);

            Close(main, program);
        }

        static bool Offer(CommonApplicationHandler handler, params string[] args)
        {
            int i = 0;
            bool continueLoading = true;
            Assert.True(handler.HandleArgument(args, ref i, ref continueLoading));
            Assert.Equal(args.Length - 1, i);
            return continueLoading;
        }

        /// <summary>
        /// The switches as Program offers them. No stand-in is served at the services address then,
        /// so each sending fails and leaves its failure as an event to send later. /Uninstall opens the vendor's uninstall page in the browser, so it is left out.
        /// </summary>
        [Fact]
        public void EachMaintenanceSwitchDoesItsWork()
        {
            CommonApplicationHandler handler = new CommonApplicationHandler();
            Dranefen.Global.GlobalConfiguration configuration = MainApplication.Configuration;
            configuration.SendAnonymousUsageData = true;
            string id = configuration.UniqueID;

            Assert.True(Offer(handler, "/RegenerateID"));
            Assert.NotEqual(id, configuration.UniqueID);

            UsageStatisticsManager.AddUsageInformation(UsageGroup.Update, 0, 1);
            Assert.True(Offer(handler, "/ClearUsageTime"));
            Assert.Equal(string.Empty, configuration.UsageInformationEvents);

            foreach (string[] send in new[] { new[] { "/SendUsageTime" }, new[] { "/SendUsageTimeAllData" }, new[] { "/SendUsageValues", "1", "2", "3" } })
            {
                configuration.UsageInformationEvents = string.Empty;
                UsageStatisticsManager.AddUsageInformation(UsageGroup.Update, 0, 1);
                Assert.Equal(send[0] == "/SendUsageTime", Offer(handler, send));
                WaitFor(() => configuration.UsageInformationEvents.Contains("<TypeID>" + (int)Usage.ErrorSendingInformation + "</TypeID>"));
            }
        }

        [Fact]
        public void WithoutLicenceAMadeUpSerialIsRefusedAndCancelGoesOnInTheTrial()
        {
            Installed(DateTime.Now);
            Thread program = StartProgram();
            RegistrationForm registration = Shown<RegistrationForm>();
            On(registration, () =>
            {
                Named<Control>(registration, "textBox_firstName").Text = "Ann";
                Named<Control>(registration, "textBox_lastName").Text = "Smith";
                Named<Control>(registration, "textBox_email").Text = "ann@example.org";
                Named<Control>(registration, "textBox_serialNumber").Text = "1234-5678-MADE-UP";
            });
            ClickLater(registration, () => Named<Dranefen.GUI.Button>(registration, "okButton").PerformClick());
            Assert.Contains("Serial number is invalid.", DismissedText(f => f != registration && !(f is MainForm)));

            PressButton(registration, "cancelButton");

            Close(Shown<MainForm>(), program);
        }

        /// <summary>
        /// The texts of a shown message that matches, read before it is dismissed.
        /// </summary>
        static string DismissedText(Func<Form, bool> match)
        {
            Form message = Shown(match);
            string text = null;
            On(message, () => text = string.Join(" ", AllControls(message).Select(c => c.Text)));
            Dismiss(message);
            return text;
        }

        static Control[] AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }

        [Fact]
        public void WhenTheTrialIsOverCancelOnTheRegistrationFormEndsTheProgramBeforeItsSwitches()
        {
            Installed(DateTime.Now.AddDays(-20));
            Thread program = StartProgram("-E", "-A", GlobalTests.NewPhoto(64, 48, true));

            PressButton(Shown<RegistrationForm>(), "cancelButton");

            Assert.True(program.Join(30000));
            Assert.Empty(Application.OpenForms.Cast<Form>().ToArray().Where(f => f is MainForm || f is Dranefen.GUI.Dialogs.PrintPreviewDialog));
        }

        [Fact]
        public void AnExceptionOnTheUIThreadReachesTheExceptionDialogWhichReportsIt()
        {
            Thread program;
            MainForm main = StartInTrial(out program);
            PaintEventHandler fail = null;
            fail = (sender, e) =>
            {
                main.Paint -= fail;
                throw new InvalidOperationException("thrown on the UI thread");
            };
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            using (ServicesHost.Serve(new StandIns.Global(folder)))
            {
                // Refresh paints at once: a paint only queued by Invalidate may wait for another.
                ClickLater(main, () =>
                {
                    main.Paint += fail;
                    main.Refresh();
                });

                // Each start in this process has installed its handler, and each shows the dialog:
                // each sends its report, and the dialog closes when it has gone.
                ExceptionDialog dialog = Shown<ExceptionDialog>();
                On(dialog, () => Assert.Equal("thrown on the UI thread", dialog.Exception.Message));
                DateTime quiet = DateTime.Now.AddSeconds(3);
                while (DateTime.Now < quiet)
                {
                    bool ready = false;
                    if (dialog.Visible)
                    {
                        On(dialog, () => ready = dialog.Visible && Named<Dranefen.GUI.Button>(dialog, "butReport").Enabled);
                    }
                    if (ready)
                    {
                        PressButton(dialog, "butReport");
                        quiet = DateTime.Now.AddSeconds(3);
                    }
                    Thread.Sleep(100);
                }
            }

            string[] reports = Directory.GetFiles(Path.Combine(folder, "global", "exceptionreport"));
            Assert.Contains("thrown on the UI thread", Uri.UnescapeDataString(File.ReadAllText(reports[0]).Replace('+', ' ')));
            Close(main, program);
        }

        /// <summary>
        /// F1 asks for the preferences' help page. These machines open no web page (Mono starts no
        /// browser for a link), so the program says it can not open it.
        /// </summary>
        [Fact]
        public void F1InPreferencesOpensItsHelpPage()
        {
            Thread program;
            MainForm main = StartInTrial(out program);
            ApplicationPreferences preferences = OpenPreferences(main);

            ClickLater(preferences, () => typeof(Control).GetMethod("OnHelpRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(preferences, new object[] { new HelpEventArgs(System.Drawing.Point.Empty) }));
            Assert.Contains("Can not open URL", DismissedText(f => f != preferences && !(f is MainForm)));

            Dismiss(preferences);
            WaitFor(() => preferences.IsDisposed);
            Close(main, program);
        }
    }
}
