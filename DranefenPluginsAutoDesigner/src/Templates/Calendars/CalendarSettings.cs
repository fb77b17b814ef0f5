/*
 * Holds the options the calendar template creator reads to lay out one month. They cover the
 * month, the target rectangle and culture, the spacing around and inside each day cell, and the
 * format, colour and font for day numbers, weekday titles and extra day text. Flags switch
 * optional layers on. The constructor sets only the date, rectangle, culture, formats and colours.
 * Fonts, paddings, margins, the brush and all flags keep their defaults, so the matching fonts
 * must be assigned before a layout that draws that text.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Dranefen.Plugins.AutoDesigner.Templates.Calendars {
    public class CalendarSettings {
        /// <summary>
        /// Settings for one month drawn into rectangle; the texts start black and centred in their
        /// cells.
        /// </summary>
        public CalendarSettings(int year, int month, RectangleF rectangle, CultureInfo culture) {
            Year = year;
            Month = month;
            Rectangle = rectangle;
            Culture = culture;
            DayFormat = Helpers.CreateStringFormat(StringAlignment.Center, StringAlignment.Center);
            DayNamesFormat = Helpers.CreateStringFormat(StringAlignment.Center, StringAlignment.Center);
            DaySpecialTextFormat = Helpers.CreateStringFormat(StringAlignment.Center, StringAlignment.Center);
            DayFontColor = Color.Black;
            DayNamesFontColor = Color.Black;
            DaySpecialTextFontColor = Color.Black;
        }

        public int Year {
            get;
            set;
        }

        /// <summary>
        /// Month must be 1 to 12, because it is passed straight to DateTime, which throws for other
        /// values.
        /// </summary>
        public int Month {
            get;
            set;
        }

        public RectangleF Rectangle {
            get;
            set;
        }

        public CultureInfo Culture {
            get;
            set;
        }

        /// <summary>
        /// Applied after DayCellMargin: the margin shrinks the cell for the background, then this
        /// padding shrinks it further for the text and photo layers.
        /// </summary>
        public Padding DayCellPadding {
            get;
            set;
        }

        public Padding DayCellMargin {
            get;
            set;
        }

        public StringFormat DayFormat {
            get;
            set;
        }

        public Color DayFontColor {
            get;
            set;
        }

        public Font DayFont {
            get;
            set;
        }

        public StringFormat DayNamesFormat {
            get;
            set;
        }

        public Color DayNamesFontColor {
            get;
            set;
        }

        public Font DayNamesFont {
            get;
            set;
        }

        public StringFormat DaySpecialTextFormat {
            get;
            set;
        }

        public Color DaySpecialTextFontColor {
            get;
            set;
        }

        public Font DaySpecialTextFont {
            get;
            set;
        }

        /// <summary>
        /// Added inside DayCellPadding for photo layers only; an empty value keeps the photo on the
        /// padded cell.
        /// </summary>
        public Padding DailyPhotoPadding {
            get;
            set;
        }

        public bool AddDailyPhoto {
            get;
            set;
        }

        public bool AllowEditOfDayString {
            get;
            set;
        }

        public bool AllowEditOfDayNamesString {
            get;
            set;
        }

        public bool AddDaySpecialText {
            get;
            set;
        }

        public bool ShowWeekDaysTitles {
            get;
            set;
        }

        /// <summary>
        /// When null, no per-cell background layer is added.
        /// </summary>
        public Brush DayCellBackgroundBrush {
            get;
            set;
        }
    }
}
