/*
 * Converts a folder of GML road files into plain-text tile files. Set Dir fills the folder box,
 * and Process Dir runs StatCanToV. StatCanToV reads every RoadSegment that has a name and turns
 * its points into tile numbers with getXYdec. For each distinct tile, it appends one tab-separated
 * line to a file named after that tile, in a statcan_rnf_v subfolder. The work runs on the UI
 * thread, and the progress box is repainted between steps.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace GMDL
{
	public class VectorGeo : Form
	{
		/// <summary>
		/// StatCanDir holds the input folder path, and StatCanProgress shows which file is being
		/// loaded or processed.
		/// </summary>
		private TextBox StatCanDir;
		private Button StatCanSetDir;
		private TextBox StatCanProgress;
		private Button StatCanProcessDir;
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components = null;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.StatCanDir = new System.Windows.Forms.TextBox();
			this.StatCanSetDir = new System.Windows.Forms.Button();
			this.StatCanProgress = new System.Windows.Forms.TextBox();
			this.StatCanProcessDir = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			//StatCanDir
			//
			this.StatCanDir.Location = new System.Drawing.Point(104, 8);
			this.StatCanDir.Name = "StatCanDir";
			this.StatCanDir.Size = new System.Drawing.Size(520, 20);
			this.StatCanDir.TabIndex = 9;
			//
			//StatCanSetDir
			//
			this.StatCanSetDir.Location = new System.Drawing.Point(8, 8);
			this.StatCanSetDir.Name = "StatCanSetDir";
			this.StatCanSetDir.Size = new System.Drawing.Size(90, 23);
			this.StatCanSetDir.TabIndex = 8;
			this.StatCanSetDir.Text = "Set Dir";
			this.StatCanSetDir.UseVisualStyleBackColor = true;
			this.StatCanSetDir.Click += this.StatCanSetDir_Click;
			//
			//StatCanProgress
			//
			this.StatCanProgress.Location = new System.Drawing.Point(104, 40);
			this.StatCanProgress.Name = "StatCanProgress";
			this.StatCanProgress.ReadOnly = true;
			this.StatCanProgress.Size = new System.Drawing.Size(520, 20);
			this.StatCanProgress.TabIndex = 11;
			//
			//StatCanProcessDir
			//
			this.StatCanProcessDir.Location = new System.Drawing.Point(8, 40);
			this.StatCanProcessDir.Name = "StatCanProcessDir";
			this.StatCanProcessDir.Size = new System.Drawing.Size(90, 23);
			this.StatCanProcessDir.TabIndex = 10;
			this.StatCanProcessDir.Text = "Process Dir";
			this.StatCanProcessDir.UseVisualStyleBackColor = true;
			this.StatCanProcessDir.Click += this.StatCanProcessDir_Click;
			//
			//VectorGeo
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.StatCanProgress);
			this.Controls.Add(this.StatCanProcessDir);
			this.Controls.Add(this.StatCanDir);
			this.Controls.Add(this.StatCanSetDir);
			this.Name = "VectorGeo";
			this.Text = "VectorGeo";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		public VectorGeo()
		{
			InitializeComponent();
		}
		public void StatCanToV()
		{
			// An existing output folder stops the run, so tile files from an earlier run are never
			// appended to twice.
			var NewLocation = new DirectoryInfo(StatCanDir.Text + "\\statcan_rnf_v");
			if (NewLocation.Exists)
			{
				MessageBox.Show("statcan_rnf_v is already there");
			}
			else
			{
				NewLocation.Create();
				int FileCount = 0;
				// This first pass only counts the GML files so the progress text can show "On n of
				// total".
				foreach (FileInfo fh in new DirectoryInfo(StatCanDir.Text).GetFiles("*.gml"))
				{
					FileCount += 1;
				}
				int FileDo = 0;
				foreach (FileInfo fh in new DirectoryInfo(StatCanDir.Text).GetFiles("*.gml"))
				{
					FileDo += 1;
					StatCanProgress.Text = "On " + FileDo.ToString() + " of " + FileCount.ToString() + " " + fh.Name + " (loading)";
					// Lets the form repaint the progress text, since loading and parsing block the
					// UI thread.
					Application.DoEvents();
					XmlDocument ThisDoc = new XmlDocument();
					ThisDoc.Load(fh.FullName);
					StatCanProgress.Text = "On " + FileDo.ToString() + " of " + FileCount.ToString() + " " + fh.Name + " (processing)";
					Application.DoEvents();
					foreach(XmlNode node in ThisDoc.GetElementsByTagName("RoadSegment"))
					{
						string AttrName = "";
						string AttrType = "";
						string AttrXY = "";
						int AttrAddrFmLeft = 0;
						int AttrAddrToLeft = 0;
						int AttrAddrFmRght = 0;
						int AttrAddrToRght = 0;
						foreach (XmlNode itm in node.ChildNodes)
						{
							if (itm.Name == "name") AttrName = itm.InnerText;
							if (itm.Name == "type") AttrType = itm.InnerText;
							// An empty address stays 0, and non-numeric text makes int.Parse
							// throw, which ends the run.
							if (itm.Name == "addrFmLeft" && itm.InnerText != "") AttrAddrFmLeft = int.Parse(itm.InnerText);
							if (itm.Name == "addrToLeft" && itm.InnerText != "") AttrAddrToLeft = int.Parse(itm.InnerText);
							if (itm.Name == "addrFmRght" && itm.InnerText != "") AttrAddrFmRght = int.Parse(itm.InnerText);
							if (itm.Name == "addrToRght" && itm.InnerText != "") AttrAddrToRght = int.Parse(itm.InnerText);
							// Takes the coordinate text from the centreline's first grandchild and
							// adds a trailing space, so every "x,y" pair, the last one included,
							// is followed by a space.
							if (itm.Name == "centreline") AttrXY = itm.ChildNodes[0].ChildNodes[0].InnerText.Trim() + " ";
						}
						// Orders each side's range low to high, so a left range of 12 to 2 becomes
						// 2 to 12.
						if (AttrAddrFmLeft > AttrAddrToLeft)
						{
							int c = AttrAddrFmLeft;
							AttrAddrFmLeft = AttrAddrToLeft;
							AttrAddrToLeft = c;
						}
						if (AttrAddrFmRght > AttrAddrToRght)
						{
							int d = AttrAddrFmRght;
							AttrAddrFmRght = AttrAddrToRght;
							AttrAddrToRght = d;
						}
						// A missing start takes the end value, so 0 to 8 is written as "8" rather
						// than "0;8".
						if (AttrAddrFmLeft == 0) AttrAddrFmLeft = AttrAddrToLeft;
						if (AttrAddrFmRght == 0) AttrAddrFmRght = AttrAddrToRght;
						// Segments with no name are skipped and written nowhere.
						if (AttrName != "")
						{
							AttrName = (AttrName + " " + AttrType).ToUpper().Trim();
							string Lt = "";
							if (AttrAddrFmLeft == AttrAddrToLeft) Lt = AttrAddrFmLeft.ToString(); else Lt = AttrAddrFmLeft.ToString() + ";" + AttrAddrToLeft.ToString();
							string Rt = "";
							if (AttrAddrFmRght == AttrAddrToRght) Rt = AttrAddrFmRght.ToString(); else Rt = AttrAddrFmRght.ToString() + ";" + AttrAddrToRght.ToString();
							List<string> Tiles = new List<string>();
							int v = 0;
							// Walks the space-separated pairs. For "1,2 3,4 " the loop reads
							// "1"/"2", then "3"/"4", and then IndexOf returns -1. The first number
							// of each pair is passed to getXYdec as lat and the second as lon.
							int v2 = AttrXY.IndexOf(" ");
							while (v2 != -1)
							{
								int comma = AttrXY.IndexOf(",", v);
								decimal x1 = decimal.Parse(AttrXY.Substring(v, comma - v));
								decimal y1 = decimal.Parse(AttrXY.Substring(comma + 1, v2 - comma - 1));
								decimal[] xy = getXYdec(x1, y1, 5);
								int tileX = Convert.ToInt32(decimal.Truncate(xy[0]));
								int tileY = Convert.ToInt32(decimal.Truncate(xy[1]));
								string tileName = tileX.ToString() + "_" + tileY.ToString();
								// A segment whose points fall in one tile still adds that tile
								// only once.
								if (!Tiles.Contains(tileName)) Tiles.Add(tileName);
								v = v2 + 1;
								v2 = AttrXY.IndexOf(" ", v);
							}
							// One line per segment in each tile it touches. Appending lets the
							// segments of every GML in the folder meet in the same tile file.
							foreach (string tile in Tiles)
							{
								// Opened in append mode and closed right after one line, so a tile
								// file gathers lines from many segments and files.
								StreamWriter streamWriter = new StreamWriter(StatCanDir.Text + "\\statcan_rnf_v\\" + tile + ".txt", true);
								streamWriter.WriteLine(AttrName + "\t" + Lt + "\t" + Rt + "\t" + AttrXY.Trim());
								streamWriter.Close();
							}
						}
					}
				}

				StatCanProgress.Text = "";
				MessageBox.Show("Done, ...");
			}
		}
		/// <summary>
		/// Each pass of the loop takes scale factors from the current mapSize and then doubles it.
		/// With zoom 5, the passes run for levels 17 down to 5, which is 13 passes. The last pass
		/// uses mapSize 1048576, which is 4096 tiles of 256 pixels. Lon 0 gives 524288 / 256 =
		/// 2048, and lat 0 gives log(1) = 0, so y is also 2048.
		/// </summary>
		private decimal[] getXYdec(decimal lat, decimal lon, decimal zoom)
		{
			decimal degToRad = 0.0174532925199433m;
			decimal mapSize = 256;
			decimal levelOfDetail = 17;
			decimal worldPixelsPerDegreeLonAt0 = 0;
			decimal worldPixelsPerRadianLatAt0 = 0;
			decimal pixelCenterOfWorldAt0 = 0;
			while (levelOfDetail >= zoom)
			{
				levelOfDetail -= 1;
				worldPixelsPerDegreeLonAt0 = mapSize / 360;
				worldPixelsPerRadianLatAt0 = mapSize / (decimal)(2 * Math.PI);
				pixelCenterOfWorldAt0 = mapSize / 2;
				mapSize *= 2;
			}
			decimal adjustedLon = pixelCenterOfWorldAt0 + lon * worldPixelsPerDegreeLonAt0;
			decimal x = adjustedLon / 256;
			decimal sinLatitude = (decimal)Math.Sin((double)(lat * degToRad));
			// The -1 makes y grow southward from the centre row.
			decimal adjustedLat = pixelCenterOfWorldAt0 + 0.5m * (decimal)Math.Log((double)((1 + sinLatitude) / (1 - sinLatitude))) * -1 * worldPixelsPerRadianLatAt0;
			decimal y = adjustedLat / 256;
			decimal[] ret = new decimal[2];
			ret[0] = x;
			ret[1] = y;
			return ret;
		}

		private void StatCanProcessDir_Click(object sender, EventArgs e)
		{
			StatCanToV();
		}

		private void StatCanSetDir_Click(object sender, EventArgs e)
		{
			// Keeps the working directory and restores it after the dialog. If the dialog is
			// cancelled, SelectedPath stays empty and the box is left as it was.
			string CurrDir = Directory.GetCurrentDirectory();
			FolderBrowserDialog navTo = new FolderBrowserDialog();
			navTo.ShowDialog();
			Directory.SetCurrentDirectory(CurrDir);
			if (navTo.SelectedPath != "")
			{
				StatCanDir.Text = navTo.SelectedPath;
			}
		}
	}
}
