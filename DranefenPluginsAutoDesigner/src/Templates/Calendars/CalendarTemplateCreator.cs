/*
 * Turns a CalendarSettings into layers for one month by splitting its rectangle into seven columns
 * and six week rows, plus a leading row of weekday names when titles are shown. Each cell is inset
 * by the margin for an optional background, then by the padding for its text and photo layers.
 * Columns map to weekdays from the culture's first day of the week. Numbering starts in the first
 * week row at the column matching the first of the month and runs on until the last day.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.PluginsInterface.AutoDesigner;


namespace Dranefen.Plugins.AutoDesigner.Templates.Calendars {
    public static class CalendarTemplateCreator {
        public static void Create(LayersContainer layers, CalendarSettings settings) {
            // Seven rows are the title row plus six week rows. Six week rows always fit: a 31-day
            // month starting in the last column takes 1 + 28 + 2 cells.
            var weeksCount = 7;
            var daysInWeekCount = 7;

            if (!settings.ShowWeekDaysTitles)
                weeksCount--;

            // Cell sizes are truncated to whole units. For example, a 700 x 600 rectangle with
            // titles gives 100 x 85 cells (600 / 7 = 85.7), leaving a strip unused at the bottom.
            var width = (int)(settings.Rectangle.Width / daysInWeekCount);
            var height = (int)(settings.Rectangle.Height / weeksCount);
            var daysCount = DateTime.DaysInMonth(settings.Year, settings.Month);
            // Both weekday values use DayOfWeek numbering, with Sunday = 0.
            var startDayOfWeek = (int)settings.Culture.DateTimeFormat.Calendar.GetDayOfWeek(new DateTime(settings.Year, settings.Month, 1));
            var firstDayOfWeek = (int)settings.Culture.DateTimeFormat.FirstDayOfWeek;

            // The value -1 marks cells before the first of the month; it becomes 1 only in the
            // first week row.
            var day = -1;
            for (int week = 0;week < weeksCount;week++) {
                for (int dayOfWeek = 0;dayOfWeek < daysInWeekCount;dayOfWeek++) {
                    var rectangleToFit = settings.Rectangle;
                    var x = rectangleToFit.Left + dayOfWeek * width;
                    var y = settings.Rectangle.Top + week * height;

                    var cellRectangle = new RectangleF(
                                                       x + settings.DayCellMargin.Left,
                                                       y + settings.DayCellMargin.Top,
                                                       width - settings.DayCellMargin.Horizontal,
                                                       height - settings.DayCellMargin.Vertical);

                    // The background covers the margin-inset cell, before the padding is taken
                    // off.
                    if (settings.DayCellBackgroundBrush != null)
                        layers.Add(new LayerMeta(string.Format(StringResolver.LookupString(1792564324), StringResolver.LookupString(1792564340), week, dayOfWeek)), new BackgroundBrushItem(settings.DayCellBackgroundBrush, cellRectangle), null, false);

                    cellRectangle.X += settings.DayCellPadding.Left;
                    cellRectangle.Y += settings.DayCellPadding.Top;
                    cellRectangle.Width -= settings.DayCellPadding.Horizontal;
                    cellRectangle.Height -= settings.DayCellPadding.Vertical;

                    var vertices = Helpers.PointsFromRectangle(cellRectangle);
                    var isDaysWeekDay = settings.ShowWeekDaysTitles ? week == 1 : week == 0;

                    if (week == 0 && settings.ShowWeekDaysTitles) {
                        // Both values are below 7, so one subtraction wraps the sum. For example,
                        // with Monday (1) first, column 6 gives 7 and maps to Sunday (0).
                        var modifiedDayOfWeek = dayOfWeek + firstDayOfWeek;
                        if (modifiedDayOfWeek >= daysInWeekCount)
                            modifiedDayOfWeek -= daysInWeekCount;
                        var dayString = settings.Culture.DateTimeFormat.DayNames[modifiedDayOfWeek];
                        layers.Add(new LayerMeta(string.Format(StringResolver.LookupString(1792564636), StringResolver.LookupString(1792564651), dayOfWeek), StringResolver.LookupString(1792564665), dayString, string.Empty, vertices),
                                    new TextItem(null, cellRectangle),
                                    new TextItemConfig(dayString, (Font)settings.DayNamesFont.Clone(), settings.DayNamesFontColor, new StringFormat(settings.DayNamesFormat)),
                                    settings.AllowEditOfDayNamesString);

                    } else {
                        // For example, a month starting on Wednesday (3) with Monday (1) first:
                        // column 2 gives (2 + 1) % 7 = 3, so day 1 lands in the third column and
                        // the counter carries on through the following rows.
                        var cellDayOfWeek = (dayOfWeek + firstDayOfWeek) % daysInWeekCount;
                        if (isDaysWeekDay && cellDayOfWeek == startDayOfWeek)
                            day = 1;

                        // Cells before day 1 or past the last day get no layers. Once day exceeds
                        // daysCount it stops growing, so the rest of the grid stays empty.
                        if (day > 0 && day <= daysCount) {
                            // ToShortDateString formats with the current thread culture, not
                            // settings.Culture.
                            var dateString = new DateTime(settings.Year, settings.Month, day).ToShortDateString();

                            if (settings.AddDailyPhoto) {
                                var photoVertices = vertices;
                                var photoRect = cellRectangle;
                                // Without photo padding, the photo shares the text's padded
                                // vertices.
                                if (settings.DailyPhotoPadding != Padding.Empty) {
                                    photoRect.X += settings.DailyPhotoPadding.Left;
                                    photoRect.Y += settings.DailyPhotoPadding.Top;
                                    photoRect.Width -= settings.DailyPhotoPadding.Horizontal;
                                    photoRect.Height -= settings.DailyPhotoPadding.Vertical;

                                    photoVertices = Helpers.PointsFromRectangle(photoRect);
                                }

                                layers.Add(new LayerMeta(string.Format(StringResolver.LookupString(1792564687), week, dayOfWeek), StringResolver.LookupString(1792564689), dateString, string.Empty, photoVertices),
                                            new PhotoItem(photoRect.Size.ToSize(), photoVertices),
                                            new PhotoItemConfig(),
                                            true);
                            }

                            if (settings.AddDaySpecialText) {
                                layers.Add(new LayerMeta(string.Format(StringResolver.LookupString(1792564706), week, dayOfWeek), StringResolver.LookupString(1792564490), dateString, string.Empty, vertices),
                                            new TextItem(null, cellRectangle),
                                            new TextItemConfig(String.Empty, (Font)settings.DaySpecialTextFont.Clone(), settings.DaySpecialTextFontColor, new StringFormat(settings.DaySpecialTextFormat)),
                                            true);
                            }

                            // The font and StringFormat are copied for each layer, so later
                            // changes to the settings objects do not reach layers already added.
                            layers.Add(new LayerMeta(string.Format(StringResolver.LookupString(1792564636), week, dayOfWeek), StringResolver.LookupString(1792564500), dateString, string.Empty, vertices),
                                        new TextItem(null, cellRectangle),
                                        new TextItemConfig(day.ToString(), (Font)settings.DayFont.Clone(), settings.DayFontColor, new StringFormat(settings.DayFormat)),
                                        settings.AllowEditOfDayString);

                            day++;
                        }
                    }
                }
            }
        }
    }
}
