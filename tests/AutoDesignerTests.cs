/*
 * Tests the AutoDesigner plug-in as PluginsManager loads it: each test first calls LoadPlugins,
 * which writes a one-page XML greeting template and its background picture into the plug-in folder
 * shared with PluginServicesTests and then loads the plug-ins there. Template looks a loaded
 * template up by GUID in PluginsManager.AutoDesignerPlugins. The XML template is filled, rendered
 * through PluginServicesTests.Render and checked pixel by pixel. The built-in templates are
 * checked to fail inside StringResolver.LookupString, whether they are built through reflection or
 * fill their pages. The calendar test sets controls of its settings dialog by name and reads back
 * the page types they produce.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dranefen.PluginServices;
using Dranefen.PluginServices.AutoDesigner;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 006, the AutoDesigner template plug-in, loaded from the plug-in folder through
    /// PluginsManager as the program loads it (its build copies it there).
    /// </summary>
    public class AutoDesignerTests
    {
        /// <summary>
        /// The first three are built-in templates of the plug-in. GreetingGuid is the one written
        /// into the XML template in LoadPlugins, so the two must stay equal.
        /// </summary>
        static readonly Guid CalendarGuid = new Guid("2051AF1A-696A-46f6-9262-A9672BC5C72F");
        static readonly Guid PhotoFrameGuid = new Guid("54DD41A5-E275-4a18-92DB-0E439E74AD99");
        static readonly Guid PostcardGuid = new Guid("14386515-5962-46ce-869B-8B91A11258DD");
        static readonly Guid GreetingGuid = new Guid("6F1C2A1E-3B0D-4C55-9A7E-2D8F0B6C4E11");

        /// <summary>
        /// Writes an XML template of the plug-in's items into the plug-in folder, then loads the
        /// plug-ins: a green picture under a red "Hello".
        /// </summary>
        static void LoadPlugins()
        {
            // The folder name matches the template's additionalsFolder, and background.png inside
            // it is the file its BackgroundImage item names.
            Directory.CreateDirectory(Path.Combine(PluginServicesTests.PluginsFolder, "greeting"));
            // 200 by 100 matches the template's globalParameters size, so the picture fills the
            // whole surface.
            using (Bitmap background = new Bitmap(200, 100))
            {
                using (Graphics g = Graphics.FromImage(background))
                    g.Clear(Color.Green);
                background.Save(Path.Combine(PluginServicesTests.PluginsFolder, "greeting", "background.png"));
            }
            // The text item's local-area 20, 20, 160, 60 spans x 20 to 179 and y 20 to 79, the
            // exact rectangle the rendering test scans for red.
            File.WriteAllText(Path.Combine(PluginServicesTests.PluginsFolder, "greeting." + XmlBasedController.XmlBasedPluginExtension),
                "<Dranefen><TemplateSource Version=\"1.0\" Guid=\"" + GreetingGuid + "\" Key=\"tests.greeting\"/>" +
                "<autoDesignerTemplate><general><title>Greeting card</title><author>Tests</author><version>1.0</version>" +
                "<releaseDate><year>2026</year><month>12</month><day>1</day></releaseDate><type>Cards</type><category>Tests</category>" +
                "<additionalsFolder>greeting</additionalsFolder></general>" +
                "<logicTypes><logicType id=\"front\"><title>Front</title><layers>" +
                "<layer><general id=\"background\"><title>Background</title></general>" +
                "<item type=\"backgroundimage\"><BackgroundImage type=\"file\">background.png</BackgroundImage></item></layer>" +
                "<layer isLabelsLayer=\"true\"><general id=\"greeting\"><title>Greeting</title></general>" +
                "<item type=\"text\"><local-area>20, 20, 160, 60</local-area></item>" +
                "<itemConfig type=\"textconfig\"><text>Hello</text><font><name>DejaVu Sans</name><size>20</size><bold>true</bold>" +
                "<italic>false</italic><underline>false</underline><strikeout>false</strikeout></font><color IsKnownColor=\"true\">Red</color>" +
                "<format><align>Center</align><lineAlign>Center</lineAlign><trimming>None</trimming></format><shadowed>false</shadowed></itemConfig></layer>" +
                "</layers></logicType></logicTypes><defaultPages><pageTypeId>front</pageTypeId></defaultPages>" +
                "<globalParameters><size>200, 100</size></globalParameters></autoDesignerTemplate></Dranefen>");
            PluginsManager.LoadPlugins();
        }

        static AutoDesignerPluginBase Template(Guid guid)
        {
            // The indexer gives null for a GUID that did not load (as the first test asserts), so
            // calling this with such a GUID throws a NullReferenceException on .Instance.
            return ((AutoDesignerPluginController)PluginsManager.AutoDesignerPlugins[guid]).Instance;
        }

        /// <summary>
        /// The built-in templates' texts, layer names and art come through StringResolver, whose
        /// encrypted resource is not in the project: every lookup fails there.
        /// </summary>
        static void AssertStoppedByStringResolver(Exception e)
        {
            // GetBaseException unwraps the TargetInvocationException that Activator.CreateInstance
            // puts around a constructor's exception; an exception thrown directly comes back as it
            // is.
            Assert.IsType<NullReferenceException>(e.GetBaseException());
            // Checking the stack trace ties the null reference to the string lookup rather than to
            // any other null in the template.
            Assert.Contains("StringResolver.LookupString", e.GetBaseException().StackTrace);
        }

        [Fact]
        public void TemplatesInThePluginFolderAreListedWithTheirTitles()
        {
            LoadPlugins();

            Assert.Equal("Photo Set Calendar", Template(CalendarGuid).Title);
            Assert.Equal("Greeting card", Template(GreetingGuid).Title);
            Assert.True(PluginsManager.AutoDesignerPlugins[CalendarGuid] is AutoDesignerPluginController);

            // The postcard can't even start (its title is a hidden string) and the photo frame
            // can't give its preview (its image resources' name is one), so both are left out.
            Assembly plugin = PluginsManager.AutoDesignerItems["text"].Type.Assembly;
            Assert.Null(PluginsManager.AutoDesignerPlugins[PostcardGuid]);
            AssertStoppedByStringResolver(Record.Exception(() => Activator.CreateInstance(plugin.GetType("Dranefen.Plugins.AutoDesigner.CardseCardPostcardTemplate"))));
            Assert.Null(PluginsManager.AutoDesignerPlugins[PhotoFrameGuid]);
            var photoFrame = (AutoDesignerPluginBase)Activator.CreateInstance(plugin.GetType("Dranefen.Plugins.AutoDesigner.CardseCardPhotoFrameTemplate"));
            // The getter runs inside Record.Exception, so the exception is caught there without a
            // reflection wrapper.
            AssertStoppedByStringResolver(Record.Exception(() => photoFrame.PreviewImage));
        }

        [Fact]
        public void XmlTemplateFillsItsPagesAndRendersThemThroughItsItems()
        {
            LoadPlugins();
            AutoDesignerPluginBase template = Template(GreetingGuid);

            PagesContainer pages = new PagesContainer();
            // The null parameters reach the XML template unused here; defaultPages names one page
            // type, front, so Single below expects exactly one page.
            template.FillDefaultPages(pages, null);
            Page page = pages.Cast<Page>().Single();
            Bitmap result = PluginServicesTests.Render(template, page);

            Assert.Equal(template.TemplateGlobalParameters.SurfaceSize, result.Size);
            // Point (10, 50) lies left of the text area, so only the green background can show
            // there.
            Assert.Equal(Color.Green.ToArgb(), result.GetPixel(10, 50).ToArgb());
            int red = 0;
            // Across the 160 by 60 text area (9600 pixels), a pixel counts as red only with R
            // above 200 and G below 60, which no pixel of the pure green background (R 0) passes.
            for (int x = 20; x < 180; x++)
                for (int y = 20; y < 80; y++)
                    if (result.GetPixel(x, y).R > 200 && result.GetPixel(x, y).G < 60)
                        red++;
            Assert.True(red > 100, "the text was not drawn");
        }

        [Fact]
        public void BuiltInTemplatesStopWhereTheirHiddenStringsAreMissing()
        {
            LoadPlugins();

            AutoDesignerPluginBase template = Template(CalendarGuid);
            // Building the settings dialog works; it is filling the pages with its parameters that
            // reaches the missing strings.
            PluginSettingsEditor settings = template.CreateSettingsDialog();
            AssertStoppedByStringResolver(Record.Exception(() => template.FillDefaultPages(new PagesContainer(), settings.Parameters)));
        }

        [Fact]
        public void CalendarSettingsChooseItsMonths()
        {
            LoadPlugins();
            AutoDesignerPluginBase calendar = Template(CalendarGuid);
            PluginSettingsEditor settings = calendar.CreateSettingsDialog();

            // Find searches child controls too; indexing [0] throws if the name is not found.
            ListBox cultures = (ListBox)settings.Controls.Find("LocalizationList", true)[0];
            // The en-US culture makes the month names English, as the expected March, April and
            // May require.
            cultures.SelectedItem = cultures.Items.Cast<CultureInfo>().First(c => c.Name == "en-US");
            ((NumericUpDown)settings.Controls.Find("RangeStartYear", true)[0]).Value = 2027;
            ((ComboBox)settings.Controls.Find("RangeStartMonth", true)[0]).SelectedIndex = 2;
            ((ComboBox)settings.Controls.Find("RangeEndMonth", true)[0]).SelectedIndex = 4;

            // The pages themselves stop at the hidden strings; the month page types are set first.
            Assert.ThrowsAny<Exception>(() => calendar.FillDefaultPages(new PagesContainer(), settings.Parameters));

            // With index 0 as January, start index 2 and end index 4 give March to May 2027
            // inclusive, after the Cover and Back page types.
            Assert.Equal(new[] { "Cover", "Back", "March/2027", "April/2027", "May/2027" },
                calendar.PageTypes.Cast<PageType>().Select(t => t.FriendlyName).ToArray());
        }
    }
}
