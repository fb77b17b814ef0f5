using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dranefen.PluginServices;
using Dranefen.PluginServices.AutoDesigner;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The album designer as the main window holds it, on a template of one's own: an XML
    /// template in the plug-in folder (the built-in ones rest on 006's hidden strings, see
    /// AutoDesignerTests).
    /// </summary>
    public partial class VisionsAlbumCreatorTests
    {
        static readonly Guid PhotoCardGuid = new Guid("0b7f3c1e-5d2a-4e8b-9c61-7a2f4d8e1b33");
        static readonly Guid CalendarGuid = new Guid("2051AF1A-696A-46f6-9262-A9672BC5C72F");

        /// <summary>
        /// Writes an XML template into the plug-in folder: my photo (a blue picture with a yellow
        /// square) as its background, under my text in red, then loads the plug-ins.
        /// </summary>
        static void LoadPhotoCard()
        {
            Directory.CreateDirectory(Path.Combine(PluginServicesTests.PluginsFolder, "photocard"));
            using (Bitmap photo = new Bitmap(200, 100))
            {
                using (Graphics g = Graphics.FromImage(photo))
                {
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Yellow, 0, 0, 20, 20);
                }
                photo.Save(Path.Combine(PluginServicesTests.PluginsFolder, "photocard", "photo.png"));
            }
            File.WriteAllText(Path.Combine(PluginServicesTests.PluginsFolder, "photocard." + XmlBasedController.XmlBasedPluginExtension),
                "<Dranefen><TemplateSource Version=\"1.0\" Guid=\"" + PhotoCardGuid + "\" Key=\"tests.photocard\"/>" +
                "<autoDesignerTemplate><general><title>Photo card</title><author>Tests</author><version>1.0</version>" +
                "<releaseDate><year>2026</year><month>12</month><day>1</day></releaseDate><type>Cards</type><category>My cards</category>" +
                "<additionalsFolder>photocard</additionalsFolder></general>" +
                "<logicTypes><logicType id=\"front\"><title>Front</title><layers>" +
                "<layer><general id=\"photo\"><title>Photo</title></general>" +
                "<item type=\"backgroundimage\"><BackgroundImage type=\"file\">photo.png</BackgroundImage></item></layer>" +
                "<layer isLabelsLayer=\"true\"><general id=\"text\"><title>Text</title><polygon><point>40, 20</point><point>200, 80</point></polygon></general>" +
                "<item type=\"text\"><local-area>40, 20, 160, 60</local-area></item>" +
                "<itemConfig type=\"textconfig\"><text>My text</text><font><name>DejaVu Sans</name><size>20</size><bold>true</bold>" +
                "<italic>false</italic><underline>false</underline><strikeout>false</strikeout></font><color IsKnownColor=\"true\">Red</color>" +
                "<format><align>Center</align><lineAlign>Center</lineAlign><trimming>None</trimming></format><shadowed>false</shadowed></itemConfig></layer>" +
                "</layers></logicType></logicTypes><defaultPages><pageTypeId>front</pageTypeId></defaultPages>" +
                "<globalParameters><size>200, 100</size></globalParameters></autoDesignerTemplate></Dranefen>");
            PluginsManager.LoadPlugins();
        }

        /// <summary>
        /// The main window as the program makes it; its launch counter is set so that the launch
        /// doesn't hit the share dialog's turn, and it checks for no update.
        /// </summary>
        static MainForm NewMainForm(string path)
        {
            Dranefen.Global.MainApplication.Configuration.TotalApplicationLaunches = 10;
            Dranefen.Global.MainApplication.Configuration.CheckForUpdates = false;
            MainForm main = new MainForm(path);
            main.Show();
            Application.DoEvents();
            return main;
        }

        static AutoDesignerPanel PanelOf(MainForm main)
        {
            Control control = main.Controls.Find("editorHostedPanel", true).Single();
            while (!(control is AutoDesignerPanel))
            {
                control = control.Parent;
            }
            return (AutoDesignerPanel)control;
        }

        static object Call(object target, Type type, string method, params object[] arguments)
        {
            return type.GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, arguments);
        }

        /// <summary>
        /// The main window, as the program starts it, with a new design of the photo card chosen
        /// with a click on its picture on the welcome page, rendered.
        /// </summary>
        static MainForm OpenPhotoCard()
        {
            LoadPhotoCard();
            MainForm main = NewMainForm(null);
            Pick(main, PhotoCardGuid);
            RenderedRed(PanelOf(main));
            return main;
        }

        /// <summary>Clicks the template's picture on the welcome page.</summary>
        static void Pick(MainForm main, Guid template)
        {
            string title = ((AutoDesignerPluginController)PluginsManager.AutoDesignerPlugins[template]).Instance.Title;
            PluginPickerControl picker = PanelOf(main).Controls.Find("startSimplePanel", true).Single().Controls.OfType<PluginPickerControl>()
                .First(p => p.Controls.Find("layoutsFlowPanel", true).Cast<Dranefen.GUI.ImagesFlowPanel>().Single().Images.Cast<Dranefen.GUI.GraphicImage>().Any(i => i.Caption == title));
            Dranefen.GUI.GraphicImage image = picker.Controls.Find("layoutsFlowPanel", true).Cast<Dranefen.GUI.ImagesFlowPanel>().Single().Images.Cast<Dranefen.GUI.GraphicImage>().First(i => i.Caption == title);
            Call(picker, typeof(PluginPickerControl), "layoutsFlowPanel_ImageClick", picker, new Dranefen.GUI.ImageMouseEventArgs(image, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
        }

        /// <summary>Runs the action on the first shown form that matches, once.</summary>
        static void WhenShown(Func<Form, bool> match, Action<Form> action)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form != null)
                {
                    timer.Dispose();
                    action(form);
                }
            };
            timer.Start();
        }

        static void Press(MainForm main, Keys keys)
        {
            Call(main, typeof(Form), "OnKeyDown", new KeyEventArgs(keys));
        }

        static void Click(Form form, string name)
        {
            form.Controls.Find(name, true).Cast<IButtonControl>().Single().PerformClick();
        }

        static void PageMenu(AutoDesignerPanel panel, string text)
        {
            Named<ListView>(panel, "pagesListView").ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith(text)).PerformClick();
        }

        static string[] PageTitles(AutoDesignerPanel panel)
        {
            return Named<ListView>(panel, "pagesListView").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + "/" + i.SubItems[2].Text).ToArray();
        }

        /// <summary>Saves through Ctrl+Shift+S and the file dialog.</summary>
        static void SaveAs(MainForm main, string path)
        {
            // Mono's dialog opens in the folder it last saved in, and when a test has deleted that
            // folder, in the desktop folder, which it says is missing when there is none.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            WhenShown(f => f.Text == "Save As", f =>
            {
                f.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && !c.Text.StartsWith("Album")).Text = path;
                f.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });
            Press(main, Keys.Control | Keys.Shift | Keys.S);
        }

        [Fact]
        public void NewDesignFromAnXmlTemplateOpensWithItsDefaultPageShowingPhotoAndText()
        {
            using (MainForm main = OpenPhotoCard())
            {
                Bitmap preview = (Bitmap)Named<PictureBox>(PanelOf(main), "previewPictureBox").Image;

                Assert.Equal(new[] { "Front/" }, PageTitles(PanelOf(main)));
                Assert.Equal(Color.Yellow.ToArgb(), preview.GetPixel(2, 2).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), preview.GetPixel(100, 95).ToArgb());
                Assert.Contains(Enumerable.Range(40, 160), x => preview.GetPixel(x, 50).R > 200 && preview.GetPixel(x, 50).B < 60);
            }
        }

        [Fact]
        public void PagesAreAddedCopiedRetitledFlippedAndRemoved()
        {
            using (MainForm main = OpenPhotoCard())
            {
                AutoDesignerPanel panel = PanelOf(main);
                // Every rendered layer is kept for reuse, as slow layers are.
                ((AutoDesignerProcessor)typeof(AutoDesignerPanel).GetField("autoDesignerProcessor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel)).CachingThreshold = -1;
                WhenShown(f => f is PageSelectionDialog, f => Click(f, "okButton"));
                PageMenu(panel, "Add");
                WhenShown(f => f is PageSelectionDialog, f =>
                {
                    ((Dranefen.GUI.PanelsHost)f.Controls.Find("selectionTabsHost", true).Single()).SelectedPanel = (Dranefen.GUI.HostedPanel)f.Controls.Find("existingPageHostedPanel", true).Single();
                    ((ComboBox)f.Controls.Find("existingPageComboBox", true).Single()).SelectedIndex = 0;
                    Click(f, "okButton");
                });
                PageMenu(panel, "Add");
                RenderedRed(panel);
                WhenShown(f => f is PageEditForm, f =>
                {
                    f.Controls.Find("titleTextBox", true).Single().Text = "My cover";
                    ((Dranefen.GUI.CheckBox)f.Controls.Find("horizontalFlipCheckBox", true).Single()).Checked = true;
                    ((Dranefen.GUI.CheckBox)f.Controls.Find("verticalFlipCheckBox", true).Single()).Checked = true;
                    Click(f, "okButton");
                });
                PageMenu(panel, "Title");
                Assert.Equal(new[] { "Front/", "Front/", "My cover/ListViewColumnCopyOfPage1" }, PageTitles(panel));
                // Both flips turn the page around: the photo's yellow corner goes to the bottom right.
                RenderedRed(panel);
                Assert.Equal(Color.Yellow.ToArgb(), ((Bitmap)Named<PictureBox>(panel, "previewPictureBox").Image).GetPixel(197, 97).ToArgb());

                PageMenu(panel, "Remove");

                Assert.Equal(new[] { "Front/", "Front/" }, PageTitles(panel));
            }
        }

        [Fact]
        public void NewDesignItemOfTheTaskPanelGoesBackToTheWelcomePage()
        {
            using (MainForm main = OpenPhotoCard())
            {
                AutoDesignerPanel panel = PanelOf(main);

                // Laid out again after the task menu's window handles are made anew.
                Dranefen.GUI.Menu menu = Named<Dranefen.GUI.Menu>(panel, "taskMenu");
                typeof(Control).GetMethod("RecreateHandle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(menu, null);
                Dranefen.GUI.MenuItem item = AllControls(menu).OfType<Dranefen.GUI.MenuItem>().Single(i => i.Text == "New design");
                item.Width = 1;
                Assert.Equal(menu.ClientSize.Width, item.Width);

                BoxNetServicesTests.MouseClick(AllControls(panel).OfType<Dranefen.GUI.MenuItem>().Single(i => i.Text == "New design"));

                Assert.Same(Named<Control>(panel, "welcomeHostedPanel"), Named<Dranefen.GUI.PanelsHost>(panel, "mainPanelsHost").SelectedPanel);
            }
        }

        [Fact]
        public void ZoomButtonsAndKeysZoomTheCanvas()
        {
            using (MainForm main = OpenPhotoCard())
            {
                Dranefen.GUI.ZoomableControl applicator = Named<Dranefen.GUI.ZoomableControl>(PanelOf(main), "applicator");
                float zoom = applicator.Zoom;

                PanelOf(main).Controls.Find("toolbarPanel", true).Single().Controls.OfType<Dranefen.GUI.IconButton>().Single(b => b.Text == "Zoom in").PerformClick();
                Assert.Equal(zoom * 2, applicator.Zoom);
                Press(main, Keys.Control | Keys.OemMinus);
                Press(main, Keys.Control | Keys.OemMinus);
                Assert.Equal(zoom / 2, applicator.Zoom);
            }
        }

        [Fact]
        public void SavedDesignOpensInANewWindowEqualToWhatWasSaved()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "design.xml");
            using (MainForm main = OpenPhotoCard())
            {
                WhenShown(f => f is PageSelectionDialog, f => Click(f, "okButton"));
                PageMenu(PanelOf(main), "Add");
                SaveAs(main, path);
            }

            using (MainForm again = NewMainForm(path))
            {
                Assert.Equal(2, PageTitles(PanelOf(again)).Length);
                SaveAs(again, Path.Combine(folder, "again.xml"));
            }

            Assert.Equal(File.ReadAllText(path), File.ReadAllText(Path.Combine(folder, "again.xml")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ExportedPagesAreImageFilesShowingThePhotoAndText()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (MainForm main = OpenPhotoCard())
            {
                WhenShown(f => f is PageSelectionDialog, f => Click(f, "okButton"));
                PageMenu(PanelOf(main), "Add");
                WhenShown(f => f.Text == "Output size", f =>
                {
                    WhenShown(g => g is Dranefen.Global.SaveImageDialog, g =>
                    {
                        ((Dranefen.Global.SaveImageDialog)g).SaveAs = Path.Combine(folder, "card.png");
                        Click(g, "SaveButton");
                    });
                    f.Controls.Find("ContainerPanel", true).Single().Controls.OfType<Dranefen.GUI.Button>().First(b => b.Text == "OK").PerformClick();
                });

                Press(main, Keys.Control | Keys.E);
            }

            foreach (string name in new[] { "card 1.png", "card 2.png" })
            {
                using (Bitmap page = new Bitmap(Path.Combine(folder, name)))
                {
                    Assert.Equal(new Size(200, 100), page.Size);
                    Assert.Equal(Color.Yellow.ToArgb(), page.GetPixel(2, 2).ToArgb());
                    Assert.Contains(Enumerable.Range(40, 160), x => page.GetPixel(x, 50).R > 200 && page.GetPixel(x, 50).B < 60);
                }
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ClosingTheMainWindowWithUnsavedChangesAsksFirst()
        {
            using (MainForm main = OpenPhotoCard())
            {
                WhenShown(f => f is PageSelectionDialog, f => Click(f, "okButton"));
                PageMenu(PanelOf(main), "Add");
                string question = null;
                WhenShown(f => f.GetType().Name == "FormMessageOkCancel", f =>
                {
                    question = f.Text;
                    f.CancelButton.PerformClick();
                });

                main.Close();

                Assert.Equal("Album designer", question);
                Assert.True(main.Visible);
                Assert.Equal(2, PageTitles(PanelOf(main)).Length);
            }
        }

        /// <summary>
        /// The plug-in's text editor takes its icons from resources named by StringResolver,
        /// whose encrypted resource is not in the project.
        /// </summary>
        [Fact]
        public void TextLayerEditorOfTheXmlTemplateIsStoppedByStringResolver()
        {
            using (MainForm main = OpenPhotoCard())
            {
                ListViewItem layer = Named<ListView>(PanelOf(main), "layersUsageListView").Items.Cast<ListViewItem>().Single();

                Exception e = Record.Exception(() => layer.Selected = true);

                Assert.Contains("StringResolver.LookupString", e.GetBaseException().StackTrace);
            }
        }
    
        /// <summary>
        /// The calendar's settings open in the designer; its pages take their layer names from
        /// StringResolver, whose encrypted resource is not in the project.
        /// </summary>
        [Fact]
        public void CalendarSettingsOpenInTheDesignerAndItsPagesAreStoppedByStringResolver()
        {
            LoadPhotoCard();
            PluginConfiguration calendar = ((AutoDesignerPluginController)PluginsManager.AutoDesignerPlugins[CalendarGuid]).Instance.Configuration;
            bool enabled = calendar.Enabled;
            // As it is by default: the preferences may have left it off.
            calendar.Enabled = true;
            try
            {
                using (MainForm main = NewMainForm(null))
                {
                    AutoDesignerPanel panel = PanelOf(main);

                    Pick(main, CalendarGuid);

                    Assert.True(Named<Control>(panel, "settingsHostedPanel").Visible);
                    Assert.Equal("CalendarsPopularPhotoSetTemplateConfiguration", Named<Control>(panel, "editorPanelsHost").Controls[0].Controls[0].GetType().Name);
                    Exception e = Record.Exception(() => Named<Dranefen.GUI.Button>(panel, "okButton").PerformClick());
                    Assert.Contains("StringResolver.LookupString", e.GetBaseException().StackTrace);
                }
            }
            finally
            {
                calendar.Enabled = enabled;
            }
        }

        /// <summary>
        /// The printer is the CUPS stand-in of stubs/printer.
        /// </summary>
        [Fact]
        public void PrintPreviewShowsTheRenderedPage()
        {
            using (MainForm main = OpenPhotoCard())
            {
                Bitmap page = null;
                WhenShown(f => f.Text == "Output size", f =>
                {
                    WhenShown(g => GlobalTests.PreviewedPage(g) != null, g =>
                    {
                        page = GlobalTests.PreviewedPage(g);
                        g.Close();
                    });
                    f.Controls.Find("ContainerPanel", true).Single().Controls.OfType<Dranefen.GUI.Button>().First(b => b.Text == "OK").PerformClick();
                });

                Press(main, Keys.Control | Keys.P);

                Assert.Contains(GlobalTests.Pixels(page), c => c.B > 200 && c.R < 60 && c.G < 60);
            }
        }
    }
}
