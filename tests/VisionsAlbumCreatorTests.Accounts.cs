using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dranefen.FlickrServices;
using Dranefen.GUI;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// Part 011's online photo accounts, against the Flickr stand-in (stubs/services/Flickr.cs) on
    /// 127.0.0.1: the accounts page of the preferences, the designer's photos tab with its
    /// gallery, the command line upload and the designer's upload.
    /// </summary>
    public partial class VisionsAlbumCreatorTests
    {
        const string StandInUser = "10000001@N00";
        /// <summary>
        /// Written only into photo0's EXIF data; reading the date from EXIF must give back exactly
        /// this value.
        /// </summary>
        static readonly DateTime ExifTaken = new DateTime(2009, 7, 14, 10, 20, 30);
        /// <summary>
        /// Guards flickrStarted, so tests that run at the same time start one listener on the
        /// prefix, not several.
        /// </summary>
        static readonly object FlickrLock = new object();
        static bool flickrStarted;

        /// <summary>
        /// Starts the stand-in once, where the tests' App.config points the program's service
        /// settings, over "photo0" (with an EXIF date), "photo1" (tagged beach and "summer
        /// holiday") and "photo2".
        /// </summary>
        static void StartFlickrStandIn()
        {
            lock (FlickrLock)
            {
                if (flickrStarted)
                    return;
                // A folder name unique to this start; the "N" format gives the GUID's 32 hex
                // digits with no dashes.
                string data = Path.Combine(Path.GetTempPath(), "accounts" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(data);
                for (int i = 0; i < 3; i++)
                    File.WriteAllBytes(Path.Combine(data, "photo" + i + ".jpg"), FlickrServicesTests.NewJpeg(i == 0 ? ExifTaken : (DateTime?)null));
                // The ".tags" file beside photo1 gives its tags; the quotes make "summer holiday"
                // one tag next to beach.
                File.WriteAllText(Path.Combine(data, "photo1.jpg.tags"), "beach \"summer holiday\"");
                var standIn = new StandIns.Flickr(data);
                Directory.Delete(data, true);
                var listener = new HttpListener();
                // FlickrRestUrl is read from the running executable's own configuration;
                // GetLeftPart keeps only scheme, host and port, and the trailing slash that
                // HttpListener prefixes require makes the listener take every path on that
                // authority.
                string url = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["FlickrRestUrl"].Value;
                listener.Prefixes.Add(new Uri(url).GetLeftPart(UriPartial.Authority) + "/");
                listener.Start();
                // A background thread, so it does not keep the process alive after the tests end;
                // it handles requests one at a time, in the order GetContext returns them.
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        if (!standIn.Handle(context))
                            context.Response.StatusCode = 404;
                        // Close sends the response; until it is called the client keeps waiting.
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                // Set only once the listener has started, so an exception before that leaves it
                // false and the next call tries again.
                flickrStarted = true;
            }
        }

        /// <summary>
        /// An account connected with the given permission, made the active one; disposing it
        /// removes the accounts again.
        /// </summary>
        sealed class ConnectedAccount : IDisposable
        {
            /// <summary>
            /// The connector the program itself hands out once the token is set, so the tests query
            /// the service as the account the program now uses.
            /// </summary>
            public readonly FlickrConnector Connector;

            public ConnectedAccount(PermissionLevels permission)
            {
                StartFlickrStandIn();
                UsableCacheSettings();
                FlickrConfiguration settings = AppServices.SynchronizerConfiguration;
                FlickrConnector connector = settings.CreateConnector(TargetProvider.Flickr);
                // The frob ties the approval and the token request together: fetching the approval
                // URL plays the user's approval in a browser, and only then is the token asked for
                // with the same frob.
                string frob = connector.Auth_GetFrob();
                new WebClient().DownloadString(connector.Auth_CreateApplicationApprovalUrl(frob, permission));
                Auth auth = connector.Auth_GetToken(frob);
                // The account is added, saved and then made active by its token, in that order.
                settings.GetAccounts().AddProvider(TargetProvider.Flickr, auth.User.NSID, auth.Token, auth.User.UserName);
                settings.SaveAccounts();
                settings.SetToken(auth.Token);
                Connector = AppServices.Instance.GetFlickrConnector();
            }

            /// <summary>
            /// Removes every account, not only this one, so the next test starts with none.
            /// </summary>
            public void Dispose()
            {
                ForgetAccounts();
            }
        }

        /// <summary>
        /// Clears the list, saves that, and resets the token alongside, so no account stays active
        /// after a test.
        /// </summary>
        static void ForgetAccounts()
        {
            FlickrConfiguration settings = AppServices.SynchronizerConfiguration;
            settings.GetAccounts().ClearAll();
            settings.SaveAccounts();
            settings.SetToken(string.Empty);
        }

        /// <summary>
        /// Reads a private instance field by name from the object's runtime type; private fields
        /// declared only on a base class are not found this way, and a wrong name makes GetField
        /// return null so GetValue throws NullReferenceException.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Invokes a private instance method by name, choosing among overloads: candidates need the
        /// same parameter count and each argument must fit its parameter, a null fitting any. They
        /// are then ranked by how many parameter types equal some argument's exact runtime type, so
        /// for ShowContextMenu(image, Point) an overload taking (GraphicImage, Point) scores 2 and
        /// beats one taking (object, Point) at 1. First throws InvalidOperationException when
        /// nothing fits.
        /// </summary>
        static void Call(object owner, string name, params object[] arguments)
        {
            owner.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length == arguments.Length
                    && m.GetParameters().Select((p, i) => arguments[i] == null || p.ParameterType.IsInstanceOfType(arguments[i])).All(b => b))
                .OrderByDescending(m => m.GetParameters().Count(p => arguments.Any(a => a != null && a.GetType() == p.ParameterType))).First()
                .Invoke(owner, arguments);
        }

        /// <summary>
        /// Runs the action on the UI thread once a form of the type is shown (a modal one too).
        /// </summary>
        static void WhenShown<T>(Action<T> action) where T : Form
        {
            // A Windows Forms timer raises Tick on the UI thread's message loop, which also runs
            // inside a modal dialog's loop, so the action gets to a dialog that a blocking
            // PerformClick opened; it polls every 100 ms.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The most recently opened visible form of the type; hidden ones are skipped.
                T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
                if (form != null)
                {
                    // Disposed before the action runs, so the action runs once even if it opens a
                    // modal loop in which Tick would fire again.
                    timer.Dispose();
                    action(form);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next message box with the button of the given field, giving its text.
        /// </summary>
        static Func<string> AnswerMessage(string button)
        {
            // Stays null until the box has been answered, so a test that asserts NotNull on the
            // result checks that a box appeared at all.
            string text = null;
            WhenShown<FormMessageOkCancel>(box =>
            {
                // Read before the click, since the click closes the box.
                text = Field<System.Windows.Forms.Label>(box, "labelMessage").Text;
                Field<Dranefen.GUI.Button>(box, button).PerformClick();
            });
            return () => text;
        }

        /// <summary>
        /// Stored cache sizes that the accounts page can show and the cache can use: the defaults
        /// are hidden strings, whose placeholders (the ids' digits) are out of the page's ranges.
        /// </summary>
        static void UsableCacheSettings()
        {
            // Each call stores one setting in the shared configuration, so the values remain for
            // the tests that follow.
            FlickrConfiguration settings = AppServices.SynchronizerConfiguration;
            settings.SetCacheFolderSize(250000000);
            settings.SetCacheBufferSize(50000000);
            settings.SetMinimumCacheItemSize(5000);
            settings.SetRetryCount(3);
        }

        /// <summary>
        /// The accounts page (CachePanel) in the shown window.
        /// </summary>
        static CachePanel ShowAccountsPage(Form form)
        {
            // The settings go in before the page reads them.
            UsableCacheSettings();
            CachePanel page = (CachePanel)AppServices.SynchronizerConfiguration.ConfigurationPanel;
            page.Dock = DockStyle.Fill;
            form.Controls.Add(page);
            // The form is shown first; UpdateConfigurationPanel then fills the page from the
            // stored settings.
            form.Show();
            page.UpdateConfigurationPanel();
            return page;
        }

        /// <summary>
        /// The designer's photos tab, opened on a new design, with the account's photos loaded in
        /// pages of the given size.
        /// </summary>
        static PhotoGalleryControl ShowAccountPhotos(Form form, FlickrConnector connector, int pageSize)
        {
            // The first wait lets the load with the default page size finish, so the reload at the
            // new size does not overlap it.
            AutoDesignerPanel panel = OpenNewCard(form);
            Named<TabbedPanelsHost>(panel, "sideTabsHost").SelectedPanel = Named<HostedPanel>(panel, "photosHostedPanel");
            PhotoGalleryControl gallery = Named<PhotoGalleryControl>(panel, "PhotoSetCreator");
            WaitForPage(gallery, connector);
            gallery.SetPageSize(pageSize);
            gallery.RefreshPage();
            WaitForPage(gallery, connector);
            return gallery;
        }

        /// <summary>
        /// Waits until every photo of the gallery's page is shown with its thumbnail.
        /// </summary>
        static void WaitForPage(PhotoGalleryControl gallery, FlickrConnector connector)
        {
            // The expected count comes from the service for the same page size and page number:
            // with only the three starting photos and a page size of 2, page 1 expects 2 and page
            // 2 expects 1.
            int count = connector.Photos_Search(gallery.GetPageSize(), gallery.GetCurrentPage()).PhotoIDCollection.Length;
            // Waiting for the thread queue to go idle as well means the thumbnails are done, not
            // just the images counted.
            WaitFor(() => gallery.GetImageCount() == count && !Field<Dranefen.General.Threading.ThreadQueueManager>(gallery, "threadQueue").IsThreadsRunning);
        }

        static string[] Titles(PhotoGalleryControl gallery)
        {
            // Every image's Tag holds its FullPhotoDetails, which gives the title.
            return Field<ImagesFlowPanel>(gallery, "fpImages").Images.Cast<GraphicImage>().Select(i => ((FullPhotoDetails)i.Tag).Title).ToArray();
        }

        static string[] Titles(FlickrConnector connector)
        {
            // Page 1 of 500 covers the starting photos together with those the tests upload.
            return connector.Photos_Search(500, 1).PhotoCollection.Select(p => p.Title).ToArray();
        }

        /// <summary>
        /// The controls of the photo menu's "more" item, opened.
        /// </summary>
        static T[] Details<T>(PhotoGalleryControl gallery)
        {
            // The "more" item is opened before its drop-down is read, as the user would open it.
            Field<ToolStripMenuItem>(gallery, "cmiShortcuts").ShowDropDown();
            // Only hosted controls are kept, then filtered to T.
            return gallery.GetMoreDropDown().Items.OfType<ToolStripControlHost>().Select(h => h.Control).OfType<T>().ToArray();
        }

        static string NewPhotoFile(string folder, string title)
        {
            // The file is named after the title, which the tests then look for on the service.
            string file = Path.Combine(folder, title + ".jpg");
            File.WriteAllBytes(file, FlickrServicesTests.NewJpeg(null));
            return file;
        }

        static GraphicImage PhotoTitled(PhotoGalleryControl gallery, string title)
        {
            // Single throws if no photo or several carry the title, which is why uploads get GUID
            // titles.
            return Field<ImagesFlowPanel>(gallery, "fpImages").Images.Cast<GraphicImage>().Single(i => ((FullPhotoDetails)i.Tag).Title == title);
        }

        /// <summary>
        /// Right-clicks the photo, as the user opens its menu.
        /// </summary>
        static void RightClick(PhotoGalleryControl gallery, GraphicImage image)
        {
            // Point(1, 1) is passed as the click position to the panel's private menu handler.
            Call(Field<ImagesFlowPanel>(gallery, "fpImages"), "ShowContextMenu", image, new System.Drawing.Point(1, 1));
        }

        [Fact]
        public void ConnectedAccountIsListedOnTheAccountsPageAndMadeActiveAfterItsLoginTest()
        {
            StartFlickrStandIn();
            try
            {
                using (Form form = new Form())
                {
                    CachePanel page = ShowAccountsPage(form);
                    // Registered before the click, so it is already polling when the sign-in form
                    // appears.
                    WhenShown<FlickrAuthForm>(auth =>
                    {
                        // The browser handler runs first; approvalUrl is read only after it.
                        Call(auth, "OpenBrowser_Click", auth, new LinkLabelLinkClickedEventArgs(null));
                        // The user approves the application on the sign-in page in the browser.
                        new WebClient().DownloadString(Field<string>(auth, "approvalUrl"));
                        // The user's next step on the sign-in form, after the approval.
                        Call(auth, "PanelHost1_LinkClicked", auth, new LinkLabelLinkClickedEventArgs(null));
                    });
                    Named<Dranefen.GUI.Button>(page, "butAddAccount").PerformClick();

                    // Single also asserts that exactly one account is listed.
                    ListViewItem account = Named<ListView>(page, "lvListOfAccounts").Items.Cast<ListViewItem>().Single();
                    Assert.Equal("standin", account.Text);
                    account.Selected = true;
                    Named<Dranefen.GUI.Button>(page, "butChangeAccount").PerformClick();
                    Assert.Equal("standin [" + StandInUser + "]", Named<TextBox>(page, "tbActiveAccount").Text);

                    // What the preferences dialog's OK button does.
                    AppServices.SynchronizerConfiguration.SaveConfiguration();
                    page.Dispose();
                }

                // Checked after the page is disposed, through a fresh connector from the program.
                Assert.Equal(StandInUser, AppServices.Instance.GetFlickrConnector().Test_Login().ID);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests start with no accounts.
                ForgetAccounts();
            }
        }

        [Fact]
        public void AWrongTokenFailsTheLoginTestWithTheServiceError()
        {
            StartFlickrStandIn();
            // Added with a wrong token, and left unsaved.
            AppServices.SynchronizerConfiguration.GetAccounts().AddProvider(TargetProvider.Flickr, StandInUser, "wrong-token", "standin");
            try
            {
                using (Form form = new Form())
                {
                    CachePanel page = ShowAccountsPage(form);
                    Named<ListView>(page, "lvListOfAccounts").Items[0].Selected = true;
                    // Registered before the click, since the error shows in a message box.
                    Func<string> message = AnswerMessage("buttonOK");

                    Named<Dranefen.GUI.Button>(page, "butChangeAccount").PerformClick();

                    // The service's error text, as the program shows it.
                    Assert.Equal("Invalid auth token - strError #98.", message());
                    // The failed login leaves no active account.
                    Assert.Equal("Not Connected", Named<TextBox>(page, "tbActiveAccount").Text);
                    page.Dispose();
                }
            }
            finally
            {
                ForgetAccounts();
            }
        }

        [Fact]
        public void AccountPhotosArePagedWithTheirThumbnailsInTheDesignersPhotosTab()
        {
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
            using (Form form = new Form())
            {
                // A page size of 2 gives at least two pages with the three starting photos.
                PhotoGalleryControl gallery = ShowAccountPhotos(form, account.Connector, 2);
                string[] first = Titles(gallery);
                Assert.Equal(2, first.Length);
                Assert.True(gallery.GetTotalPages() >= 2);

                // The private next page handler, with the gallery as sender.
                Call(gallery, "OnNextPageClick", gallery, EventArgs.Empty);
                WaitForPage(gallery, account.Connector);

                Assert.Equal(2, gallery.GetCurrentPage());
                // No photo is on both pages.
                Assert.Empty(Titles(gallery).Intersect(first));

                // A thumbnail rebuilt lets go of the one it replaces.
                GraphicImage image = Field<ImagesFlowPanel>(gallery, "fpImages").Images.Cast<GraphicImage>().First();
                System.Drawing.Bitmap replaced = image.Image;
                image.UpdateImage();
                // A disposed Bitmap throws ArgumentException when its properties are read, which
                // shows the replaced thumbnail was released.
                Assert.Throws<ArgumentException>(() => replaced.Width);
            }
        }

        [Fact]
        public void APhotosMenuOpensItsDatesAndTags()
        {
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
            using (Form form = new Form())
            {
                // With 100 per page every photo is on page 1, so PhotoTitled finds photo1.
                PhotoGalleryControl gallery = ShowAccountPhotos(form, account.Connector, 100);
                // The details are taken before the menu opens, to compare the control's date
                // against them.
                FullPhotoDetails photo = (FullPhotoDetails)PhotoTitled(gallery, "photo1").Tag;

                RightClick(gallery, PhotoTitled(gallery, "photo1"));

                // Single also asserts that the menu holds exactly one date control.
                PhotoDateControl dates = Details<PhotoDateControl>(gallery).Single();
                Assert.Equal(photo.Dates.Taken, dates.GetTakenDate());
                Assert.Contains("beach", Details<PhotoTagEditor>(gallery).Select(t => t.GetLabelText()));
                // Laid out whole: the apply button below the last date row, each tag row as high as its remove button.
                Assert.True(Field<Control>(dates, "_opButtonsPanel").Top >= Field<Control>(dates, "_infoPanel").Bottom);
                Assert.All(Details<PhotoTagEditor>(gallery), t => Assert.True(t.Height >= Field<IconButton>(t, "btnRemove").Height));
                // Closed so the menu is not left open when the form goes.
                Field<ContextMenuStrip>(gallery, "cmImageContextMenu").Close();
            }
        }

        [Fact]
        public void TwoSelectedPhotosAreSavedToTheStorageFolder()
        {
            FlickrConfiguration settings = AppServices.SynchronizerConfiguration;
            // Kept so the finally block can put the setting back.
            string before = settings.GetStorageFolder();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            settings.SetStorageFolder(folder);
            try
            {
                using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
                using (Form form = new Form())
                {
                    PhotoGalleryControl gallery = ShowAccountPhotos(form, account.Connector, 2);
                    ImagesFlowPanel images = Field<ImagesFlowPanel>(gallery, "fpImages");
                    // Both photos are selected before the right-click, so the save covers them.
                    images.SelectAll();
                    RightClick(gallery, images.Images[0]);

                    // The menu's save item; its dialog closes once both are saved.
                    Field<ToolStripMenuItem>(gallery, "tsmiSaveImage").PerformClick();

                    // Each in the folder at the original size the service gives, named "<title>_<id>".
                    Assert.Equal(2, Directory.GetFiles(folder).Length);
                    foreach (FullPhotoDetails photo in images.Images.Cast<GraphicImage>().Select(i => (FullPhotoDetails)i.Tag))
                    {
                        PhotoSize original = account.Connector.Photos_GetSizes(photo.ID).Sizes.Single(s => s.Label == "Original");
                        // One file per photo id; the using disposes the image, which
                        // Image.FromFile keeps the file locked until, so the folder can be deleted
                        // afterwards.
                        using (System.Drawing.Image saved = System.Drawing.Image.FromFile(Directory.GetFiles(folder, "*_" + photo.ID + ".*").Single()))
                            Assert.Equal(new System.Drawing.Size(original.Width, original.Height), saved.Size);
                    }
                }
            }
            finally
            {
                // Restored before the folder is deleted.
                settings.SetStorageFolder(before);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void APhotosDatesAreChangedAndItsExifDateRead()
        {
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
            using (Form form = new Form())
            {
                PhotoGalleryControl gallery = ShowAccountPhotos(form, account.Connector, 100);
                string id = ((FullPhotoDetails)PhotoTitled(gallery, "photo0").Tag).ID;
                RightClick(gallery, PhotoTitled(gallery, "photo0"));
                PhotoDateControl dates = Details<PhotoDateControl>(gallery).Single();

                // With the original date unchecked, month index 2 and year 2005 are stored as 1
                // March 2005 at year and month granularity, as asserted below, so index 0 is
                // January.
                Field<Dranefen.GUI.CheckBox>(dates, "_useOriginalDateCheckBox").Checked = false;
                Field<ComboBox>(dates, "_lastMonthCombo").SelectedIndex = 2;
                Field<TextBox>(dates, "_lastMonthYearTextBox").Text = "2005";
                Field<IconButton>(dates, "_runIconButton").PerformClick();

                PhotoDates changed = account.Connector.Photos_GetInfo(id).Dates;
                Assert.Equal(new DateTime(2005, 3, 1), changed.Taken);
                Assert.Equal(Granularity.YearAndMonth, changed.TakenGranularity);

                // The link that reads the date from the photo's EXIF data.
                Call(dates, "OnLinkClick", dates, null);
                Assert.Equal(ExifTaken, dates.GetTakenDate());

                // For a photo the service no longer has, the link shows the service's error and
                // gives the cursor back.
                typeof(PhotoDateControl).GetField("_photoId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dates, "0");
                Func<string> error = AnswerMessage("buttonOK");
                Call(dates, "OnLinkClick", dates, null);
                Assert.StartsWith("Error: ", error());
                Assert.Equal(Cursors.Default, dates.Cursor);
                Field<ContextMenuStrip>(gallery, "cmImageContextMenu").Close();
            }
        }

        [Fact]
        public void ATagIsRemovedFromAPhotosMenu()
        {
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
            using (Form form = new Form())
            {
                PhotoGalleryControl gallery = ShowAccountPhotos(form, account.Connector, 100);
                string id = ((FullPhotoDetails)PhotoTitled(gallery, "photo1").Tag).ID;
                RightClick(gallery, PhotoTitled(gallery, "photo1"));
                // The tag other than beach, the one photo1 was given as "summer holiday" unless a
                // test has changed it.
                PhotoTagEditor tag = Details<PhotoTagEditor>(gallery).First(t => t.GetLabelText() != "beach");
                string text = tag.GetLabelText();
                // The Yes button of the yes/no box that asks before the removal.
                Func<string> question = AnswerMessage("button4ButtonYesNo1Yes");

                Field<IconButton>(tag, "btnRemove").PerformClick();

                Assert.NotNull(question());
                // The editor of the removed tag is disabled.
                Assert.False(tag.Enabled);
                Assert.DoesNotContain(account.Connector.Photos_GetInfo(id).TagsCollection.Tags, t => t.Tag == text);
                Field<ContextMenuStrip>(gallery, "cmImageContextMenu").Close();
            }
        }

        [Fact]
        public void ADeletedPhotoIsGoneFromTheGalleryOnRefresh()
        {
            // Delete permission, which deleting a photo asks for.
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Delete))
            using (Form form = new Form())
            {
                // A unique title, so PhotoTitled's Single finds only this upload.
                string title = "delete" + Guid.NewGuid().ToString("N");
                string file = NewPhotoFile(Path.GetTempPath(), title);
                // Uploaded before the gallery opens, so it is on the gallery's first page.
                FlickrPhotoUploader.UploadPhoto(account.Connector, file, title, "", "", 1, 0, 0);
                File.Delete(file);
                PhotoGalleryControl gallery = ShowAccountPhotos(form, account.Connector, 100);
                RightClick(gallery, PhotoTitled(gallery, title));
                Func<string> question = AnswerMessage("button4ButtonYesNo1Yes");

                Field<ToolStripMenuItem>(gallery, "tsmiDeleteImage").PerformClick();
                Assert.NotNull(question());
                // The gallery is reloaded from the service after the delete.
                gallery.RefreshPage();
                WaitForPage(gallery, account.Connector);

                Assert.DoesNotContain(title, Titles(gallery));
            }
        }

        [Fact]
        public void FilesOfTheCommandLineSwitchsListAreUploaded()
        {
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
            {
                string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                // Unique titles, so the check below can only match these uploads.
                string[] titles = { "first" + Guid.NewGuid().ToString("N"), "second" + Guid.NewGuid().ToString("N") };
                string list = Path.Combine(folder, "list.txt");
                // The list file holds one photo path per line.
                File.WriteAllLines(list, titles.Select(t => NewPhotoFile(folder, t)));
                int index = 0;
                bool runApplication = true;

                // The switch, then its list option: the upload dialog runs and closes when done.
                Assert.True(CommandLine.TryParseSwitch(new[] { "1677500002", "1677500060", list }, ref index, ref runApplication));

                // runApplication comes back false, so the program would not open its main window.
                Assert.False(runApplication);
                // Every uploaded title is now among the service's titles.
                Assert.Empty(titles.Except(Titles(account.Connector)));
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ADesignedPageIsUploadedFromTheDesigner()
        {
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
            using (Form form = new Form())
            {
                AutoDesignerPanel panel = OpenNewCard(form);
                RenderedRed(panel);

                // The output size asked first: the size the template gives.
                WhenShown<SkinnedForm>(sizes => sizes.AcceptButton.PerformClick());

                // The click returns once the upload is done.
                Field<IconButton>(panel, "uploadIconButton").PerformClick();

                Assert.Contains("Front page", Titles(account.Connector));
            }
        }

        [Fact]
        public void AnUploadWithNoAccountEndsWithItsPagesCountedAsFailed()
        {
            // No account at all, so the upload cannot sign in.
            ForgetAccounts();
            using (Form form = new Form())
            {
                AutoDesignerPanel panel = OpenNewCard(form);
                RenderedRed(panel);
                string feedback = null;
                WhenShown<SkinnedForm>(sizes => sizes.AcceptButton.PerformClick());
                // The download dialog's feedback is read before it is closed.
                WhenShown<DownloadDialog>(dialog =>
                {
                    feedback = Named<System.Windows.Forms.Label>(dialog, "feedback").Text;
                    dialog.Close();
                });

                Field<IconButton>(panel, "uploadIconButton").PerformClick();

                Assert.Equal("0 sent, 1 failed, 0 duplicates", feedback);
            }
        }

        [Fact]
        public void ClearingTheCacheOnTheAccountsPageEmptiesIt()
        {
            using (ConnectedAccount account = new ConnectedAccount(PermissionLevels.Write))
            {
                // Showing the photos fills the cache; the form is disposed right away.
                using (Form form = new Form())
                    ShowAccountPhotos(form, account.Connector, 100);
                // The cache must hold something for its clearing to show.
                Assert.True(FlickrConnector.CacheManager.TotalCacheFolderSize > 0);
                using (Form form = new Form())
                {
                    CachePanel page = ShowAccountsPage(form);
                    // The cache tab is selected before its clear button is clicked.
                    Named<TabbedPanelsHost>(page, "tabbedPanelsHost1").SelectedPanel = Named<HostedPanel>(page, "panel_Cache");
                    // The OK button of the box that asks before the cache is cleared.
                    Func<string> question = AnswerMessage("button2ButtonOkCancel1Ok");

                    Named<Dranefen.GUI.Button>(page, "butClearCache").PerformClick();

                    Assert.NotNull(question());
                    Assert.Equal("0 MB", Named<System.Windows.Forms.Label>(page, "lblCacheSizeVal").Text);
                    // Both the page's label and the cache manager report it empty.
                    Assert.Equal(0, FlickrConnector.CacheManager.TotalCacheFolderSize);
                    page.Dispose();
                }
            }
        }
    }
}
