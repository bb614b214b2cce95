using System;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace GMDL
{
    /// <summary>
    /// Projects WGS84 longitude and latitude into the metres the Toporama mapserv takes as mapxy.
    /// </summary>
    public class ToporamaProjJS
    {
        /// <summary>
        /// EPSG:42304, the NRCan Lambert Conformal Conic for Canada on NAD83.
        /// </summary>
        private const string NRCanLCC = "PROJCS[\"NAD83 / NRCan LCC Canada\",GEOGCS[\"NAD83\",DATUM[\"North_American_Datum_1983\",SPHEROID[\"GRS 1980\",6378137,298.257222101],TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Lambert_Conformal_Conic_2SP\"],PARAMETER[\"standard_parallel_1\",49],PARAMETER[\"standard_parallel_2\",77],PARAMETER[\"latitude_of_origin\",49],PARAMETER[\"central_meridian\",-95],PARAMETER[\"false_easting\",0],PARAMETER[\"false_northing\",0],UNIT[\"metre\",1]]";

        private MathTransform toLcc;

        public ToporamaProjJS(string srs)
        {
            if (srs != "EPSG:42304")
                throw new ArgumentException("Unknown projection " + srs);
            CoordinateSystem lcc = new CoordinateSystemFactory().CreateFromWkt(NRCanLCC);
            toLcc = new CoordinateTransformationFactory().CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, lcc).MathTransform;
        }

        /// <summary>
        /// Returns { x, y } in metres.
        /// </summary>
        public double[] ll2lcc(double lon, double lat)
        {
            return toLcc.Transform(new double[] { lon, lat });
        }
    }
}
