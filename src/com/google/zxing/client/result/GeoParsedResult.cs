/*
 * Holds a geo URI with its latitude, longitude and altitude, set once through the internal
 * constructor and exposed read-only. DisplayResult formats them as a comma-separated line.
 */
using System;
using System.Linq;
using System.Text;

namespace com.google.zxing.client.result
{
    public sealed class GeoParsedResult : ParsedResult
    {
        private string geoURI;
        private double latitude;
        private double longitude;
        private double altitude;

        public string GeoURI
        {

            get { return geoURI; }

        }

        public double Latitude
        {
            get { return latitude; }
        }

        public double Longitude
        {
            get { return longitude; }
        }

        /// <returns>0.0 if not specified</returns>
        public double Altitude
        {
            get { return altitude; }
        }

        public override String DisplayResult
        {
            get
            {
                StringBuilder result = new StringBuilder(50);
                result.Append(latitude);
                result.Append(", ");
                result.Append(longitude);
                // Altitude is appended only when it is above zero, so 0.0 or a negative value is
                // omitted. For example, 40.4, -3.7 and 650 give "40.4, -3.7, 650m"; the numbers
                // use the current culture's formatting.
                if (altitude > 0.0)
                {
                    result.Append(", ");
                    result.Append(altitude);
                    result.Append('m');
                }
                return result.ToString();
            }
        }

        internal GeoParsedResult(String geoURI, double latitude, double longitude, double altitude)
            : base(ParsedResultType.GEO)
        {
            this.geoURI = geoURI;
            this.latitude = latitude;
            this.longitude = longitude;
            this.altitude = altitude;

        }
    }
}
