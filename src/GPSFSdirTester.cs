/*
 * Opens a map directory's GPSFS archive, reads its header and tile index into a table, then walks
 * the index and decodes each stored tile as a bitmap, counting specified, empty, good and bad
 * tiles. All of this runs inside the Load handler on the UI thread. Application.DoEvents calls
 * keep the counters, the progress text and the optional tile preview repainting. IDX is filled
 * once during Load and is what SaveIDX_Click writes out as comma-separated text, while rows for
 * tiles that fail to decode are copied into eIDX, which backs the grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace GMDL
{
	/// <summary>
	/// Summary description for GPSFStester.
	/// </summary>
	public class GPSFSdirTester : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox map_name;
		private System.Windows.Forms.PictureBox tile;
		private System.Windows.Forms.CheckBox ShowTiles;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox Potential;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox FilesDone;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox Specified;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox Empty;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox Good;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox Bad;
		private System.Windows.Forms.DataGridView Grid;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox MapType;
		private System.Windows.Forms.Button SaveIDX;
		/// <summary>
		/// Rows of tiles that failed to decode, each followed by the row after it; bound to Grid in
		/// the constructor.
		/// </summary>
		private System.Data.DataTable eIDX; //error dataTable
		/// <summary>
		/// Every index row read from GPSFS in file order, plus a final row with an empty Location;
		/// rows are addressed by position, so row i+1 must exist while tile i is processed.
		/// </summary>
		private System.Data.DataTable IDX;  //global dataTable

		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label6 = new System.Windows.Forms.Label();
			this.map_name = new System.Windows.Forms.TextBox();
			this.tile = new System.Windows.Forms.PictureBox();
			this.ShowTiles = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.Potential = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.FilesDone = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.Specified = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.Empty = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.Good = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.Bad = new System.Windows.Forms.TextBox();
			this.Grid = new System.Windows.Forms.DataGridView();
			this.label8 = new System.Windows.Forms.Label();
			this.MapType = new System.Windows.Forms.TextBox();
			this.SaveIDX = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.tile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Grid)).BeginInit();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(8, 11);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(122, 13);
			this.label6.TabIndex = 24;
			this.label6.Text = "Map Name (start with _):";
			// 
			// map_name
			// 
			this.map_name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.map_name.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.map_name.Location = new System.Drawing.Point(136, 8);
			this.map_name.Name = "map_name";
			this.map_name.ReadOnly = true;
			this.map_name.Size = new System.Drawing.Size(336, 20);
			this.map_name.TabIndex = 23;
			// 
			// tile
			// 
			this.tile.Location = new System.Drawing.Point(8, 64);
			this.tile.Name = "tile";
			this.tile.Size = new System.Drawing.Size(256, 256);
			this.tile.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.tile.TabIndex = 25;
			this.tile.TabStop = false;
			// 
			// ShowTiles
			// 
			this.ShowTiles.Checked = true;
			this.ShowTiles.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ShowTiles.Location = new System.Drawing.Point(104, 40);
			this.ShowTiles.Name = "ShowTiles";
			this.ShowTiles.Size = new System.Drawing.Size(80, 16);
			this.ShowTiles.TabIndex = 1213;
			this.ShowTiles.Text = "Show Tiles";
			this.ShowTiles.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(272, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(51, 13);
			this.label1.TabIndex = 1215;
			this.label1.Text = "Potential:";
			// 
			// Potential
			// 
			this.Potential.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.Potential.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.Potential.Location = new System.Drawing.Point(272, 80);
			this.Potential.Name = "Potential";
			this.Potential.ReadOnly = true;
			this.Potential.Size = new System.Drawing.Size(600, 20);
			this.Potential.TabIndex = 1214;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(488, 11);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(51, 13);
			this.label7.TabIndex = 1217;
			this.label7.Text = "Progress:";
			// 
			// FilesDone
			// 
			this.FilesDone.Location = new System.Drawing.Point(544, 8);
			this.FilesDone.Name = "FilesDone";
			this.FilesDone.ReadOnly = true;
			this.FilesDone.Size = new System.Drawing.Size(328, 20);
			this.FilesDone.TabIndex = 1216;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(272, 112);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(54, 13);
			this.label2.TabIndex = 1219;
			this.label2.Text = "Specified:";
			// 
			// Specified
			// 
			this.Specified.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.Specified.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.Specified.Location = new System.Drawing.Point(272, 128);
			this.Specified.Name = "Specified";
			this.Specified.ReadOnly = true;
			this.Specified.Size = new System.Drawing.Size(296, 20);
			this.Specified.TabIndex = 1218;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(576, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(39, 13);
			this.label3.TabIndex = 1221;
			this.label3.Text = "Empty:";
			// 
			// Empty
			// 
			this.Empty.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.Empty.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.Empty.Location = new System.Drawing.Point(576, 128);
			this.Empty.Name = "Empty";
			this.Empty.ReadOnly = true;
			this.Empty.Size = new System.Drawing.Size(296, 20);
			this.Empty.TabIndex = 1220;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(272, 160);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(36, 13);
			this.label4.TabIndex = 1223;
			this.label4.Text = "Good:";
			// 
			// Good
			// 
			this.Good.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.Good.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.Good.Location = new System.Drawing.Point(272, 176);
			this.Good.Name = "Good";
			this.Good.ReadOnly = true;
			this.Good.Size = new System.Drawing.Size(144, 20);
			this.Good.TabIndex = 1222;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(424, 160);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(29, 13);
			this.label5.TabIndex = 1225;
			this.label5.Text = "Bad:";
			// 
			// Bad
			// 
			this.Bad.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.Bad.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.Bad.Location = new System.Drawing.Point(424, 176);
			this.Bad.Name = "Bad";
			this.Bad.ReadOnly = true;
			this.Bad.Size = new System.Drawing.Size(144, 20);
			this.Bad.TabIndex = 1224;
			// 
			// Grid
			// 
			this.Grid.AllowUserToAddRows = false;
			this.Grid.AllowUserToDeleteRows = false;
			this.Grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.Grid.Location = new System.Drawing.Point(424, 200);
			this.Grid.Name = "Grid";
			this.Grid.ReadOnly = true;
			this.Grid.Size = new System.Drawing.Size(448, 120);
			this.Grid.TabIndex = 1226;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(272, 280);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(34, 13);
			this.label8.TabIndex = 1228;
			this.label8.Text = "Type:";
			// 
			// MapType
			// 
			this.MapType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.MapType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.MapType.Location = new System.Drawing.Point(272, 296);
			this.MapType.Name = "MapType";
			this.MapType.ReadOnly = true;
			this.MapType.Size = new System.Drawing.Size(144, 20);
			this.MapType.TabIndex = 1227;
			// 
			// SaveIDX
			// 
			this.SaveIDX.Location = new System.Drawing.Point(272, 232);
			this.SaveIDX.Name = "SaveIDX";
			this.SaveIDX.Size = new System.Drawing.Size(144, 23);
			this.SaveIDX.TabIndex = 1229;
			this.SaveIDX.Text = "Save index to .txt";
			this.SaveIDX.UseVisualStyleBackColor = true;
			this.SaveIDX.Click += new System.EventHandler(this.SaveIDX_Click);
			// 
			// GPSFSdirTester
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(879, 329);
			this.Controls.Add(this.SaveIDX);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.MapType);
			this.Controls.Add(this.Grid);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Bad);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.Good);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.Empty);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.Specified);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.FilesDone);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Potential);
			this.Controls.Add(this.ShowTiles);
			this.Controls.Add(this.tile);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.map_name);
			this.Name = "GPSFSdirTester";
			this.Text = "GPSFSdirTester";
			this.Load += new System.EventHandler(this.GPSFSdirTester_Load);
			((System.ComponentModel.ISupportInitialize)(this.tile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Grid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Shows the map directory path read-only and builds two tables with identical columns, so
		/// rows can be copied between them by ItemArray.
		/// </summary>
		public GPSFSdirTester(string MapDir)
		{
			InitializeComponent();
			map_name.Text = MapDir;

			eIDX = new DataTable();
			eIDX.Columns.Add("Location", typeof(string));
			eIDX.Columns.Add("IDXfile", typeof(int));
			eIDX.Columns.Add("IDXoffset", typeof(int));

			// Binding before any rows exist lets failing tiles appear in the grid as Load adds
			// them.
			Grid.DataSource = eIDX;

			IDX = new DataTable();
			IDX.Columns.Add("Location", typeof(string));
			IDX.Columns.Add("IDXfile", typeof(int));
			IDX.Columns.Add("IDXoffset", typeof(int));
		}

		private void GPSFSdirTester_Load(object sender, System.EventArgs e)
		{
			// Shows the form before the long synchronous work so the counters can be watched while
			// Load is still running.
			this.Show(); //make visible
			string thisText = "";

			FilesDone.Text = "Opening File";
			Application.DoEvents();

			// The unnumbered first archive file holds the header and the whole index; it is opened
			// outside the try, so an exception here escapes the handler instead of reaching the
			// message box.
			BinaryReader gpsfs = new BinaryReader(new FileStream(map_name.Text+"/GPSFS", FileMode.Open));
			try
			{
				//read header and type
				string header = "";
				long StartX = -1;
				long StartY = -1;
				long OneZoomL = 0;
				long MapTypeL = -1;
				long PotentialL = -1;
				// Header layout: eight single characters, then five Int64 values in the order
				// StartX, StartY, OneZoomL, map type, tile count.
				header += gpsfs.ReadChar();
				header += gpsfs.ReadChar();
				header += gpsfs.ReadChar();
				header += gpsfs.ReadChar();
				header += gpsfs.ReadChar();
				header += gpsfs.ReadChar();
				header += gpsfs.ReadChar();
				header += gpsfs.ReadChar();
				StartX = gpsfs.ReadInt64();
				StartY = gpsfs.ReadInt64();
				OneZoomL = gpsfs.ReadInt64();
				MapTypeL = gpsfs.ReadInt64();
				PotentialL = gpsfs.ReadInt64();
				// PotentialL is used as the number of tiles to process, so the index loop and the
				// progress percentage both depend on it.
				Potential.Text = PotentialL.ToString();
				
				// Map type 0 means png and any other value jpg; the chosen extension goes into
				// every index Location.
				if(MapTypeL == 0)
					MapType.Text = "png";
				else
					MapType.Text = "jpg";
				
				FilesDone.Text = "Reading Index (will take a while for large maps)";
				Application.DoEvents();

				GPSFS g = new GPSFS();
				//get max depth (the simple way... but good for big maps~)
				int maxDepth = 0;
				int tiles = 0;
				// Grows maxDepth until TotalTiles reaches PotentialL, so maxDepth is the smallest depth
				// whose tile count covers the archive.
				while(tiles < PotentialL)
				{
					maxDepth++;
					tiles = Convert.ToInt32(g.TotalTiles(maxDepth));
				}
				//Get Tile Index
				for(int zoom = 1; zoom <= maxDepth; zoom = zoom * 2)
					for(int x = 0; x < (maxDepth*2)/zoom; x++) //must be possible
						for(int y = 0; y < (maxDepth*2)/zoom; y++)
						{
							// Each index entry is two Int32 values, file number then offset, read
							// zoom by zoom, with zoom 1, 2, 4 and so on. The grid side is
							// (maxDepth*2)/zoom, so maxDepth 4 gives 8x8, 4x4 and 2x2 grids. For
							// zoom 2, x 5, y 12 and png, the Location is /2x/005/2x005012.png.
							DataRow r = IDX.NewRow();
							r["Location"] = "/"+zoom+"x/"+x.ToString("000")+"/"+zoom+"x"+x.ToString("000")+y.ToString("000")+"."+MapType.Text;
							r["IDXfile"] = gpsfs.ReadInt32();
							r["IDXoffset"] = gpsfs.ReadInt32();
							IDX.Rows.Add(r);
						}
				//Get id.jpg or id.png (last tile in index)
				DataRow L = IDX.NewRow();
				// Trailing entry with a blank Location; it gives the last tile a following row to
				// size itself against.
				L["Location"] = "";
				L["IDXfile"] = gpsfs.ReadInt32();
				L["IDXoffset"] = gpsfs.ReadInt32();
				IDX.Rows.Add(L);

				FilesDone.Text = "Processing Tiles";
				Application.DoEvents();
				
				//iterate through IDX and read all the BMPS :D
				int prev_file_id = 0;
				int TilesSpecified = 0;
				int TilesEmpty = 0;
				int TilesError = 0;
				int TilesGood = 0;
				int tile_size;

				//start the grind~
				for(int i = 0; i<PotentialL; i++){ 
					// A negative offset marks an empty tile; zero or positive means data is
					// stored.
					if((int)IDX.Rows[i]["IDXoffset"] >= 0){ //if tile not empty...

						// Tiles are stored across numbered GPSFS files; the reader is only
						// reopened when the file number changes, so consecutive tiles in one file
						// are read sequentially without seeking. It is reopened before the size
						// is worked out, so a tile that runs to the end is measured in its file.
						if(prev_file_id != (int)IDX.Rows[i]["IDXfile"]){
							prev_file_id = (int)IDX.Rows[i]["IDXfile"];
							gpsfs.Close();
							gpsfs = new BinaryReader(new FileStream(map_name.Text+"/GPSFS"+prev_file_id, FileMode.Open));
						}
						// Size comes from the next entry. Offsets 1000 then 1800 give 800 bytes. A
						// next offset of -800 gives 800. A next offset of 0 makes this tile run to
						// the end of the current file.
						if((int)IDX.Rows[i+1]["IDXoffset"] > 0) //if next tile is larger than zero
							tile_size = (int)IDX.Rows[i+1]["IDXoffset"] - (int)IDX.Rows[i]["IDXoffset"]; //find tile size by subtraction
						else if ((int)IDX.Rows[i+1]["IDXoffset"] < 0) //else do a floopy floop
							tile_size = (int)IDX.Rows[i+1]["IDXoffset"] * -1;
						else
							tile_size = Convert.ToInt32(gpsfs.BaseStream.Length) - (int)IDX.Rows[i]["IDXoffset"];

						TilesSpecified++;
						try
						{
							// Reads from the reader's current position rather than seeking to
							// IDXoffset, so tiles in a file must be stored back to back in index
							// order; any read or decode error falls into the catch.
							Bitmap bmp = new Bitmap(new MemoryStream(gpsfs.ReadBytes(tile_size)));
							if(ShowTiles.Checked){
								// The old preview is disposed only after the new image is
								// assigned, so the PictureBox never holds a disposed image.
								Image shown = tile.Image;
								tile.Image = bmp;
								if(shown != null) shown.Dispose();
							}
							else bmp.Dispose();
							TilesGood++;
						}
						catch 
						{
							TilesError++;
							// The successor row is copied too because the tile's size was derived
							// from it.
							eIDX.Rows.Add(IDX.Rows[i].ItemArray);
							eIDX.Rows.Add(IDX.Rows[i+1].ItemArray);
						}
					}
					else
						TilesEmpty++;

					//Update results
					Specified.Text = TilesSpecified.ToString();
					Empty.Text = TilesEmpty.ToString();
					Good.Text = TilesGood.ToString();
					Bad.Text = TilesError.ToString();
					// Integer percentage, e.g. i = 49 with 200 tiles gives 100*50/200 = 25, shown
					// as "25% - ".
					thisText = (100*(i+1)/PotentialL).ToString("0")+"% - ";
					// The first pass prefixes the title. Later passes keep the text starting four
					// characters after '%', i.e. past "% - ", and put the new prefix in front,
					// e.g. "25% - GPSFSdirTester" becomes "26% - GPSFSdirTester".
					if(this.Text.IndexOf("%") == -1) this.Text = thisText + this.Text;
					else this.Text = thisText + this.Text.Substring(this.Text.IndexOf("%") + 4, this.Text.Length - 4 - this.Text.IndexOf("%"));
					FilesDone.Text = thisText + (i+1).ToString()+" out of "+PotentialL;
					Application.DoEvents();
				}		

				MessageBox.Show("Done");
			}
			catch
			{ 
				// Any failure in the header, index or tile loop ends processing with this message;
				// counts already shown stay on the form.
				MessageBox.Show("Something went wrong"); 
			}		
			gpsfs.Close();
		}

		/// <summary>
		/// Writes each IDX row as a Location,IDXfile,IDXoffset line to index.txt in the map
		/// directory, and refuses to overwrite an existing file.
		/// </summary>
		private void SaveIDX_Click(object sender, System.EventArgs e)
		{
			FileInfo index = new FileInfo(map_name.Text+"/index.txt");

			if(index.Exists)
			{
				MessageBox.Show("index.txt already exists");
				return;
			}

			StreamWriter sw = new StreamWriter(map_name.Text+"/index.txt");

			foreach(DataRow row in IDX.Rows)
				sw.WriteLine(row["Location"].ToString()+","+row["IDXfile"].ToString()+","+row["IDXoffset"].ToString());

			sw.Close();
			MessageBox.Show("Saved to index.txt in the map directory");
		}
	}
}
