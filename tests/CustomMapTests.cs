/*
 * Drives the Custom Map screen through its private handlers and fields with the Ui helpers. The
 * tests check which pictures it accepts, the tile numbers it derives, and the folders and GPSFS
 * files it saves. Each test gets a new screen whose WebClient talks to a local server that answers
 * every request with a blue 256x256 PNG, so tile fetches succeed. The current folder is switched
 * to the output folder for each test and put back on Dispose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class CustomMapTests : IDisposable
    {
        readonly string home = Directory.GetCurrentDirectory();
        readonly string dir = Ui.TempDir();
        /// <summary>
        /// The lambda ignores the address, but server.Requests still records each request for the
        /// assertions.
        /// </summary>
        readonly WebServer server = new WebServer(uri => Ui.Png(256, 256, Color.Blue));
        readonly CustomMap map;

        public CustomMapTests()
        {
            // SaveTiles puts back resources\empty_tile from the current folder, the output folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            System.Net.WebClient wc = server.Client();
            map = new CustomMap(new mapURL(wc), wc);
            map.Show();
        }

        public void Dispose()
        {
            map.Close();
            server.Dispose();
            Directory.SetCurrentDirectory(home);
        }

        /// <summary>
        /// A 1024x1024 picture is square and 512 * 2, so it passes the size rule, and the click is
        /// expected to report nothing.
        /// </summary>
        string LoadCompliant()
        {
            string file = Path.Combine(dir, "pic.png");
            Ui.Picture(file, 1024, 1024);
            Assert.Empty(Ui.Click(map, "LoadImage_Click", file));
            return file;
        }

        /// <summary>
        /// The compliant picture at top zoom 10, x 5, y 6, with coords.txt written; its bottom
        /// level is zoom 9 from x 10, y 12.
        /// </summary>
        void LoadCompliantWithCoords()
        {
            LoadCompliant();
            Ui.Check(map, "ShowComparison", false);
            Ui.Set(map, "Mzoom", "10");
            Ui.Set(map, "Mx", "5");
            Ui.Set(map, "My", "6");
            Ui.Check(map, "NoCoords", false);
        }

        [Fact]
        public void LoadsOnlySquare512TimesPowerOfTwo()
        {
            string odd = Path.Combine(dir, "odd.png");
            Ui.Picture(odd, 1024, 512);
            // 1024x512 is not square, so it is refused with a single message and nothing is
            // loaded.
            Assert.Contains("needs to be square and 512*2^n", Ui.Click(map, "LoadImage_Click", odd).Single());
            Assert.Equal("", Ui.Get(map, "dimensions"));

            LoadCompliant();
            Assert.Equal("_pic", Ui.Get(map, "map_name"));
            // 1024 / 256 gives 4 tiles a side at the bottom level; tiles counts the 4x4 and 2x2
            // levels, 16 + 4 = 20, and the preview is 512 wide.
            Assert.Equal("4", Ui.Get(map, "dimensions"));
            Assert.Equal("20", Ui.Get(map, "tiles"));
            Assert.Equal(512, Ui.Field<PictureBox>(map, "SourceImage").Image.Width);
        }

        [Fact]
        public void TopTileGivesBottomZoomAndComparisonTiles()
        {
            LoadCompliant();
            Ui.Set(map, "Mzoom", "10");
            Ui.Set(map, "Mx", "5");
            Ui.Set(map, "My", "6");
            // One zoom below the top, tile (5, 6) maps to the bottom level's corner tile (2 * 5, 2
            // * 6) = (10, 12).
            Assert.Equal("9", Ui.Get(map, "Minzoom"));
            Assert.Equal("10", Ui.Get(map, "wTLx"));
            Assert.Equal("12", Ui.Get(map, "wTLy"));
            foreach (string box in new string[] { "i00", "i01", "i10", "i11" })
                Assert.NotNull(Ui.Field<PictureBox>(map, box).Image);
            // The four comparison tiles cover x 5 to 6 and y 6 to 7 at zoom 10, and this request
            // is for their far corner.
            Assert.Contains(server.Requests, r => r.EndsWith("&x=6&y=7&zoom=10"));
            Ui.Check(map, "ShowComparison", false);
            Assert.Null(Ui.Field<PictureBox>(map, "i00").Image);
            // A non-number in Mx clears the derived bottom zoom.
            Ui.Set(map, "Mx", "five");
            Assert.Equal("", Ui.Get(map, "Minzoom"));
        }

        [Fact]
        public void EveryComparisonSourceHasAnAddress()
        {
            // A MapByType result of about:null is taken to mean an unknown type, so each radio
            // button's name must be a type that MapByType knows.
            foreach (RadioButton source in Ui.Field<GroupBox>(map, "SelectedMap").Controls)
                Assert.NotEqual("about:null", new mapURL(null).MapByType(10, 5, 6, source.Name));
        }

        [Fact]
        public void LoadsAnyPictureByCornersAndBaseZoom()
        {
            LatLonXYcalcs c = new LatLonXYcalcs();
            decimal[] corner = c.getLatLong(100, 60, 8);
            decimal[] next = c.getLatLong(101, 61, 8);
            decimal dLat = (corner[1] - next[1]) * 3 / 4, dLon = (next[0] - corner[0]) * 3 / 4;
            // The deg:mm entry is turned into decimal degrees in the box itself.
            Ui.Set(map, "topLat", "43:30");
            Assert.Equal("43.5", Ui.Get(map, "topLat"));
            // corner is the north-west point of tile (100, 60) at zoom 8. Moving 3/4 of a tile
            // each way gives a box from x 99.25 to 100.75 and y 59.25 to 60.75 at zoom 8, so its
            // top-left tile is (99, 59).
            Ui.Set(map, "topLat", (corner[1] + dLat).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Ui.Set(map, "topLon", (corner[0] - dLon).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Ui.Set(map, "botLat", (corner[1] - dLat).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Ui.Set(map, "botLon", (corner[0] + dLon).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Ui.Set(map, "baseZoom", "7");
            string file = Path.Combine(dir, "any.png");
            Ui.Picture(file, 300, 200);
            Assert.Empty(Ui.Click(map, "LoadAnyImage_Click", file));
            // Zoom 7 puts the corners three tiles apart; zoom 8 makes them neighbours.
            Assert.Equal("8", Ui.Get(map, "Mzoom"));
            Assert.Equal("99", Ui.Get(map, "Mx"));
            Assert.Equal("59", Ui.Get(map, "My"));
            // Two zoom 8 tiles a side make four tiles a side at zoom 7, the base zoom.
            Assert.Equal("4", Ui.Get(map, "dimensions"));
            Assert.False(Ui.Field<CheckBox>(map, "NoCoords").Checked);

            // A base zoom that is not a number gives the error message.
            Ui.Set(map, "baseZoom", "x");
            Assert.Contains("Map parameters are incorrect", Ui.Click(map, "LoadAnyImage_Click").Single());
            // Corners entered swapped never become neighbours at any zoom.
            Ui.Set(map, "baseZoom", "7");
            string top = Ui.Get(map, "topLat");
            Ui.Set(map, "topLat", Ui.Get(map, "botLat"));
            Ui.Set(map, "botLat", top);
            Assert.Contains("Map parameters are incorrect", Ui.Click(map, "LoadAnyImage_Click").Single());
        }

        [Fact]
        public void ScalesAnyPictureUpIntoASquare()
        {
            string file = Path.Combine(dir, "wide.png");
            Ui.Picture(file, 1500, 1024);
            Assert.Empty(Ui.Click(map, "LoadScaleUpAnyImage_Click", file));
            Assert.Equal("_wide", Ui.Get(map, "map_name"));
            Assert.Equal("8", Ui.Get(map, "dimensions"));
            Assert.Equal("84", Ui.Get(map, "tiles"));
            Bitmap source = Ui.Field<Bitmap>(map, "source_image");
            // The 1500 side is scaled up to 2048, the next 512 * 2^n above it, which gives 8 tiles
            // a side and 64 + 16 + 4 = 84 tiles in all.
            Assert.Equal(2048, source.Width);
            // 1500x1024 becomes 2048x1398, centred: 325 white rows on top.
            Assert.Equal(Color.White.ToArgb(), source.GetPixel(1024, 324).ToArgb());
            // Row 324 is the last white row, while row 400 lies inside the scaled picture.
            Assert.NotEqual(Color.White.ToArgb(), source.GetPixel(1024, 400).ToArgb());
        }

        [Fact]
        public void PreviewClickShowsTheZoomWindow()
        {
            LoadCompliant();
            // The handler is called directly with a left click at (10, 10), and the one text it
            // shows is checked.
            string shown = Ui.Call(map, "SourceImage_MouseDown", null, map, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0)).Single();
            Assert.StartsWith("Click picture to close", shown);
        }

        [Fact]
        public void SavesTileFoldersWithCoords()
        {
            LoadCompliantWithCoords();
            Ui.Check(map, "NoGPSFS", true);
            string target = Path.Combine(dir, "tiles");
            Ui.Set(map, "map_name", target);
            Assert.Contains("Finished downlaoding the map", Ui.Click(map, "SaveTiles_Click").Single());
            // coords.txt holds wTLx, wTLy and Minzoom, giving 10 12 9.
            Assert.Equal("10 12 9", File.ReadAllText(Path.Combine(target, "coords.txt")).Trim());
            // The 4x4 bottom level gives four folders under 1x, and folder 001 of the 2x level
            // holds two files; a 1024 picture has no 4x level.
            Assert.Equal(4, Directory.GetDirectories(Path.Combine(target, "1x")).Length);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(target, "2x", "001")).Length);
            Assert.False(Directory.Exists(Path.Combine(target, "4x")));
            // The white corner was removed as empty and the blank resource put in its place.
            Assert.Equal(File.ReadAllBytes(Path.Combine("resources", "empty_tile.png")), File.ReadAllBytes(Path.Combine(target, "1x", "000", "1x000000.png")));

            Assert.Contains("Already There", Ui.Click(map, "SaveTiles_Click").Single());

            // A name on another drive, worked on in place when the local temp folder is off.
            string drive = "D:" + Path.GetFileName(dir);
            Ui.Check(map, "LocalGPSFStemp", false);
            Ui.Set(map, "map_name", drive);
            Assert.Contains("Finished downlaoding the map", Ui.Click(map, "SaveTiles_Click").Single());
            Assert.Equal("10 12 9", File.ReadAllText(Path.Combine(drive, "coords.txt")).Trim());
            Assert.Equal(4, Directory.GetDirectories(Path.Combine(drive, "1x")).Length);
            // The folder on D: lies outside dir and is removed here.
            Directory.Delete(drive, true);
        }

        [Fact]
        public void SavesAGpsfsInPlaceOfTheFolders()
        {
            // The screen's own map name, "_pic", a folder in the current (output) folder.
            string target = Path.GetFullPath("_pic");
            // A _pic folder left by an earlier run is removed first; otherwise the save would
            // report Already There, as in the test above.
            if (Directory.Exists(target))
                Directory.Delete(target, true);
            LoadCompliantWithCoords();
            Assert.Contains("GPSFS created", Ui.Click(map, "SaveTiles_Click").Single());
            // Only the GPSFS header file and four numbered files remain, with no tile folders left
            // behind.
            Assert.Equal(new string[] { "GPSFS", "GPSFS1", "GPSFS2", "GPSFS3", "GPSFS4" }, Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.Empty(Directory.GetDirectories(target));
            // Tile 2, read back from the GPSFS, is a full 256-pixel tile.
            Assert.Equal(256, new GPSFS().GetGPSFStile(target, 2).Width);
            using (BinaryReader header = new BinaryReader(File.OpenRead(Path.Combine(target, "GPSFS"))))
            {
                // After 8 leading bytes, the header stores the same three numbers as coords.txt,
                // as 64-bit integers.
                header.ReadBytes(8);
                Assert.Equal(new long[] { 10, 12, 9 }, new long[] { header.ReadInt64(), header.ReadInt64(), header.ReadInt64() });
            }
            Directory.Delete(target, true);
        }
    }
}
