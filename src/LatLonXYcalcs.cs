using System;
using System.Globalization;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace GMDL
{
    /// <summary>
    /// Tile and coordinate arithmetic. Zoom 17 is the whole world as one tile, so a side holds
    /// 2^(17 - zoom) tiles, x to the east and y to the south (spherical Mercator).
    /// </summary>
    public class LatLonXYcalcs
    {
        /// <summary>
        /// OSGB 1936 on the Airy 1830 ellipsoid, with its shift from WGS84.
        /// </summary>
        private const string OSGB36 = "GEOGCS[\"OSGB 1936\",DATUM[\"OSGB_1936\",SPHEROID[\"Airy 1830\",6377563.396,299.3249646],TOWGS84[446.448,-125.157,542.06,0.15,0.247,0.842,-20.489]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]";
        private const string BritishNationalGrid = "PROJCS[\"OSGB 1936 / British National Grid\"," + OSGB36 + ",PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",49],PARAMETER[\"central_meridian\",-2],PARAMETER[\"scale_factor\",0.9996012717],PARAMETER[\"false_easting\",400000],PARAMETER[\"false_northing\",-100000],UNIT[\"metre\",1]]";

        /// <summary>
        /// Built on the first LLtoNEjs call and shared by every instance after it.
        /// </summary>
        private static MathTransform wgs84ToOsgb36;
        private static MathTransform osgb36ToGrid;

        /// <summary>
        /// Returns { longitude, latitude } of the north-west corner of tile (x, y) at zoom. The
        /// corner (x + 1, y + 1) is the tile's south-east corner.
        /// </summary>
        public decimal[] getLatLong(int x, int y, int zoom)
        {
            double n = Math.Pow(2, 17 - zoom);
            double lon = x / n * 360 - 180;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / n))) * 180 / Math.PI;
            return new decimal[] { Convert.ToDecimal(lon), Convert.ToDecimal(lat) };
        }

        /// <summary>
        /// Returns { x, y } of the tile that holds the point at zoom, the whole part of the same
        /// position that VectorGeo.getXYdec computes.
        /// </summary>
        public int[] CalculateXY(decimal lat, decimal lon, decimal zoom)
        {
            double n = Math.Pow(2, (double)(17 - zoom));
            double sinLatitude = Math.Sin((double)lat * Math.PI / 180);
            double x = ((double)lon + 180) / 360 * n;
            double y = (0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI)) * n;
            return new int[] { Convert.ToInt32(Math.Truncate(x)), Convert.ToInt32(Math.Truncate(y)) };
        }

        /// <summary>
        /// Turns a complete 'deg:mm' entry such as "43:30" or "-79:45" into decimal degrees
        /// ("43.5", "-79.75"). Any other text, a half-typed "43:3" among it, comes back unchanged.
        /// </summary>
        public string MinutesToProper(string text)
        {
            int colon = text.IndexOf(":");
            int degrees;
            int minutes;
            if (colon < 1 || text.Length != colon + 3 || !char.IsDigit(text[colon + 1]) || !char.IsDigit(text[colon + 2]))
                return text;
            if (!int.TryParse(text.Substring(0, colon), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out degrees))
                return text;
            minutes = int.Parse(text.Substring(colon + 1, 2), CultureInfo.InvariantCulture);
            decimal proper = Math.Abs(degrees) + Math.Round(minutes / 60m, 6);
            if (text.StartsWith("-"))
                proper = -proper;
            return proper.ToString("0.######", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns { easting, northing } in metres on the British National Grid. The WGS84 to
        /// OSGB36 shift is the one at (latC, lonC), applied to (lat, lon) before projecting.
        /// </summary>
        public int[] LLtoNEjs(double lat, double lon, double latC, double lonC)
        {
            if (wgs84ToOsgb36 == null)
            {
                CoordinateSystemFactory csf = new CoordinateSystemFactory();
                CoordinateTransformationFactory ctf = new CoordinateTransformationFactory();
                CoordinateSystem osgb = csf.CreateFromWkt(OSGB36);
                osgb36ToGrid = ctf.CreateFromCoordinateSystems(osgb, csf.CreateFromWkt(BritishNationalGrid)).MathTransform;
                wgs84ToOsgb36 = ctf.CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, osgb).MathTransform;
            }
            double[] shifted = wgs84ToOsgb36.Transform(new double[] { lonC, latC });
            double[] grid = osgb36ToGrid.Transform(new double[] { lon + shifted[0] - lonC, lat + shifted[1] - latC });
            return new int[] { Convert.ToInt32(grid[0]), Convert.ToInt32(grid[1]) };
        }
    }
}
