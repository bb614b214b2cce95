using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Saved so that Dispose can restore the folder that was current before the test.
        /// </summary>
        readonly string home = Directory.GetCurrentDirectory();
        readonly WebServer server = new WebServer(uri => Encoding.ASCII.GetBytes(uri.Host == "www.whatismyip.com" ? "<HTML><HEAD><TITLE>Your IP Is 10.1.2.3</TITLE>" : "1.5.0\nhttp://updates.example/psp/gmdl-1.5.0.zip"));

        public StartTests()
        {
            Directory.SetCurrentDirectory(Ui.TempDir());
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(home);
            server.Dispose();
        }

        [Fact]
        public void TosCheckShowsItsDialogOnlyForABannedPrefix()
        {
            File.WriteAllText("config.txt", "ban = 10.1.#\n");
            string shown = Ui.Closing(() => new TOScompliance(server.Client())).Single();
            Assert.Contains("10.1.2.3", shown);
            Assert.Contains("TOS Compliance", shown);

            File.WriteAllText("config.txt", "BAN=10.2.#\nBAN=192.#\n");
            // Upper-case keys without spaces are read too; neither prefix matches, so nothing is
            // shown.
            Assert.Empty(Ui.Closing(() => new TOScompliance(server.Client())));
            File.Delete("config.txt");
            Assert.Empty(Ui.Closing(() => new TOScompliance(server.Client())));
            // Three checks made two requests, so without config.txt the IP is not looked up.
            Assert.Equal(2, server.Requests.Count);
        }

        [Fact]
        public void UpdateCheckShowsANewerNameOnly()
        {
            // The server reports 1.5.0, which is newer than 1.4.9, so the message shows that
            // version and its link.
            string shown = Ui.Closing(() => new UpdateCheck("1.4.9", server.Client())).Single();
            Assert.Contains("http://updates.example/psp/gmdl-1.5.0.zip", shown);
            Assert.Contains("1.5.0", shown);
            Assert.Equal("http://updates.example/psp/gmdl.txt", server.Requests.Single());

            // An equal version shows nothing.
            Assert.Empty(Ui.Closing(() => new UpdateCheck("1.5.0", server.Client())));
            File.WriteAllText("config.txt", "Update = 0\n");
            // Update = 0 turns the check off before any request, which keeps the count at 2.
            Assert.Empty(Ui.Closing(() => new UpdateCheck("1.4.9", server.Client())));
            Assert.Equal(2, server.Requests.Count);
        }

        [Fact]
        public void MainWindowOpensEachScreen()
        {
            string map = Ui.TempDir();
            Tiles.Levels(map, 1, Tiles.Tile);
            Assert.True(new GPSFS().CreateGPSFS(map));
            MainForm main = new MainForm();
            Ui.Set(main, "MapDir", map);
            foreach (var screen in new[] { Tuple.Create("OpenCustomMap_Click", typeof(CustomMap)), Tuple.Create("OpenGPSFSdirViewer_Click", typeof(GPSFSdirViewer)), Tuple.Create("OpenGPSFSdirTester_Click", typeof(GPSFSdirTester)), Tuple.Create("OpenTileLevelPullMerge_Click", typeof(TileLevelPullMerge)), Tuple.Create("OpenYumCruncher_Click", typeof(YumCruncher)), Tuple.Create("OpenVectorGeo_Click", typeof(VectorGeo)), Tuple.Create("OpenKMLpathToOSM_Click", typeof(KMLpathToOSM)) })
            {
                Ui.Click(main, screen.Item1);
                // Each button must open exactly one form of its type; closing it keeps the next
                // Single lookup unambiguous.
                Form opened = Application.OpenForms.Cast<Form>().Single(f => f.GetType() == screen.Item2);
                Assert.True(opened.Visible);
                opened.Close();
            }
            Assert.Equal("Map dir", Ui.Get(main, "label1"));
        }

        [Fact]
        public void KmlPathsBecomeOsmWays()
        {
            // The sample mixes two LineStrings with a Point, an escaped ampersand, coordinates
            // split over lines and pairs with no altitude.
            File.WriteAllText("path.kml", @"<?xml version=""1.0""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document>
  <Placemark><name>1</name><description>BANK ST</description><LineString><coordinates>-75.69,45.42,0 -75.68,45.43,0</coordinates></LineString></Placemark>
  <Placemark><name>Pin</name><Point><coordinates>-75.6,45.4,0</coordinates></Point></Placemark>
  <Placemark><name>7</name><description>A &amp; B RD</description><LineString><coordinates>
    -75.5,45.1
    -75.4,45.2 -75.3,45.3</coordinates></LineString></Placemark>
</Document></kml>");
            KMLpathToOSM k = new KMLpathToOSM();
            Ui.Click(k, "SetKML_Click", Path.GetFullPath("path.kml"));
            Assert.Equal(Path.GetFullPath("path.kml"), Ui.Get(k, "FileMain"));
            // The Point is skipped, which leaves two paths, and the output goes beside the input
            // with the .osm extension.
            Assert.Contains("Done, 2 paths to " + Path.GetFullPath("path.osm"), Ui.Click(k, "ToOSM_Click").Single());

            System.Xml.XmlDocument osm = new System.Xml.XmlDocument();
            osm.Load("path.osm");
            var nodes = osm.GetElementsByTagName("node").Cast<System.Xml.XmlElement>().ToDictionary(n => n.GetAttribute("id"), n => n.GetAttribute("lat") + " " + n.GetAttribute("lon"));
            var ways = osm.GetElementsByTagName("way").Cast<System.Xml.XmlElement>().Select(w => string.Join(",", w.GetElementsByTagName("nd").Cast<System.Xml.XmlElement>().Select(nd => nodes[nd.GetAttribute("ref")]))
                + "|" + string.Join(",", w.GetElementsByTagName("tag").Cast<System.Xml.XmlElement>().Select(t => t.GetAttribute("k") + "=" + t.GetAttribute("v")))).ToArray();
            // KML gives longitude first, and the OSM nodes swap this to latitude then longitude.
            // The description becomes the name tag, name 1 gives highway=primary and name 7 gives
            // highway=road, and &amp; is decoded.
            Assert.Equal(new string[] { "45.42 -75.69,45.43 -75.68|name=BANK ST,highway=primary", "45.1 -75.5,45.2 -75.4,45.3 -75.3|name=A & B RD,highway=road" }, ways);
            // Every node and way id is negative.
            Assert.All(osm.SelectNodes("//@id").Cast<System.Xml.XmlNode>(), id => Assert.StartsWith("-", id.Value));
        }
    }
}
