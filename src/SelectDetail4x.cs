using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Net;

namespace GMDL
{
    /// <summary>
    /// Shows an 8x8 grid of tiles at zoom Zoom-2 where the user unchecks tiles and zoom levels to
    /// skip. Lower zoom numbers are closer here: each step down doubles the tile coordinates.
    /// Cancel sets DoCancel instead of filling TilesToIgnore.
    /// </summary>
    public class SelectDetail4x : Form
    {
        public DataTable TilesToIgnore;
        private int Zoom;
        private int MinZoom;
        private int X;
        private int Y;
        private string MapType;
        public mapURL mu;
        private WebClient wc;
        private Button Done;
        private Button CancelBTN;
        public bool DoCancel = false;
        private IContainer components = null;

        public SelectDetail4x(int zoom, int min_zoom, int x, int y, string map_type, mapURL MU, WebClient WC)
        {
            InitializeComponent();
            mu = MU;
            wc = WC;
            Zoom = zoom;
            MinZoom = min_zoom;
            X = x;
            Y = y;
            MapType = map_type;
            TilesToIgnore = new DataTable();
            TilesToIgnore.Columns.Add("zoom", typeof(int));
            TilesToIgnore.Columns.Add("min_x", typeof(int));
            TilesToIgnore.Columns.Add("min_y", typeof(int));
            TilesToIgnore.Columns.Add("max_x", typeof(int));
            TilesToIgnore.Columns.Add("max_y", typeof(int));
        }

        private void SelectDetail4x_Load(object sender, EventArgs e)
        {
            // Makes Zoom-MinZoom+1 level boxes. For Zoom 10 and MinZoom 7 they read 1x, 2x, 4x and
            // 8x and are named zl3, zl2, zl1 and zl0, and the first and last cannot be unchecked.
            // Done_Click maps zlN to zoom Zoom-N.
            int delta_zoom = Convert.ToInt32(Math.Pow(2, Zoom - MinZoom));
            int mul = 1;
            int i = 1;

            //add tick boxes for each zoom level
            while (delta_zoom >= 1)
            {
                CheckBox CB = new CheckBox();
                CB.Location = new Point(0, 20 * i);
                CB.Checked = true;
                CB.Width = 60;
                CB.Text = mul.ToString() + "x";

                //note that the zxoom levels start at the index of 2 due to noted above indexing errors, but are loaded here for each zoom level
                if (delta_zoom == 4) CB.Text = CB.Text + " <";
                CB.Name = "zl" + (Zoom - MinZoom - i + 1).ToString();
                if (i == 1 || delta_zoom == 1) CB.Enabled = false;
                this.Controls.Add(CB);

                //initialize for next loop
                i++;
                delta_zoom = delta_zoom / 2;
                mul = mul * 2;
            }

           
            //for each tile in the table, add a check box, and download the tile to add to the image
            for (int l = 0; l < 8; l++)
            {
                for (int m = 0; m < 8; m++)
                {

                    //Create the tickbox to indicate which files should be included in the download
                    CheckBox CB = new CheckBox();
                    CB.Location = new Point(l * 128 + 64, 24 + m * 128 + 64);
                    CB.Checked = true;
                    CB.Width = 20;
                    // Tile (X, Y) at Zoom spans tiles X*4..X*4+3 at Zoom-2, so the grid covers
                    // X*4..X*4+7, a 2x2 block at Zoom. The checkbox and the picture share the
                    // "X_Y" suffix, which pb_Click relies on.
                    CB.Name = "cb" + (X * 4 + l).ToString() + "_" + (Y * 4 + m).ToString();
                    this.Controls.Add(CB);

                    //definitely for internal maps (where WC will fail since they are files) and quite possibly for the rest if we have been doing this since the
                    // last Setup
                    PictureBox PB = new PictureBox();
                    PB.Location = new Point(l * 128, 24 + m * 128);
                    PB.Width = 128;
                    PB.Height = 128;
                    PB.SizeMode = PictureBoxSizeMode.StretchImage;
                    PB.BorderStyle = BorderStyle.FixedSingle;
                    // The 64 loads run one after another while the form loads. Any failure leaves
                    // the picture empty and its tile unchecked.
                    try
                    {
                        // Map types starting with "iMC" or "iSI" are read from the file path
                        // MapByType returns instead of being downloaded.
                        if (MapType.StartsWith("iMC") || MapType.StartsWith("iSI")) PB.Image = new Bitmap(new MemoryStream(File.ReadAllBytes(mu.MapByType(Zoom - 2, X * 4 + l, Y * 4 + m, MapType))));
                        else PB.Image = new Bitmap(new MemoryStream(wc.DownloadData(mu.MapByType(Zoom - 2, X * 4 + l, Y * 4 + m, MapType))));
                    }
                    catch
                    {
                        CB.Checked = false;
                    }
                    PB.Name = "pb" + (X * 4 + l).ToString() + "_" + (Y * 4 + m).ToString();
                    PB.Click += new EventHandler(pb_Click);
                    this.Controls.Add(PB);
                }

            }
        }

