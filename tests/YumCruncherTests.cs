/*
 * Checks the YumCruncher form's handlers on .yum XML files built from a folder of PNGs. DirYum
 * makes two images and runs DirToYUM_Click, and each test then feeds the resulting dir.yum to
 * another handler through Ui.Click and reads the output XML. That output sits next to the input,
 * with a suffix such as _second, _view or _coords. Every handler is also expected to refuse or
 * report when its output already exists or its input lacks what it needs.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class YumCruncherTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and form.
        /// </summary>
        readonly string dir = Ui.TempDir();
        readonly YumCruncher yum = new YumCruncher();

        /// <summary>
        /// Two 100x50 PNGs, transparent but for the block from (10, 5) to (89, 44), in a folder,
        /// with dir.yum made from them.
        /// </summary>
        string DirYum()
        {
            // The PNGs are written b first, yet the test expects a as map 1, so the order comes
            // from the names and not from the order the files were written in.
            foreach (string name in new string[] { "b.png", "a.png" })
            {
                using (Bitmap b = new Bitmap(100, 50, PixelFormat.Format32bppArgb))
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.Transparent);
                    // The block covers x 10 to 89 and y 5 to 44; everything around it stays
                    // transparent.
                    g.FillRectangle(Brushes.Red, 10, 5, 80, 40);
                    b.Save(Path.Combine(dir, name), ImageFormat.Png);
                }
            }
            Ui.Set(yum, "Dir", dir);
            Assert.Contains("Done 2 files", Ui.Click(yum, "DirToYUM_Click").Single());
            return Path.Combine(dir, "dir.yum");
        }

        static XmlDocument Load(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        /// <summary>
        /// The LatLon of a pin under SourcePosition or GlobalPosition of a map.
        /// </summary>
        static XmlNode Pin(XmlDocument doc, string map, string pin, string position)
        {
            // Single throws unless exactly one map has this name and exactly one pin has this
            // association name.
            XmlNode source = doc.GetElementsByTagName("SourceMap").Cast<XmlNode>().Single(s => s.Attributes["DisplayName"].Value == map);
            XmlNode association = source.SelectNodes(".//PositionAssociation").Cast<XmlNode>().Single(p => p.Attributes["associationName"].Value == pin);
            return association.SelectSingleNode(position + "/LatLonZoom/LatLon");
        }

        [Fact]
        public void DirToYumSetsNinePinsFromTheOpaqueCorners()
        {
            XmlDocument doc = Load(DirYum());
            Assert.Equal(new string[] { "1", "2" }, doc.GetElementsByTagName("SourceMap").Cast<XmlNode>().Select(s => s.Attributes["id"].Value).ToArray());
            Assert.Equal("a", doc.GetElementsByTagName("SourceMap")[0].Attributes["DisplayName"].Value);
            // That is 2 maps with 9 pins each.
            Assert.Equal(18, doc.GetElementsByTagName("PositionAssociation").Count);
            // TL is found at pixel (10, 5): lat (50 - 5) / 100, lon 10 / 100.
            XmlNode tl = Pin(doc, "a", "TL", "SourcePosition");
            Assert.Equal("0.45", tl.Attributes["lat"].Value);
            Assert.Equal("0.1", tl.Attributes["lon"].Value);
            XmlNode br = Pin(doc, "a", "BR", "SourcePosition");
            // BR sits on the far edge of the block, x 90 and y 45: lat (50 - 45) / 100 = 0.05, lon
            // 90 / 100 = 0.9.
            Assert.Equal("0.05", br.Attributes["lat"].Value);
            Assert.Equal("0.9", br.Attributes["lon"].Value);
            Assert.Contains("dir.yum already there", Ui.Click(yum, "DirToYUM_Click").Single());

            string marks = Path.Combine(dir, "marks");
            Directory.CreateDirectory(marks);
            // A name with an ampersand and quotes checks that these characters survive as
            // attribute values. DisplayName drops the .png and Filename keeps it.
            File.Copy(Path.Combine(dir, "a.png"), Path.Combine(marks, "R&D \"1\".png"));
            Ui.Set(yum, "Dir", marks);
            Assert.Contains("Done 1 files", Ui.Click(yum, "DirToYUM_Click").Single());
            XmlNode map = Load(Path.Combine(marks, "dir.yum")).GetElementsByTagName("SourceMap")[0];
            Assert.Equal("R&D \"1\"", map.Attributes["DisplayName"].Value);
            Assert.Equal("R&D \"1\".png", map.SelectSingleNode("Document/FileDocument").Attributes["Filename"].Value);
        }

        [Fact]
        public void CombinesTwoFilesWithRenumberedMaps()
        {
            string main = DirYum();
            string second = Path.Combine(dir, "second.yum");
            // The file is combined with a copy of itself, so its maps 1 and 2 should come out
            // again as 3 and 4.
            File.Copy(main, second);
            Ui.Set(yum, "FileMain", main);
            Ui.Set(yum, "FileSecond", second);
            Assert.Contains("Saved combined YUM", Ui.Click(yum, "CombineFiles_Click").Single());
            // The output name is the main path plus _second.yum, giving dir.yum_second.yum.
            XmlDocument doc = Load(main + "_second.yum");
            Assert.Equal(new string[] { "1", "2", "3", "4" }, doc.GetElementsByTagName("SourceMap").Cast<XmlNode>().Select(s => s.Attributes["id"].Value).ToArray());
            Assert.Single(doc.GetElementsByTagName("Layer").Cast<XmlNode>());
            Assert.Contains("Output file already exists", Ui.Click(yum, "CombineFiles_Click").Single());
        }

        [Fact]
        public void LayerViewFillsMissingMapPositions()
        {
            string main = DirYum();
            XmlDocument doc = Load(main);
            XmlNode view = doc.CreateElement("LayerView");
            view.InnerXml = "<MapPosition><LatLonZoom zoom=\"9\"><LatLon lat=\"45.5\" lon=\"-75.5\" /></LatLonZoom></MapPosition>";
            // This adds a LayerView MapPosition at zoom 9 to a file whose maps have none, so both
            // maps should get it, which gives 2 changes.
            doc.DocumentElement.AppendChild(view);
            doc.Save(main);
            Ui.Set(yum, "FileMain", main);
            Assert.Contains("with 2 changes", Ui.Click(yum, "LayerViewToMapPos_Click").Single());
            XmlNode placed = Load(main + "_view.yum").GetElementsByTagName("ReferenceMapPosition")[1].SelectSingleNode("MapPosition/LatLonZoom");
            Assert.Equal("9", placed.Attributes["zoom"].Value);
            Assert.Equal("-75.5", placed.SelectSingleNode("LatLon").Attributes["lon"].Value);

            File.Copy(main, main + "2.yum");
            Ui.Set(yum, "FileMain", main + "2.yum");
            // Renaming every LayerView tag to Other leaves the handler no view to copy from.
            File.WriteAllText(main + "2.yum", File.ReadAllText(main).Replace("LayerView", "Other"));
            Assert.Contains("No LayerView MapPosition", Ui.Click(yum, "LayerViewToMapPos_Click").Single());
        }

        [Fact]
        public void CoordsFileSetsCornerPins()
        {
            string main = DirYum();
            string coords = Path.Combine(dir, "coords.txt");
            // Each line reads file, pin, lat, lon. The third line has a comma in its name, so it
            // is not applied, the count stays at 2, and b's TL lat stays 0.
            File.WriteAllText(coords, "a.png,TL,45.5,-75.5\na.png,BR,45,-75\nb,c.png,TL,1,2\n");
            Ui.Set(yum, "FileMain", main);
            Ui.Set(yum, "FileCoords", coords);
            Assert.Contains("with 2 coords", Ui.Click(yum, "SetTLBLBRcoords_Click").Single());
            XmlDocument doc = Load(main + "_coords.yum");
            Assert.Equal("45.5", Pin(doc, "a", "TL", "GlobalPosition").Attributes["lat"].Value);
            Assert.Equal("-75", Pin(doc, "a", "BR", "GlobalPosition").Attributes["lon"].Value);
            Assert.Equal("0", Pin(doc, "b", "TL", "GlobalPosition").Attributes["lat"].Value);
        }

        [Fact]
        public void NineCoordsFollowFromTopLeftAndSpan()
        {
            string main = DirYum();
            string coords = Path.Combine(dir, "coords.txt");
            File.WriteAllText(coords, "b.png,TL,46,-76\n");
            Ui.Set(yum, "FileMain", main);
            Ui.Set(yum, "FileCoords", coords);
            // With no spans entered yet, the first click only asks for them.
            Assert.Contains("Enter spans", Ui.Click(yum, "SetCornerCoordsViaTL_Click").Single());
            // The link handler gets the form as sender and null for its event args.
            Ui.Call(yum, "Span50K_LinkClicked", null, yum, null);
            Assert.Contains("with 9 coords", Ui.Click(yum, "SetCornerCoordsViaTL_Click").Single());
            XmlDocument doc = Load(main + "_coords.yum");
            XmlNode mr = Pin(doc, "b", "MR", "GlobalPosition");
            // The 50K spans, read from the expected values, are 10 minutes of latitude and 0.25
            // degrees of longitude. MR lies half the lat span down from 46 and the whole lon span
            // east: -76 + 0.25 = -75.75. The value is compared as a decimal, so how the repeating
            // fraction is written does not matter.
            Assert.Equal(46m - 10m / 60m / 2m, decimal.Parse(mr.Attributes["lat"].Value));
            Assert.Equal(-75.75m, decimal.Parse(mr.Attributes["lon"].Value));
            // TC is half the lon span east of TL: -76 + 0.125 = -75.875.
            Assert.Equal("-75.875", Pin(doc, "b", "TC", "GlobalPosition").Attributes["lon"].Value);
            // The coords file has no line for a.png, so its pins stay at 0.
            Assert.Equal("0", Pin(doc, "a", "TC", "GlobalPosition").Attributes["lon"].Value);
        }
    }
}
