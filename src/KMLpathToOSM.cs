/*
 * Converts the line paths of a chosen KML file into an OSM XML file with highway ways.
 * SetKML_Click only fills the path box, and ToOSM_Click reads that path. It streams one node per
 * KML coordinate and collects each LineString's node ids. After all nodes are written, it emits
 * one way per LineString, referencing those ids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;

namespace GMDL
{
    public partial class KMLpathToOSM : Form
    {
        public KMLpathToOSM()
        {
            InitializeComponent();
        }

        private void SetKML_Click(object sender, EventArgs e)
        {
            string CurDir = Directory.GetCurrentDirectory();
            OpenFileDialog OFD = new OpenFileDialog();
            OFD.Filter = "KML File - Paths (*.kml)|*.kml";
            OFD.ShowDialog();
            // The file dialog can change the process's current directory, so it is put back before
            // anything else uses relative paths.
            Directory.SetCurrentDirectory(CurDir);
            // A cancelled dialog leaves FileName empty, so the box keeps its earlier path.
            if (OFD.FileName != "")
            {
                FileMain.Text = OFD.FileName;
            }
        }

        private void ToOSM_Click(object sender, EventArgs e)
        {
            XmlDocument ThisDoc = new XmlDocument();
            ThisDoc.Load(FileMain.Text);
            // The output sits beside the input, so roads.kml becomes roads.osm and any existing
            // file of that name is overwritten.
            string OsmFile = Path.ChangeExtension(FileMain.Text, ".osm");
            // Passing false to UTF8Encoding makes it write no byte order mark.
            XmlTextWriter Osm = new XmlTextWriter(OsmFile, new UTF8Encoding(false));
            Osm.Formatting = Formatting.Indented;
            Osm.WriteStartDocument();
            Osm.WriteStartElement("osm");
            Osm.WriteAttributeString("version", "0.6");
            Osm.WriteAttributeString("generator", "MapTiles");
            // Negative ids are new objects to OSM editors. Every node is written before the ways,
            // so each path keeps the ids of its nodes for its way.
            long Id = 0;
            List<XmlElement> Paths = new List<XmlElement>();
            List<List<long>> PathNodes = new List<List<long>>();
            foreach (XmlElement Placemark in ThisDoc.GetElementsByTagName("Placemark"))
            {
                foreach (XmlElement Line in Placemark.GetElementsByTagName("LineString"))
                {
                    List<long> Nodes = new List<long>();
                    // KML writes "lon,lat[,alt]" tuples separated by white space.
                    foreach (string Coordinate in Line["coordinates"].InnerText.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] LonLat = Coordinate.Split(',');
                        // Ids count down from -1: two paths of 3 and 2 points give nodes -1 to -5,
                        // then ways -6 and -7.
                        Id -= 1;
                        Osm.WriteStartElement("node");
                        Osm.WriteAttributeString("id", XmlConvert.ToString(Id));
                        // The tuple is longitude first, so index 1 is latitude. Any altitude at
                        // index 2 is dropped, and XmlConvert parses with '.' as the decimal point
                        // whatever the culture.
                        Osm.WriteAttributeString("lat", XmlConvert.ToString(XmlConvert.ToDouble(LonLat[1])));
                        Osm.WriteAttributeString("lon", XmlConvert.ToString(XmlConvert.ToDouble(LonLat[0])));
                        Osm.WriteEndElement();
                        Nodes.Add(Id);
                    }
                    // A placemark with several LineStrings is stored once for each, so each of its
                    // ways gets the same tags, and Paths.Count counts LineStrings.
                    Paths.Add(Placemark);
                    PathNodes.Add(Nodes);
                }
            }
            for (int i = 0; i < Paths.Count; i++)
            {
                // The name is the road type and the description the road's name.
                string Highway = "road";
                // Each placemark needs name and description children. Any code other than 1 to 4
                // leaves the tag as "road".
                switch (Paths[i]["name"].InnerText.Trim())
                {
                    case "1": Highway = "primary"; break;
                    case "2": Highway = "secondary"; break;
                    case "3": Highway = "tertiary"; break;
                    case "4": Highway = "residential"; break;
                }
                Id -= 1;
                Osm.WriteStartElement("way");
                Osm.WriteAttributeString("id", XmlConvert.ToString(Id));
                foreach (long Node in PathNodes[i])
                {
                    Osm.WriteStartElement("nd");
                    Osm.WriteAttributeString("ref", XmlConvert.ToString(Node));
                    Osm.WriteEndElement();
                }
                Osm.WriteStartElement("tag");
                Osm.WriteAttributeString("k", "name");
                Osm.WriteAttributeString("v", Paths[i]["description"].InnerText.Trim());
                Osm.WriteEndElement();
                Osm.WriteStartElement("tag");
                Osm.WriteAttributeString("k", "highway");
                Osm.WriteAttributeString("v", Highway);
                Osm.WriteEndElement();
                Osm.WriteEndElement();
            }
            Osm.WriteEndDocument();
            // Closing flushes the writer and releases the file before the message reports it.
            Osm.Close();
            MessageBox.Show("Done, " + Paths.Count.ToString() + " paths to " + OsmFile);
        }
    }
}
