using System.IO;
using System.Linq;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class VectorGeoTests
    {
        const string Gml = @"<?xml version=""1.0""?>
<FeatureCollection xmlns:gml=""http://www.opengis.net/gml"">
  <RoadSegment><name>MAIN</name><type>ST</type><addrFmLeft>10</addrFmLeft><addrToLeft>2</addrToLeft><addrFmRght></addrFmRght><addrToRght>9</addrToRght>
    <centreline><gml:LineString><gml:coordinates>-75.70,45.42 -75.69,45.43</gml:coordinates></gml:LineString></centreline></RoadSegment>
  <RoadSegment><name></name><type>AVE</type><centreline><gml:LineString><gml:coordinates>-75.6,45.4</gml:coordinates></gml:LineString></centreline></RoadSegment>
</FeatureCollection>";

        [Fact]
        public void ProcessDirRunsEveryGmlOnceOnly()
        {
            string dir = Ui.TempDir();
            File.WriteAllText(Path.Combine(dir, "roads.gml"), Gml);
            VectorGeo v = new VectorGeo();
            v.Show();
            Ui.Set(v, "StatCanDir", dir);
            System.Windows.Forms.Button process = Ui.Field<System.Windows.Forms.Button>(v, "StatCanProcessDir");
            Assert.Contains("Done, ...", Ui.Closing(process.PerformClick).Single());
            Assert.True(Directory.Exists(Path.Combine(dir, "statcan_rnf_v")));
            Assert.Equal("", Ui.Get(v, "StatCanProgress"));
            Assert.Contains("statcan_rnf_v is already there", Ui.Closing(process.PerformClick).Single());
            v.Close();
        }
    }
}
