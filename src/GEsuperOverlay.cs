using System;
using System.IO;

namespace GMDL
{
    /// <summary>
    /// Writes a Google Earth super overlay (KML 2.1 Regions and NetworkLinks) over the
    /// tiles/&lt;17-z&gt;/&lt;x&gt;/&lt;y&gt;.&lt;ext&gt; tree. Tile files sit one folder deeper for
    /// every three zoom steps from 14 down, e.g. zoom 12 in "14/" and zoom 10 in "14/11/", which
    /// is the depth mapURL.MapByType's "iGESO" image paths climb back out of.
    /// </summary>
    public class GEsuperOverlay
    {
        private mapURL mu = new mapURL(null);
        private LatLonXYcalcs LLXY = new LatLonXYcalcs();

        /// <summary>
        /// The folder, relative to map_dir, that holds the files of zoom z.
        /// </summary>
        private string Folder(int z)
        {
            string folder = "";
            for (int g = 14; g >= z; g -= 3) folder += g.ToString() + "/";
            return folder;
        }

        private string FileName(int x, int y, int z)
        {
            return x.ToString() + "_" + y.ToString() + "_" + z.ToString() + ".kml";
        }

        private string Name(int x, int y, int z)
        {
            return "x = " + x.ToString() + ", y = " + y.ToString() + ", zoom = " + z.ToString();
        }

        /// <summary>
        /// The tile's north, south, east and west edges as KML elements.
        /// </summary>
        private string Box(int x, int y, int z)
        {
            decimal[] nw = LLXY.getLatLong(x, y, z);
            decimal[] se = LLXY.getLatLong(x + 1, y + 1, z);
            return "<north>" + nw[1].ToString() + "</north><south>" + se[1].ToString() + "</south><east>" + se[0].ToString() + "</east><west>" + nw[0].ToString() + "</west>";
        }

        private string Region(int x, int y, int z, int minLodPixels)
        {
            return "<Region><LatLonAltBox>" + Box(x, y, z) + "</LatLonAltBox><Lod><minLodPixels>" + minLodPixels.ToString() + "</minLodPixels><maxLodPixels>-1</maxLodPixels></Lod></Region>";
        }

        /// <summary>
        /// A NetworkLink to tile (x, y, z) when its file exists, else nothing.
        /// </summary>
        private string NetworkLink(string map_dir, int x, int y, int z, int minLodPixels, string href)
        {
            if (!new FileInfo(map_dir + "/" + Folder(z) + FileName(x, y, z)).Exists)
                return "";
            return "<NetworkLink><name>" + Name(x, y, z) + "</name>" + Region(x, y, z, minLodPixels) + "<Link><href>" + href + "</href><viewRefreshMode>onRegion</viewRefreshMode></Link></NetworkLink>" + Environment.NewLine;
        }

        /// <summary>
        /// Writes the file of tile (x, y, z): its Region, its GroundOverlay and, above
        /// detail_zoom, links to its four tiles at z - 1. An existing file is kept unless
        /// overwrite. Relative hrefs point from the file itself; otherwise they are pre_path
        /// plus the path from map_dir.
        /// </summary>
        public void create_tile(string map_dir, int x, int y, int z, int detail_zoom, string map_type, bool overwrite, bool bottom_up_only, bool relative, string pre_path)
        {
            DirectoryInfo folder = new DirectoryInfo(map_dir + "/" + Folder(z));
            FileInfo file = new FileInfo(folder.FullName + "/" + FileName(x, y, z));
            if (file.Exists && !overwrite)
                return;
            folder.Create();

            string image = mu.MapByType(z, x, y, map_type);
            if (!relative)
                image = pre_path + image.Replace("../", "");

            StreamWriter sw = new StreamWriter(file.FullName, false);
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sw.WriteLine("<kml xmlns=\"http://earth.google.com/kml/2.1\">");
            sw.WriteLine("<Document>");
            sw.WriteLine("<name>" + Name(x, y, z) + "</name>");
            sw.WriteLine(Region(x, y, z, bottom_up_only ? -1 : 128));
            sw.WriteLine("<GroundOverlay><drawOrder>" + (17 - z).ToString() + "</drawOrder><Icon><href>" + image + "</href></Icon><LatLonBox>" + Box(x, y, z) + "</LatLonBox></GroundOverlay>");
            if (z > detail_zoom)
            {
                for (int cx = 2 * x; cx <= 2 * x + 1; cx++)
                {
                    for (int cy = 2 * y; cy <= 2 * y + 1; cy++)
                    {
                        string href = Folder(z - 1) + FileName(cx, cy, z - 1);
                        if (relative)
                            href = href.Substring(Folder(z).Length);
                        else
                            href = pre_path + href;
                        sw.Write(NetworkLink(map_dir, cx, cy, z - 1, 128, href));
                    }
                }
            }
            sw.WriteLine("</Document>");
            sw.WriteLine("</kml>");
            sw.Close();
        }

        /// <summary>
        /// Writes map_dir/super overlay.kml, which links the 2x2 coarsest tiles from (x, y) at z.
        /// </summary>
        public void CreateOverlayXMLforSO(string map_dir, int x, int y, int z, string map_type, bool relative, string pre_path)
        {
            StreamWriter sw = new StreamWriter(map_dir + "/super overlay.kml", false);
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sw.WriteLine("<kml xmlns=\"http://earth.google.com/kml/2.1\">");
            sw.WriteLine("<Document>");
            sw.WriteLine("<name>" + (pre_path + " super overlay").Trim() + "</name>");
            for (int cx = x; cx <= x + 1; cx++)
            {
                for (int cy = y; cy <= y + 1; cy++)
                {
                    string href = Folder(z) + FileName(cx, cy, z);
                    sw.Write(NetworkLink(map_dir, cx, cy, z, -1, relative ? href : pre_path + href));
                }
            }
            sw.WriteLine("</Document>");
            sw.WriteLine("</kml>");
            sw.Close();
        }
    }
}
