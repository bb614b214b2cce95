/*
 * Drives the VectorGeo form over a folder of GML road segments and checks the per-tile text files
 * it writes under statcan_rnf_v. It also checks that a second run is turned away.
 */
using System.IO;
using System.Linq;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class VectorGeoTests
    {
        // Pairs as the code reads them: latitude first. At zoom 5 (4096 tiles a side) longitude
        // -75.70 and -75.69 lie in tile x 1186, -75.66 in 1187, -75.5 in 1188; 45.42 in row 1466.
        const string Gml = @"<?xml version=""1.0""?>
<FeatureCollection xmlns:gml=""http://www.opengis.net/gml"">
  <RoadSegment><name>Main</name><type>St</type><addrFmLeft>10</addrFmLeft><addrToLeft>2</addrToLeft><addrFmRght></addrFmRght><addrToRght>9</addrToRght>
    <centreline><gml:LineString><gml:coordinates> 45.42,-75.70 45.42,-75.69 45.42,-75.66 </gml:coordinates></gml:LineString></centreline></RoadSegment>
  <RoadSegment><name></name><type>AVE</type><centreline><gml:LineString><gml:coordinates>45.42,-75.5</gml:coordinates></gml:LineString></centreline></RoadSegment>
</FeatureCollection>";

        [Fact]
        public void ProcessDirWritesEachNamedSegmentIntoTheTilesItTouches()
        {
            string dir = Ui.TempDir();
            File.WriteAllText(Path.Combine(dir, "roads.gml"), Gml);
            // The second file keeps only the named segment, renamed Bank, with its last point
            // moved to -75.68; the test expects it to land in tile 1186 alone.
            File.WriteAllText(Path.Combine(dir, "more.gml"), Gml.Substring(0, Gml.IndexOf("  <RoadSegment><name></name>")).Replace("Main", "Bank").Replace("45.42,-75.66", "45.42,-75.68") + "</FeatureCollection>");
            VectorGeo v = new VectorGeo();
            v.Show();
            Ui.Set(v, "StatCanDir", dir);
            System.Windows.Forms.Button process = Ui.Field<System.Windows.Forms.Button>(v, "StatCanProcessDir");
            // The click is passed straight in as the action, so the one message box it shows is
            // captured and closed.
            Assert.Contains("Done, ...", Ui.Closing(process.PerformClick).Single());
            Assert.Equal("", Ui.Get(v, "StatCanProgress"));
            string output = Path.Combine(dir, "statcan_rnf_v");
            // The unnamed AVE segment in tile 1188 produces no file, which leaves exactly two
            // tiles.
            Assert.Equal(new string[] { "1186_1466.txt", "1187_1466.txt" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            // The expected line is the name and type in upper case, then the left range low;high
            // (10 and 2 give 2;10), then the right range, which is only 9 because its from value
            // is empty, then the coordinates as read.
            string main = "MAIN ST\t2;10\t9\t45.42,-75.70 45.42,-75.69 45.42,-75.66";
            Assert.Equal(new string[] { "BANK ST\t2;10\t9\t45.42,-75.70 45.42,-75.69 45.42,-75.68", main }, File.ReadAllLines(Path.Combine(output, "1186_1466.txt")).OrderBy(l => l).ToArray());
            Assert.Equal(new string[] { main }, File.ReadAllLines(Path.Combine(output, "1187_1466.txt")));

            Assert.Contains("statcan_rnf_v is already there", Ui.Closing(process.PerformClick).Single());
            v.Close();
        }
    }
}
