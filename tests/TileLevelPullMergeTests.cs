/*
 * Pulls a 2 × 2 span of tiles from a local WebServer into one folder with TileLevelPullMerge. The
 * folder is then either merged into one picture or copied under shifted names. The constructor
 * fills the form's fields: start at x 10, y 20, with 2 × 2 tiles at zoom 4 through the custom
 * address. The server gives no picture for /4/11/19.png, so one tile of four fails. Each test that
 * needs tiles calls Pull first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class TileLevelPullMergeTests : IDisposable
    {
        readonly WebServer server = new WebServer(uri => uri.AbsolutePath == "/4/11/19.png" ? null : Ui.Png(256, 256, Color.FromArgb(0, 0, 200)));
        readonly TileLevelPullMerge level;
        /// <summary>
        /// Each test gets its own level folder under a fresh temporary one.
        /// </summary>
        readonly string dir = Path.Combine(Ui.TempDir(), "level");

        public TileLevelPullMergeTests()
        {
            level = new TileLevelPullMerge(new System.Net.WebClient(), "test agent");
            Ui.Set(level, "Dir", dir);
            Ui.Set(level, "CUSTOMurl", server.Url + "$z$/$x$/$y$.png");
            Ui.Set(level, "Mx", "10");
            Ui.Set(level, "My", "20");
            Ui.Set(level, "MxS", "2");
            Ui.Set(level, "MyS", "2");
            Ui.Set(level, "ext", ".png");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        void Pull()
        {
            // Four tiles are asked for: three arrive and one fails.
            Assert.Contains("Done: 4 (3 done, 1 errors)", Ui.Click(level, "PullLevel_Click").Single());
        }

        [Fact]
        public void PullsTheSpanAndMarksTheFailedTile()
        {
            Pull();
            // Column 1 row 1 is x 11 and, with y inc -1, y 19: the address that fails.
            Assert.Equal(0, new FileInfo(Path.Combine(dir, "1_1.png")).Length);
            Assert.True(new FileInfo(Path.Combine(dir, "0_1.png")).Length > 0);
            // Names are column_row, so 0_1 is x 10 and y 19.
            Assert.Contains(server.Url + "4/10/19.png", server.Requests);
            Assert.Contains("#Mx#10", File.ReadAllLines(Path.Combine(dir, "dir.settings")));
        }

        [Fact]
        public void SettingsAreSavedAndLoadedBack()
        {
            // The link click writes dir.settings from the current fields.
            Assert.Contains("dir.settings", Ui.Call(level, "LayoutCSV_LinkClicked", null, level, null).Single());
            Ui.Set(level, "Mx", "99");
            Ui.Set(level, "CUSTOMurl", "");
            // AddDir reads dir.settings back, which restores Mx and the custom address changed
            // just above.
            Assert.Contains("Loaded settings", Ui.Click(level, "AddDir_Click").Single());
            Assert.Equal("10", Ui.Get(level, "Mx"));
            Assert.Equal(server.Url + "$z$/$x$/$y$.png", Ui.Get(level, "CUSTOMurl"));
        }

        [Fact]
        public void MergesTheLevelIntoOnePicture()
        {
            Pull();
            Assert.Contains("_MERGED", Ui.Click(level, "MergeLevel_Click").Single());
            using (Bitmap merged = new Bitmap(dir + "_MERGED/0_0.png"))
            {
                // Two tiles of 256 pixels give a width of 512.
                Assert.Equal(512, merged.Width);
                // (300, 10) is column 1 row 0, a blue tile from the server.
                Assert.Equal(200, merged.GetPixel(300, 10).B);
                // (300, 300) is column 1 row 1, the zero-length failed tile, which is left
                // transparent.
                Assert.Equal(0, merged.GetPixel(300, 300).A);
            }
            Assert.Contains("Already there", Ui.Click(level, "MergeLevel_Click").Single());
        }

        [Fact]
        public void MoveUpShiftsNamesAndSettings()
        {
            Pull();
            Ui.Set(level, "MUx", "2");
            Ui.Set(level, "MUy", "1");
            Assert.Contains("_SHIFTED", Ui.Click(level, "MoveUp_Click").Single());
            string shifted = dir + "_SHIFTED";
            // Every name moves by MUx 2 and MUy 1, so 0_0 becomes 2_1 and the empty 1_1 becomes
            // 3_2.
            Assert.Equal(new string[] { "2_1.png", "2_2.png", "3_1.png", "3_2.png", "dir.settings" }, Directory.GetFiles(shifted).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            string[] settings = File.ReadAllLines(Path.Combine(shifted, "dir.settings"));
            // Mx drops by MUx while MxS grows by it, 10 to 8 and 2 to 4; My rises by MUy to 21 and
            // MyS to 3, consistent with y counting down.
            Assert.Contains("#Mx#8", settings);
            Assert.Contains("#MxS#4", settings);
            Assert.Contains("#My#21", settings);
            Assert.Contains("#MyS#3", settings);
        }
    }
}
