/*
 * Builds a photo calendar: a cover page, one page per month across a chosen year and month range,
 * and a back page, each made of layered background, photo and text items on a 3900 x 3120 pixel
 * surface. FillDefaultPages copies the range and culture from the plugin parameters into fields,
 * and GeneratePageTypes, GenerateCustomPage and the page builders all read those fields, so the
 * range must be stored before they run. Month page types use the id "year-month", written by
 * GetMonthPageTypeName and parsed back by GetYearMonthFromMonthPageTypeId, which lets
 * GenerateCustomPage rebuild any month page from its type alone.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.Plugins.AutoDesigner.Templates;

namespace Dranefen.Plugins.AutoDesigner
{
    [Guid("2051AF1A-696A-46f6-9262-A9672BC5C72F"), KeyAttribute("Calendars.Popular.PhotoSet")]
    public class CalendarsPopularPhotoSetTemplate : CommonAutoDesignerPlugin
    {
        /// <summary>
        /// The base receives its configuration from the Location setting, and the default font
        /// family is resolved once here; the FontFamily constructor throws if that font name is not
        /// installed.
        /// </summary>
        public CalendarsPopularPhotoSetTemplate() :
            base( new AutoDesignerConfiguration(Dranefen.Plugins.AutoDesigner.Properties.Settings.Default.Location) )
        {
            familyName = new FontFamily(Dranefen.Plugins.AutoDesigner.Properties.Settings.Default.DefaultFontName);
        }

        #region Overrides

        public override TemplateGlobalParameters TemplateGlobalParameters
        {
            get
            {
                // PaperSize takes hundredths of an inch, so 1040 x 1300 is 10.4 x 13 in; at 300
                // dpi the surface's 3120 and 3900 pixels are also 10.4 and 13 in.
                TemplateGlobalParameters parameters = new TemplateGlobalParameters(surfaceSize,
                    new PrintSettings(true, new DpiSettings(300, 300), new PaperSize("A4",
                        1040, 1300)));

                return parameters;
            }
        }

        public override PluginSettingsEditor CreateSettingsDialog()
        {
            return new CalendarsPopularPhotoSetTemplateConfiguration();
        }

        /// <summary>
        /// Fill in the default full document pages
        /// </summary>
        public override void FillDefaultPages(PagesContainer pages, PluginParameters parameters)
        {
            // The base pages are added first, and the fields read by every page builder are set
            // only after that call.
            base.FillDefaultPages(pages, parameters);

            CalendarsPopularPhotoSetTemplateParameters calParams = parameters as CalendarsPopularPhotoSetTemplateParameters;

            startYear = calParams.StartYear;
            startMonth = calParams.StartMonth;
            endYear = calParams.EndYear;
            endMonth = calParams.EndMonth;

            // Month names and the right-to-left flag of every page come from this culture.
            cultureInfo = CultureInfo.GetCultureInfo(calParams.CultureLCID);            

            // Page order is cover, months in date order, then back.
            pages.AddPage(GetCoverPage());

            // Generate month pages            
            for (int year = startYear, month = startMonth; year <= endYear; )
            {
                pages.AddPage(GetMonthPage(year, month));

                if (++month > 12)
                {
                    month = 1;
                    year++;
                }

                if (year == endYear && month > endMonth)
                {
                    break;
                }
            }

            pages.AddPage(GetBackPage());
        }

        public override PageTypesCollection GeneratePageTypes()
        {
            PageTypesCollection pageTypes = new PageTypesCollection();
            pageTypes.AddType(new PageType(cover, "Cover", string.Empty));
            pageTypes.AddType(new PageType(back, "Back", string.Empty));
            

            // Walks the same range with the same stepping as FillDefaultPages, so every month page
            // added there has a matching type here.
            for (int year = startYear, month = startMonth; year <= endYear; )
            {
                // Create all months page types: one type for each month X year pair
                pageTypes.AddType(new PageType(GetMonthPageTypeName(year, month),
                    cultureInfo.DateTimeFormat.GetMonthName(month) + "/" + year, string.Empty));

                if (++month > 12) // we are done with one year
                {
                    year++;
                    month = 1;
                }

                if (year == endYear && month > endMonth)
                {
                    break;
                }
            }

            return pageTypes;
        }

        /// <summary>
        /// Any id other than cover or back is taken as "year-month"; an id without a dash throws
        /// IndexOutOfRangeException and non-numeric parts throw FormatException.
        /// </summary>
        public override Page GenerateCustomPage(PageType pageType)
        {
            // The front and back cover page types have their own page Id
            switch (pageType.Id)
            {
                case cover:
                    return GetCoverPage();
                case back:
                    return GetBackPage();
                default: // other months
                    int year, month;
                    GetYearMonthFromMonthPageTypeId(pageType.Id, out year, out month);
                    return GetMonthPage(year, month);
            }
        }        

        #endregion

        #region IDescribable Members

        public override string Title
        {
            get { return Dranefen.Plugins.AutoDesigner.Resources.Templates.CalendarsPopularPhotoSetTemplateTitle; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override string Author
        {
            get { return Dranefen.Plugins.AutoDesigner.Resources.Templates.CalendarsPopularPhotoSetTemplateAuthor; }
        }

        public override Version Version
        {
            get { return new Version(1, 0, 0, 0); }
        }

        public override DateTime ReleaseDate
        {
            // Format is Year, Month, Day
            get { return new DateTime(2008, 8, 30); }
        }

        public override string WebSite
        {
            get { return Dranefen.Plugins.AutoDesigner.Resources.Templates.CalendarsPopularPhotoSetTemplateWeb; }
        }

        #endregion

        #region IProductTypeVariant Members

        public override string Type
        {
            get { return Dranefen.Plugins.AutoDesigner.Resources.Templates.CalendarsPopularPhotoSetTemplateType; }            
        }

        public override string Category
        {
            get { return Dranefen.Plugins.AutoDesigner.Resources.Templates.CalendarsPopularPhotoSetTemplateCategory; }
        }

        public override Bitmap PreviewImage
        {
            get
            {
                // The resource name matches the Guid in this class's attribute.
                return ImageResources._2051AF1A_696A_46f6_9262_A9672BC5C72F_preview;
            }
        }

        /// <summary>
        /// The set of page types depends on the chosen date range, since GeneratePageTypes adds one
        /// type per month.
        /// </summary>
        public override bool IsTypesStatic
        {
            get { return false; }
        }

        #endregion

        #region Page creation utilities

        private Page GetCoverPage()
        {
            // Define background color
            LayersContainer container = new LayersContainer();
            container.Add(new LayerMeta(Resources.BackgroundLayerId), new BackgroundBrushItem(Color.WhiteSmoke), null, false);

            // Pixels trimmed from the left and right of both text strips.
            int spacingFromEdges = 200;

            // Photo area split into two areas: 80% photo, then the write-down space
            RectangleF photoSurface = new RectangleF(0, 0, surfaceSize.Width, surfaceSize.Height * 0.80f);

            // Below the photo 11% write-down space
            RectangleF monthTextSurface = new RectangleF(spacingFromEdges, photoSurface.Bottom,
                                                         surfaceSize.Width - (2 * spacingFromEdges), surfaceSize.Height * 0.11f);

            // Takes the rest of the height below the first strip: with height 3120 the photo ends
            // at 2496, the first strip spans 2496 to 2839.2, and this strip spans 2839.2 to 3120,
            // all 3500 pixels wide starting at x 200.
            RectangleF yearTextSurface = new RectangleF(spacingFromEdges, monthTextSurface.Bottom,
                                                         surfaceSize.Width - (2 * spacingFromEdges), surfaceSize.Height - monthTextSurface.Bottom);

            PointF[] photoSurfacePoints = Helpers.PointsFromRectangle(photoSurface);
            container.Add(new LayerMeta(Resources.PhotoLayerId, Resources.PhotosLayerType, Resources.PhotoLayerName, string.Empty, photoSurfacePoints), new PhotoItem(photoSurface.Size.ToSize(), photoSurfacePoints), null, true);

            // Align to the right bottom corner
            StringFormat strFormatRightBottom = Helpers.CreateStringFormat(StringAlignment.Far, StringAlignment.Far);

            // Built with the same arguments that GetMonthPage passes for its month label.
            StringFormat strFormatLeftBottom = Helpers.CreateStringFormat(StringAlignment.Far, StringAlignment.Near);

            string yearTextToShow = "";
            // A single-year range gives, for example, "2009 Calendar", and a range crossing years
            // gives "2008 - 2009 Calendar".
            if (startYear == endYear)
            {
                yearTextToShow = startYear.ToString() + " Calendar";
            }
            else
            { // Not a closed year
                yearTextToShow = startYear.ToString() + " - " + endYear.ToString() + " Calendar";
            }

            // The year string goes into the upper strip (monthTextSurface) at size 150, and a
            // default text goes into the lower strip at size 80.
            container.Add(new LayerMeta(Resources.YearTextLayerId, Resources.TextsLayerType, Resources.YearTextLayerName, Templates_Builtin_AutoDesigner_Resources.CalendarsPopularPhotoSetTemplateText,
                Helpers.PointsFromRectangle(monthTextSurface)), new TextItem(null, monthTextSurface), new TextItemConfig(
                yearTextToShow, new Font(familyName, 150, FontStyle.Bold),
                Color.FromArgb(50, 50, 50), strFormatRightBottom), true);

            container.Add(new LayerMeta(Resources.MonthLayerId, Resources.TextsLayerType, Resources.MonthLayerName, Templates_Builtin_AutoDesigner_Resources.CalendarsPopularPhotoSetTemplateText,
                Helpers.PointsFromRectangle(yearTextSurface)), new TextItem(null, yearTextSurface), new TextItemConfig(
                Resources.DefaultText, new Font(familyName, 80, FontStyle.Bold),
                Color.FromArgb(100, 100, 100), strFormatLeftBottom), true);

            // The page type is found by the same "cover" id registered in GeneratePageTypes, and
            // the page is titled "Cover".
            return new Page(PageTypes[cover], coverPage, cultureInfo.TextInfo.IsRightToLeft, false, container, true);
        }

        private Page GetBackPage()
        {
            // Define background color
            LayersContainer container = new LayersContainer();
            container.Add(new LayerMeta(Resources.BackgroundLayerId), new BackgroundBrushItem(Color.WhiteSmoke), null, false);

            // Square photo area using the width for both sides: 3900 x 3900, taller than the 3120
            // surface height by 780 pixels.
            RectangleF photoSurface = new RectangleF(0, 0, surfaceSize.Width, surfaceSize.Width);
            PointF[] photoSurfacePoints = Helpers.PointsFromRectangle(photoSurface);

            container.Add(new LayerMeta(Resources.PhotoLayerId, Resources.PhotosLayerType, Resources.PhotoLayerName, string.Empty, photoSurfacePoints), new PhotoItem(photoSurface.Size.ToSize(), photoSurfacePoints), null, true);

            return new Page(PageTypes[back], backPage, cultureInfo.TextInfo.IsRightToLeft, false, container, true);
        }

        private Page GetMonthPage(int year, int month)
        {
            // Used both as the month label text and as the page title, for example "March 2009" in
            // an English culture.
            string currentMonth = cultureInfo.DateTimeFormat.GetMonthName(month) + " " + year.ToString();

            LayersContainer container = new LayersContainer();

            // All areas are calculated from the top
            container.Add(new LayerMeta(Resources.BackgroundLayerId), new BackgroundBrushItem(Color.WhiteSmoke), null, false);
            // Heights split top to bottom as 30% photo, 60% calendar grid and 10% month label:
            // with height 3120 that is 0 to 936, 936 to 2808 and 2808 to 3120, filling the page
            // exactly.
            float photoSurfaceHeight = surfaceSize.Height * 0.3f;

            RectangleF photoSurface = new RectangleF(0, 0, surfaceSize.Width, photoSurfaceHeight);

            // calulate calendar surface
            int daysGridSpacing = 200; // pixels between days grid and left right edges

            RectangleF calendarSurface = new RectangleF(0, photoSurfaceHeight, surfaceSize.Width,
                surfaceSize.Height * 0.60f);

            RectangleF monthInTextSurface = new RectangleF(0, calendarSurface.Bottom, surfaceSize.Width,
                surfaceSize.Height * 0.10f);
            
            // Now center the calendar surface horizontally
            calendarSurface.Inflate(-daysGridSpacing, 0);
            monthInTextSurface.Inflate(-daysGridSpacing, 0);
            
            Dranefen.Plugins.AutoDesigner.Templates.Calendars.CalendarSettings calendarSettings = new Dranefen.Plugins.AutoDesigner.Templates.Calendars.CalendarSettings(year, month, calendarSurface, cultureInfo);
            calendarSettings.AddDaySpecialText = true;
            calendarSettings.ShowWeekDaysTitles = true;

            calendarSettings.DayFont = new Font(familyName, 80, FontStyle.Bold);
            calendarSettings.DayNamesFont = new Font(familyName, 50, FontStyle.Bold);
            calendarSettings.DaySpecialTextFont = new Font(familyName, 30);

            
            calendarSettings.DayCellMargin = new System.Windows.Forms.Padding(20);                        
            calendarSettings.DailyPhotoPadding = new Padding(150, 0, 0, 0);
            // Adds the day grid layers into the same container before the photo and month label
            // layers are added.
            Dranefen.Plugins.AutoDesigner.Templates.Calendars.CalendarTemplateCreator.Create(container, calendarSettings);

            StringFormat strFormatRightBottom = Helpers.CreateStringFormat(StringAlignment.Far, StringAlignment.Near);

            PointF[] monthPhotoSurfacePoints = Helpers.PointsFromRectangle(photoSurface);
            container.Add(new LayerMeta(Resources.PhotoLayerId, Resources.PhotosLayerType, Resources.PhotoLayerName, string.Empty, monthPhotoSurfacePoints), new PhotoItem(photoSurface.Size.ToSize(), monthPhotoSurfacePoints), null, true);

            container.Add(new LayerMeta(Resources.MonthLayerId, Resources.TextsLayerType, Resources.MonthLayerName, Templates_Builtin_AutoDesigner_Resources.CalendarsPopularPhotoSetTemplateText,
                Helpers.PointsFromRectangle(monthInTextSurface)), new TextItem(null, monthInTextSurface), new TextItemConfig(
                currentMonth, new Font(familyName, 100, FontStyle.Bold),
                Color.FromArgb(150, 150, 150), strFormatRightBottom), true);

            // The page type key "year-month" must equal the one registered in GeneratePageTypes
            // for this lookup to find it.
            return new Page(PageTypes[GetMonthPageTypeName(year, month)], currentMonth, cultureInfo.TextInfo.IsRightToLeft, false, container, true);
        }

        /// <summary>
        /// Produces ids such as "2009-3"; the month is not zero-padded, and the dash is the
        /// separator that GetYearMonthFromMonthPageTypeId splits on.
        /// </summary>
        private string GetMonthPageTypeName(int year, int month)
        {
            string monthPageName = "{0}-{1}";
            return string.Format(monthPageName, year, month);
        }

        /// <summary>
        /// Inverse of GetMonthPageTypeName: "2009-3" yields year 2009 and month 3, parsed with the
        /// invariant culture.
        /// </summary>
        private void GetYearMonthFromMonthPageTypeId(string pageName, out int year, out int month)
        {
            string[] pageParams = pageName.Split('-');
            year = int.Parse(pageParams[0], CultureInfo.InvariantCulture);
            month = int.Parse(pageParams[1], CultureInfo.InvariantCulture);
        }

        #endregion

        #region Data members
        // Ids of the cover and back page types, and the titles of their pages.
        private const string cover = "cover", back = "back", coverPage = "Cover", backPage = "Back";
        /// <summary>
        /// Set in FillDefaultPages and read by GeneratePageTypes and every page builder.
        /// </summary>
        private int startYear, startMonth, endYear, endMonth;
        private FontFamily familyName;
        /// <summary>
        /// Page surface in pixels; every layout fraction and spacing in the page builders is
        /// measured against it.
        /// </summary>
        private Size surfaceSize = new Size(3900, 3120);
        
        private CultureInfo cultureInfo;
        #endregion
    }
}
