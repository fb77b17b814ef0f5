/*
 * Tests the plug-in services with small plug-ins defined here: an XML template item that fills a
 * quarter of its layer, an inverting filter, an artwork plug-in that reaches that filter through
 * its key, and an automation plug-in described by embedded XML. Templates are written as files
 * into the Plugins folder, loaded through PluginsManager, rendered through AutoDesignerProcessor
 * and deleted again in finally blocks. Processors report through events, so the tests wait on a
 * ManualResetEvent with a ten second limit instead of blocking for good. Types added to
 * PluginsManager's static lists are not removed here, so later tests in the same process still see
 * them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Dranefen.Imaging;
using Dranefen.Plugins.AutoDesigner;
using Dranefen.PluginServices;
using Dranefen.PluginServices.Artwork;
using Dranefen.PluginServices.AutoDesigner;
using Dranefen.PluginServices.Automation;
using Dranefen.PluginServices.Filtering;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.Artwork;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginsInterface.Automation;
using Dranefen.PluginsInterface.Filtering;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 007, the plug-in services: loading, page rendering, filtering, artwork, automation and
    /// the plug-in preferences page.
    /// </summary>
    public class PluginServicesTests
    {
        /// <summary>
        /// An XML template item that fills its layer's top-left quarter with a colour.
        /// </summary>
        [Key("tests.fill")]
        public class FillItem : Item, IXmlParsableItem
        {
            /// <summary>
            /// Stays black unless ParseItem reads a colour from the template.
            /// </summary>
            Color color = Color.Black;

            public override ItemConfigurationEditor CreateConfigurationEditor() { return null; }

            /// <summary>
            /// Draws a bitmap half the scaled surface's width and height at the origin, so only the
            /// top-left quarter is coloured and the rest of the layer stays transparent; on the 200
            /// by 100 page that is 100 by 50, which is why pixel (10, 10) is blue and pixel (150,
            /// 80) has alpha 0.
            /// </summary>
            public override TargetSurface Draw(Page ownerPage, ItemConfiguration config, TemplateGlobalParameters templateParams, ProcessParameters processParams)
            {
                // Takes a moment, as a real item's drawing does.
                Thread.Sleep(50);
                Size size = processParams.ScaledSurfaceSize;
                // Integer division, so an odd width or height rounds down.
                Bitmap bitmap = new Bitmap(size.Width / 2, size.Height / 2);
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                return new TargetSurface(bitmap, Point.Empty);
            }

            public void ParseItem(XmlBasedTemplate template, XmlNode node)
            {
                // Color.FromName gives a colour with all components zero for a name it does not
                // know, and a missing color element makes InnerText throw a
                // NullReferenceException; the template below passes Blue.
                color = Color.FromName(node.SelectSingleNode("color").InnerText);
            }
        }

        /// <summary>
        /// The key is what KeyBasedArtworkStep looks the filter up by.
        /// </summary>
        [Key("tests.invert")]
        public class InvertFilter : CommonFilteringPlugin
        {
            public override string Title { get { return "Invert"; } }
            public override string Description { get { return string.Empty; } }
            public override string Author { get { return "Tests"; } }
            public override Version Version { get { return new Version(1, 0); } }
            public override DateTime ReleaseDate { get { return new DateTime(2026, 1, 1); } }
            public override string WebSite { get { return string.Empty; } }
            public override string Type { get { return PluginTypesIdentifier.ImageFilter; } }
            public override string Category { get { return "Colour"; } }

            /// <summary>
            /// Works on target in place, region by region: rows come from the part details and
            /// columns from the region's bounds, and each pixel counts once in CompletedPixels. The
            /// first three bytes are inverted and any later byte is left as it is, so (10, 20, 30)
            /// becomes (245, 235, 225) in whatever order the channels are stored.
            /// </summary>
            public override unsafe void Process(Surface source, Surface target, PluginParameters parameters, ProcessArguments processArgs, IProcessedPartDetails partDetails)
            {
                for (int region = 0; region < processArgs.Bounds.Length; region++)
                    for (int y = partDetails.PartTop[region]; y < partDetails.PartBottom[region]; y++)
                        for (int x = processArgs.Bounds[region].Left; x < processArgs.Bounds[region].Right; x++)
                        {
                            byte* pixel = target.GetPixelPointerAsByte(x, y);
                            pixel[0] = (byte)(255 - pixel[0]);
                            pixel[1] = (byte)(255 - pixel[1]);
                            pixel[2] = (byte)(255 - pixel[2]);
                            partDetails.CompletedPixels++;
                        }
            }
        }

        /// <summary>
        /// Inverts a copy of the image through the filter above, found by its key, and copies it back.
        /// </summary>
        public class InvertArtwork : CommonArtworkPlugin
        {
            /// <summary>
            /// A public field, so a test can point the step at a key that was never loaded.
            /// </summary>
            public string FilterKey = "tests.invert";

            public override string Title { get { return "Negative"; } }
            public override string Description { get { return string.Empty; } }
            public override string Author { get { return "Tests"; } }
            public override Version Version { get { return new Version(1, 0); } }
            public override DateTime ReleaseDate { get { return new DateTime(2026, 1, 1); } }
            public override string WebSite { get { return string.Empty; } }
            public override string Category { get { return "Colour"; } }
            public override PluginSettingsEditor CreateSettingsDialog() { return null; }

            public override void GenerateArtworkSteps(ArtworkStepsContainer stepsContainer, PluginParameters artworkParameters, GlobalArtworkParams globalParams)
            {
                // One layer block over the active image: the keyed step runs the filter, then the
                // block's result is copied back at full opacity.
                stepsContainer.BeginLayerBlock(InputSurface.ActiveImage);
                stepsContainer.AddStep(new KeyBasedArtworkStep(FilterKey, null, "Invert", false));
                stepsContainer.EndLayerBlock(new BlendingParameters(Blenders.Copy, 1.0));
            }
        }

        /// <summary>
        /// Its rule and variable descriptions are the embedded resources Tests.AutomationPlugin.xml
        /// and Tests.AutomationPlugin.variables.xml.
        /// </summary>
        public class AutomationPlugin : AutomationPluginBase
        {
            public override string Title { get { return "File rules"; } }
            public override string Description { get { return string.Empty; } }
            public override string Author { get { return "Tests"; } }
            public override Version Version { get { return new Version(1, 0); } }
            public override DateTime ReleaseDate { get { return new DateTime(2026, 1, 1); } }
            public override string WebSite { get { return string.Empty; } }
        }

        internal static string PluginsFolder
        {
            // Templates written here are found by PluginsManager.LoadPlugins.
            get { return Path.Combine(Path.GetDirectoryName(typeof(PluginsManager).Assembly.Location), "Plugins"); }
        }

        /// <summary>
        /// Writes a template with a filled page and a page with no layers into the plug-in folder.
        /// </summary>
        static string WriteTemplate(Guid guid, string title)
        {
            // Creates the folder the first time; this does nothing when it already exists.
            Directory.CreateDirectory(PluginsFolder);
            // The file name and the template's Key both use the GUID without dashes.
            string path = Path.Combine(PluginsFolder, guid.ToString("N") + "." + XmlBasedController.XmlBasedPluginExtension);
            // Front pages carry one layer with a blue tests.fill item, back pages have no layers,
            // the default pages are front then back, and every page is 200 by 100. The title goes
            // in as it is, so it must contain no XML markup characters.
            File.WriteAllText(path,
                "<Dranefen><TemplateSource Version=\"1.0\" Guid=\"" + guid + "\" Key=\"tests." + guid.ToString("N") + "\"/>" +
                "<autoDesignerTemplate><general><title>" + title + "</title><description>Two pages</description><author>Tests</author>" +
                "<version>1.0</version><releaseDate><year>2026</year><month>1</month><day>2</day></releaseDate>" +
                "<type>Cards</type><category>Tests</category></general>" +
                "<logicTypes><logicType id=\"front\"><title>Front</title><layers><layer><general id=\"fill\"><title>Fill</title></general>" +
                "<item type=\"tests.fill\"><color>Blue</color></item></layer></layers></logicType>" +
                "<logicType id=\"back\"><title>Back</title></logicType></logicTypes>" +
                "<defaultPages><pageTypeId>front</pageTypeId><pageTypeId>back</pageTypeId></defaultPages>" +
                "<globalParameters><size>200, 100</size></globalParameters></autoDesignerTemplate></Dranefen>");
            return path;
        }

        /// <summary>
        /// Both handlers are attached before ProcessPage, because the page may finish on another
        /// thread at any time; result is the bitmap for this page taken from the finished run's
        /// dictionary.
        /// </summary>
        internal static Bitmap Render(AutoDesignerPluginBase plugin, Page page)
        {
            AutoDesignerProcessor processor = new AutoDesignerProcessor();
            ManualResetEvent done = new ManualResetEvent(false);
            Bitmap result = null;
            Exception failure = null;
            processor.ProcessFinished += (s, e) => { result = e.Result[page]; done.Set(); };
            processor.ProcessFailed += (s, e) => { failure = e.Exception; done.Set(); };
            processor.ProcessPage(plugin, page, null);
            // Fails after ten seconds instead of letting a run that never finishes hang the test.
            Assert.True(done.WaitOne(10000), "the page never finished");
            Assert.Null(failure);
            return result;
        }

        [Fact]
        public void XmlTemplateInThePluginFolderIsListedAndItsPagesRender()
        {
            // The item type is added before LoadPlugins reads the template, so the template's
            // tests.fill item can be built.
            PluginsManager.AutoDesignerItems.Add(new BaseController(typeof(FillItem)));
            Guid guid = Guid.NewGuid();
            string path = WriteTemplate(guid, "Blue card");
            try
            {
                PluginsManager.LoadPlugins();

                // With as, a plug-in of another controller type gives null, and the next line then
                // throws.
                AutoDesignerPluginController controller = PluginsManager.AutoDesignerPlugins[guid] as AutoDesignerPluginController;
                Assert.Equal("Blue card", controller.Instance.Title);
                Assert.True(controller.Enabled);

                PagesContainer pages = new PagesContainer();
                controller.Instance.FillDefaultPages(pages, null);
                Page[] all = pages.Cast<Page>().ToArray();
                Assert.Equal(new[] { "Front", "Back" }, all.Select(p => p.Type.FriendlyName).ToArray());

                Bitmap front = Render(controller.Instance, all[0]);
                Assert.Equal(new Size(200, 100), front.Size);
                // (10, 10) lies in the 100 by 50 blue quarter; (150, 80) lies outside it and is
                // fully transparent.
                Assert.Equal(Color.Blue.ToArgb(), front.GetPixel(10, 10).ToArgb());
                Assert.Equal(0, front.GetPixel(150, 80).A);

                // The back page has no layers and must still finish.
                Assert.Equal(new Size(200, 100), Render(controller.Instance, all[1]).Size);

                // All pages in one run: each page's layers are drawn on that page.
                controller.Instance.FillDefaultPages(pages, null);
                AutoDesignerProcessor processor = new AutoDesignerProcessor();
                ManualResetEvent done = new ManualResetEvent(false);
                System.Collections.Generic.Dictionary<Page, Bitmap> result = null;
                processor.ProcessFinished += (s, e) => { result = e.Result; done.Set(); };
                processor.ProcessFailed += (s, e) => done.Set();
                processor.ProcessAll(controller.Instance, pages, null);
                Assert.True(done.WaitOne(10000), "the pages never finished");
                Assert.Equal(new[] { Color.Blue.ToArgb(), 0, Color.Blue.ToArgb(), 0 }, pages.Cast<Page>().Select(p => result[p].GetPixel(10, 10).ToArgb()).ToArray());

                // A run of no pages finishes at once.
                done.Reset();
                processor.ProcessAll(controller.Instance, new PagesContainer(), null);
                Assert.True(done.WaitOne(10000), "the empty run never finished");
                Assert.Empty(result);

                // Pages started from a ProcessFinished handler, as the caching window starts its
                // next page, run to their end too.
                PagesContainer next = new PagesContainer();
                controller.Instance.FillDefaultPages(next, null);
                ManualResetEvent nextDone = new ManualResetEvent(false);
                int finished = 0;
                // A third handler, called after the first one has already stored e.Result. Its
                // first call starts the next pages from inside the handler; the second call, when
                // those pages finish, sets nextDone, so result then holds the next run's pages.
                processor.ProcessFinished += (s, e) => { if (++finished == 1) processor.ProcessAll(controller.Instance, next, null); else nextDone.Set(); };
                processor.ProcessPage(controller.Instance, all[1], null);
                Assert.True(nextDone.WaitOne(10000), "the pages started from the handler never finished");
                // The first of the next pages is a front page, so it is blue.
                Assert.Equal(Color.Blue.ToArgb(), result[next.Cast<Page>().First()].GetPixel(10, 10).ToArgb());
            }
            finally
            {
                // Deletes the template so later LoadPlugins calls do not list it.
                File.Delete(path);
            }
        }

        [Fact]
        public void PluginUntickedOnThePreferencesPageStaysOffAfterARestart()
        {
            Guid guid = Guid.NewGuid();
            string path = WriteTemplate(guid, "Switched card");
            try
            {
                PluginsManager.LoadPlugins();
                using (Form form = new Form())
                {
                    ConfigurationPanelOf(form);
                    // Searches every ListView in the panel for the one that lists this template's
                    // title.
                    ListView list = FindAll<ListView>(form).First(l => l.Items.Cast<ListViewItem>().Any(i => i.Text == "Switched card"));
                    ListViewItem item = list.Items.Cast<ListViewItem>().First(i => i.Text == "Switched card");
                    // A template that has just been loaded starts ticked.
                    Assert.True(item.Checked);

                    item.Checked = false;
                    // What the preferences dialog's OK button does.
                    PluginsManager.Configuration.SaveConfiguration();
                }

                // A new controller reading the same file stands in for a restart; it sees the
                // saved setting.
                Assert.False(new XmlBasedController(path).Enabled);
            }
            finally
            {
                File.Delete(path);
            }
        }

        static void ConfigurationPanelOf(Form form)
        {
            Dranefen.General.ConfigurationPanel panel = PluginsManager.Configuration.ConfigurationPanel;
            // Runs before the panel is updated and shown; adding the shared panel to this form
            // moves it from any earlier parent.
            PluginsManager.Configuration.SaveCurrentState();
            panel.UpdateConfigurationPanel();
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            form.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// The same depth-first walk as FindResults, for any control type.
        /// </summary>
        static System.Collections.Generic.IEnumerable<T> FindAll<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T found in FindAll<T>(child))
                    yield return found;
            }
        }

        static Bitmap NewBitmap(Color color)
        {
            // The filter tests check the corners (0, 0) and (63, 47), the first and last pixels of
            // this size.
            Bitmap bitmap = new Bitmap(64, 48);
            // libgdiplus gives new bitmaps no resolution, and copying one needs it.
            bitmap.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        [Fact]
        public void FilterProcessorAppliesAFilterOnSeveralThreads()
        {
            Bitmap bitmap = NewBitmap(Color.FromArgb(10, 20, 30));
            FilterProcessor processor = new FilterProcessor(bitmap);
            // Set before Apply; inverted pixels at both corners show that every part of the image
            // was processed.
            processor.EnableMultiThreadingOnWait = true;
            processor.TotalThreads = 3;

            processor.Apply(new InvertFilter(), null, true);

            Assert.Equal(Color.FromArgb(245, 235, 225).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(245, 235, 225).ToArgb(), bitmap.GetPixel(63, 47).ToArgb());
        }

        /// <summary>
        /// A filter that fails on every part it is given.
        /// </summary>
        public class FailingFilter : InvertFilter
        {
            public override void Process(Surface source, Surface target, PluginParameters parameters, ProcessArguments processArgs, IProcessedPartDetails partDetails)
            {
                // Thrown on every call, whichever thread runs the part.
                throw new InvalidOperationException("fails");
            }
        }

        [Fact]
        public void FilterThatFailsOnSeveralThreadsEndsTheWaitingApply()
        {
            FilterProcessor processor = new FilterProcessor(NewBitmap(Color.White));
            processor.EnableMultiThreadingOnWait = true;
            processor.TotalThreads = 3;

            // Apply runs on its own thread so Join can time out instead of hanging the test; an
            // exception left unhandled on that thread would end the whole process, so the test
            // also needs Apply to return without throwing.
            Thread apply = new Thread(() => processor.Apply(new FailingFilter(), null, true));
            apply.Start();

            Assert.True(apply.Join(10000));
            // After the failure the processor is back to Idle.
            Assert.Equal(ProcessStates.Idle, processor.FilterState);
        }

        [Fact]
        public void ArtworkProcessorRunsTheStepsOfAnArtworkPlugin()
        {
            // Adding the filter type lets the keyed step find tests.invert; the missing-key test
            // uses a key that is never added.
            PluginsManager.FilteringPlugins.Add(typeof(InvertFilter));
            Bitmap bitmap = NewBitmap(Color.FromArgb(10, 20, 30));
            ArtworkProcessor processor = new ArtworkProcessor(bitmap);
            ManualResetEvent done = new ManualResetEvent(false);
            bool finished = false;
            processor.ArtworkFinished += (s, e) => { finished = true; done.Set(); };
            processor.ArtworkAborted += (s, e) => done.Set();

            // Finishing or aborting is reported through the events, so the test waits on done.
            processor.Apply(new InvertArtwork(), null, null);

            Assert.True(done.WaitOne(10000));
            Assert.True(finished);
            Assert.Equal(Color.FromArgb(245, 235, 225).ToArgb(), bitmap.GetPixel(32, 24).ToArgb());
        }

        [Fact]
        public void ArtworkStepWithAFilterThatIsNotLoadedThrows()
        {
            Bitmap bitmap = NewBitmap(Color.White);
            InvertArtwork artwork = new InvertArtwork();
            artwork.FilterKey = "tests.missing";

            // The static Apply throws MissingPluginException at once when no loaded filter has the
            // step's key.
            Assert.Throws<MissingPluginException>(() => ArtworkProcessor.Apply(bitmap, artwork, null, Rectangle.Empty, 1.0));
        }

        [Fact]
        public void AutomationControllersReadTheRulesAndVariablesAPluginDescribes()
        {
            AutomationPluginControllers controllers = new AutomationPluginControllers();
            controllers.Add(typeof(AutomationPlugin));

            // Both the rule and the variable come from the plug-in's embedded XML descriptions.
            AvailableRule rule = controllers.AllRules[0];
            Assert.Equal(1, controllers.AllRules.Count);
            Assert.Equal("Name contains", rule.DisplayName);
            Assert.Equal(RuleType.Condition, rule.Type);
            // Assert.IsType also returns the property already cast, so its Maximum can be read.
            AvailableRangedRuleProperty length = Assert.IsType<AvailableRangedRuleProperty>(rule.Properties[0]);
            Assert.Equal(64, length.Maximum);
            Assert.IsType<AvailableRuleProperty>(rule.Properties[1]);

            // AllVariables is enumerated as DictionaryEntry pairs; Single fails unless exactly one
            // variable was read.
            AvailableVariable variable = (AvailableVariable)controllers.AllVariables.Cast<DictionaryEntry>().Single().Value;
            Assert.Equal("FileName", variable.Name);
            Assert.IsType<AvailableRangedParameterValue>(variable.Parameters["Length"]);
            Assert.IsType<AvailableParameterValue>(variable.Parameters["Case"]);
        }
    }
}
