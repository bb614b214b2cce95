/*
 * Edits and generates MapCruncher .yum XML project files from a single Windows Forms window. The
 * Set… buttons pick a main .yum, a second .yum, a coordinates text file or a folder, and the paths
 * are kept only in the text boxes that the other handlers read. Those handlers merge one project's
 * SourceMaps into another, copy a layer view position into placeholder reference positions, or
 * fill pin coordinates from the text file, either directly or offset from a TL pin by spans in
 * minutes. DirToYUM_Click writes a new project with nine pins per PNG, and its placeholder
 * positions are the ones the other handlers later overwrite. Every writer saves to a new file and
 * stops if that file already exists.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace GMDL
{
	/// <summary>
	/// Handlers share no state of their own; everything passes through control Text values.
	/// </summary>
	public class YumCruncher : Form
	{
		/// <summary>
		/// InitializeComponent has to run first, because it creates every control and attaches the
		/// event handlers.
		/// </summary>
		public YumCruncher()
		{
			this.InitializeComponent();
		}

		void SetMain_Click(object sender, EventArgs e)
		{
			// The dialog can change the process's current directory, so it is saved here and
			// restored afterwards.
			string previousDirectory = Directory.GetCurrentDirectory();
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "YUM File - MapCruncher (*.yum)|*.yum";
			dlg.ShowDialog();
			Directory.SetCurrentDirectory(previousDirectory);
			// Cancelling leaves FileName empty, so the text box keeps its previous path.
			if (dlg.FileName != "")
			{
				this.FileMain.Text = dlg.FileName;
			}
		}

		/// <summary>
		/// Works like SetMain_Click but fills FileSecond.
		/// </summary>
		void SetSecond_Click(object sender, EventArgs e)
		{
			string previousDirectory = Directory.GetCurrentDirectory();
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "YUM File - MapCruncher (*.yum)|*.yum";
			dlg.ShowDialog();
			Directory.SetCurrentDirectory(previousDirectory);
			if (dlg.FileName != "")
			{
				this.FileSecond.Text = dlg.FileName;
			}
		}

		void CombineFiles_Click(object sender, EventArgs e)
		{
			if (this.FileMain.Text != "" && this.FileSecond.Text != "")
			{
				// The output sits next to the main file, e.g. C:\a\x.yum with D:\b\y.yum gives
				// C:\a\x.yum_y.yum.
				string saveAs = this.FileMain.Text + "_" + (new FileInfo(this.FileSecond.Text)).Name;
				FileInfo f = new FileInfo(saveAs);
				if (f.Exists)
				{
					MessageBox.Show("Output file already exists");
				}
				else
				{
					XmlDocument main = new XmlDocument();
					main.Load(this.FileMain.Text);

					XmlDocument second = new XmlDocument();
					second.Load(this.FileSecond.Text);

					// The highest SourceMap id in main, starting from 0 so that an empty main adds
					// no shift; a missing or non-integer id makes int.Parse throw.
					int max = 0;
					foreach (XmlNode r in main.GetElementsByTagName("SourceMap"))
					{
						if (max < int.Parse(r.Attributes["id"].Value))
						{
							max = int.Parse(r.Attributes["id"].Value);
						}
					}

					foreach (XmlNode r in second.GetElementsByTagName("SourceMap"))
					{
						// Second's ids are shifted past main's highest, in memory only: with a
						// main max of 7, ids 1 and 2 become 8 and 9.
						r.Attributes["id"].Value = (max + int.Parse(r.Attributes["id"].Value)).ToString();
					}

					// The flag makes the copies go only into the first Layer of main; if main has
					// no Layer, nothing is appended but the file is still saved.
					bool firstOnly = false;
					foreach (XmlNode r in main.GetElementsByTagName("Layer"))
					{
						if (firstOnly == false)
						{
							foreach (XmlNode r2 in second.GetElementsByTagName("SourceMap"))
							{
								// The nodes belong to the other XmlDocument, so they must be
								// imported (deeply) before they can be appended; they carry the
								// renumbered ids.
								r.AppendChild(main.ImportNode(r2.Clone(), true));
							}
						}
						firstOnly = true;
					}

					// The second file is never saved, so its renumbering exists only in this
					// output.
					main.Save(saveAs);

					MessageBox.Show("Saved combined YUM to: "+saveAs+"\n\ncopy the source files if they are in a different directory");
				}
			}
		}

		void LayerViewToMapPos_Click(object sender, EventArgs e)
		{
			if (this.FileMain.Text != "")
			{
				string saveAs = this.FileMain.Text + "_view.yum";
				FileInfo f = new FileInfo(saveAs);
				if (f.Exists)
				{
					MessageBox.Show("Output file already exists");
				}
				else
				{
					XmlDocument main = new XmlDocument();
					main.Load(this.FileMain.Text);

					string zoom = "";
					string lat = "";
					string lon = "";

					// copy
					bool first = true;
					// Positional lookup, assuming the same nesting that DirToYUM writes for
					// ReferenceMapPosition: MapPosition > LatLonZoom (zoom) > LatLon (lat, lon).
					foreach (XmlNode r in main.GetElementsByTagName("LayerView"))
					{
						if (first)
						{
							zoom = r.ChildNodes[0].ChildNodes[0].Attributes["zoom"].Value;
							lat = r.ChildNodes[0].ChildNodes[0].ChildNodes[0].Attributes["lat"].Value;
							lon = r.ChildNodes[0].ChildNodes[0].ChildNodes[0].Attributes["lon"].Value;
						}
						// Only the first LayerView is read; with none, the three strings stay
						// empty and the else branch reports it.
						first = false;
					}

					if (zoom != "" && lat != "" && lon != "")
					{
						// find
						int counter = 0;
						foreach (XmlNode r in main.GetElementsByTagName("ReferenceMapPosition"))
						{
							// Matches the placeholder that DirToYUM_Click writes (zoom 1, lat 0,
							// lon 0), compared as text, so a value like "0.0" is not treated as a
							// placeholder.
							if (r.ChildNodes[0].ChildNodes[0].Attributes["zoom"].Value == "1" &&
								r.ChildNodes[0].ChildNodes[0].ChildNodes[0].Attributes["lat"].Value == "0" &&
								r.ChildNodes[0].ChildNodes[0].ChildNodes[0].Attributes["lon"].Value == "0")
							{
								r.ChildNodes[0].ChildNodes[0].Attributes["zoom"].Value = zoom;
								r.ChildNodes[0].ChildNodes[0].ChildNodes[0].Attributes["lat"].Value = lat;
								r.ChildNodes[0].ChildNodes[0].ChildNodes[0].Attributes["lon"].Value = lon;
								counter++;
							}
						}

						main.Save(saveAs);
						MessageBox.Show("Saved YUM to: " + saveAs + "\n\nwith "+counter.ToString()+" changes");
					}
					else
					{
						MessageBox.Show("No LayerView MapPosition it seems");
					}
				}
			}
		}


		void SetCoords_Click(object sender, EventArgs e)
		{
			string previousDirectory = Directory.GetCurrentDirectory();
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "txt (csv) File - coords (*.txt)|*.txt";
			dlg.ShowDialog();
			Directory.SetCurrentDirectory(previousDirectory);
			if (dlg.FileName != "")
			{
				this.FileCoords.Text = dlg.FileName;
			}
		}


		void SetTLBLBRcoords_Click(object sender, EventArgs e)
		{
			if (this.FileMain.Text != "" && this.FileCoords.Text != "")
			{
				// SetCornerCoordsViaTL_Click writes to this same output name.
				string saveAs = this.FileMain.Text + "_coords.yum";
				FileInfo f = new FileInfo(saveAs);
				if (f.Exists)
				{
					MessageBox.Show("Output file already exists");
				}
				else
				{
					#region Load pins

					// One row per non-blank line of the coords file, keyed by image name and pin
					// name.
					DataTable dt = new DataTable();
					dt.Columns.Add("name", typeof(string));
					dt.Columns.Add("pin", typeof(string));
					dt.Columns.Add("lat", typeof(decimal));
					dt.Columns.Add("lon", typeof(decimal));

					StreamReader cc = new StreamReader(this.FileCoords.Text);
					while (!cc.EndOfStream)
					{
						string input = cc.ReadLine().Trim();

						if (input != "")
						{
							// Each line is image file, pin, lat, lon separated by commas; the
							// trailing comma lets the last field be cut out like the others. For
							// "map,1.png,TL,51.5,-0.12" the search starts at ".png", so name is
							// "map,1", pin "TL", lat 51.5, lon -0.12.
							input += ","; // yum is stupid

							DataRow dr = dt.NewRow();
							int offset = 0;
							// A non-blank line without ".png" makes IndexOf receive -1 as its
							// start and throw; decimal.Parse below uses the current culture.
							int comma = input.IndexOf(",", input.IndexOf(".png")); // file name ends in .png sometimes with a comma in the filename
							string s = input.Substring(offset, comma - offset);
							s = s.Substring(0, s.LastIndexOf(".")); // remove .ext
							dr["name"] = s;

							offset = comma + 1;
							comma = input.IndexOf(",", offset);
							dr["pin"] = input.Substring(offset, comma - offset);

							offset = comma + 1;
							comma = input.IndexOf(",", offset);
							dr["lat"] = decimal.Parse(input.Substring(offset, comma - offset));

							offset = comma + 1;
							comma = input.IndexOf(",", offset);
							dr["lon"] = decimal.Parse(input.Substring(offset, comma - offset));

							dt.Rows.Add(dr);
						}
					}
					cc.Close();

					#endregion

					int counter = 0;

					XmlDocument main = new XmlDocument();
					main.Load(this.FileMain.Text);
					foreach (XmlNode r in main.GetElementsByTagName("LatLon"))
					{
						// Only the pin's GlobalPosition LatLon is changed, never its
						// SourcePosition; the ancestors climbed below are PositionAssociation and
						// then SourceMap.
						if (r.ParentNode.ParentNode.Name == "GlobalPosition")
						{
							string pin = r.ParentNode.ParentNode.ParentNode.Attributes["associationName"].Value;
							if (!pin.StartsWith("Pin")) // they are in the source.yum file, not a normal map thing
							{ 
								string fileDataName = r.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["DisplayName"].Value;
								// Quotes are doubled to escape them in DataTable filter syntax; if
								// a name and pin occur twice in the file, both rows are applied,
								// the last one wins, and both are counted.
								foreach (DataRow dr in dt.Select("name = '"+fileDataName.Replace("'", "''")+"' AND pin = '"+pin.Replace("'", "''")+"'"))
								{
									r.Attributes["lat"].Value = dr["lat"].ToString();
									r.Attributes["lon"].Value = dr["lon"].ToString();
									counter++;
								}
							}
						}
					}
					main.Save(saveAs);
					// The per-file figures assume three pins per image and use integer division.
					MessageBox.Show("Saved YUM to: " + saveAs + "\n\n  with "+counter.ToString()+" coords ("+(counter/3).ToString()+" files if 3/file)\nout of "+dt.Rows.Count.ToString()+" possible ("+(dt.Rows.Count/3).ToString()+" files if 3/file)");
					
				}
			}
		}

		// .. spans must be entered
		void SetCornerCoordsViaTL_Click(object sender, EventArgs e)
		{
			// Spans are checked before the files, so this message appears even when no file is
			// set.
			if (this.SpanW.Text == "" || this.SpanH.Text == "")
			{
				MessageBox.Show("Enter spans");
			}
			else
			{
				// Minutes become degrees: a span of 15 gives 0.25.
				decimal offsetW = decimal.Parse(this.SpanW.Text) / 60.0M;
				decimal offsetH = decimal.Parse(this.SpanH.Text) / 60.0M;
				
				if (this.FileMain.Text != "" && this.FileCoords.Text != "")
				{
					string saveAs = this.FileMain.Text + "_coords.yum";
					FileInfo f = new FileInfo(saveAs);
					if (f.Exists)
					{
						MessageBox.Show("Output file already exists");
					}
					else
					{
						#region Load pins

						DataTable dt = new DataTable();
						dt.Columns.Add("name", typeof(string));
						dt.Columns.Add("pin", typeof(string));
						dt.Columns.Add("lat", typeof(decimal));
						dt.Columns.Add("lon", typeof(decimal));

						StreamReader cc = new StreamReader(this.FileCoords.Text);
						while (!cc.EndOfStream)
						{
							string input = cc.ReadLine().Trim();

							if (input != "")
							{
								input += ","; // yum is stupid

								DataRow dr = dt.NewRow();
								int offset = 0;
								int comma = input.IndexOf(",", input.IndexOf(".png")); // file name ends in .png sometimes with a comma in the filename
								string s = input.Substring(offset, comma - offset);
								s = s.Substring(0, s.LastIndexOf(".")); // remove .ext
								dr["name"] = s;

								offset = comma + 1;
								comma = input.IndexOf(",", offset);
								dr["pin"] = input.Substring(offset, comma - offset);

								offset = comma + 1;
								comma = input.IndexOf(",", offset);
								dr["lat"] = decimal.Parse(input.Substring(offset, comma - offset));

								offset = comma + 1;
								comma = input.IndexOf(",", offset);
								dr["lon"] = decimal.Parse(input.Substring(offset, comma - offset));

								dt.Rows.Add(dr);
							}
						}
						cc.Close();

						#endregion

						int counter = 0;

						XmlDocument main = new XmlDocument();
						main.Load(this.FileMain.Text);
						foreach (XmlNode r in main.GetElementsByTagName("LatLon"))
						{
							if (r.ParentNode.ParentNode.Name == "GlobalPosition")
							{
								string pin = r.ParentNode.ParentNode.ParentNode.Attributes["associationName"].Value;
								string fileDataName = r.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["DisplayName"].Value;
								// Only each image's TL row is looked up, and every pin of that
								// SourceMap is placed from it; unlike the handler above, names
								// starting with "Pin" are not skipped here.
								foreach (DataRow dr in dt.Select("name = '" + fileDataName.Replace("'", "''") + "' AND pin = 'TL'"))
								{
									counter++;

									// Latitude falls downward and longitude rises to the right.
									// With TL at 50, 10 and spans 15 by 10, TR gets lon 10.25 and
									// BC gets lat 50 - 0.1667 ≈ 49.8333, lon 10.125.
									if (pin == "TL")
									{
										r.Attributes["lat"].Value = dr["lat"].ToString();
										r.Attributes["lon"].Value = dr["lon"].ToString();
									}
									else if (pin == "TC")
									{
										r.Attributes["lat"].Value = dr["lat"].ToString();
										r.Attributes["lon"].Value = ((decimal)dr["lon"] + offsetW / 2.0M).ToString();
									}
									else if (pin == "TR")
									{
										r.Attributes["lat"].Value = dr["lat"].ToString();
										r.Attributes["lon"].Value = ((decimal)dr["lon"] + offsetW).ToString();
									}
									else if (pin == "ML")
									{
										r.Attributes["lat"].Value = ((decimal)dr["lat"] - offsetH / 2.0M).ToString();
										r.Attributes["lon"].Value = dr["lon"].ToString();
									}
									else if (pin == "MC")
									{
										r.Attributes["lat"].Value = ((decimal)dr["lat"] - offsetH / 2.0M).ToString();
										r.Attributes["lon"].Value = ((decimal)dr["lon"] + offsetW / 2.0M).ToString();
									}
									else if (pin == "MR")
									{
										r.Attributes["lat"].Value = ((decimal)dr["lat"] - offsetH / 2.0M).ToString();
										r.Attributes["lon"].Value = ((decimal)dr["lon"] + offsetW).ToString();
									}
									else if (pin == "BL")
									{
										r.Attributes["lat"].Value = ((decimal)dr["lat"] - offsetH).ToString();
										r.Attributes["lon"].Value = dr["lon"].ToString();
									}
									else if (pin == "BC")
									{
										r.Attributes["lat"].Value = ((decimal)dr["lat"] - offsetH).ToString();
										r.Attributes["lon"].Value = ((decimal)dr["lon"] + offsetW / 2.0M).ToString();
									}
									else if (pin == "BR")
									{
										r.Attributes["lat"].Value = ((decimal)dr["lat"] - offsetH).ToString();
										r.Attributes["lon"].Value = ((decimal)dr["lon"] + offsetW).ToString();
									}
									else
									{
										// Undoes the increment above, so only the nine known pin
										// names are counted.
										counter--;
									}
								}
							}
						}
						main.Save(saveAs);
						// The possible count is nine pins for each TL row in the coords file.
						MessageBox.Show("Saved YUM to: " + saveAs + "\n\n  with " + counter.ToString() + " coords (" + (counter / 9).ToString() + " files if 9 pins)\nout of " + (dt.Select("pin = 'TL'").Length * 9).ToString() + " possible (" + dt.Select("pin = 'TL'").Length.ToString() + " files if 9 pins)");
					}
				}
			}
		}

		void SetDir_Click(object sender, EventArgs e)
		{
			string previousDirectory = Directory.GetCurrentDirectory();
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.ShowDialog();
			// Cancelling leaves SelectedPath empty, so Dir keeps its old value.
			Directory.SetCurrentDirectory(previousDirectory);
			if (dlg.SelectedPath != "")
			{
				this.Dir.Text = dlg.SelectedPath;
			}
		}

		void DirToYUM_Click(object sender, EventArgs e)
		{
			if (this.Dir.Text != "")
			{
				// The project is written inside the chosen folder as dir.yum.
				FileInfo ready = new FileInfo(this.Dir.Text + "\\dir.yum");
				if (ready.Exists)
				{
					MessageBox.Show("dir.yum already there");
				}
				else
				{
					#region Load dir layout
					DataTable dt = new DataTable();
					dt.Columns.Add("file", typeof(string));
					foreach (FileInfo r in(new DirectoryInfo(this.Dir.Text)).GetFiles("*.png"))
					{
						DataRow dr = dt.NewRow();
						dr["file"] = r.Name;
						dt.Rows.Add(dr);
					}
					#endregion

					#region Write YUM

					StreamWriter yum = new StreamWriter(this.Dir.Text + "\\dir.yum");
					yum.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
					yum.WriteLine("<MapGrinderMashupFile Version=\"1.7\">");
					yum.WriteLine("  <RenderOptions>");
					yum.WriteLine("    <PublishSourceData Value=\"False\" />");
					yum.WriteLine("    <PermitComposition Value=\"False\" />");
					yum.WriteLine("    <Output Folder=\"MC_rendered\" />");
					yum.WriteLine("  </RenderOptions>");
					yum.WriteLine("  <LayerList>");
					yum.WriteLine("    <Layer DisplayName=\"New Layer\" Expanded=\"True\" id=\"0\">");

					#region Conversion
					int id = 1;
					int curRow = 0;
					// Files are processed sorted by name, and SourceMap ids count up from 1
					// because the Layer takes id 0.
					foreach (DataRow dr in dt.Select("","file"))
					{
						curRow++;
						this.DirProg.Text = curRow.ToString() + " of " + dt.Rows.Count.ToString();
						// Lets the window repaint the progress text while the loop blocks the UI
						// thread.
						Application.DoEvents(); // refresh gui!
						string f = dr["file"].ToString();
						// The display name is the file name without its extension, which is the
						// form the coords handlers compare against their name column.
						f = f.Substring(0, f.LastIndexOf(".")); // remove .ext

						// SecurityElement.Escape replaces XML special characters so that file
						// names are valid attribute values.
						yum.WriteLine("      <SourceMap DisplayName=\"" + System.Security.SecurityElement.Escape(f) + "\" Expanded=\"False\" id=\"" + id.ToString() + "\">");
						yum.WriteLine("        <Document>");
						yum.WriteLine("          <FileDocument Filename=\"" + System.Security.SecurityElement.Escape(dr["file"].ToString()) + "\" PageNumber=\"0\" />");
						yum.WriteLine("        </Document>");
						yum.WriteLine("        <SourceMapInfo>");
						yum.WriteLine("          <MapFileURL url=\"\" />");
						yum.WriteLine("          <MapHomePage url=\"\" />");
						yum.WriteLine("          <MapDescription />");
						yum.WriteLine("        </SourceMapInfo>");
						if (this.DirZoom.Text != "")
						{
							// The zoom text is inserted as typed, and only when it is non-empty.
							yum.WriteLine("        <SourceMapRenderOptions MaxZoom=\"" + this.DirZoom.Text + "\" />");
						}
						yum.WriteLine("        <TransparencyOptions Enabled=\"True\" Inverted=\"False\" />");
						yum.WriteLine("        <SourceMapView locked=\"False\">");
						yum.WriteLine("          <SourceMapPosition>");
						yum.WriteLine("            <LatLonZoom zoom=\"5\">");
						yum.WriteLine("              <LatLon lat=\"0.5\" lon=\"0.5\" />");
						yum.WriteLine("            </LatLonZoom>");
						yum.WriteLine("          </SourceMapPosition>");
						yum.WriteLine("          <ReferenceMapPosition>");
						yum.WriteLine("            <MapPosition>");
						// This zoom 1, lat 0, lon 0 position is the placeholder that
						// LayerViewToMapPos_Click looks for.
						yum.WriteLine("              <LatLonZoom zoom=\"1\">");
						yum.WriteLine("                <LatLon lat=\"0\" lon=\"0\" />");
						yum.WriteLine("              </LatLonZoom>");
						yum.WriteLine("            </MapPosition>");
						yum.WriteLine("          </ReferenceMapPosition>");
						yum.WriteLine("        </SourceMapView>");
						yum.WriteLine("        <RegistrationDefinition WarpQuality=\"Automatic\">");

						#region Write 9 pins, based on opaque pixels!
						int h, w;

						// The stream and bitmap are released further down, before the next file is
						// opened.
						FileStream image = new FileStream(this.Dir.Text + "\\"+dr["file"].ToString(),FileMode.Open);
						Bitmap b = new Bitmap(image);

						h = b.Height;
						w = b.Width;

						// longest side of rectangle
						int longside = h;
						if (w > longside)
						{
							longside = w;
						}
						#region TL - 0,0

						// The loop sweeps anti-diagonals out from the top-left: round r checks
						// (0,r), (1,r-1) … (r,0) and stops at the first pixel with non-zero alpha,
						// leaving its position in i and j. If (0,0) is transparent and (0,1) is
						// opaque, it ends with i=0, j=1. When no opaque pixel is reached, GetPixel
						// throws once a coordinate leaves the bitmap.
						int round = 0;
						bool found = false;
						int i = 0;
						int j = 0;
						while (!found)
						{
							j = round;
							i = 0;
							while (j >= 0 && !found)
							{
								Color pixel = b.GetPixel(i, j);
								if (pixel.A != 0)
								{
									found = true;
								}
								if (!found)
								{
									j--;
									i++;
								}
							}

							round++;
						}
						#endregion
						#region BR - w-1,h-1

						// Same sweep mirrored from the bottom-right: hbr counts up from the bottom
						// row and wbr in from the right column.
						round = 0;
						found = false;
						int wbr = 0;
						int hbr = 0;
						while (!found)
						{
							hbr = round;
							wbr = 0;
							while (hbr >= 0 && !found)
							{
								Color pixel = b.GetPixel(w - 1 - wbr, h - 1 - hbr);
								if (pixel.A != 0)
								{
									found = true;
								}
								if (!found)
								{
									hbr--;
									wbr++;
								}
							}

							round++;
						}
						#endregion
						#region TR - w-1,0

						// Same sweep from the top-right: htr counts down from the top and wtr in
						// from the right.
						round = 0;
						found = false;
						int wtr = 0;
						int htr = 0;
						while (!found)
						{
							htr = round;
							wtr = 0;
							while (htr >= 0 && !found)
							{
								Color pixel = b.GetPixel(w-1-wtr,htr);
								if (pixel.A != 0)
								{
									found = true;
								}
								if (!found)
								{
									htr--;
									wtr++;
								}
							}

							round++;
						}
						#endregion
						#region BL - 0,h-1

						// Same sweep from the bottom-left: hbl counts up from the bottom and wbl
						// in from the left.
						round = 0;
						found = false;
						int wbl = 0;
						int hbl = 0;
						while (!found)
						{
							hbl = round;
							wbl = 0;
							while (hbl >= 0 && !found)
							{
								Color pixel = b.GetPixel(wbl, h-1-hbl);
								if (pixel.A != 0)
								{
									found = true;
								}
								if (!found)
								{
									hbl--;
									wbl++;
								}
							}

							round++;
						}
						#endregion
						b.Dispose();
						image.Close();

						// Converts to x right and y up from the bottom edge. For a fully opaque
						// 200×100 image, TL is (0,100), TR (200,100), BR (200,0) and BL (0,0).
						decimal aH = (decimal)h - (decimal)j;
						decimal aW = (decimal)i;

						decimal bH = (decimal)h - (decimal)htr;
						decimal bW = (decimal)w - (decimal)wtr;

						decimal cH = (decimal)hbr;
						decimal cW = (decimal)w - (decimal)wbr;

						decimal dH = (decimal)hbl;
						decimal dW = (decimal)wbl;

						// Only the four corners come from scanning; the edge and centre pins are
						// averages of them.
						WritePin(yum, 0, "TL", longside, aH, aW);
						WritePin(yum, 1, "TC", longside, (aH + bH) / 2.0M, (aW + bW) / 2.0M);
						WritePin(yum, 2, "TR", longside, bH, bW);

						WritePin(yum, 3, "ML", longside, (aH + dH) / 2.0M, (aW + dW) / 2.0M);
						WritePin(yum, 4, "MC", longside, (aH + bH + dH + cH) / 4.0M, (aW + bW + dW + cW) / 4.0M);
						WritePin(yum, 5, "MR", longside, (bH + cH) / 2.0M, (bW + cW) / 2.0M);

						WritePin(yum, 6, "BL", longside, dH, dW);
						WritePin(yum, 7, "BC", longside, (dH + cH) / 2.0M, (dW + cW) / 2.0M);
						WritePin(yum, 8, "BR", longside, cH, cW);
						#endregion

						yum.WriteLine("        </RegistrationDefinition>");
						yum.WriteLine("        <RenderRegion>");
						// The render corners are scaled by the long side: 200×100 gives lat up to
						// 0.5 and lon up to 1.
						yum.WriteLine("          <LatLon lat=\""+((decimal)h/(decimal)longside).ToString()+"\" lon=\"0\" />");
						yum.WriteLine("          <LatLon lat=\""+((decimal)0)+"\" lon=\""+((decimal)0)+"\" />");
						yum.WriteLine("          <LatLon lat=\""+((decimal)0)+"\" lon=\""+((decimal)w/(decimal)longside).ToString()+"\" />");
						yum.WriteLine("          <LatLon lat=\""+((decimal)h/(decimal)longside).ToString()+"\" lon=\""+((decimal)w/(decimal)longside).ToString()+"\" />");
						yum.WriteLine("        </RenderRegion>");
						yum.WriteLine("        <LegendList />");
						yum.WriteLine("      </SourceMap>");

						id++;
					}
					#endregion

					yum.WriteLine("    </Layer>");
					yum.WriteLine("  </LayerList>");
					yum.WriteLine("</MapGrinderMashupFile>");
					yum.Close();
					#endregion

					// id is one past the last SourceMap written.
					MessageBox.Show("Done "+(id-1).ToString()+" files");
				}
			}
		}

		/// <summary>
		/// Writes one pin. Its source position is the pixel position divided by max (the long
		/// side), e.g. 100/200 = 0.5, and its global position is a zoom 1, 0,0 placeholder that the
		/// coords handlers replace.
		/// </summary>
		void WritePin(StreamWriter yum, int pinId, string pinName, int max, decimal y, decimal x)
		{
			yum.WriteLine("          <PositionAssociation pinId=\""+pinId.ToString()+"\" associationName=\""+pinName+"\">");
			yum.WriteLine("            <SourcePosition>");
			yum.WriteLine("              <LatLonZoom zoom=\"5\">");
			string sY = (y / (decimal)max).ToString();
			string sX = (x / (decimal)max).ToString();
			yum.WriteLine("                <LatLon lat=\""+sY+"\" lon=\""+sX+"\" />");
			yum.WriteLine("              </LatLonZoom>");
			yum.WriteLine("            </SourcePosition>");
			yum.WriteLine("            <GlobalPosition>");
			yum.WriteLine("              <LatLonZoom zoom=\"1\">");
			yum.WriteLine("                <LatLon lat=\"0\" lon=\"0\" />");
			yum.WriteLine("              </LatLonZoom>");
			yum.WriteLine("            </GlobalPosition>");
			yum.WriteLine("          </PositionAssociation>");
		}

		void Span50K_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Span presets in minutes: 15 by 10 becomes 0.25° by about 0.1667° in
			// SetCornerCoordsViaTL_Click.
			this.SpanW.Text = "15";
			this.SpanH.Text = "10";
		}

		void Span100K_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// 30 by 20 minutes, i.e. 0.5° by about 0.333°.
			this.SpanW.Text = "30";
			this.SpanH.Text = "20";
		}

		void Span200K_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// 60 by 40 minutes, i.e. 1° by about 0.667°.
			this.SpanW.Text = "60";
			this.SpanH.Text = "40";
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so only base.Dispose runs, and it
			// disposes the controls in Controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls, sets their positions and attaches the handlers; layout is suspended
		/// until all of them are added.
		/// </summary>
		private void InitializeComponent()
		{
			this.SetMain = new System.Windows.Forms.Button();
			this.FileMain = new System.Windows.Forms.TextBox();
			this.FileSecond = new System.Windows.Forms.TextBox();
			this.SetSecond = new System.Windows.Forms.Button();
			this.CombineFiles = new System.Windows.Forms.Button();
			this.LayerViewToMapPos = new System.Windows.Forms.Button();
			this.SetTLBLBRcoords = new System.Windows.Forms.Button();
			this.FileCoords = new System.Windows.Forms.TextBox();
			this.SetCoords = new System.Windows.Forms.Button();
			this.SetCornerCoordsViaTL = new System.Windows.Forms.Button();
			this.SpanW = new System.Windows.Forms.TextBox();
			this.SpanH = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.Span50K = new System.Windows.Forms.LinkLabel();
			this.DirToYUM = new System.Windows.Forms.Button();
			this.Dir = new System.Windows.Forms.TextBox();
			this.SetDir = new System.Windows.Forms.Button();
			this.DirProg = new System.Windows.Forms.TextBox();
			this.Span200K = new System.Windows.Forms.LinkLabel();
			this.Span100K = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.DirZoom = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// SetMain
			// 
			this.SetMain.Location = new System.Drawing.Point(10, 10);
			this.SetMain.Name = "SetMain";
			this.SetMain.Size = new System.Drawing.Size(90, 23);
			this.SetMain.TabIndex = 0;
			this.SetMain.Text = "Set main file";
			this.SetMain.UseVisualStyleBackColor = true;
			this.SetMain.Click += new System.EventHandler(this.SetMain_Click);
			// 
			// FileMain
			// 
			this.FileMain.Location = new System.Drawing.Point(110, 10);
			this.FileMain.Name = "FileMain";
			this.FileMain.Size = new System.Drawing.Size(230, 20);
			this.FileMain.TabIndex = 1;
			// 
			// FileSecond
			// 
			this.FileSecond.Location = new System.Drawing.Point(110, 40);
			this.FileSecond.Name = "FileSecond";
			this.FileSecond.Size = new System.Drawing.Size(230, 20);
			this.FileSecond.TabIndex = 3;
			// 
			// SetSecond
			// 
			this.SetSecond.Location = new System.Drawing.Point(10, 40);
			this.SetSecond.Name = "SetSecond";
			this.SetSecond.Size = new System.Drawing.Size(90, 23);
			this.SetSecond.TabIndex = 2;
			this.SetSecond.Text = "Set second file";
			this.SetSecond.UseVisualStyleBackColor = true;
			this.SetSecond.Click += new System.EventHandler(this.SetSecond_Click);
			// 
			// CombineFiles
			// 
			this.CombineFiles.Location = new System.Drawing.Point(110, 70);
			this.CombineFiles.Name = "CombineFiles";
			this.CombineFiles.Size = new System.Drawing.Size(230, 23);
			this.CombineFiles.TabIndex = 4;
			this.CombineFiles.Text = "Combine files";
			this.CombineFiles.UseVisualStyleBackColor = true;
			this.CombineFiles.Click += new System.EventHandler(this.CombineFiles_Click);
			// 
			// LayerViewToMapPos
			// 
			this.LayerViewToMapPos.Location = new System.Drawing.Point(350, 10);
			this.LayerViewToMapPos.Name = "LayerViewToMapPos";
			this.LayerViewToMapPos.Size = new System.Drawing.Size(190, 23);
			this.LayerViewToMapPos.TabIndex = 5;
			this.LayerViewToMapPos.Text = "Layer view to missing map positions";
			this.LayerViewToMapPos.UseVisualStyleBackColor = true;
			this.LayerViewToMapPos.Click += new System.EventHandler(this.LayerViewToMapPos_Click);
			// 
			// SetTLBLBRcoords
			// 
			this.SetTLBLBRcoords.Location = new System.Drawing.Point(880, 10);
			this.SetTLBLBRcoords.Name = "SetTLBLBRcoords";
			this.SetTLBLBRcoords.Size = new System.Drawing.Size(130, 23);
			this.SetTLBLBRcoords.TabIndex = 8;
			this.SetTLBLBRcoords.Text = "Set TL,BL,BR coords";
			this.SetTLBLBRcoords.UseVisualStyleBackColor = true;
			this.SetTLBLBRcoords.Click += new System.EventHandler(this.SetTLBLBRcoords_Click);
			// 
			// FileCoords
			// 
			this.FileCoords.Location = new System.Drawing.Point(656, 10);
			this.FileCoords.Name = "FileCoords";
			this.FileCoords.Size = new System.Drawing.Size(208, 20);
			this.FileCoords.TabIndex = 7;
			// 
			// SetCoords
			// 
			this.SetCoords.Location = new System.Drawing.Point(550, 10);
			this.SetCoords.Name = "SetCoords";
			this.SetCoords.Size = new System.Drawing.Size(90, 70);
			this.SetCoords.TabIndex = 6;
			this.SetCoords.Text = "Set coords file";
			this.SetCoords.UseVisualStyleBackColor = true;
			this.SetCoords.Click += new System.EventHandler(this.SetCoords_Click);
			// 
			// SetCornerCoordsViaTL
			// 
			this.SetCornerCoordsViaTL.Location = new System.Drawing.Point(880, 40);
			this.SetCornerCoordsViaTL.Name = "SetCornerCoordsViaTL";
			this.SetCornerCoordsViaTL.Size = new System.Drawing.Size(130, 40);
			this.SetCornerCoordsViaTL.TabIndex = 9;
			this.SetCornerCoordsViaTL.Text = "Set 9 coords via TL";
			this.SetCornerCoordsViaTL.UseVisualStyleBackColor = true;
			this.SetCornerCoordsViaTL.Click += new System.EventHandler(this.SetCornerCoordsViaTL_Click);
			// 
			// SpanW
			// 
			this.SpanW.Location = new System.Drawing.Point(792, 40);
			this.SpanW.Name = "SpanW";
			this.SpanW.Size = new System.Drawing.Size(60, 20);
			this.SpanW.TabIndex = 10;
			// 
			// SpanH
			// 
			this.SpanH.Location = new System.Drawing.Point(722, 60);
			this.SpanH.Name = "SpanH";
			this.SpanH.Size = new System.Drawing.Size(60, 20);
			this.SpanH.TabIndex = 11;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(648, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(85, 13);
			this.label1.TabIndex = 12;
			this.label1.Text = "Span in minutes:";
			// 
			// Span50K
			// 
			this.Span50K.AutoSize = true;
			this.Span50K.Location = new System.Drawing.Point(784, 64);
			this.Span50K.Name = "Span50K";
			this.Span50K.Size = new System.Drawing.Size(26, 13);
			this.Span50K.TabIndex = 13;
			this.Span50K.TabStop = true;
			this.Span50K.Text = "50K";
			this.Span50K.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Span50K_LinkClicked);
			// 
			// DirToYUM
			// 
			this.DirToYUM.Location = new System.Drawing.Point(464, 120);
			this.DirToYUM.Name = "DirToYUM";
			this.DirToYUM.Size = new System.Drawing.Size(176, 23);
			this.DirToYUM.TabIndex = 16;
			this.DirToYUM.Text = "Dir to YUM (PNG, sets 9 pins)";
			this.DirToYUM.UseVisualStyleBackColor = true;
			this.DirToYUM.Click += new System.EventHandler(this.DirToYUM_Click);
			// 
			// Dir
			// 
			this.Dir.Location = new System.Drawing.Point(110, 120);
			this.Dir.Name = "Dir";
			this.Dir.Size = new System.Drawing.Size(230, 20);
			this.Dir.TabIndex = 15;
			// 
			// SetDir
			// 
			this.SetDir.Location = new System.Drawing.Point(10, 120);
			this.SetDir.Name = "SetDir";
			this.SetDir.Size = new System.Drawing.Size(90, 23);
			this.SetDir.TabIndex = 14;
			this.SetDir.Text = "Set dir";
			this.SetDir.UseVisualStyleBackColor = true;
			this.SetDir.Click += new System.EventHandler(this.SetDir_Click);
			// 
			// DirProg
			// 
			this.DirProg.Location = new System.Drawing.Point(656, 120);
			this.DirProg.Name = "DirProg";
			this.DirProg.ReadOnly = true;
			this.DirProg.Size = new System.Drawing.Size(90, 20);
			this.DirProg.TabIndex = 17;
			// 
			// Span200K
			// 
			this.Span200K.AutoSize = true;
			this.Span200K.Location = new System.Drawing.Point(840, 64);
			this.Span200K.Name = "Span200K";
			this.Span200K.Size = new System.Drawing.Size(32, 13);
			this.Span200K.TabIndex = 18;
			this.Span200K.TabStop = true;
			this.Span200K.Text = "200K";
			this.Span200K.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Span200K_LinkClicked);
			// 
			// Span100K
			// 
			this.Span100K.AutoSize = true;
			this.Span100K.Location = new System.Drawing.Point(808, 64);
			this.Span100K.Name = "Span100K";
			this.Span100K.Size = new System.Drawing.Size(32, 13);
			this.Span100K.TabIndex = 19;
			this.Span100K.TabStop = true;
			this.Span100K.Text = "100K";
			this.Span100K.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Span100K_LinkClicked);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(344, 120);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 13);
			this.label2.TabIndex = 21;
			this.label2.Text = "Force zoom:";
			// 
			// DirZoom
			// 
			this.DirZoom.Location = new System.Drawing.Point(416, 120);
			this.DirZoom.Name = "DirZoom";
			this.DirZoom.Size = new System.Drawing.Size(36, 20);
			this.DirZoom.TabIndex = 20;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(664, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(51, 13);
			this.label3.TabIndex = 22;
			this.label3.Text = "Lat (h, y):";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(736, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 13);
			this.label4.TabIndex = 23;
			this.label4.Text = "Lon (w, x):";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(464, 104);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(199, 13);
			this.label5.TabIndex = 24;
			this.label5.Text = "Note: only scans to find corners (not mid)";
			// 
			// YumCruncher
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1013, 151);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.DirZoom);
			this.Controls.Add(this.Span100K);
			this.Controls.Add(this.Span200K);
			this.Controls.Add(this.DirProg);
			this.Controls.Add(this.DirToYUM);
			this.Controls.Add(this.Dir);
			this.Controls.Add(this.SetDir);
			this.Controls.Add(this.Span50K);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.SpanH);
			this.Controls.Add(this.SpanW);
			this.Controls.Add(this.SetCornerCoordsViaTL);
			this.Controls.Add(this.SetTLBLBRcoords);
			this.Controls.Add(this.FileCoords);
			this.Controls.Add(this.SetCoords);
			this.Controls.Add(this.LayerViewToMapPos);
			this.Controls.Add(this.CombineFiles);
			this.Controls.Add(this.FileSecond);
			this.Controls.Add(this.SetSecond);
			this.Controls.Add(this.FileMain);
			this.Controls.Add(this.SetMain);
			this.Name = "YumCruncher";
			this.Text = "YumCruncher";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// The text boxes among these fields carry every handler input: the file paths, folder,
		/// spans and forced zoom.
		/// </summary>
		private System.Windows.Forms.Button SetMain;
		private System.Windows.Forms.TextBox FileMain;
		private System.Windows.Forms.TextBox FileSecond;
		private System.Windows.Forms.Button SetSecond;
		private System.Windows.Forms.Button CombineFiles;
		private System.Windows.Forms.Button LayerViewToMapPos;
		private System.Windows.Forms.Button SetTLBLBRcoords;
		private System.Windows.Forms.TextBox FileCoords;
		private System.Windows.Forms.Button SetCoords;
		private System.Windows.Forms.Button SetCornerCoordsViaTL;
		private System.Windows.Forms.TextBox SpanW;
		private System.Windows.Forms.TextBox SpanH;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel Span50K;
		private System.Windows.Forms.Button DirToYUM;
		private System.Windows.Forms.TextBox Dir;
		private System.Windows.Forms.Button SetDir;
		private System.Windows.Forms.TextBox DirProg;
		private System.Windows.Forms.LinkLabel Span200K;
		private System.Windows.Forms.LinkLabel Span100K;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox DirZoom;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Stays null because no shown code assigns it; Dispose checks for that.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	}
}
