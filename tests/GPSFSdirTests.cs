/*
 * Drives GPSFSdirViewer and GPSFSdirTester, the two forms that work on a packed map folder,
 * through their own event handlers on a small container built by Packed. The viewer tests cover
 * browsing, mosaic saving and export to a site tree with KML overlays. The tester test counts
 * good, bad and empty tiles and writes an index listing. Tile positions are checked through pixel
 * colours, which change with level, row and column, so each assertion identifies one tile. Every
 * viewer test shows the form before clicking, and several check that repeating an action reports a
 * refusal.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class GPSFSdirTests
    {
        /// <summary>
        /// A packed map of 1x (4x4) and 2x (2x2) at zoom 14 from x 2, y 2; 1x row 0 col 0 is
        /// missing and, when asked, 1x row 1 col 2 holds bytes that are no picture.
        /// </summary>
        static string Packed(bool corrupt)
        {
            string dir = Ui.TempDir();
            // With corrupt set, 1x row 1 col 2 gets three bytes that are no picture, which the
            // tester must count as bad rather than empty.
            Tiles.Levels(dir, 2, (n, row, col) => n == 1 && row == 0 && col == 0 ? null : corrupt && n == 1 && row == 1 && col == 2 ? new byte[] { 1, 2, 3 } : Tiles.Tile(n, row, col));
            File.WriteAllText(Path.Combine(dir, "coords.txt"), "2 2 14");
            Assert.True(new GPSFS().CreateGPSFS(dir));
            return dir;
        }

        static int Shown(Form f)
        {
            // Only boxes whose names start with pb are tile boxes; counting those that hold an
            // image gives the number of tiles on screen.
            return f.Controls.OfType<PictureBox>().Count(pb => pb.Name.StartsWith("pb") && pb.Image != null);
        }

        /// <summary>
        /// The colour of the tile in the middle box, the one that shows (x_mid, y_mid).
        /// </summary>
        static Color Middle(GPSFSdirViewer v)
        {
            // The box name is built from the viewer's private mid positions, so it follows
            // whichever tile navigation has moved into the middle.
            PictureBox middle = (PictureBox)v.Controls["pb" + Ui.Field<int>(v, "x_pos_mid") + "_" + Ui.Field<int>(v, "y_pos_mid")];
            return ((Bitmap)middle.Image).GetPixel(5, 5);
        }

        [Fact]
        public void ViewerReadsTheIndexAndBrowses()
        {
            GPSFSdirViewer v = new GPSFSdirViewer(Packed(false));
            Assert.Empty(Ui.Closing(v.Show));
            Assert.Equal("2x (4x4 tiles)", Ui.Get(v, "MapSize"));
            Assert.Equal("14", Ui.Get(v, "OneZoom"));
            Assert.Equal("@ 2x of 2x", Ui.Get(v, "FilesDone"));
            // The viewer opens at 2x, the coarser of the two levels, so all four of its tiles are
            // on screen.
            Assert.Equal(4, Shown(v));
            // The middle box shows 2x row 1 col 1.
            Assert.Equal(Color.FromArgb(80, 30, 30), Middle(v));
            Ui.Click(v, "sZOOMin_Click");
            Assert.Equal("@ 1x of 2x", Ui.Get(v, "FilesDone"));
            // Zooming in to 1x doubles both indexes, so row 2 col 2 is in the middle.
            Assert.Equal(Color.FromArgb(40, 60, 60), Middle(v));
            Ui.Click(v, "sRIGHT_Click");
            // Right moves the middle to column 3.
            Assert.Equal(Color.FromArgb(40, 60, 90), Middle(v));
            Ui.Click(v, "sUP_Click");
            // Up then moves it to row 1.
            Assert.Equal(Color.FromArgb(40, 30, 90), Middle(v));
            Ui.Click(v, "sZOOMout_Click");
            // Zooming out halves and rounds down, so 1x row 1 col 3 becomes 2x row 0 col 1.
            Assert.Equal(Color.FromArgb(80, 0, 30), Middle(v));
            Ui.Click(v, "sRESET_Click");
            // Reset returns to the opening view.
            Assert.Equal(Color.FromArgb(80, 30, 30), Middle(v));
            v.Close();
        }

        [Fact]
        public void ViewerSavesMosaicsOnce()
        {
            string dir = Packed(false);
            GPSFSdirViewer v = new GPSFSdirViewer(dir);
            Ui.Closing(v.Show);
            Assert.Contains("Done", Ui.Click(v, "Save8192_Click").Single());
            using (Bitmap mosaic = new Bitmap(Path.Combine(dir, "0_0.png")))
            {
                // The mosaic is built from the 1x level, which is 4 tiles of 256 pixels a side, so
                // it is 1024 wide.
                Assert.Equal(1024, mosaic.Width);
                // Pixel (517, 261) lies in column 2, row 1 of the 1x grid.
                Assert.Equal(Color.FromArgb(40, 30, 60).ToArgb(), mosaic.GetPixel(2 * 256 + 5, 256 + 5).ToArgb());
                // The missing 1x row 0 col 0 leaves a transparent corner in the mosaic.
                Assert.Equal(0, mosaic.GetPixel(5, 5).A);
            }
            // A second save finds 0_0.png already written and does not redo it.
            Assert.Contains("Tiles already there", Ui.Click(v, "Save8192_Click").Single());
            v.Close();
        }

        [Fact]
        public void ViewerWritesSiteDirWithSimpleAndSuperOverlay()
        {
            string dir = Packed(false);
            GPSFSdirViewer v = new GPSFSdirViewer(dir);
            Ui.Closing(v.Show);
            Ui.Check(v, "create_overlay", true);
            Ui.Check(v, "create_overlay_only_bottom", false);
            Ui.Set(v, "pre_path", "http://maps.example/");
            // Site-dir paths are 17 minus zoom, then x, then y, so 1x at zoom 14, starting at x 2
            // y 2, is written under tiles/3.
            Assert.Contains("GPSFS extracted into /tiles/", Ui.Click(v, "GPSFStoSiteDirWoLL_Click").Single());
            // x 3 y 5 is 1x col 1 row 3.
            Assert.True(File.Exists(Path.Combine(dir, "tiles", "3", "3", "5.png")));
            // x 2 y 2 would be the missing 1x row 0 col 0, so no file is written for it.
            Assert.False(File.Exists(Path.Combine(dir, "tiles", "3", "2", "2.png")));
            // 2x is at zoom 15, in folder 2, and its x 2 y 2 is 2x row 1 col 1.
            Assert.True(File.Exists(Path.Combine(dir, "tiles", "2", "2", "2.png")));

            XmlDocument simple = new XmlDocument();
            simple.Load(Path.Combine(dir, "overlay all.kml"));
            XmlNodeList overlays = simple.GetElementsByTagName("GroundOverlay");
            // There is one GroundOverlay per written tile: 15 of the 16 1x tiles plus all 4 of 2x.
            Assert.Equal(15 + 4, overlays.Count);
            XmlNode first = overlays[0];
            // The first overlay is the first 1x tile present, x 3 y 2, and its href is pre_path
            // followed by the site path.
            Assert.Equal("http://maps.example/tiles/3/3/2.png", first["Icon"]["href"].InnerText);
            // getLatLong returns longitude then latitude of the tile's north-west corner, so slot
            // 1 is north and slot 0 is west.
            decimal[] nw = new LatLonXYcalcs().getLatLong(3, 2, 14);
            Assert.Equal(nw[1].ToString(), first["LatLonBox"]["north"].InnerText);
            Assert.Equal(nw[0].ToString(), first["LatLonBox"]["west"].InnerText);

            // The super overlay: zoom 15 files in map dir, zoom 14 in 14/, each href resolves.
            string root = Path.Combine(dir, "super overlay.kml");
            Assert.True(File.Exists(Path.Combine(dir, "1_1_15.kml")));
            Assert.True(File.Exists(Path.Combine(dir, "14", "3_2_14.kml")));
            Assert.False(File.Exists(Path.Combine(dir, "14", "2_2_14.kml")));
            int files = 0;
            // The search gathers the root and every per-tile KML in the map folder and in its 14
            // subfolder; each href must resolve relative to the folder of the KML that holds it.
            foreach (string kml in new string[] { root }.Concat(Directory.GetFiles(dir, "*_*_*.kml", SearchOption.AllDirectories)))
            {
                files++;
                foreach (Match href in Regex.Matches(File.ReadAllText(kml), "<href>([^<]*)</href>"))
                    Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(kml), href.Groups[1].Value)), kml + ": " + href.Groups[1].Value);
            }
            // The count is one root, 15 files at zoom 14 and 4 at zoom 15.
            Assert.Equal(1 + 15 + 4, files);
            string parent = File.ReadAllText(Path.Combine(dir, "1_1_15.kml"));
            Assert.Contains("<href>14/3_2_14.kml</href>", parent);
            Assert.Contains("<href>tiles/2/1/1.png</href>", parent);
            Assert.Contains("<minLodPixels>-1</minLodPixels>", parent);
            // 2x x 1 y 1 covers zoom-14 tiles x 2..3, y 2..3; with x 2 y 2 missing, three child
            // links remain.
            Assert.Equal(3, Regex.Matches(parent, "<NetworkLink>").Count);

            // A second export into the same folder reports failure.
            Assert.Contains("Something went wrong", Ui.Click(v, "GPSFStoSiteDirWoLL_Click").Single());
            v.Close();
        }

        [Fact]
        public void ViewerOneZoomRunsKeepEarlierTilesAndOverlay()
        {
            string dir = Packed(false);
            GPSFSdirViewer v = new GPSFSdirViewer(dir);
            Ui.Closing(v.Show);
            Ui.Check(v, "create_overlay", true);
            Ui.Check(v, "create_overlay_only_bottom", false);
            Assert.Contains("GPSFS extracted into /tiles/", Ui.Click(v, "GPSFStoSiteDirWoLL_Click").Single());
            string overlay = File.ReadAllText(Path.Combine(dir, "overlay all.kml"));

            Ui.Check(v, "create_files", false);
            Ui.Check(v, "OnlySpecified", true);
            Ui.Check(v, "create_overlay", false);
            Assert.Contains("GPSFS extracted into /tiles/", Ui.Click(v, "GPSFStoSiteDirWoLL_Click").Single());
            // With overlay writing off, the second run leaves the earlier overlay file unchanged.
            Assert.Equal(overlay, File.ReadAllText(Path.Combine(dir, "overlay all.kml")));

            // With a data file renamed away, the export cannot read its tiles and reports failure.
            File.Move(Path.Combine(dir, "GPSFS2"), Path.Combine(dir, "GPSFS2.away"));
            Assert.Contains("Something went wrong", Ui.Click(v, "GPSFStoSiteDirWoLL_Click").Single());
            // The failed run leaves in place the tiles written by the first run.
            Assert.True(File.Exists(Path.Combine(dir, "tiles", "3", "3", "5.png")));
            v.Close();
        }

        [Fact]
        public void TesterCountsTilesAndSavesTheIndexOnce()
        {
            string dir = Packed(true);
            GPSFSdirTester t = new GPSFSdirTester(dir);
            // The tester runs its count as soon as it is shown and reports Done.
            Assert.Contains("Done", Ui.Closing(t.Show).Single());
            // There are 20 positions: 19 hold data, which split into 18 that decode and 1 corrupt,
            // and 1 is empty.
            Assert.Equal("19", Ui.Get(t, "Specified"));
            Assert.Equal("1", Ui.Get(t, "Empty"));
            Assert.Equal("18", Ui.Get(t, "Good"));
            Assert.Equal("1", Ui.Get(t, "Bad"));
            System.Data.DataTable bad = Ui.Field<System.Data.DataTable>(t, "eIDX");
            // The location names the level, row folder 001 and file 1x001002, which is the corrupt
            // row 1 col 2; it is the first of the table's two rows.
            Assert.Equal("/1x/001/1x001002.png", bad.Rows[0]["Location"]);
            Assert.Equal(2, bad.Rows.Count);

            Assert.Contains("Saved to index.txt", Ui.Click(t, "SaveIDX_Click").Single());
            string[] index = File.ReadAllLines(Path.Combine(dir, "index.txt"));
            // index.txt has 21 lines for the 20 positions, and its first line is the missing tile,
            // with 0 and -1 after its path.
            Assert.Equal(21, index.Length);
            Assert.Equal("/1x/000/1x000000.png,0,-1", index[0]);
            // A second save is refused because index.txt is already there.
            Assert.Contains("index.txt already exists", Ui.Click(t, "SaveIDX_Click").Single());
            t.Close();
        }
    }
}