        //clicking each tile toggles the check box
        private void pb_Click(object sender, EventArgs e)
        {
            //retrieve the check box (adjust from pb name to cb name
            foreach (Control c in this.Controls)
            {
                if (c.Name == ((PictureBox)sender).Name.Replace("pb", "cb"))
                {
                    if (((CheckBox)c).Checked) (((CheckBox)c)).Checked = false;
                    else (((CheckBox)c)).Checked = true;
                }
            }
        }

        /// <summary>
        /// Collect the list of tiles the user does NOT want to download to closer zoom levels
        /// </summary>
        private void Done_Click(object sender, EventArgs e)
        {

            //Since we have problems with 4x and 8x in that unchecking 4x tiles does not propogate to the 8x level or vice versa, indicate these rows in the table by using all -1
            int tileCount = 0;

            //first get the ones from the skip tickboxes
            foreach (Control c in this.Controls)
            {
                // Whole-level rows must be added before the tile rows, because the tile loop skips
                // any level that already has one. All bounds set to -1 mark the whole level, and
                // for zl2 the count grows by 2^(2*3) = 64.
                if (c.Name.StartsWith("zl"))
                {
                    if (!((CheckBox)c).Checked)
                    {
                        int zl = int.Parse(c.Name.Substring(2, c.Name.Length - 2));
                        DataRow r = TilesToIgnore.NewRow();
                        r["zoom"] = Zoom - zl;
                        r["min_x"] = -1;
                        r["min_y"] = -1;
                        r["max_x"] = -1;
                        r["max_y"] = -1;
                        TilesToIgnore.Rows.Add(r);
                        tileCount = tileCount + Convert.ToInt32(Math.Pow(2, (2 * (zl + 1))));
                    }
                }
            }

            //now get the tilecount here for each tile not being downloaded
            foreach (Control c in this.Controls)
            {
                if (c.Name.StartsWith("cb"))
                {
                    if (!((CheckBox)c).Checked)
                    {
                        int baseX = int.Parse((c.Name.Substring(2, c.Name.IndexOf("_") - 2)));
                        int baseY = int.Parse((c.Name.Substring(c.Name.IndexOf("_") + 1, c.Name.Length - 1 - c.Name.IndexOf("_"))));
                        int mul = 2;
                        int i = 3;
                        // An unchecked tile is still fetched at its own level, Zoom-2, and is
                        // excluded from Zoom-3 down to MinZoom, with its span doubling at each
                        // level. For example, cb5_6 gives x 10..11 and y 12..13 at Zoom-3 (4
                        // tiles), then x 20..23 and y 24..27 at Zoom-4 (16 tiles).
                        while (!(Zoom - i < MinZoom))
                        {

                            //add the rows, but no need to duplicate rows if they already exist
                            if (TilesToIgnore.Select("zoom = " + (Zoom - i).ToString() + " AND min_x = -1 AND min_y = -1 AND max_x = -1 AND max_y = -1").Length == 0)
                            {
                                DataRow r = TilesToIgnore.NewRow();
                                r["zoom"] = Zoom - i;
                                r["min_x"] = baseX * mul;
                                r["min_y"] = baseY * mul;
                                r["max_x"] = baseX * mul + mul - 1;
                                r["max_y"] = baseY * mul + mul - 1;
                                TilesToIgnore.Rows.Add(r);
                                tileCount = tileCount + mul * mul;
                            }

                            i++;
                            mul = mul * 2;

                        }
                    }
                }
            }

            //insert the count in the last row
            DataRow r2 = TilesToIgnore.NewRow();
            // This last row, marked by zoom -99, carries the total skip count in min_x. It is
            // added even when nothing was unchecked.
            r2["zoom"] = -99;
            r2["min_x"] = tileCount;
            r2["min_y"] = -1;
            r2["max_x"] = -1;
            r2["max_y"] = -1;
            TilesToIgnore.Rows.Add(r2);
            this.Close();
        }

        private void CancelBTN_Click(object sender, EventArgs e)
        {
            // Done_Click leaves DoCancel false, so this flag alone tells a cancel apart from a
            // finished selection.
            DoCancel = true;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Done = new Button();
            this.CancelBTN = new Button();
            this.SuspendLayout();
            // 
            // Done
            // 
            this.Done.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Done.Location = new Point(0, 0);
            this.Done.Name = "Done";
            this.Done.Size = new Size(928, 24);
            this.Done.TabIndex = 0;
            this.Done.Text = "Uncheck any tiles which you do not wish to download to closer zoom levels, also uncheck any zoom layers you wish to skip, then click here";
            this.Done.UseVisualStyleBackColor = true;
            this.Done.Click += new EventHandler(this.Done_Click);
            // 
            // CancelBTN
            // 
            this.CancelBTN.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.CancelBTN.Location = new Point(928, 0);
            this.CancelBTN.Name = "CancelBTN";
            this.CancelBTN.Size = new Size(96, 24);
            this.CancelBTN.TabIndex = 1;
            this.CancelBTN.Text = "Cancel";
            this.CancelBTN.UseVisualStyleBackColor = true;
            this.CancelBTN.Click += new EventHandler(this.CancelBTN_Click);
            // 
            // SelectDetail4x
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new Size(1024, 1028);
            this.ControlBox = false;
            this.Controls.Add(this.CancelBTN);
            this.Controls.Add(this.Done);
            this.Name = "SelectDetail4x";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.SelectDetail4x_Load);
            this.ResumeLayout(false);
        }
    }
}
