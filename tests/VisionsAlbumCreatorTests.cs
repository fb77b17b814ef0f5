/*
 * Registers a one-page test card template and a text layer type, then drives the album designer
 * panel through opening, editing, saving, reopening and closing a design, plus the main window's
 * Ctrl+X and the designer's preferences page. Each layer's text length is read back from the
 * preview's pixel colour, so an edit shows as a number. The tests that read the preview first set
 * its image to null and then wait for a new one, so a value can't come from an earlier render. The
 * static constructor's registration must come before any design is opened.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Dranefen.PluginServices;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 011, the program: the album designer driven through its panel as the main window
    /// hosts it, the main window's key forwarding and the designer's preferences page.
    /// </summary>
    public partial class VisionsAlbumCreatorTests
    {
        /// <summary>
        /// A text layer's settings; the rendered page shows the text's length as the red of its
        /// top-left pixel, ten per character.
        /// </summary>
        [Guid("6a1d1b52-8a51-4a53-9f0e-0c6f3d5e7a11")]
        public class TextSettings : ItemConfiguration
        {
            public string Text = "Hello";

            public override ItemConfiguration Clone()
            {
                return new TextSettings { Text = Text };
            }
        }

        public class TextEditor : ItemConfigurationEditor
        {
            public readonly TextBox Box = new TextBox();

            public TextEditor()
            {
                Controls.Add(Box);
            }

            /// <summary>
            /// The base call comes first; the cast then throws if the layer holds settings other
            /// than TextSettings.
            /// </summary>
            public override void LoadItem(Layer fromLayer)
            {
                base.LoadItem(fromLayer);
                Box.Text = ((TextSettings)fromLayer.Configuration).Text;
            }

            /// <summary>
            /// Reads the box when called, so text typed after LoadItem is what the new settings
            /// carry.
            /// </summary>
            public override ItemConfiguration GenerateItem()
            {
                return new TextSettings { Text = Box.Text };
            }
        }

        public class TextItem : Item
        {
            public override ItemConfigurationEditor CreateConfigurationEditor()
            {
                return new TextEditor();
            }

            /// <summary>
            /// Fills the whole scaled surface with one colour, so every pixel has the same red.
            /// With "Hello" that is 5 × 10 = 50. Text over 25 characters would pass Color.FromArgb
            /// more than 255, which throws.
            /// </summary>
            public override TargetSurface Draw(Page ownerPage, ItemConfiguration config, TemplateGlobalParameters templateParams, ProcessParameters processParams)
            {
                Bitmap bitmap = new Bitmap(processParams.ScaledSurfaceSize.Width, processParams.ScaledSurfaceSize.Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.FromArgb(((TextSettings)config).Text.Length * 10, 0, 0));
                }
                return new TargetSurface(bitmap, Point.Empty);
            }
        }

        /// <summary>
        /// A template with one "front" page type on a 40 by 30 surface, whose page holds one text
        /// layer with default settings.
        /// </summary>
        [Guid("6a1d1b52-8a51-4a53-9f0e-0c6f3d5e7a12")]
        public class CardTemplate : CommonAutoDesignerPlugin
        {
            public override string Title { get { return "Test card"; } }
            public override string Description { get { return string.Empty; } }
            public override string Author { get { return "Tests"; } }
            public override Version Version { get { return new Version(1, 0); } }
            public override DateTime ReleaseDate { get { return new DateTime(2026, 1, 1); } }
            public override string WebSite { get { return string.Empty; } }
            public override string Type { get { return "Cards"; } }
            public override string Category { get { return "Tests"; } }
            public override Bitmap PreviewImage { get { return new Bitmap(8, 8); } }
            public override PluginSettingsEditor CreateSettingsDialog() { return null; }

            public override TemplateGlobalParameters TemplateGlobalParameters
            {
                get { return new TemplateGlobalParameters(new Size(40, 30), PrintSettings.Default); }
            }

            public override PageTypesCollection GeneratePageTypes()
            {
                PageTypesCollection types = new PageTypesCollection();
                types.AddType(new PageType("front", "Front", string.Empty));
                return types;
            }

            public override Page GenerateCustomPage(PageType pageType)
            {
                LayersContainer layers = new LayersContainer();
                // The layer starts with new TextSettings, whose text is "Hello", so a new design
                // first renders red 50.
                layers.Add(new LayerMeta("text", "Texts", "Text", string.Empty, new[] { new PointF(2, 2), new PointF(20, 10) }), new TextItem(), new TextSettings(), true);
                return new Page(pageType, "Front page", false, false, layers, true);
            }

            public override void FillDefaultPages(PagesContainer pages, PluginParameters parameters)
            {
                base.FillDefaultPages(pages, parameters);
                // The new-design test expects this to leave exactly one page in the pages list.
                pages.AddPage(GenerateCustomPage(PageTypes["front"]));
            }
        }

        /// <summary>
        /// Runs once, before the class is first used, so every test finds the card template and
        /// text settings already registered.
        /// </summary>
        static VisionsAlbumCreatorTests()
        {
            PluginsManager.AutoDesignerPlugins.Add(typeof(CardTemplate));
            PluginsManager.AutoDesignerConfigItems.Add(new BaseController(typeof(TextSettings)));
        }

        /// <summary>
        /// Searches the whole control tree. Single throws when the name matches no control or more
        /// than one, and the cast throws on a control of another type.
        /// </summary>
        static T Named<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Pumps the message queue while polling, for up to ten seconds. The last check turns a
        /// timeout into a failed assertion.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The designer panel in a shown window, with a new design of the test card open.
        /// </summary>
        static AutoDesignerPanel OpenNewCard(Form form)
        {
            AutoDesignerPanel panel = new AutoDesignerPanel();
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            form.Show();
            // First throws if the static constructor's registration is missing.
            panel.CreateNewDesign(PluginsManager.AutoDesignerPlugins.Cast<Dranefen.PluginServices.AutoDesigner.AutoDesignerPluginController>().First(c => c.Instance is CardTemplate).Instance);
            return panel;
        }

        static int RenderedRed(AutoDesignerPanel panel)
        {
            PictureBox preview = Named<PictureBox>(panel, "previewPictureBox");
            WaitFor(() => preview.Image != null);
            // The red of pixel (1,1); TextItem.Draw fills the whole surface, so this is the text's
            // length times ten.
            return ((Bitmap)preview.Image).GetPixel(1, 1).R;
        }

        /// <summary>
        /// Types the text into the layer's editor and applies it.
        /// </summary>
        static void SetText(AutoDesignerPanel panel, string text)
        {
            // Selecting the first layer and letting events run gives the layer editor the chance
            // to load before the box is looked up.
            Named<ListView>(panel, "layersUsageListView").Items[0].Selected = true;
            Application.DoEvents();
            // Cleared so that RenderedRed waits for the page regenerated by the apply below.
            Named<PictureBox>(panel, "previewPictureBox").Image = null;
            panel.Controls.Find("layerEditorPanel", true).Single().Controls.OfType<TextEditor>().Single().Box.Text = text;
            Named<Dranefen.GUI.Button>(panel, "applyLayerButton").PerformClick();
        }

        [Fact]
        public void NewDesignOpensInTheEditorWithTheTemplatesDefaultPageRendered()
        {
            using (Form form = new Form())
            {
                AutoDesignerPanel panel = OpenNewCard(form);

                Assert.True(Named<Control>(panel, "editorHostedPanel").Visible);
                Assert.Equal(1, Named<ListView>(panel, "pagesListView").Items.Count);
                // The default text "Hello" has 5 characters, giving 50.
                Assert.Equal(50, RenderedRed(panel));
            }
        }

        [Fact]
        public void TextAppliedInTheLayerEditorShowsOnTheRegeneratedPage()
        {
            using (Form form = new Form())
            {
                AutoDesignerPanel panel = OpenNewCard(form);
                // Waits for the first render, so a late initial image can't answer the wait after
                // SetText.
                RenderedRed(panel);

                SetText(panel, "Hello world!");

                // "Hello world!" has 12 characters, giving 120.
                Assert.Equal(120, RenderedRed(panel));
            }
        }

        [Fact]
        public void SavedDesignOpensAgainWithItsLayerSettings()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            using (Form form = new Form())
            {
                AutoDesignerPanel panel = OpenNewCard(form);
                RenderedRed(panel);
                SetText(panel, "Saved text");
                RenderedRed(panel);
                // Points the panel's private save path at a temporary file so SaveDesign writes
                // there.
                typeof(AutoDesignerPanel).GetField("designPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, path);
                Assert.True(panel.SaveDesign());
                panel.CloseEditor(false);
                // Cleared so that the render after reopening is awaited, not the one from before.
                Named<PictureBox>(panel, "previewPictureBox").Image = null;

                panel.NavigateTo(path);

                // "Saved text" has 10 characters, giving 100 rather than the default 50, so the
                // layer settings came back from the file.
                Assert.Equal(100, RenderedRed(panel));
            }
            File.Delete(path);
        }

        [Fact]
        public void ClosingADesignWithUnsavedChangesAsksFirst()
        {
            using (Form form = new Form())
            {
                AutoDesignerPanel panel = OpenNewCard(form);
                RenderedRed(panel);
                SetText(panel, "Unsaved");
                RenderedRed(panel);
                // CloseEditor asks its question while it runs, so the answer comes from this
                // timer's ticks. The timer disposes of itself when the question appears, so it
                // clicks only once.
                Timer timer = new Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.CancelButton != null && f != form);
                    if (question != null)
                    {
                        timer.Dispose();
                        question.CancelButton.PerformClick();
                    }
                };
                timer.Start();

                panel.CloseEditor(false);

                // Cancelling the question leaves the design open and the editor still visible.
                Assert.True(Named<Control>(panel, "editorHostedPanel").Visible);
            }
        }

        [Fact]
        public void CtrlXPressedInTheMainWindowClosesTheDesign()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            using (Form form = new Form())
            {
                AutoDesignerPanel panel = OpenNewCard(form);
                // The design is saved to a file from a throwaway window so that MainForm can open
                // it from its path.
                typeof(AutoDesignerPanel).GetField("designPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, path);
                Assert.True(panel.SaveDesign());
            }
            using (MainForm main = new MainForm(path))
            {
                Control editor = main.Controls.Find("editorHostedPanel", true).Single();
                Assert.Same(editor, ((Dranefen.GUI.PanelsHost)editor.Parent).SelectedPanel);

                // OnKeyDown is protected, so reflection calls it with Ctrl+X as if the key had
                // been pressed.
                typeof(Form).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(main, new object[] { new KeyEventArgs(Keys.Control | Keys.X) });

                Assert.NotSame(editor, ((Dranefen.GUI.PanelsHost)editor.Parent).SelectedPanel);
            }
            File.Delete(path);
        }

        [Fact]
        public void DesignerSettingChangedOnItsPreferencesPageIsSaved()
        {
            AutoDesignerConfiguration settings = AutoDesignerPanel.Settings;
            bool before = settings.DiscardLayersWithTransparentAreas();
            try
            {
                using (Dranefen.General.ConfigurationPanel page = settings.ConfigurationPanel)
                {
                    page.UpdateConfigurationPanel();
                    Named<Dranefen.GUI.CheckBox>(page, "discardLayersWithTransparentAreasCheckBox").Checked = !before;

                    // What the preferences dialog's OK button does.
                    settings.SaveConfiguration();
                }

                // A new configuration object is asked, not the one changed above, so the value
                // must have come through the save.
                Assert.Equal(!before, new AutoDesignerConfiguration().DiscardLayersWithTransparentAreas());
            }
            finally
            {
                // Restores and saves the earlier value even when an assertion fails, so the stored
                // setting is left as it was found.
                settings.SetDiscardLayersWithTransparentAreas(before);
                settings.SaveConfiguration();
            }
        }
    }
}
