/*
 * Shows a tiled map stored in a GPSFS archive directory and can export it. Load reads the archive
 * header and the whole tile index into IDXba. AdjustToSize lays a grid of 256-pixel picture boxes
 * over the form, and LoadTiles fills each box from the data files. To do that,
 * TileFileOffsetLength turns a zoom level and a tile column and row into a file number, byte
 * offset and length. Navigation buttons and clicks only change the shared view state zoom_mid,
 * x_mid and y_mid and then call LoadTiles again. Save8192 stitches the finest level into large PNG
 * images, and the site-dir button hands its options to GPSFS for extraction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace GMDL
{
    /// <summary>
    /// Zoom levels are powers of two: level 1 is the finest, with 2 * max_zoom tiles on a side, and
    /// each doubling halves the side, so level max_zoom has 2 tiles on a side.
    /// </summary>
    public class GPSFSdirViewer : System.Windows.Forms.Form
    {
        private Label label7;
        private TextBox FilesDone;
        private Label label6;
        private TextBox map_name;

        private Button sUP;
        private Button sLEFT;
        private Button sRIGHT;
        private Button sDOWN;
        private Button sZOOMin;
        private Button sZOOMout;
        private Button sRESET;

        /// <summary>
        /// max_zoom is the coarsest level and zoom_mid the one on screen. The tile at column x_mid,
        /// row y_mid of that level is drawn in the picture box at grid position x_pos_mid,
        /// y_pos_mid, and every other box shows the tile offset by the same number of columns and
        /// rows.
        /// </summary>
        int max_zoom = 0;
        int zoom_mid = 0;
        int x_mid = 0;
        int y_mid = 0;
        int x_pos_mid = 0;
        int y_pos_mid = 0;
        private Label label8;
        private TextBox MapType;
        private Label label1;
        private TextBox Potential;
        private CheckBox OutlineTile;
        private Label label2;
        private ComboBox JumpTiles;
        private Button Save8192;

        /// <summary>
        /// Raw tile index, 8 bytes per entry: an Int32 data file number followed by an Int32 byte
        /// offset. It has Potential + 1 entries, so the entry after the last tile can still be read
        /// for its length.
        /// </summary>
        byte[] IDXba;
        /// <summary>
        /// Count of real index entries (Potential); TileFileOffsetLength ignores any index at or
        /// past it.
        /// </summary>
        int max_size = 0;
        private Label MapSizeLBL;
        private TextBox MapSize;
        private Button GPSFStoSiteDirWoLL;
        private System.ComponentModel.IContainer components = null;
        private CheckBox create_files;
        private CheckBox create_overlay;
        private CheckBox create_overlay_only_bottom;
        private Label label3;
        private TextBox pre_path;
        private TextBox OneZoom;
        private CheckBox OnlySpecified;
        private CheckBox super_overlay;
        private Panel PanelOverlay;
        private LinkLabel URLca;
        private LinkLabel URLru;

        /// <summary>
        /// The form only stores the directory here; reading starts in the Load handler.
        /// </summary>
        public GPSFSdirViewer(string MapDir)
        {
            InitializeComponent();

            map_name.Text = MapDir;
        }

        private void GPSFSdirViewer_Resize(object sender, EventArgs e)
        {
            // Auto scaling can resize the form inside InitializeComponent, before map_name is set
            // and the index is read in Load.
            if (IDXba == null)
                return;
            AdjustToSize();
            LoadTiles();
        }

        private void GPSFSdirViewer_Load(object sender, EventArgs e)
        {
            // Show and DoEvents let the progress text paint before the blocking file reads.
            this.Show();
           
            FilesDone.Text = "Opening File";
            Application.DoEvents();

            // The archive header is 8 single characters followed by five Int64 values: StartX,
            // StartY, OneZoom, map type and Potential. Index entries begin right after those 48 bytes.
            BinaryReader reader = new BinaryReader(new FileStream(map_name.Text + "/GPSFS", FileMode.Open));
            try
            {
                string FileVersion = "";
                long StartX = -1;
                long StartY = -1;
                long OneZoomL = 0;
                long MapTypeL = -1;
                long PotentialL = -1;
                FileVersion = FileVersion + reader.ReadChar();
                FileVersion = FileVersion + reader.ReadChar();
                FileVersion = FileVersion + reader.ReadChar();
                FileVersion = FileVersion + reader.ReadChar();
                FileVersion = FileVersion + reader.ReadChar();
                FileVersion = FileVersion + reader.ReadChar();
                FileVersion = FileVersion + reader.ReadChar();
                FileVersion = FileVersion + reader.ReadChar();
                StartX = reader.ReadInt64();
                StartY = reader.ReadInt64();
                OneZoomL = reader.ReadInt64();
                OneZoom.Text = OneZoomL.ToString();
                MapTypeL = reader.ReadInt64();
                PotentialL = reader.ReadInt64();
                // Convert.ToInt32 throws on a Potential outside the Int32 range, which lands in
                // the catch below.
                max_size = Convert.ToInt32(PotentialL);
                Potential.Text = PotentialL.ToString();
                // A map type of 0 is shown as png; any other value is shown as jpg.
                if (MapTypeL == 0)
                    MapType.Text = "png";
                else
                    MapType.Text = "jpg";

                FilesDone.Text = "Reading Index";
                Application.DoEvents();

                GPSFS big = new GPSFS();

                // Doubles max_zoom until the GPSFS tile count for it reaches Potential, then
                // halves the doubled value back, so max_zoom ends as the first power of two whose
                // count reaches Potential. A Potential of zero or less skips the loop and leaves
                // max_zoom at 0.
                max_zoom = 1;
                int TotalTiles = 0;
                while (TotalTiles < PotentialL)
                {
                    TotalTiles = Convert.ToInt32(big.TotalTiles(max_zoom));
                    max_zoom = max_zoom * 2;
                }
                max_zoom = max_zoom / 2;
                // For max_zoom 4 this reads "4x (8x8 tiles)", the size of the finest level.
                MapSize.Text = max_zoom.ToString() + "x (" + (max_zoom * 2).ToString() + "x" + (max_zoom * 2).ToString() + " tiles)";

                IDXba = reader.ReadBytes(8 * (Convert.ToInt32(PotentialL) + 1));

            }
            catch
            {
                MessageBox.Show("Something went wrong");
            }
            reader.Close();

            // Starts at the coarsest level centred on tile (1,1) of its 2 by 2 grid, the same view
            // sRESET restores.
            zoom_mid = max_zoom;
            x_mid = 1;
            y_mid = 1;

            FilesDone.Text = "";
            Application.DoEvents();

            AdjustToSize();
            LoadTiles();
            
        }

        void AdjustToSize()
        {
            // Disposing a control removes it from Controls, so the loop runs backwards and no box
            // is skipped when later ones shift down. Only controls named with the pb prefix are
            // tile boxes.
            for (int c = this.Controls.Count - 1; c >= 0; c--)
            {
                Control thisControl = this.Controls[c];
                if (thisControl.Name.StartsWith("pb"))
                {
                    thisControl.Dispose();
                }

            }
            int i = 0;
            int ii = 0;

            // Adds columns and rows until they cover the form's outer width and height, so the
            // last ones may be partly hidden; a width of 1180 gives 5 columns (0 to 4).
            while (i * 256 < this.Width)
            {
                ii = 0;
                while (ii * 256 < this.Height)
                {
                    PictureBox pb = new PictureBox();
                    pb.Location = new Point(i * 256, ii * 256);
                    pb.Width = 256;
                    pb.Height = 256;
                    pb.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    pb.Name = "pb" + i.ToString() + "_" + ii.ToString();
                    // The Tag holds the box's column and row, which pb_Click and LoadTiles read
                    // back to work out which tile it shows.
                    pb.Tag = new int[] { i, ii };
                    pb.Click += new EventHandler(pb_Click);
                    pb.MouseEnter += new EventHandler(pb_MouseEnter);
                    this.Controls.Add(pb);

                    ii++;
                }
                i++;
            }

            // The centre box is the middle column and row; with 5 columns x_pos_mid is 2. Here ii
            // is the row count of the last column, which every column shares.
            x_pos_mid = (i / 2);
            y_pos_mid = (ii / 2);
        }

        private void pb_MouseEnter(object sender, EventArgs e)
        {
            // The box under the mouse is left alone: under Mono a change of its border raises
            // MouseEnter again, which would repeat without end.
            foreach (Control thisControl in this.Controls)
            {
                if (thisControl.Name.StartsWith("pb") && thisControl != sender)
                {
                    ((PictureBox)thisControl).BorderStyle = System.Windows.Forms.BorderStyle.None;
                }
            }
            // Only the hovered box gets a border, and only while Outline Tile is checked.
            if (OutlineTile.Checked) ((PictureBox)sender).BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        private void pb_Click(object sender, EventArgs e)
        {
            // Clicking at the finest level does nothing.
            if (zoom_mid > 1)
            {
                Control thisControl = (Control)sender;
                int x = ((int[])thisControl.Tag)[0];
                int y = ((int[])thisControl.Tag)[1];

                // Finds the tile under the clicked box, then doubles it because each tile splits
                // into 2 by 2 at the next finer level, so its top-left child becomes the new
                // centre. With x_mid 1, x_pos_mid 2 and a click on column 3, x_click is 2 and
                // x_mid becomes 4.
                int x_click = x_mid + (x - x_pos_mid);
                int y_click = y_mid + (y - y_pos_mid);
                x_mid = x_click * 2;
                y_mid = y_click * 2;

                zoom_mid = zoom_mid / 2;
                LoadTiles();
            }
        }

        private void LoadTiles()
        {
            FilesDone.Text = "Loading Tiles";
            Application.DoEvents();
            // The form is disabled while DoEvents runs so clicks cannot start another load or
            // change the view midway.
            this.Enabled = false;
            int x;
            int y;
            int x_m;
            int y_m;
            // myFile tracks which data file reader has open; it starts at 0 because the first
            // reader opens GPSFS, the file used for number 0.
            int myFile = 0;
            BinaryReader reader = new BinaryReader(new FileStream(map_name.Text + "/GPSFS", FileMode.Open));
            foreach (Control thisControl in this.Controls)
            {
                if (thisControl.Name.StartsWith("pb"))
                {
                    x = ((int[])thisControl.Tag)[0];
                    y = ((int[])thisControl.Tag)[1];

                    x_m = x_mid + (x - x_pos_mid);
                    y_m = y_mid + (y - y_pos_mid);

                    // The old image is detached and disposed so repeated loads don't keep bitmaps
                    // alive; boxes without a tile end up empty.
                    Image shown = ((PictureBox)thisControl).Image;
                    ((PictureBox)thisControl).Image = null;
                    if (shown != null)
                        shown.Dispose();

                    // Negative coordinates are skipped here; ones past the grid's right or bottom
                    // edge get a zero length from TileFileOffsetLength.
                    if (x_m >= 0 && y_m >= 0)
                    {
                        int[] file_offset = TileFileOffsetLength(zoom_mid, x_m, y_m);
                        if (file_offset[2] > 0)
                        {
                            // The reader is reopened only when the tile lives in another data
                            // file. Number 0 maps to GPSFS with no suffix, and any other n maps to
                            // GPSFSn.
                            if (myFile != file_offset[0])
                            {
                                myFile = file_offset[0];
                                reader.Close();
                                string myFileStr = myFile.ToString();
                                if (myFileStr == "0")
                                    myFileStr = "";
                                reader = new BinaryReader(new FileStream(map_name.Text + "/GPSFS" + myFileStr, FileMode.Open));
                            }
                            reader.BaseStream.Position = file_offset[1];
                            // Bytes that are no picture leave the box empty, like a missing tile.
                            try
                            {
                                ((PictureBox)thisControl).Image = new Bitmap(new MemoryStream(reader.ReadBytes(file_offset[2])));
                            }
                            catch
                            {
                            }
                        }
                    }
                    // DoEvents after each box lets tiles appear one by one.
                    Application.DoEvents();
                }
            }
            reader.Close();

            // Shows the current and coarsest level, for example "@ 2x of 8x".
            FilesDone.Text = "@ " + zoom_mid.ToString() + "x of " + max_zoom.ToString() + "x";
            Application.DoEvents();
            this.Enabled = true;
        }

        /// <summary>
        /// Returns {file number, byte offset, length}. A length of 0 means no tile, and the first
        /// two stay -1 when the position lies outside the level's grid or the index.
        /// </summary>
        private int[] TileFileOffsetLength(int zoom, int x, int y)
        {
            int idx_offset = 0;
            int file_num = -1;
            int offset = -1;
            
            int sz = 0;
            int i = 1;
            // The index stores levels from finest to coarsest, so the entries of every finer level
            // are skipped first. With max_zoom 4 and zoom 4, level 1 adds 8*8 = 64 and level 2
            // adds 4*4 = 16, giving 80; sz1 is then 2, so tile (1,0) is entry 81.
            while (i < zoom)
            {
                idx_offset = idx_offset + Convert.ToInt32(Math.Pow((max_zoom / i * 2), 2));
                i = i * 2;
            }

            // sz1 is the grid side of the requested level, whose rows are stored one after
            // another.
            int sz1 = (max_zoom * 2) / i;
            if (x < sz1 && y < sz1)
            {
                idx_offset = idx_offset + sz1 * y;
                idx_offset = idx_offset + x;
                if (idx_offset < max_size)
                {
                    file_num = BitConverter.ToInt32(IDXba, idx_offset * 8);
                    offset = BitConverter.ToInt32(IDXba, idx_offset * 8 + 4);
                    // A negative offset leaves the length at 0, so the tile is treated as missing.
                    if (offset >= 0)
                    {
                        // The length comes from the next entry's offset. A positive one gives the
                        // difference, a negative one has its magnitude taken as the length, and
                        // zero is read as the tile running to the end of its own data file. Entry
                        // idx_offset + 1 stays inside IDXba, which holds one entry more than
                        // max_size.
                        int offset_next = BitConverter.ToInt32(IDXba, (idx_offset + 1) * 8 + 4);
                        if (offset_next > 0)
                        {
                            sz = offset_next - offset;
                        }
                        else
                            if (BitConverter.ToInt32(IDXba, (idx_offset + 1) * 8 + 4) < 0)
                            {
                                sz = offset_next * -1;                                
                            }
                            else
                            {
                                string myFileStr = file_num.ToString();
                                if (myFileStr == "0")
                                    myFileStr = "";
                                sz = Convert.ToInt32(new FileInfo(map_name.Text + "/GPSFS" + myFileStr).Length) - offset;
                            }
                    }
                }
            }
            return new int[] { file_num, offset, sz };
        }

        private void sUP_Click(object sender, EventArgs e)
        {
            // Up and left stop rather than go negative; down and right have no upper bound, and
            // tiles beyond the grid just show empty.
            if (y_mid >= int.Parse(JumpTiles.Text))
            {
                y_mid = y_mid - int.Parse(JumpTiles.Text);
                LoadTiles();
            }
        }
        private void sDOWN_Click(object sender, EventArgs e)
        {
            y_mid = y_mid + int.Parse(JumpTiles.Text);
            LoadTiles();
        }
        private void sLEFT_Click(object sender, EventArgs e)
        {
            if (x_mid >= int.Parse(JumpTiles.Text))
            {
                x_mid = x_mid - int.Parse(JumpTiles.Text);
                LoadTiles();
            }
        }
        private void sRIGHT_Click(object sender, EventArgs e)
        {
            x_mid = x_mid + int.Parse(JumpTiles.Text);
            LoadTiles();
        }
        /// <summary>
        /// Zooming in doubles the centre coordinates so the view stays over the same area at the
        /// finer level.
        /// </summary>
        private void sZOOMin_Click(object sender, EventArgs e)
        {
            if (zoom_mid > 1)
            {
                x_mid = x_mid * 2;
                y_mid = y_mid * 2;
                zoom_mid = zoom_mid / 2;
                LoadTiles();
            }
        }
        /// <summary>
        /// Zooming out halves with integer division, so tile 5 at the finer level maps to its
        /// parent tile 2.
        /// </summary>
        private void sZOOMout_Click(object sender, EventArgs e)
        {
            if (zoom_mid < max_zoom)
            {
                x_mid = x_mid / 2;
                y_mid = y_mid / 2;
                zoom_mid = zoom_mid * 2;
                LoadTiles();
            }
        }
        private void sRESET_Click(object sender, EventArgs e)
        {
            zoom_mid = max_zoom;
            x_mid = 1;
            y_mid = 1;
            LoadTiles();
        }

        /// <summary>
        /// Typed text that int.Parse rejects is replaced with 1, so the move buttons can parse it.
        /// </summary>
        private void JumpTiles_TextUpdate(object sender, EventArgs e)
        {
            try
            {
                int.Parse(JumpTiles.Text);
            }
            catch
            {
                JumpTiles.Text = "1";
            }

        }

        /// <summary>
        /// Stitches the finest level (zoom 1) into PNG blocks of at most 8192 by 8192 pixels, named
        /// column_row.png in the map directory. An existing 0_0.png stops it so earlier output
        /// isn't overwritten.
        /// </summary>
        private void Save8192_Click(object sender, EventArgs e)
        {

            if (new FileInfo(map_name.Text + "\\0_0.png").Exists == true)
            {
                MessageBox.Show("Tiles already there");
            }
            else
            {
                FilesDone.Text = "Wait . . .";
                Application.DoEvents();

                int BitMapSize = 8192;

                int i = 0;
                int ii = 0;

                // Counts full blocks across the finest level, whose side is max_zoom * 2 * 256
                // pixels; the loops run one past the count for the remainder. With max_zoom 8 the
                // side is 4096, the count 0, and the one pass makes a 16 by 16 tile image. With
                // max_zoom 64 the side is 32768 and the count 4, and the fifth pass has size 0 and
                // is skipped.
                int BitMapSizeTiles = ((max_zoom * 2) * 256) / BitMapSize;
                int myFile = 0;
                BinaryReader reader = new BinaryReader(new FileStream(map_name.Text + "/GPSFS", FileMode.Open));

                while (i <= BitMapSizeTiles)
                {
                    ii = 0;
                    while (ii <= BitMapSizeTiles)
                    {
                        // A full block is 32 tiles on a side.
                        int size_block_x = BitMapSize / 256;
                        int size_block_y = BitMapSize / 256;

                        if (i == BitMapSizeTiles)
                        {
                            size_block_x = ((max_zoom * 2 * 256) - BitMapSizeTiles * BitMapSize) / 256;
                        }
                        if (ii == BitMapSizeTiles)
                        {
                            size_block_y = ((max_zoom * 2 * 256) - BitMapSizeTiles * BitMapSize) / 256;
                        }
                        if (size_block_x > 0 && size_block_y > 0)
                        {
                            Bitmap b = new Bitmap(size_block_x * 256, size_block_y * 256);
                            int x;
                            int y;
                            for (x = 0; x < size_block_x; x++)
                            {
                                for (y = 0; y < size_block_y; y++)
                                {
                                    // Block i, ii covers finest-level tiles starting at column i *
                                    // 32 and row ii * 32; missing tiles leave that part of the
                                    // bitmap untouched.
                                    int[] file_offset = TileFileOffsetLength(1, i * BitMapSize / 256 + x, ii * BitMapSize / 256 + y);
                                    if (file_offset[2] > 0)
                                    {
                                        if (myFile != file_offset[0])
                                        {
                                            myFile = file_offset[0];
                                            reader.Close();
                                            string myFileStr = myFile.ToString();
                                            if (myFileStr == "0")
                                                myFileStr = "";
                                            reader = new BinaryReader(new FileStream(map_name.Text + "/GPSFS" + myFileStr, FileMode.Open));
                                        }
                                        reader.BaseStream.Position = file_offset[1];
                                        Bitmap tile = new Bitmap(new MemoryStream(reader.ReadBytes(file_offset[2])));

                                        Rectangle cropArea = new Rectangle();
                                        Rectangle cropArea1 = new Rectangle();
                                        using (Graphics g = Graphics.FromImage(b))
                                        {
                                            Brush brush = new SolidBrush(Color.Transparent);
                                            g.FillRectangle(brush, cropArea1);
                                            brush.Dispose();
                                            cropArea.Width = 256;
                                            cropArea.Height = 256;
                                            cropArea1.Width = 256;
                                            cropArea1.Height = 256;
                                            cropArea1.X = x * 256;
                                            cropArea1.Y = y * 256;
                                            // Copies the tile's top-left 256 by 256 pixels to its
                                            // place in the block.
                                            g.DrawImage(tile, cropArea1, cropArea, GraphicsUnit.Pixel);
                                        }
                                        tile.Dispose();
                                    }
                                }
                            }
                            b.Save(map_name.Text + "/" + i.ToString() + "_" + ii.ToString() + ".png", System.Drawing.Imaging.ImageFormat.Png);
                            b.Dispose();
                        }

                        ii++;
                    }
                    i++;
                }
                reader.Close();

                FilesDone.Text = "";
                MessageBox.Show("Done");
            }
        }

        private void GPSFStoSiteDirWoLL_Click(object sender, EventArgs e)
        {
            // Hands the directory and options to GPSFS, which does the extraction; OneZoom holds
            // the header value unless edited, and int.Parse throws if it isn't a whole number.
            bool ext = new GPSFS().ExtractGPSFStoSiteDir(map_name.Text, create_files.Checked, OnlySpecified.Checked, create_overlay.Checked, create_overlay_only_bottom.Checked, pre_path.Text, int.Parse(OneZoom.Text), super_overlay.Checked);
            if (ext)
                MessageBox.Show("GPSFS extracted into /tiles/");
            else
                MessageBox.Show("Something went wrong, invalid dir, /tiles/ already exists, etc.");
        }

        private void create_overlay_CheckedChanged(object sender, EventArgs e)
        {
            // The panel holds options that only apply to the simple overlay, so it is enabled just
            // while that box is checked.
            if (create_overlay.Checked)
            {
                PanelOverlay.Enabled = true;
            }
            else
            {
                PanelOverlay.Enabled = false;
            }


        }


        /// <summary>
        /// Builds and lays out the fixed controls and wires their handlers; the tile picture boxes
        /// are not made here but by AdjustToSize.
        /// </summary>
        private void InitializeComponent()
        {
            this.label7 = new System.Windows.Forms.Label();
            this.FilesDone = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.map_name = new System.Windows.Forms.TextBox();
            this.sUP = new System.Windows.Forms.Button();
            this.sLEFT = new System.Windows.Forms.Button();
            this.sRIGHT = new System.Windows.Forms.Button();
            this.sDOWN = new System.Windows.Forms.Button();
            this.sZOOMin = new System.Windows.Forms.Button();
            this.sZOOMout = new System.Windows.Forms.Button();
            this.sRESET = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.MapType = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.Potential = new System.Windows.Forms.TextBox();
            this.OutlineTile = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.JumpTiles = new System.Windows.Forms.ComboBox();
            this.Save8192 = new System.Windows.Forms.Button();
            this.MapSizeLBL = new System.Windows.Forms.Label();
            this.MapSize = new System.Windows.Forms.TextBox();
            this.GPSFStoSiteDirWoLL = new System.Windows.Forms.Button();
            this.create_files = new System.Windows.Forms.CheckBox();
            this.create_overlay = new System.Windows.Forms.CheckBox();
            this.create_overlay_only_bottom = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pre_path = new System.Windows.Forms.TextBox();
            this.OneZoom = new System.Windows.Forms.TextBox();
            this.OnlySpecified = new System.Windows.Forms.CheckBox();
            this.super_overlay = new System.Windows.Forms.CheckBox();
            this.PanelOverlay = new System.Windows.Forms.Panel();
            this.URLca = new System.Windows.Forms.LinkLabel();
            this.URLru = new System.Windows.Forms.LinkLabel();
            this.PanelOverlay.SuspendLayout();
            this.SuspendLayout();
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 56);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(51, 13);
            this.label7.TabIndex = 1221;
            this.label7.Text = "Progress:";
            this.FilesDone.Location = new System.Drawing.Point(8, 72);
            this.FilesDone.Name = "FilesDone";
            this.FilesDone.ReadOnly = true;
            this.FilesDone.Size = new System.Drawing.Size(232, 20);
            this.FilesDone.TabIndex = 1220;
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 8);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(122, 13);
            this.label6.TabIndex = 1219;
            this.label6.Text = "Map Name (start with _):";
            this.map_name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.map_name.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.map_name.Location = new System.Drawing.Point(8, 24);
            this.map_name.Name = "map_name";
            this.map_name.ReadOnly = true;
            this.map_name.Size = new System.Drawing.Size(232, 20);
            this.map_name.TabIndex = 1218;
            this.sUP.Location = new System.Drawing.Point(88, 120);
            this.sUP.Name = "sUP";
            this.sUP.Size = new System.Drawing.Size(72, 72);
            this.sUP.TabIndex = 1228;
            this.sUP.Text = "UP";
            this.sUP.UseVisualStyleBackColor = true;
            this.sUP.Click += new System.EventHandler(this.sUP_Click);
            this.sLEFT.Location = new System.Drawing.Point(8, 200);
            this.sLEFT.Name = "sLEFT";
            this.sLEFT.Size = new System.Drawing.Size(72, 72);
            this.sLEFT.TabIndex = 1229;
            this.sLEFT.Text = "LEFT";
            this.sLEFT.UseVisualStyleBackColor = true;
            this.sLEFT.Click += new System.EventHandler(this.sLEFT_Click);
            this.sRIGHT.Location = new System.Drawing.Point(168, 200);
            this.sRIGHT.Name = "sRIGHT";
            this.sRIGHT.Size = new System.Drawing.Size(72, 72);
            this.sRIGHT.TabIndex = 1230;
            this.sRIGHT.Text = "RIGHT";
            this.sRIGHT.UseVisualStyleBackColor = true;
            this.sRIGHT.Click += new System.EventHandler(this.sRIGHT_Click);
            this.sDOWN.Location = new System.Drawing.Point(88, 280);
            this.sDOWN.Name = "sDOWN";
            this.sDOWN.Size = new System.Drawing.Size(72, 72);
            this.sDOWN.TabIndex = 1231;
            this.sDOWN.Text = "DOWN";
            this.sDOWN.UseVisualStyleBackColor = true;
            this.sDOWN.Click += new System.EventHandler(this.sDOWN_Click);
            this.sZOOMin.Location = new System.Drawing.Point(8, 360);
            this.sZOOMin.Name = "sZOOMin";
            this.sZOOMin.Size = new System.Drawing.Size(72, 72);
            this.sZOOMin.TabIndex = 1232;
            this.sZOOMin.Text = "ZOOM IN (or click)";
            this.sZOOMin.UseVisualStyleBackColor = true;
            this.sZOOMin.Click += new System.EventHandler(this.sZOOMin_Click);
            this.sZOOMout.Location = new System.Drawing.Point(8, 448);
            this.sZOOMout.Name = "sZOOMout";
            this.sZOOMout.Size = new System.Drawing.Size(72, 72);
            this.sZOOMout.TabIndex = 1233;
            this.sZOOMout.Text = "ZOOM OUT";
            this.sZOOMout.UseVisualStyleBackColor = true;
            this.sZOOMout.Click += new System.EventHandler(this.sZOOMout_Click);
            this.sRESET.Location = new System.Drawing.Point(8, 544);
            this.sRESET.Name = "sRESET";
            this.sRESET.Size = new System.Drawing.Size(72, 72);
            this.sRESET.TabIndex = 1234;
            this.sRESET.Text = "RESET";
            this.sRESET.UseVisualStyleBackColor = true;
            this.sRESET.Click += new System.EventHandler(this.sRESET_Click);
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(88, 584);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(34, 13);
            this.label8.TabIndex = 1236;
            this.label8.Text = "Type:";
            this.MapType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.MapType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.MapType.Location = new System.Drawing.Point(88, 600);
            this.MapType.Name = "MapType";
            this.MapType.ReadOnly = true;
            this.MapType.Size = new System.Drawing.Size(152, 20);
            this.MapType.TabIndex = 1235;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(88, 544);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 1238;
            this.label1.Text = "Potential:";
            this.Potential.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.Potential.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.Potential.Location = new System.Drawing.Point(88, 560);
            this.Potential.Name = "Potential";
            this.Potential.ReadOnly = true;
            this.Potential.Size = new System.Drawing.Size(152, 20);
            this.Potential.TabIndex = 1237;
            this.OutlineTile.Checked = true;
            this.OutlineTile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.OutlineTile.Location = new System.Drawing.Point(88, 384);
            this.OutlineTile.Name = "OutlineTile";
            this.OutlineTile.Size = new System.Drawing.Size(79, 24);
            this.OutlineTile.TabIndex = 1243;
            this.OutlineTile.Text = "Outline Tile";
            this.OutlineTile.UseVisualStyleBackColor = true;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(88, 216);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 1245;
            this.label2.Text = "Jump tiles:";
            this.JumpTiles.FormattingEnabled = true;
            this.JumpTiles.Items.AddRange(new object[] {
            "1",
            "2",
            "4",
            "8",
            "16",
            "32",
            "64",
            "128",
            "256",
            "512",
            "1024",
            "2048",
            "4096",
            "8192"});
            this.JumpTiles.Location = new System.Drawing.Point(88, 232);
            this.JumpTiles.Name = "JumpTiles";
            this.JumpTiles.Size = new System.Drawing.Size(72, 21);
            this.JumpTiles.TabIndex = 1246;
            this.JumpTiles.Text = "1";
            this.JumpTiles.TextUpdate += new System.EventHandler(this.JumpTiles_TextUpdate);
            this.Save8192.Location = new System.Drawing.Point(170, 430);
            this.Save8192.Name = "Save8192";
            this.Save8192.Size = new System.Drawing.Size(72, 72);
            this.Save8192.TabIndex = 1247;
            this.Save8192.Text = "Save 8192x8192 tiles";
            this.Save8192.UseVisualStyleBackColor = true;
            this.Save8192.Click += new System.EventHandler(this.Save8192_Click);
            this.MapSizeLBL.AutoSize = true;
            this.MapSizeLBL.Location = new System.Drawing.Point(90, 484);
            this.MapSizeLBL.Name = "MapSizeLBL";
            this.MapSizeLBL.Size = new System.Drawing.Size(54, 13);
            this.MapSizeLBL.TabIndex = 1249;
            this.MapSizeLBL.Text = "Map Size:";
            this.MapSize.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.MapSize.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.MapSize.Location = new System.Drawing.Point(90, 500);
            this.MapSize.Name = "MapSize";
            this.MapSize.ReadOnly = true;
            this.MapSize.Size = new System.Drawing.Size(152, 20);
            this.MapSize.TabIndex = 1248;
            this.GPSFStoSiteDirWoLL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GPSFStoSiteDirWoLL.Location = new System.Drawing.Point(8, 640);
            this.GPSFStoSiteDirWoLL.Name = "GPSFStoSiteDirWoLL";
            this.GPSFStoSiteDirWoLL.Size = new System.Drawing.Size(72, 48);
            this.GPSFStoSiteDirWoLL.TabIndex = 1250;
            this.GPSFStoSiteDirWoLL.Text = "GPSFS -> Site Dir";
            this.GPSFStoSiteDirWoLL.UseVisualStyleBackColor = true;
            this.GPSFStoSiteDirWoLL.Click += new System.EventHandler(this.GPSFStoSiteDirWoLL_Click);
            this.create_files.Checked = true;
            this.create_files.CheckState = System.Windows.Forms.CheckState.Checked;
            this.create_files.Location = new System.Drawing.Point(88, 640);
            this.create_files.Name = "create_files";
            this.create_files.Size = new System.Drawing.Size(104, 16);
            this.create_files.TabIndex = 1251;
            this.create_files.Text = "Create All Files";
            this.create_files.UseVisualStyleBackColor = true;
            this.create_overlay.Location = new System.Drawing.Point(88, 672);
            this.create_overlay.Name = "create_overlay";
            this.create_overlay.Size = new System.Drawing.Size(136, 16);
            this.create_overlay.TabIndex = 1252;
            this.create_overlay.Text = "Create Simple Overlay";
            this.create_overlay.UseVisualStyleBackColor = true;
            this.create_overlay.CheckedChanged += new System.EventHandler(this.create_overlay_CheckedChanged);
            this.create_overlay_only_bottom.Checked = true;
            this.create_overlay_only_bottom.CheckState = System.Windows.Forms.CheckState.Checked;
            this.create_overlay_only_bottom.Location = new System.Drawing.Point(0, 16);
            this.create_overlay_only_bottom.Name = "create_overlay_only_bottom";
            this.create_overlay_only_bottom.Size = new System.Drawing.Size(80, 16);
            this.create_overlay_only_bottom.TabIndex = 1253;
            this.create_overlay_only_bottom.Text = "One zoom";
            this.create_overlay_only_bottom.UseVisualStyleBackColor = true;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 728);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(194, 13);
            this.label3.TabIndex = 1255;
            this.label3.Text = "Pre path ( http://www.site.com/maps/ )";
            this.pre_path.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.pre_path.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.pre_path.Location = new System.Drawing.Point(8, 744);
            this.pre_path.Name = "pre_path";
            this.pre_path.Size = new System.Drawing.Size(232, 20);
            this.pre_path.TabIndex = 1254;
            this.OneZoom.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.OneZoom.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.OneZoom.Location = new System.Drawing.Point(80, 16);
            this.OneZoom.Name = "OneZoom";
            this.OneZoom.Size = new System.Drawing.Size(40, 20);
            this.OneZoom.TabIndex = 1256;
            this.OnlySpecified.Location = new System.Drawing.Point(0, 0);
            this.OnlySpecified.Name = "OnlySpecified";
            this.OnlySpecified.Size = new System.Drawing.Size(184, 16);
            this.OnlySpecified.TabIndex = 1257;
            this.OnlySpecified.Text = "Create Only Specified Zoom Files";
            this.OnlySpecified.UseVisualStyleBackColor = true;
            this.super_overlay.Checked = true;
            this.super_overlay.CheckState = System.Windows.Forms.CheckState.Checked;
            this.super_overlay.Location = new System.Drawing.Point(88, 656);
            this.super_overlay.Name = "super_overlay";
            this.super_overlay.Size = new System.Drawing.Size(130, 16);
            this.super_overlay.TabIndex = 1258;
            this.super_overlay.Text = "Create Super Overlay";
            this.super_overlay.UseVisualStyleBackColor = true;
            this.PanelOverlay.Controls.Add(this.OnlySpecified);
            this.PanelOverlay.Controls.Add(this.OneZoom);
            this.PanelOverlay.Controls.Add(this.create_overlay_only_bottom);
            this.PanelOverlay.Enabled = false;
            this.PanelOverlay.Location = new System.Drawing.Point(8, 688);
            this.PanelOverlay.Name = "PanelOverlay";
            this.PanelOverlay.Size = new System.Drawing.Size(232, 40);
            this.PanelOverlay.TabIndex = 1259;
            this.URLca.AutoSize = true;
            this.URLca.Location = new System.Drawing.Point(224, 728);
            this.URLca.Name = "URLca";
            this.URLca.Size = new System.Drawing.Size(19, 13);
            this.URLca.TabIndex = 1261;
            this.URLca.TabStop = true;
            this.URLca.Text = "ca";
            this.URLca.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.URLca_LinkClicked);
            this.URLru.AutoSize = true;
            this.URLru.Location = new System.Drawing.Point(208, 728);
            this.URLru.Name = "URLru";
            this.URLru.Size = new System.Drawing.Size(16, 13);
            this.URLru.TabIndex = 1260;
            this.URLru.TabStop = true;
            this.URLru.Text = "ru";
            this.URLru.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.URLru_LinkClicked);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1180, 777);
            this.Controls.Add(this.URLca);
            this.Controls.Add(this.URLru);
            this.Controls.Add(this.PanelOverlay);
            this.Controls.Add(this.super_overlay);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pre_path);
            this.Controls.Add(this.create_overlay);
            this.Controls.Add(this.create_files);
            this.Controls.Add(this.GPSFStoSiteDirWoLL);
            this.Controls.Add(this.MapSizeLBL);
            this.Controls.Add(this.MapSize);
            this.Controls.Add(this.Save8192);
            this.Controls.Add(this.JumpTiles);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.OutlineTile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Potential);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.MapType);
            this.Controls.Add(this.sRESET);
            this.Controls.Add(this.sZOOMout);
            this.Controls.Add(this.sZOOMin);
            this.Controls.Add(this.sDOWN);
            this.Controls.Add(this.sRIGHT);
            this.Controls.Add(this.sLEFT);
            this.Controls.Add(this.sUP);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.FilesDone);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.map_name);
            this.Name = "GPSFSdirViewer";
            this.Text = "GPSFSdirViewer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.GPSFSdirViewer_Resize);
            this.Load += new System.EventHandler(this.GPSFSdirViewer_Load);
            this.PanelOverlay.ResumeLayout(false);
            this.PanelOverlay.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void URLru_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Fills the pre path box with a fixed address prefix.
            pre_path.Text = "http://www.mapsite.example/topomaps/";
        }

        /// <summary>
        /// Same as URLru_LinkClicked with a different prefix.
        /// </summary>
        private void URLca_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            pre_path.Text = "http://www.mapsite.example/toporama/";
        }

        /// <summary>
        /// Releases the designer component container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
