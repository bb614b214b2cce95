/*
 * Exercises the GPSFS container end to end: tiles written by Tiles.Levels are packed with
 * CreateGPSFS or CreateOldGPSFS, then unpacked or read back one at a time and compared byte for
 * byte or by pixel colour. Most tests start from Source, whose diagonal gaps check that missing
 * tiles stay missing on every path. Each test works in a fresh folder. Create must run before
 * extract, because extraction reads the packed files that the create step left beside the tiles.
 */
using System.Drawing;
using System.IO;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class GPSFSTests
    {
        /// <summary>
        /// Levels 1x (8x8) to 4x (2x2); tiles where row equals col are missing.
        /// </summary>
        static string Source()
        {
            string dir = Ui.TempDir();
            // The lambda returns null for each tile on the diagonal, which is how a tile is left
            // out; over levels 1x, 2x and 4x this leaves 8 + 4 + 2 = 14 gaps among 84 positions.
            Tiles.Levels(dir, 4, (n, row, col) => row == col ? null : Tiles.Tile(n, row, col));
            // coords.txt is not a tile, so finding it again in GPSFS_Extracted shows that the
            // container carries the position file too.
            File.WriteAllText(Path.Combine(dir, "coords.txt"), "16 32 12\n");
            return dir;
        }

        [Fact]
        public void CreateAndExtractRoundTripOverFiveFiles()
        {
            string dir = Source();
            GPSFS g = new GPSFS();
            Assert.True(g.CreateGPSFS(dir));
            // The loop checks data files GPSFS1 to GPSFS4; together with the index file GPSFS
            // these make the five files of the test name.
            for (int k = 1; k < 5; k++)
                Assert.True(new FileInfo(Path.Combine(dir, "GPSFS" + k)).Length > 0);

            string source = Path.Combine(Ui.TempDir(), "packed");
            // Moving the whole folder before extracting shows that the packed files still work
            // under a new path.
            Directory.Move(dir, source);
            Assert.True(g.ExtractGPSFS(source));
            string extracted = Path.Combine(source, "GPSFS_Extracted");
            Assert.Equal("16 32 12", File.ReadAllText(Path.Combine(extracted, "coords.txt")).Trim());
            // n doubles on each pass, so the loop visits 1x, 2x and 4x with 8, 4 and 2 tiles a
            // side.
            for (int n = 1; n <= 4; n *= 2)
                for (int row = 0; row < 8 / n; row++)
                    for (int col = 0; col < 8 / n; col++)
                    {
                        string file = Path.Combine(extracted, Tiles.Name(n, row, col));
                        if (row == col)
                            Assert.False(File.Exists(file));
                        else
                            Assert.Equal(File.ReadAllBytes(Path.Combine(source, Tiles.Name(n, row, col))), File.ReadAllBytes(file));
                    }
        }

        [Fact]
        public void TilesThatEachOpenADataFileKeepTheirLength()
        {
            // One level of four growing tiles: the last three each start a data file of their own.
            string dir = Ui.TempDir();
            Tiles.Levels(dir, 1, (n, row, col) => new byte[1000 + 100 * (row * 2 + col)]);
            GPSFS g = new GPSFS();
            Assert.True(g.CreateGPSFS(dir));
            // Tile sizes are 1000 + 100 × (row × 2 + col), so 1200 bytes is row 1 col 0; GPSFS2
            // having exactly that length shows the tile was written whole into its own data file.
            Assert.Equal(1200, new FileInfo(Path.Combine(dir, "GPSFS2")).Length);
            Assert.True(g.ExtractGPSFS(dir));
            // The site-dir copy names folders by column and files by row, so row 1 col 0 lands at
            // tiles/1/0/1.png.
            Assert.True(g.ExtractGPSFStoSiteDir(dir, true, false, false, false, "", 0, false));
            for (int row = 0; row < 2; row++)
                for (int col = 0; col < 2; col++)
                {
                    Assert.Equal(1000 + 100 * (row * 2 + col), new FileInfo(Path.Combine(dir, "GPSFS_Extracted", Tiles.Name(1, row, col))).Length);
                    Assert.Equal(1000 + 100 * (row * 2 + col), new FileInfo(Path.Combine(dir, "tiles", "1", col.ToString(), row + ".png")).Length);
                }
        }

        [Fact]
        public void OldFormatRoundTrip()
        {
            string dir = Source();
            GPSFS g = new GPSFS();
            Assert.True(g.CreateOldGPSFS(dir));
            // The old format writes no numbered data file, which is how the test tells the two
            // formats apart.
            Assert.False(File.Exists(Path.Combine(dir, "GPSFS1")));
            Assert.True(g.ExtractOldGPSFS(dir));
            string extracted = Path.Combine(dir, "GPSFS_Extracted");
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, Tiles.Name(1, 0, 1))), File.ReadAllBytes(Path.Combine(extracted, Tiles.Name(1, 0, 1))));
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, Tiles.Name(4, 1, 0))), File.ReadAllBytes(Path.Combine(extracted, Tiles.Name(4, 1, 0))));
            // 2x row 3 col 3 lies on the diagonal, so it was never written and must not appear
            // after extraction.
            Assert.False(File.Exists(Path.Combine(extracted, Tiles.Name(2, 3, 3))));
        }

        [Fact]
        public void ReadsSingleTilesFromTheFrontAndTheBack()
        {
            string dir = Source();
            GPSFS g = new GPSFS();
            Assert.True(g.CreateGPSFS(dir));
            // GetGPSFStile(n) reads index entry n - 1, GetGPSFStileReverse(n) entry 84 - n: entry 1
            // is 1x row 0 col 1, entry 65 is 2x row 0 col 1.
            Bitmap second = g.GetGPSFStile(dir, 2);
            Assert.Equal(Color.FromArgb(40, 0, 30).ToArgb(), second.GetPixel(5, 5).ToArgb());
            Bitmap fromBack = g.GetGPSFStileReverse(dir, 19);
            Assert.Equal(Color.FromArgb(80, 0, 30).ToArgb(), fromBack.GetPixel(5, 5).ToArgb());
            // A missing tile, or a folder with no container, gives the 1x1 failure bitmap.
            Assert.Equal(1, g.GetGPSFStile(dir, 1).Width);
            Assert.Equal(1, g.GetGPSFStile(Ui.TempDir(), 2).Width);
            Assert.Equal(1, g.GetGPSFStileReverse(Ui.TempDir(), 19).Width);
        }

        [Fact]
        public void CreatesFromASiteTree()
        {
            // Zoom 12 down to 11: level dirs 6 (x 4..7, y 8..11) and 5 (x 2..3, y 4..5).
            string dir = Ui.TempDir();
            // Directory names are 17 minus the zoom, the same rule that sends zoom 15 to folder 2
            // in MapURLTests, so zoom 11 is folder 6 and zoom 12 is folder 5. The colours carry x
            // and y so that each tile can be identified by its pixel.
            for (int x = 4; x < 8; x++)
                for (int y = 8; y < 12; y++)
                {
                    Directory.CreateDirectory(Path.Combine(dir, "6", x.ToString()));
                    File.WriteAllBytes(Path.Combine(dir, "6", x.ToString(), y + ".png"), Ui.Png(256, 256, Color.FromArgb(0, x * 20, y * 20)));
                }
            for (int x = 2; x < 4; x++)
                for (int y = 4; y < 6; y++)
                {
                    Directory.CreateDirectory(Path.Combine(dir, "5", x.ToString()));
                    File.WriteAllBytes(Path.Combine(dir, "5", x.ToString(), y + ".png"), Ui.Png(256, 256, Color.FromArgb(x * 20, y * 20, 0)));
                }
            GPSFS g = new GPSFS();
            Assert.True(g.CreateGPSFSfromSite(dir, 12, 2, 4, 11, "png"));
            // Entry 1 reads back as x 5, y 8 (colour 0, 5 × 20, 8 × 20), so the index runs along x
            // first within each y.
            Assert.Equal(Color.FromArgb(0, 100, 160).ToArgb(), g.GetGPSFStile(dir, 2).GetPixel(0, 0).ToArgb());
            // Level 6 fills entries 0 to 15, so entry 17 is the second level-5 tile, x 3 y 4
            // (colour 3 × 20, 4 × 20, 0).
            Assert.Equal(Color.FromArgb(60, 80, 0).ToArgb(), g.GetGPSFStile(dir, 18).GetPixel(0, 0).ToArgb());
            Assert.True(g.ExtractGPSFS(dir));
            // The recorded position is the first tile of the finer level, x 4 y 8, with zoom 11.
            Assert.Equal("4 8 11", File.ReadAllText(Path.Combine(dir, "GPSFS_Extracted", "coords.txt")).Trim());
        }

        [Fact]
        public void RefusalsLeaveNoPartialFiles()
        {
            GPSFS g = new GPSFS();
            string empty = Ui.TempDir();
            Assert.False(g.CreateGPSFS(empty));
            Assert.False(g.CreateOldGPSFS(empty));
            // A refused create must leave neither an index nor a data file behind.
            Assert.Empty(Directory.GetFileSystemEntries(empty));

            string dir = Source();
            Assert.True(g.CreateGPSFS(dir));
            byte[] before = File.ReadAllBytes(Path.Combine(dir, "GPSFS"));
            // A second create over an existing container is refused, and the existing index stays
            // byte for byte as it was.
            Assert.False(g.CreateGPSFS(dir));
            Assert.Equal(before, File.ReadAllBytes(Path.Combine(dir, "GPSFS")));

            Assert.False(g.ExtractGPSFS(empty));
            Assert.True(g.ExtractGPSFS(dir));
            // The second extraction into the same folder is refused.
            Assert.False(g.ExtractGPSFS(dir));
        }
    }
}
