/*
 * Checks the tile arithmetic in LatLonXYcalcs and the address building in mapURL, which turns a
 * zoom, a tile x and y and a type string into a web address or a local path. Zoom counts downward,
 * with 2^(17 - zoom) tiles a side, so level folders and the $17-z$ token both use 17 minus the
 * zoom. Most tests need no network; only the iToporama test goes through a local WebServer, whose
 * requests are then inspected.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class MapURLTests
    {
        [Fact]
        public void TileCornersAndPointsAgree()
        {
            LatLonXYcalcs c = new LatLonXYcalcs();
            // At zoom 16 there are 2 tiles a side, so corner (1, 1) is the map centre: longitude 0
            // in slot 0 and latitude 0 in slot 1, with the latitude rounded before comparing.
            decimal[] world = c.getLatLong(1, 1, 16);
            Assert.Equal(0m, world[0]);
            Assert.Equal(0m, decimal.Round(world[1], 10));
            // Toronto at zoom 5 (4096 tiles a side): the point lies inside the tile it is given.
            int[] xy = c.CalculateXY(43.65m, -79.38m, 5);
            decimal[] nw = c.getLatLong(xy[0], xy[1], 5);
            // The next tile's corner is this tile's south-east corner, so longitude grows from nw
            // to se while latitude falls.
            decimal[] se = c.getLatLong(xy[0] + 1, xy[1] + 1, 5);
            Assert.InRange(-79.38m, nw[0], se[0]);
            Assert.InRange(43.65m, se[1], nw[1]);
        }

        [Fact]
        public void MinutesBecomeDecimalOnlyWhenComplete()
        {
            LatLonXYcalcs c = new LatLonXYcalcs();
            // The minutes are divided by 60 and the sign carries over, so -79:45 gives -79.75.
            Assert.Equal("43.5", c.MinutesToProper("43:30"));
            Assert.Equal("-79.75", c.MinutesToProper("-79:45"));
            // A single minute digit is returned unchanged, as is a value already in decimal form.
            Assert.Equal("43:3", c.MinutesToProper("43:3"));
            Assert.Equal("43.25", c.MinutesToProper("43.25"));
        }

        [Fact]
        public void KeyholeQuadkeyAndLocalPaths()
        {
            mapURL mu = new mapURL(null);
            // At zoom 15 there are 4 tiles a side, so two bits of x = 1 (01) and y = 2 (10) give
            // two letters after the leading t: the first pair, x 0 y 1, is t, and the second, x 1
            // y 0, is r.
            Assert.Equal("ttr", mu.CoordsToKeyhole(1, 2, 15));
            // The digit form of the same tile uses 0 to 3, with x adding 1 and y adding 2, which
            // gives 21.
            Assert.Contains("/tiles/r21.png", mu.MapByType(15, 1, 2, "iMSNm"));
            Assert.Equal(@"C:\mc\21.png", mu.MapByType(15, 1, 2, @"iMCpngC:\mc"));
            // Local site paths use 17 - 15 = 2, then x, then y, with the extension taken from the
            // type string.
            Assert.Equal(@"C:\site\2\1\2.jpg", mu.MapByType(15, 1, 2, @"iSIjpgC:\site"));
            // Here the level folder is 17 - 12 = 5.
            Assert.Equal("../tiles/5/1/2.png", mu.MapByType(12, 1, 2, "iGESOpngdir"));
            Assert.Equal(".png", mu.ExtByType(@"iMCpngC:\mc"));
            // The jpeg format maps to .jpg, and a type that ExtByType does not recognise gives
            // .err.
            Assert.Equal(".jpg", mu.ExtByType("iWMS$$$jpeg$$$http://w$$$1.1.1$$$a$$$"));
            Assert.Equal(".jpg", mu.ExtByType("iCUSTOMjpg$$$http://c"));
            Assert.Equal(".err", mu.ExtByType("Google Hybrid"));
        }

        [Fact]
        public void CustomAndWmsAddresses()
        {
            mapURL mu = new mapURL(null);
            // Traced tokens: $z$ 15, $x$ 1, $y$ 2, $17-z$ 2, $qrts$ ttr, $0123$ 21.
            Assert.Equal("http://c/15/1/2/2/ttr/21", mu.MapByType(15, 1, 2, "iCUSTOMpng$$$http://c/$z$/$x$/$y$/$17-z$/$qrts$/$0123$"));
            string wms = mu.MapByType(16, 0, 0, "iWMS$$$png$$$http://w/wms$$$1.1.1$$$roads$$$");
            Assert.StartsWith("http://w/wms?VERSION=1.1.1&request=GetMap&layers=roads&srs=EPSG:4326&format=image/png", wms);
            // At zoom 16, tile (0, 0) is the north-west quarter: longitude -180 to 0 and latitude
            // 0 up to the Web Mercator limit near 85.05.
            Assert.Contains("&BBOX=-180,0,0,85.0511287798066&", wms);
            // iUSGStopo builds the same box.
            Assert.Contains("&BBOX=-180,0,0,85.0511287798066&", mu.MapByType(16, 0, 0, "iUSGStopo"));
        }

        [Fact]
        public void FreemapBoxesHoldTheirTileOnTheBritishGrid()
        {
            LatLonXYcalcs c = new LatLonXYcalcs();
            // LLtoNEjs returns easting then northing for the point.
            Assert.Equal(new int[] { 530270, 179641 }, c.LLtoNEjs(51.5007, -0.1246, 51.5007, -0.1246));
            mapURL mu = new mapURL(null);
            mu.latC = 51.5;
            mu.lonC = -0.12;
            int[] xy = c.CalculateXY(51.5007m, -0.1246m, 3);
            foreach (string type in new string[] { "iFMnpe", "iFMnpeGPS" })
            {
                // Both Freemap types must give a box in grid metres that contains the point and is
                // 1 to 3 km wide.
                int[] box = Regex.Match(mu.MapByType(3, xy[0], xy[1], type), "BBOX=([-0-9,]+)&").Groups[1].Value.Split(',').Select(int.Parse).ToArray();
                Assert.InRange(530270, box[0], box[2]);
                Assert.InRange(179641, box[1], box[3]);
                Assert.InRange(box[2] - box[0], 1000, 3000);
            }
        }

        [Fact]
        public void ToporamaAsksTheMapserverForTheTileCentre()
        {
            // The server answers every request with a page whose mapimage src is the picture's
            // path.
            using (WebServer server = new WebServer(uri => System.Text.Encoding.ASCII.GetBytes("<html><img name=\"mapimage\" src=\"/image/tmp/T1234.png\"></html>")))
            {
                mapURL mu = new mapURL(server.Client());
                LatLonXYcalcs c = new LatLonXYcalcs();
                // The tile at zoom 3 that holds 49N 95W, the origin of the projection.
                int[] xy = c.CalculateXY(49m, -95m, 3);
                // The address returned is the src path without its leading /image segment, on the
                // same host as the request.
                Assert.Equal("http://atlas.nrcan.gc.ca/tmp/T1234.png", mu.MapByType(3, xy[0], xy[1], "iToporama"));
                string asked = WebUtility.UrlDecode(server.Requests.Single());
                Assert.StartsWith("http://atlas.nrcan.gc.ca/cgi-bin/mapserv?", asked);
                // Zoom 3 asks for scale 17000.
                Assert.Contains("&scale=17000&", asked);
                double[] mapxy = Regex.Match(asked, "mapxy=([^ ]+) ([^&]+)&").Groups.Cast<Group>().Skip(1).Select(g => double.Parse(g.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                // The tile holds the projection origin, so its centre in map units lies within 2
                // km of (0, 0).
                Assert.InRange(mapxy[0], -2000, 2000);
                Assert.InRange(mapxy[1], -2000, 2000);
            }
        }

        [Fact]
        public void SelectDetailListsUntickedTilesAndLevels()
        {
            // Zoom 10 down to 7, tiles x 4..11, y 8..15 at zoom 8 read from a local site tree.
            string dir = Ui.TempDir();
            for (int x = 4; x < 12; x++)
                for (int y = 8; y < 16; y++)
                {
                    Directory.CreateDirectory(Path.Combine(dir, "9", x.ToString()));
                    File.WriteAllBytes(Path.Combine(dir, "9", x.ToString(), y + ".png"), Ui.Png(8, 8, Color.Green));
                }
            SelectDetail4x select = new SelectDetail4x(10, 7, 1, 2, "iSIpng" + dir, new mapURL(null), null);
            select.Show();
            // Every tile box and level box starts ticked.
            Assert.All(select.Controls.OfType<System.Windows.Forms.CheckBox>().Where(cb => cb.Name.StartsWith("cb")), cb => Assert.True(cb.Checked));
            ((System.Windows.Forms.CheckBox)select.Controls["cb5_9"]).Checked = false;
            ((System.Windows.Forms.CheckBox)select.Controls["zl1"]).Checked = false;
            // Done_Click records the unticked boxes as rows of TilesToIgnore; DoCancel stays false
            // because the dialog was not cancelled.
            Ui.Click(select, "Done_Click");
            Assert.False(select.DoCancel);
            object[][] rows = select.TilesToIgnore.Rows.Cast<System.Data.DataRow>().Select(r => r.ItemArray).ToArray();
            // Rows are compared as whole ItemArrays, in order.
            Assert.Equal(new object[] { 9, -1, -1, -1, -1 }, rows[0]);
            Assert.Equal(new object[] { 7, 10, 18, 11, 19 }, rows[1]);
            Assert.Equal(new object[] { -99, 20, -1, -1, -1 }, rows[2]);
            Assert.Equal(3, rows.Length);
        }
    }
}
