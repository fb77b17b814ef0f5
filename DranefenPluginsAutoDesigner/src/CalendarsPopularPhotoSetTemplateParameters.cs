/*
 * Carries a calendar's start and end year-month pairs plus a culture LCID as plain read-write
 * integers, handed to plugins as PluginParameters.
 */
using Dranefen.PluginsInterface;

namespace Dranefen.Plugins.AutoDesigner
{
	public class CalendarsPopularPhotoSetTemplateParameters : PluginParameters
	{
        private int _startYear;

        /// <summary>
        /// Nothing here checks values: a month outside 1 to 12, or an end before the start, is
        /// stored exactly as given.
        /// </summary>
        public int StartYear
        {
            get { return _startYear; }
            set { _startYear = value; }
        }

        private int _startMonth;

        public int StartMonth
        {
            get { return _startMonth; }
            set { _startMonth = value; }
        }

        private int _endYear;

        public int EndYear
        {
            get { return _endYear; }
            set { _endYear = value; }
        }

        private int _endMonth;

        public int EndMonth
        {
            get { return _endMonth; }
            set { _endMonth = value; }
        }

        private int _cultureLcid;

        /// <summary>
        /// Kept as a raw integer; no culture object is built from it here.
        /// </summary>
        public int CultureLCID
        {
            get { return _cultureLcid; }
            set { _cultureLcid = value; }
        }        
	}
}
