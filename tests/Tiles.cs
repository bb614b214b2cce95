using System;
using System.Drawing;
using System.IO;

namespace MapTiles.Tests
{
    static class Tiles
    {
        /// <summary>
        /// Writes a "&lt;n&gt;x/&lt;row&gt;/&lt;n&gt;x&lt;row&gt;&lt;col&gt;.png" tree with levels 1x up
        /// to largest; a null from content leaves that tile out.
        /// </summary>
        public static void Levels(string dir, int largest, Func<int, int, int, byte[]> content)
        {
            for (int n = 1; n <= largest; n *= 2)
            {
                for (int row = 0; row < largest * 2 / n; row++)
                {
                    string rowDir = Path.Combine(dir, n + "x", row.ToString("000"));
                    Directory.CreateDirectory(rowDir);
                    for (int col = 0; col < largest * 2 / n; col++)
                    {
                        byte[] bytes = content(n, row, col);
                        if (bytes != null)
                            File.WriteAllBytes(Path.Combine(rowDir, n + "x" + row.ToString("000") + col.ToString("000") + ".png"), bytes);
                    }
                }
            }
        }

        /// <summary>
        /// A 256 tile whose colour tells its level, row and column.
        /// </summary>
        public static byte[] Tile(int n, int row, int col)
        {
            return Ui.Png(256, 256, Color.FromArgb(n * 40, row * 30, col * 30));
        }

        public static string Name(int n, int row, int col)
        {
            return n + "x/" + row.ToString("000") + "/" + n + "x" + row.ToString("000") + col.ToString("000") + ".png";
        }
    }
}
