/*
 * Holds a map area in whole degrees and writes it out as four comma-separated numbers; the
 * property setters clamp each value into a fixed range, while the constructor stores its arguments
 * as given.
 */
namespace Dranefen.FlickrServices
{
    /// <summary>
    /// A map area given as whole degrees of latitude and longitude.
    /// </summary>
    public sealed class BoundingBox
    {
        // set some default values.
        private int m_MinLatitude = -90;
        private int m_MaxLatitude = 180;
        private int m_MinLongitude = -90;
        private int m_MaxLongitude = 180;

        /// <summary>
        /// Arguments are assigned to the fields directly, so an out-of-range value passed here is
        /// kept as is until a setter later replaces it.
        /// </summary>
        public BoundingBox(int minLatitude, int maxLatitude, int minLongitude, int maxLongitude)
        {
            this.m_MinLatitude = minLatitude;
            this.m_MaxLatitude = maxLatitude;
            this.m_MinLongitude = minLongitude;
            this.m_MaxLongitude = maxLongitude;
        }

        #region Properties

        public int MinLatitude
        {
            get { return m_MinLatitude; }
            // Out-of-range values are clamped rather than rejected; for example 200 is stored as
            // 180 and -100 as -90.
            set { this.m_MinLatitude = value > 180 ? 180 : value < -90 ? -90 : value; }
        }

        public int MaxLatitude
        {
            get { return m_MaxLatitude; }
            set { this.m_MaxLatitude = value > 180 ? 180 : value < -90 ? -90 : value; }
        }

        public int MinLongitude
        {
            get { return m_MinLongitude; }
            // Longitude uses the range -180 to 180, so -200 is stored as -180.
            set { this.m_MinLongitude = value > 180 ? 180 : value < -180 ? -180 : value; }
        }

        public int MaxLongitude
        {
            get { return m_MaxLongitude; }
            set { this.m_MaxLongitude = value > 180 ? 180 : value < -180 ? -180 : value; }
        }

        #endregion

        public override string ToString()
        {
            // The output order is longitude before latitude: minLon,minLat,maxLon,maxLat. For
            // example, (lat -10..20, lon 5..30) is written as "5,-10,30,20".
            return string.Format( "{0},{1},{2},{3}", this.m_MinLongitude, this.m_MinLatitude, this.m_MaxLongitude, this.m_MaxLatitude );
        }
    }
}
