/*
 * Turns one square raster image into a pyramid of 256-pixel tiles on disk, optionally with a
 * coords.txt file and a GPSFS build. Three loaders fill the shared source_image field: one takes
 * only square PNGs of 512·2^n pixels, one scales and pads any PNG onto a power-of-two white
 * square, and one fits a PNG into a tile-aligned block worked out from latitude/longitude corners
 * through LLXY. Each loader also fills the dimensions and tiles boxes and sets processed_source
 * and NoCoords, and SaveTiles_Click reads all of these later. Edits to zoom, x or y run
 * CalcBottom, which derives the full-resolution zoom and top-left tile and can download four
 * comparison tiles through mu and wc. SaveTiles_Click writes every level, prunes empty folders,
 * may copy icons, then either builds a GPSFS or just moves the result out of a local temp folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.IO;


namespace GMDL {
    public class CustomMap : System.Windows.Forms.Form {

        /// <summary>
        /// Builds each comparison tile's URL from zoom, x, y and the selected map type. It comes
        /// from the constructor and is read only in CalcBottom.
        /// </summary>
        public mapURL mu;
        /// <summary>
        /// The image being tiled. It is null until a loader runs, and each loader replaces it.
        /// CalcBottom, SaveTiles_Click and the preview click handler all read its size, which every
        /// loader makes a multiple of 512 pixels.
        /// </summary>
        private Bitmap source_image;
        /// <summary>
        /// Downloader for the four comparison tiles. Each download is a synchronous call on the UI
        /// thread.
        /// </summary>
        private WebClient wc;
        private System.Windows.Forms.Button LoadImage;
        private System.Windows.Forms.PictureBox SourceImage;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox map_name;
        private System.Windows.Forms.Button SaveTiles;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox FilesDone;
        private System.Windows.Forms.TextBox Mzoom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox Mx;
        private System.Windows.Forms.TextBox My;
        private System.Windows.Forms.TextBox Minzoom;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox wTLx;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox wTLy;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox dimensions;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox tiles;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.PictureBox i00;
        private System.Windows.Forms.CheckBox ShowComparison;
        private System.Windows.Forms.PictureBox i10;
        private System.Windows.Forms.PictureBox i01;
        private System.Windows.Forms.PictureBox i11;
        private System.Windows.Forms.CheckBox CopyIcons;
        private System.Windows.Forms.CheckBox ReprocessBase;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox topLat;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox topLon;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox botLat;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox botLon;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox baseZoom;
        private System.Windows.Forms.Label label21;
        /// <summary>
        /// Converts between latitude/longitude and tile x/y, and rewrites 'deg:mm' text into
        /// decimal degrees.
        /// </summary>
        private LatLonXYcalcs LLXY=new LatLonXYcalcs();
        private System.Windows.Forms.Button LoadAnyImage;
        /// <summary>
        /// Source of the six-digit names for the local temp folder used when the target is on
        /// another drive.
        /// </summary>
        private System.Random ran=new Random();
        /// <summary>
        /// True when a loader has already resampled the image itself. SaveTiles_Click then uses
        /// source_image unchanged as the 1x level, even with ReprocessBase checked. LoadImage_Click
        /// resets it to false, and the other two loaders set it to true.
        /// </summary>
        private bool processed_source=false;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.LinkLabel LatLonWebLink;
        private System.Windows.Forms.CheckBox RemoveEmptyTiles;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel PositioningWebLink;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Button SetMapDir;
        private System.Windows.Forms.CheckBox NoCoords;
        private System.Windows.Forms.Button LoadScaleUpAnyImage;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.CheckBox LocalGPSFStemp;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.RadioButton outPNG;
        private System.Windows.Forms.RadioButton outJPEG;
        private System.Windows.Forms.CheckBox NoGPSFS;
        private System.Windows.Forms.GroupBox SelectedMap;
        private System.Windows.Forms.RadioButton iOSM;
        private System.Windows.Forms.RadioButton iMarsI;
        private System.Windows.Forms.RadioButton iMarsV;
        private System.Windows.Forms.RadioButton iMarsE;
        private System.Windows.Forms.RadioButton iMoon;
        private System.Windows.Forms.RadioButton iYs;
        private System.Windows.Forms.RadioButton iASKm;
        private System.Windows.Forms.RadioButton iASKs;
        private System.Windows.Forms.RadioButton iASKt;
        private System.Windows.Forms.RadioButton iM;
        private System.Windows.Forms.RadioButton iT;
        private System.Windows.Forms.RadioButton iS;
        private System.Windows.Forms.RadioButton iMSNm;
        private System.Windows.Forms.RadioButton iMSNs;
        private System.Windows.Forms.RadioButton iMSNh;
            /// <summary>
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.IContainer components = null;


            /// <summary>
            /// Stores the URL builder and downloader passed in by the caller; only CalcBottom's
            /// comparison downloads use them.
            /// </summary>
            public CustomMap(mapURL MU, WebClient WC)
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
            mu=MU;
            wc=WC;
            }

            /// <summary>
            /// Loads a PNG only if it is already square with a side of 512 times a power of two, up
            /// to 262144. The bitmap becomes source_image as is. The form then shows a preview and
            /// fills in the default folder name and the tile totals.
            /// </summary>
            private void LoadImage_Click(object sender, System.EventArgs e) {
                // Relative paths such as resources, icons and the map folder depend on the current
                // directory, and a file dialog can change it. The directory is therefore saved
                // here and restored after the dialog closes.
                string curr = System.IO.Directory.GetCurrentDirectory();
                OpenFileDialog OFD = new OpenFileDialog();
                OFD.Filter = "PNG File - and proper size (*.png)|*.png";
                OFD.ShowDialog();
                System.IO.Directory.SetCurrentDirectory(curr);
                if (OFD.FileName != "") {
                    System.IO.FileStream FS = new System.IO.FileStream(OFD.FileName, System.IO.FileMode.Open);
                    Bitmap PickupImage;
                    // A GDI+ bitmap made from a stream needs that stream to stay open. Copying it
                    // into a second Bitmap lets FS be closed on the next line without breaking
                    // PickupImage.
                    using (Bitmap FSImage = new Bitmap(FS)) PickupImage = new Bitmap(FSImage);
                    FS.Close();
                    bool gtg = true;
                    if (PickupImage.Width != PickupImage.Height)
                        gtg = false;
                    if (gtg) {
                        gtg = false;
                        // Tries the ten sizes 512, 1024, …, 262144. A 3000-pixel or 768-pixel
                        // square matches none of them and is rejected.
                        for (int size = 512; size <= 262144; size *= 2) {
                            if (PickupImage.Width == size)
                                gtg = true;
                        }
                    }
                    if (gtg) {
                        source_image = PickupImage;
                        processed_source=false;
                        // The preview is always a 512x512 thumbnail, whatever the source size. The
                        // preview click handler relies on that 512 scale.
                        SourceImage.Image = source_image.GetThumbnailImage(512, 512, new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);
                        Mzoom.Text ="";
                        string fn = new System.IO.FileInfo(OFD.FileName).Name;
                        // Drops the extension, so a file named harbour.png gives the default
                        // folder name _harbour.
                        fn = fn.Substring(0, fn.LastIndexOf(".")).Trim();
                        map_name.Text = "_" + fn;
                        // Counts the tiles over all levels, down to the 2x2 level. For a 2048
                        // side: 4, then 4+16=20 at 4x4, then 20+64=84 at 8x8, and the loop stops
                        // because 8·256 is not below 2048. So dimensions shows 8 and tiles shows
                        // 84, which matches the 64+16+4 files that SaveTiles_Click writes.
                        int baseSize = 2;
                        int numTiles = baseSize * baseSize;
                        while (baseSize * 256 < source_image.Width) {
                            baseSize *= 2;
                            numTiles += baseSize * baseSize;
                        }
                        dimensions.Text = baseSize.ToString();
                        tiles.Text = numTiles.ToString();
                        // An image loaded this way has no geographic position, so by default no
                        // coords.txt is written.
                        NoCoords.Checked=true;
                    }
                    else {
                        PickupImage.Dispose();
                        MessageBox.Show("The source image needs to be square and 512*2^n pixels per side" + "\n\n" + "(512x512, 1024x1024, 2048x2048, etc. max 262144x262144 = 1024x1024 tiles)");
                    }
                }
            }

            /// <summary>
            /// Each change to zoom, x or y recomputes the derived fields, so a half-typed value
            /// briefly blanks them through CalcBottom's catch.
            /// </summary>
            private void Mzoom_TextChanged(object sender, System.EventArgs e) {
                CalcBottom();
            }

            private void Mx_TextChanged(object sender, System.EventArgs e) {
                CalcBottom();
            }

            private void My_TextChanged(object sender, System.EventArgs e) {
                CalcBottom();
            }

            /// <summary>
            /// Returns the Name of the first checked radio button in SelectedMap, for example "iM"
            /// with the default choice, or "" if none is checked. Every child is cast to
            /// RadioButton, so adding any other kind of control to that group would throw here.
            /// </summary>
            private string MapType() {
                foreach (Control rB in SelectedMap.Controls) {
                    if (((RadioButton)rB).Checked)
                        return rB.Name;
                }
                return "";
            }

            /// <summary>
            /// Mzoom, Mx and My give the zoom and top-left tile of the smallest 512-pixel level.
            /// The zoom number drops by one each time the image doubles, so Minzoom is the zoom of
            /// the full-resolution level, and wTLx/wTLy is its top-left tile.
            /// </summary>
            private void CalcBottom() {
                if (Mzoom.Text != "" && Mx.Text != "" && My.Text != "") {
                    try {
                        int Z = int.Parse(Mzoom.Text);
                        // Example: with a 2048 source and Mzoom 10, the side goes 512→1024 (Z=9)
                        // and then →2048 (Z=8), so Minzoom becomes 8.
                        int sz = 512;
                        while (sz < source_image.Width) {
                            sz *= 2;
                            Z--;
                        }
                        Minzoom.Text = Z.ToString();
                        // The tile index is scaled by 2^(Mzoom−Minzoom). With the numbers above
                        // and Mx=100, the loop gives 100·4 = 400.
                        wTLx.Text = (int.Parse(Mx.Text) * System.Math.Pow(2, int.Parse(Mzoom.Text) - Z)).ToString();
                        wTLy.Text = (int.Parse(My.Text) * System.Math.Pow(2, int.Parse(Mzoom.Text) - Z)).ToString();
                        // Downloads the tile at Mx,My and its right, lower and diagonal neighbours
                        // into i00, i10, i01 and i11, so they can be compared with the preview.
                        // The checkbox must be on, and the four blocking downloads run every time
                        // this method is called.
                        if (ShowComparison.Checked) {
                            i00.Image = new Bitmap(new MemoryStream(wc.DownloadData(mu.MapByType(int.Parse(Mzoom.Text), int.Parse(Mx.Text), int.Parse(My.Text), MapType()))));
                            i01.Image = new Bitmap(new MemoryStream(wc.DownloadData(mu.MapByType(int.Parse(Mzoom.Text), int.Parse(Mx.Text), int.Parse(My.Text) + 1, MapType()))));
                            i10.Image = new Bitmap(new MemoryStream(wc.DownloadData(mu.MapByType(int.Parse(Mzoom.Text), int.Parse(Mx.Text) + 1, int.Parse(My.Text), MapType()))));
                            i11.Image = new Bitmap(new MemoryStream(wc.DownloadData(mu.MapByType(int.Parse(Mzoom.Text), int.Parse(Mx.Text) + 1, int.Parse(My.Text) + 1, MapType()))));
                        }
                        else {
                            i00.Image = null;
                            i01.Image = null;
                            i10.Image = null;
                            i11.Image = null;
                        }
                    }
                    catch {
                        // Any parse error, failed download, or a call before any image is loaded
                        // (source_image null) ends up here. In each case the previews and the
                        // derived fields are cleared rather than left stale.
                        i00.Image = null;
                        i01.Image = null;
                        i10.Image = null;
                        i11.Image = null;
                        Minzoom.Text = "";
                        wTLx.Text = "";
                        wTLy.Text = "";
                    }
                }
                else {
                    i00.Image = null;
                    i01.Image = null;
                    i10.Image = null;
                    i11.Image = null;
                    Minzoom.Text = "";
                    wTLx.Text = "";
                    wTLy.Text = "";
                }
            }

            /// <summary>
            /// GetThumbnailImage needs this callback in its signature. Returning false never aborts
            /// the resize.
            /// </summary>
            private bool ThumbnailCallback() {
                return false;
            }

            /// <summary>
            /// Writes one folder per level (1x, 2x, 4x, …), each holding one folder per tile row,
            /// until the level is 512 pixels wide. It then fills in corner tiles, prunes empty row
            /// folders, and finishes either as a plain folder tree or through GPSFS. It needs a
            /// loader to have run first, because source_image and the tiles box must be set.
            /// </summary>
            private void SaveTiles_Click(object sender, System.EventArgs e) {
                // With no folder name, the folder picker opens first. If it is cancelled, the name
                // stays empty and the check below refuses to continue.
                if (map_name.Text == "" ){
                    SetMapDir_Click(System.Type.Missing, EventArgs.Empty);
                }
                
                int emptyTiles=0;
                // coords.txt needs the fields derived in CalcBottom, so an empty Minzoom blocks
                // the save unless NoCoords is checked.
                if ((Minzoom.Text == "" && !NoCoords.Checked) || map_name.Text.Trim() == "")
                    MessageBox.Show("No settings or no name, try again");
                else {
                    DirectoryInfo DI = new DirectoryInfo(map_name.Text);
                    // The target must be new or empty, so that tiles from an earlier run never mix
                    // with this one.
                    if (DI.Exists && DI.GetFiles().Length + DI.GetDirectories().Length > 0)
                        MessageBox.Show("Already There" + "\n\n" + "note: if specifying an existing directory it needs to be empty");
                    else {
                        bool gpsfsChangedSpot=false;
                        // A path starting with a drive letter that differs from the current
                        // directory's drive marks the target as on another drive. With
                        // LocalGPSFStemp checked, work then goes to a random numbered folder under
                        // the current directory and is moved to the real target at the end.
                        // Unchecked, the target is worked on in place and nothing is moved.
                        if(map_name.Text.Length>=2)
                            if(map_name.Text.Substring(1,1)==":")
                                if(map_name.Text.Substring(0,1).ToUpper()!=System.IO.Directory.GetCurrentDirectory().Substring(0,1).ToUpper()){
                                    gpsfsChangedSpot=LocalGPSFStemp.Checked;
                                }
                        // Keeps the real target. While the save runs, map_name.Text may hold the
                        // temp folder name instead, and the success paths put the real name back
                        // at the end.
                        string correct_name=map_name.Text;
                        if(gpsfsChangedSpot){
                            // The folder name is a random number from 100000 to 999999 under the
                            // current directory.
                            map_name.Text=this.ran.Next(100000,999999).ToString();
                            DI=new DirectoryInfo(map_name.Text);
                        }
                        
                        if (!DI.Exists)
                            DI.Create();
                        if (!NoCoords.Checked) {
                            // Writes one line, "wTLx wTLy Minzoom". With the CalcBottom example
                            // and My=64, that line is "400 256 8".
                            StreamWriter SW = new StreamWriter(map_name.Text + "/coords.txt");
                            SW.WriteLine(wTLx.Text + " " + wTLy.Text + " " + Minzoom.Text);
                            SW.Close();
                        }
                        string jpg;
                        if (outPNG.Checked)
                            jpg = ".png";
                        else
                            jpg = ".jpg";
                        int filesDone = 0;
                        int baseSize = 1;
                        string prefix = "";
                        // The total comes from the tiles box filled by the loader, so the progress
                        // percentage here matches the count shown there.
                        int numTiles = int.Parse(tiles.Text);
                        // Level sizes: baseSize is 1, 2, 4, … while the scaled side is still at
                        // least 512. A 2048 source gives the levels 1x (2048), 2x (1024) and 4x
                        // (512).
                        while (baseSize * 512 <= source_image.Width) {
                            Bitmap sb;
                            // The 1x level is used directly unless ReprocessBase is checked on an
                            // image that has not been resampled yet. In that case it is passed
                            // once through GetThumbnailImage at full size. Every other level is
                            // downscaled by baseSize.
                            if (baseSize == 1 && (!ReprocessBase.Checked || processed_source))
                                sb = source_image;
                            else
                                sb = (Bitmap)source_image.GetThumbnailImage(source_image.Width / baseSize, source_image.Height / baseSize, new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);
                            // Level folder names are the scale factor followed by x, for example
                            // 1x or 4x.
                            new DirectoryInfo(map_name.Text + "/" + baseSize.ToString() + "x").Create();

                            int i = 0;
                            int j = 0;
                            int k = 0;
                            int l = 0;
                            // j and l are pixel offsets; i (row) and k (column) are the tile
                            // indexes used in names. k and l reset at the end of each row.
                            while (j < sb.Height) {
                                new DirectoryInfo(map_name.Text + "/" + baseSize.ToString() + "x" + "/" + i.ToString("000")).Create();

                                while (l < sb.Width) {
                                    // For example, row 3, column 5 at level 2x is saved as
                                    // 2x/003/2x003005 with the chosen extension.
                                    string name = baseSize.ToString() + "x" + i.ToString("000") + k.ToString("000");
                                    string thisfile = map_name.Text + "/" + baseSize.ToString() + "x" + "/" + i.ToString("000") + "/" + name + jpg;
                                    // Every loader makes the side a multiple of 512, so each
                                    // 256-pixel rectangle lies fully inside sb, and Clone does not
                                    // go out of range.
                                    Rectangle imagePart = new Rectangle(l, j, 256, 256);
                                    Bitmap newImage = sb.Clone(imagePart, sb.PixelFormat);
                                    if (outPNG.Checked)
                                        newImage.Save(thisfile, System.Drawing.Imaging.ImageFormat.Png);
                                    else
                                        newImage.Save(thisfile, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    newImage.Dispose();
                                    // A saved tile under 2000 bytes counts as blank: it is deleted
                                    // and added to the count shown in the progress text. The JPEG
                                    // option turns this check off through outJPEG_CheckedChanged.
                                    if(RemoveEmptyTiles.Checked){
                                        FileInfo thisfi=new FileInfo(thisfile);
                                        if(thisfi.Length<2000){
                                            thisfi.Delete();
                                            emptyTiles++;
                                        }
                                    }

                                    filesDone++;
                                    // Integer percent; for example, 42 of 84 files gives "50% - ".
                                    prefix = ((100 * filesDone) / numTiles).ToString("0") + "% - ";
                                    // The first time, the prefix is added to the window title;
                                    // after that it replaces the old one. For "50% - Custom Map",
                                    // IndexOf gives 2 and skipping the 4 characters "% - " leaves
                                    // "Custom Map". A title that already contains another % would
                                    // be cut at the wrong place.
                                    if (this.Text.IndexOf("%") == -1)
                                        this.Text = prefix + this.Text;
                                    else
                                        this.Text = prefix + this.Text.Substring(this.Text.IndexOf("%") + 4, this.Text.Length - 4 - this.Text.IndexOf("%"));
                                    FilesDone.Text = prefix + filesDone.ToString() + " out of " + numTiles.ToString() + " now at zoom " + baseSize.ToString() + "x" + " [" + emptyTiles.ToString() + " empty tiles removed]";
                                    // Lets the form repaint during the long loop. It also lets
                                    // clicks on other controls run while the save is still going.
                                    Application.DoEvents();
                                    k++;
                                    l += 256;
                                }
                                k = 0;
                                l = 0;
                                i++;
                                j += 256;
                            }
                            // In this case sb is source_image itself, so it must stay alive. Only
                            // the resampled copies are disposed.
                            if (baseSize == 1 && (!ReprocessBase.Checked || processed_source)){
                            }
                            else
                                sb.Dispose();
                            baseSize *= 2;
                        }
                        // copy empty tile
                        try {
                            // If the top-left full-resolution tile was deleted as blank, a copy of
                            // resources\empty_tile with the same extension is put in its place.
                            // Any failure here is ignored.
                            if (!new FileInfo(map_name.Text + "\\1x\\000\\1x000000"+jpg).Exists) {
                                new FileInfo("resources\\empty_tile"+jpg).CopyTo(map_name.Text + "\\1x\\000\\1x000000"+jpg);
                            }
                        }
                        catch {
                        }

                        // copy bad edge tiles
                        try {
                            // The bottom-right tile index. For a 2048 source it is 7, so the file
                            // checked is 1x\007\1x007007.
                            string zz = (source_image.Width / 256 - 1).ToString("000");
                            if (!new FileInfo(map_name.Text + "\\1x\\" + zz + "\\1x" + zz + zz + jpg).Exists) {
                                new FileInfo("resources\\empty_tile" + jpg).CopyTo(map_name.Text + "\\1x\\" + zz + "\\1x" + zz + zz + jpg);
                            }
                        }
                        catch {
                        }

                        // Looks two folder levels deep and deletes row folders that lost all their
                        // tiles to the blank-tile removal.
                        DirectoryInfo[] zDIs = (new DirectoryInfo(map_name.Text)).GetDirectories();
                        for (int z = 0; z < zDIs.Length; z++) {
                            DirectoryInfo zDI = zDIs[z];
                            DirectoryInfo[] yDIs = zDI.GetDirectories();
                            for (int y = 0; y < yDIs.Length; y++) {
                                DirectoryInfo yDI = yDIs[y];
                                if (yDI.GetFiles().Length == 0)
                                    yDI.Delete();
                            }
                        }
                        // Copies each .png from an icons folder under the current directory into
                        // the map's top folder. An icon name that already exists there makes
                        // CopyTo throw.
                        if(CopyIcons.Checked)
                            if(new DirectoryInfo("icons").Exists){
                                FileInfo[] iFIs=new DirectoryInfo("icons").GetFiles("*.png");
                                for(int i=0; i<iFIs.Length; i++){
                                    FileInfo iFI=iFIs[i];
                                    iFI.CopyTo(map_name.Text+"\\"+iFI.Name);
                                }
                            }


                        // create GPSFS
                        if(NoGPSFS.Checked){
                            // Plain-folder finish. When a local temp folder was used, its files
                            // are moved and its subfolders copied to the real target, and the temp
                            // folder is then deleted with everything in it.
                            FilesDone.Text="Finishing up, wait";
                            DirectoryInfo tempDir=new DirectoryInfo(map_name.Text);
                            if(gpsfsChangedSpot){
                                DirectoryInfo realDir=new DirectoryInfo(correct_name);
                                if(!realDir.Exists)
                                    realDir.Create();
                                FileInfo[] fiss=tempDir.GetFiles();
                                for(int i=0; i<fiss.Length; i++){
                                    FileInfo fis=fiss[i];
                                    fis.MoveTo(realDir.FullName+"\\"+fis.Name);
                                }
                                DirectoryInfo[] dirss=tempDir.GetDirectories();
                                for(int i=0; i<dirss.Length; i++){
                                    DirectoryInfo dirs=dirss[i];
                                    CopyDir.Copy(dirs.FullName,realDir.FullName+"\\"+dirs.Name);
                                }
                                tempDir.Delete(true);
                            }
                            // Shows the real target again in place of the temp folder name.
                            map_name.Text=correct_name;
                            MessageBox.Show("Finished downlaoding the map");
                        }
                        else{
                            FilesDone.Text="Creating GPSFS, wait";
                            Application.DoEvents();
                            // GPSFS finish. CreateGPSFS runs on the working folder. On success,
                            // coords.txt and every subfolder are deleted, leaving only the
                            // top-level files.
                            GPSFS gpsFS=new GPSFS();
                            bool retOKgpsfs=gpsFS.CreateGPSFS(map_name.Text);
                            if(retOKgpsfs){
                                // get rid of coords and folders
                                DirectoryInfo tempDir=new DirectoryInfo(map_name.Text);
                                // FileInfo.Delete does not throw when the file is missing, so this
                                // also works when NoCoords stopped coords.txt from being written.
                                new FileInfo(tempDir.FullName+"\\coords.txt").Delete();
                                DirectoryInfo[] delDIdirs=tempDir.GetDirectories();
                                for(int i=0; i<delDIdirs.Length; i++){
                                    DirectoryInfo delDIdir=delDIdirs[i];
                                    delDIdir.Delete(true);
                                }

                                // After the deletions above, the temp folder holds only files.
                                // Once these are moved, the non-recursive Delete can remove the
                                // empty folder.
                                if(gpsfsChangedSpot){
                                    DirectoryInfo realDir=new DirectoryInfo(correct_name);
                                    if(!realDir.Exists)
                                        realDir.Create();
                                    FileInfo[] fiss=tempDir.GetFiles();
                                    for(int i=0; i<fiss.Length; i++){
                                        FileInfo fis=fiss[i];
                                        fis.MoveTo(realDir.FullName+"\\"+fis.Name);
                                    }
                                    tempDir.Delete();
                                }
                                map_name.Text=correct_name;
                                MessageBox.Show("Finished downlaoding the map"+"\n\n"+"and"+"\n\n"+"GPSFS created");
                            }
                            else{
                                // On failure, nothing is moved and map_name keeps pointing at the
                                // working folder. The tiles therefore stay where the message says.
                                MessageBox.Show("Something went wrong, invalid dir, GPSFS already exists, etc."+"\n\n"+map_name.Text+" + is where it's (temp) at"+"\n\n"+"never having made it to"+correct_name+" (if different)");
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Turning the box off and on again reruns CalcBottom, which downloads the comparison
            /// tiles again.
            /// </summary>
            private void ShowComparison_CheckedChanged(object sender, EventArgs e) {
                CalcBottom();
            }

        /// <summary>
        /// Places a PNG on a tile grid from its top-left and bottom-right corners and a starting
        /// zoom. It finds the zoom at which the corners fall in adjacent tiles, then stretches the
        /// image onto a white canvas covering the 2x2 block of tiles there. Finally it fills Mzoom,
        /// Mx and My so that coords.txt can be written.
        /// </summary>
        private void LoadAnyImage_Click(object sender, System.EventArgs e) {
            decimal dtopLat=0;
            decimal dtopLon=0;
            decimal dbotLat=0;
            decimal dbotLon=0;
            int basezoom=0;
            int iTmpZ=0;
            bool gtg=true;
            try{
                // Parsing with the invariant culture means "." is always the decimal separator,
                // whatever the system locale.
                dtopLat=decimal.Parse(topLat.Text,System.Globalization.NumberFormatInfo.InvariantInfo);
                dtopLon=decimal.Parse(topLon.Text,System.Globalization.NumberFormatInfo.InvariantInfo);
                dbotLat=decimal.Parse(botLat.Text,System.Globalization.NumberFormatInfo.InvariantInfo);
                dbotLon=decimal.Parse(botLon.Text,System.Globalization.NumberFormatInfo.InvariantInfo);
                basezoom=int.Parse(baseZoom.Text,System.Globalization.NumberFormatInfo.InvariantInfo);
                // Keeps the starting zoom, because basezoom is raised by the search below and the
                // canvas size depends on the difference.
                iTmpZ=int.Parse(baseZoom.Text,System.Globalization.NumberFormatInfo.InvariantInfo);
            }
            catch{
                gtg=false;
            }
            if(!gtg){
                MessageBox.Show("Map parameters are incorrect");
            }
            else{
                bool lookingForBase=false;
                int[] XYs;
                int[] XYs2;
                // Raises basezoom until the top and bottom corners land in tiles that touch: one
                // to the right, one below, or one diagonally. At zoom 17 the world is one tile,
                // so corners that never touch, such as swapped ones, stop the search there.
                while(!lookingForBase && basezoom<17){
                    XYs=LLXY.CalculateXY(dtopLat,dtopLon,System.Convert.ToDecimal(basezoom));
                    XYs2=LLXY.CalculateXY(dbotLat,dbotLon,System.Convert.ToDecimal(basezoom));                    
                    if(XYs[0]+1==XYs2[0] && XYs[1]==XYs2[1]){
                        lookingForBase=true;                        
                    }
                    else if(XYs[0]==XYs2[0] && XYs[1]+1==XYs2[1]){
                        lookingForBase=true;
                    }
                    else if(XYs[0]+1==XYs2[0] && XYs[1]+1==XYs2[1]){
                        lookingForBase=true;
                    }
                    else{
                        basezoom++;
                    }
                }

                // Tiles per side of the canvas: 2^(steps searched + 1). Starting at 12 and
                // stopping at 14 gives 2^3 = 8, a 2048-pixel canvas. Stopping at once gives 2, or
                // 512 pixels.
                int imgSize=System.Convert.ToInt32(System.Math.Pow(2,((basezoom-iTmpZ)+1)));
                if(!lookingForBase){
                    MessageBox.Show("Map parameters are incorrect");
                }
                else if(imgSize>32){
                    MessageBox.Show("This would generate a "+imgSize+" map, max is 32 for now (due to Bitmap's ~54*256^2 limit), try again with higher base zoom");
                }
                else{

                // MLL[0] is longitude and MLL[1] is latitude. The block runs from the corner of
                // the top tile to the corner two tiles further along each axis, so it spans the
                // 2x2 block at basezoom.
                XYs=LLXY.CalculateXY(dtopLat,dtopLon,System.Convert.ToDecimal(basezoom));
                decimal newLat0;
                decimal newLon0;
                decimal newLat1;
                decimal newLon1;
                decimal[] MLL=LLXY.getLatLong(XYs[0],XYs[1],basezoom);
                int tmpX=XYs[0];
                int tmpY=XYs[1];
                newLat0=MLL[1];
                newLon0=MLL[0];
                // With the block's two corners known, the next steps can map degrees to canvas
                // pixels.
                MLL=LLXY.getLatLong(tmpX+2,tmpY+2,basezoom);
                newLat1=MLL[1];
                newLon1=MLL[0];

                // load image, get it size and latlong at 0 & 1
                string curr = System.IO.Directory.GetCurrentDirectory();
                OpenFileDialog OFD = new OpenFileDialog();
                OFD.Filter = "PNG File - whatever size (*.png)|*.png";
                OFD.ShowDialog();
                System.IO.Directory.SetCurrentDirectory(curr);
                if (OFD.FileName != "") {
                    try{
                        // Frees the previous image. The empty catch covers the first load, when
                        // source_image is still null.
                        source_image.Dispose();
                    }catch{
                    }
                    System.IO.FileStream FS = new System.IO.FileStream(OFD.FileName, System.IO.FileMode.Open);
                    Bitmap tempSrc=new Bitmap(FS);

                    int tempX;
                    int tempY;
                    int cutTop;
                    int cutLeft;

                    // Scales the corner-to-corner span linearly against the block's span in each
                    // axis. Example: on a 2048 canvas, corners covering half the block's longitude
                    // range give tempX = 1024.
                    tempX=System.Convert.ToInt32((dtopLon-dbotLon)/(newLon0-newLon1)*imgSize*256);
                    tempY=System.Convert.ToInt32((dtopLat-dbotLat)/(newLat0-newLat1)*imgSize*256);
                    // The same linear scaling turns the distance from the block's top-left corner
                    // to the image's top-left corner into pixel offsets.
                    cutTop=System.Convert.ToInt32((newLat0-dtopLat)/(newLat0-newLat1)*imgSize*256);
                    cutLeft=System.Convert.ToInt32((newLon0-dtopLon)/(newLon0-newLon1)*imgSize*256);                    
                    // GetThumbnailImage is used here as the resize to tempX×tempY. The file stream
                    // stays open until after tempSrc is disposed.
                    Bitmap tempSrc2=(Bitmap)tempSrc.GetThumbnailImage(tempX, tempY, new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);
                    tempSrc.Dispose();
                    FS.Close();

                    // A fresh canvas of imgSize·256 pixels. The resampling is already done, so
                    // processed_source keeps SaveTiles_Click from resampling the 1x level again.
                    source_image=new Bitmap(imgSize*256,imgSize*256);
                    processed_source=true;            // let's not process, we've done it already
                    // We then stick it in a generated image of the right size
                    Rectangle fromRect=new Rectangle();
                    Rectangle toRect=new Rectangle();
                    toRect.Width=source_image.Width;
                    toRect.Height=source_image.Height;
                    using(Graphics graphics=Graphics.FromImage(source_image)) {
                        Brush brush=new SolidBrush(Color.White);
                        graphics.FillRectangle(brush,toRect);
                        brush.Dispose();
                        fromRect.Width=tempSrc2.Width;
                        fromRect.Height=tempSrc2.Height;
                        toRect.Width=tempSrc2.Width;
                        toRect.Height=tempSrc2.Height;
                        // The image is drawn at its offset on the white background. Any part that
                        // falls outside the canvas is clipped.
                        toRect.X=cutLeft;
                        toRect.Y=cutTop;
                        graphics.DrawImage(tempSrc2,toRect,fromRect,GraphicsUnit.Pixel);
                    }
                    tempSrc2.Dispose();

                    SourceImage.Image=source_image.GetThumbnailImage(512, 512, new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);                    
                    string fn = new System.IO.FileInfo(OFD.FileName).Name;
                    fn = fn.Substring(0, fn.LastIndexOf(".")).Trim();
                    map_name.Text = "_" + fn;
                    // source_image is replaced before these lines run. Each assignment raises
                    // TextChanged and runs CalcBottom on the new size, and only the last one,
                    // after My, sees all three new values.
                    Mzoom.Text=basezoom.ToString();
                    Mx.Text=XYs[0].ToString();
                    My.Text=XYs[1].ToString();
                    int baseSize = 2;
                    int numTiles = baseSize * baseSize;
                    while (baseSize * 256 < source_image.Width) {
                        baseSize *= 2;
                        numTiles += baseSize * baseSize;
                    }
                    dimensions.Text = baseSize.ToString();
                    tiles.Text = numTiles.ToString();
                    // The position is known here, so coords.txt will be written unless the user
                    // checks the box again.
                    NoCoords.Checked=false;


                }
                }
            }

        }

        /// <summary>
        /// Maps a click on the 512-pixel preview to source pixels. It cuts a 512x512 region around
        /// that point, clamped to stay inside the image, and shows it in a modal CustomMapZoom
        /// dialog.
        /// </summary>
        private void SourceImage_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            if(source_image!=null){
                int tX=e.X;
                int tY=e.Y;
                // Example: on a 2048 source, x=10 maps to 40 and is raised to 256, while y=500
                // maps to 2000 and is lowered to 1792. The crop is then at (0,1536).
                int tPx=source_image.Width*tX/512;
                if(tPx<256)
                    tPx=256;
                if(tPx>source_image.Width-256)
                    tPx=source_image.Width-256;
                int tPy=source_image.Height*tY/512;
                if(tPy<256)
                    tPy=256;
                if(tPy>source_image.Height-256)
                    tPy=source_image.Height-256;
            
                // The clamps keep the centre 256 pixels from every edge. The smallest source, 512,
                // therefore always gives the crop at (0,0).
                Rectangle ri=new Rectangle(tPx-256,tPy-256,512,512);
                Bitmap crop=source_image.Clone(ri,source_image.PixelFormat);
            
                CustomMapZoom cmz=new CustomMapZoom(crop);
                cmz.ShowDialog();
                // The crop is freed only after the modal dialog has closed.
                crop.Dispose();
            }
        }

        /// <summary>
        /// Passes the link's text to Process.Start so the system opens it with its default handler.
        /// </summary>
        private void LatLonWebLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e){
            System.Diagnostics.Process pcs=new System.Diagnostics.Process();
            pcs.StartInfo.FileName=LatLonWebLink.Text;
            pcs.Start();
        }

        /// <summary>
        /// Rewrites 'deg:mm' input into decimal form. Assigning Text raises this event again, and
        /// the comparison stops that repeat once the text no longer changes.
        /// </summary>
        private void topLat_TextChanged(object sender, System.EventArgs e) {
            if(topLat.Text != LLXY.MinutesToProper(topLat.Text))
                topLat.Text=LLXY.MinutesToProper(topLat.Text);
        }

        private void topLon_TextChanged(object sender, System.EventArgs e) {
            if(topLon.Text != LLXY.MinutesToProper(topLon.Text))
                topLon.Text=LLXY.MinutesToProper(topLon.Text);
        }

        private void botLat_TextChanged(object sender, System.EventArgs e) {
            if(botLat.Text != LLXY.MinutesToProper(botLat.Text))
                botLat.Text=LLXY.MinutesToProper(botLat.Text);
        }

        private void botLon_TextChanged(object sender, System.EventArgs e) {
            if(botLon.Text != LLXY.MinutesToProper(botLon.Text))
                botLon.Text=LLXY.MinutesToProper(botLon.Text);
        }

        private void PositioningWebLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e){
            System.Diagnostics.Process pcs=new System.Diagnostics.Process();
            pcs.StartInfo.FileName=PositioningWebLink.Text;
            pcs.Start();
        }

        /// <summary>
        /// Lets the user pick the output folder. SaveTiles_Click also calls it directly when no
        /// name has been entered.
        /// </summary>
        private void SetMapDir_Click(object sender, System.EventArgs e) {
            string curr = System.IO.Directory.GetCurrentDirectory();
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.ShowDialog();
            System.IO.Directory.SetCurrentDirectory(curr);
            // A cancelled dialog leaves SelectedPath empty, so the current name is kept.
            if(FBD.SelectedPath !=""){
                map_name.Text=FBD.SelectedPath;
            }
        }

        /// <summary>
        /// Scales any PNG so that its longer side becomes the next power of two of at least 512, up
        /// to 8192. The result is centred on a white square, which becomes source_image.
        /// </summary>
        private void LoadScaleUpAnyImage_Click(object sender, System.EventArgs e) {
                string curr = System.IO.Directory.GetCurrentDirectory();
                OpenFileDialog OFD = new OpenFileDialog();
                OFD.Filter = "PNG File - any size (*.png)|*.png";
                OFD.ShowDialog();
                System.IO.Directory.SetCurrentDirectory(curr);
                if (OFD.FileName != "") {
                    System.IO.FileStream FS = new System.IO.FileStream(OFD.FileName, System.IO.FileMode.Open);
                    Bitmap PickupImage = new Bitmap(FS);
                    bool gtg = true;
                    int targetSize=PickupImage.Width;
                    if(targetSize<PickupImage.Height)
                        targetSize=PickupImage.Height;
                    // Example: a 1500x900 image gives targetSize 1500, and the loop doubles
                    // 512→1024→2048, so sz2 is 2048.
                    int sz2=512;
                    while (sz2 < targetSize) {
                        sz2 *= 2;
                    }
                    // Anything above 8192 would be more than 32 tiles per side, the limit the
                    // message states; sz2/256 gives the tile count shown.
                    if(sz2>8192)
                        gtg=false;
                    if (gtg) {
                        try{
                            source_image.Dispose();
                        }catch{
                        }
                        // Keeps the aspect ratio. For 1500x900, the width becomes 2048 and the
                        // height 900·2048/1500 = 1228.8, rounded to 1229.
                        int resizedWidth=System.Convert.ToInt32(System.Convert.ToDecimal(PickupImage.Width)*sz2/targetSize);
                        int resizedHeight=System.Convert.ToInt32(System.Convert.ToDecimal(PickupImage.Height)*sz2/targetSize);
                        // Centres the image. (2048−1229)/2 = 409.5, and Convert.ToInt32 on a
                        // decimal rounds halves to even, giving 410. cutLeft is 0.
                        int cutTop=System.Convert.ToInt32((sz2-resizedHeight)/2m);
                        int cutLeft=System.Convert.ToInt32((sz2-resizedWidth)/2m);
                        Bitmap TmpSourceImg=(Bitmap)PickupImage.GetThumbnailImage(resizedWidth,resizedHeight,new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback),IntPtr.Zero);
                        // PickupImage was built from FS, so the stream is closed only after the
                        // resize is finished.
                        PickupImage.Dispose();
                        FS.Close();

                        // The canvas is already resampled, so processed_source tells
                        // SaveTiles_Click to use it as the 1x level unchanged.
                        source_image=new Bitmap(sz2,sz2);
                        processed_source=true;            // let's not process, we've done it already
                        // We then stick it in a generated image of the right size
                        Rectangle fromRect=new Rectangle();
                        Rectangle toRect=new Rectangle();
                        toRect.Width=source_image.Width;
                        toRect.Height=source_image.Height;
                        using(Graphics graphics=Graphics.FromImage(source_image)) {
                            Brush brush=new SolidBrush(Color.White);
                            graphics.FillRectangle(brush,toRect);
                            brush.Dispose();
                            fromRect.Width=TmpSourceImg.Width;
                            fromRect.Height=TmpSourceImg.Height;
                            toRect.Width=TmpSourceImg.Width;
                            toRect.Height=TmpSourceImg.Height;
                            toRect.X=cutLeft;
                            toRect.Y=cutTop;
                            graphics.DrawImage(TmpSourceImg,toRect,fromRect,GraphicsUnit.Pixel);
                        }
                        TmpSourceImg.Dispose();

                        SourceImage.Image=source_image.GetThumbnailImage(512, 512, new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);                    
                        string fn = new System.IO.FileInfo(OFD.FileName).Name;
                        fn = fn.Substring(0, fn.LastIndexOf(".")).Trim();
                        map_name.Text = "_" + fn;
                        int baseSize = 2;
                        int numTiles = baseSize * baseSize;
                        while (baseSize * 256 < source_image.Width) {
                            baseSize *= 2;
                            numTiles += baseSize * baseSize;
                        }
                        dimensions.Text = baseSize.ToString();
                        tiles.Text = numTiles.ToString();
                        NoCoords.Checked=true;
                    }
                    else {
                        PickupImage.Dispose();
                        FS.Close();
                        // On rejection, the current source_image stays as it was.
                        MessageBox.Show("This would generate a "+(sz2/256)+" map, max is 32 for now (due to Bitmap's ~54*256^2 limit), try again with a smaller source image");
                    }
                }
        }

        /// <summary>
        /// Both radio buttons raise CheckedChanged when the selection moves. Choosing JPEG
        /// therefore turns off blank-tile removal, and choosing PNG again turns it back on.
        /// </summary>
        private void outJPEG_CheckedChanged(object sender, System.EventArgs e) {
            RemoveEmptyTiles.Checked=true;
            if(outJPEG.Checked){
                RemoveEmptyTiles.Checked=false;
            }
        }

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing) {
                if(disposing && components != null) {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }


            #region Windows Form Designer generated code
            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent() {
                this.LoadImage = new System.Windows.Forms.Button();
                this.SourceImage = new System.Windows.Forms.PictureBox();
                this.label6 = new System.Windows.Forms.Label();
                this.map_name = new System.Windows.Forms.TextBox();
                this.SaveTiles = new System.Windows.Forms.Button();
                this.label7 = new System.Windows.Forms.Label();
                this.FilesDone = new System.Windows.Forms.TextBox();
                this.Mzoom = new System.Windows.Forms.TextBox();
                this.label1 = new System.Windows.Forms.Label();
                this.Mx = new System.Windows.Forms.TextBox();
                this.My = new System.Windows.Forms.TextBox();
                this.Minzoom = new System.Windows.Forms.TextBox();
                this.label4 = new System.Windows.Forms.Label();
                this.wTLx = new System.Windows.Forms.TextBox();
                this.label5 = new System.Windows.Forms.Label();
                this.wTLy = new System.Windows.Forms.TextBox();
                this.label8 = new System.Windows.Forms.Label();
                this.label9 = new System.Windows.Forms.Label();
                this.label10 = new System.Windows.Forms.Label();
                this.label11 = new System.Windows.Forms.Label();
                this.dimensions = new System.Windows.Forms.TextBox();
                this.label12 = new System.Windows.Forms.Label();
                this.tiles = new System.Windows.Forms.TextBox();
                this.label13 = new System.Windows.Forms.Label();
                this.i00 = new System.Windows.Forms.PictureBox();
                this.ShowComparison = new System.Windows.Forms.CheckBox();
                this.i10 = new System.Windows.Forms.PictureBox();
                this.i01 = new System.Windows.Forms.PictureBox();
                this.i11 = new System.Windows.Forms.PictureBox();
                this.CopyIcons = new System.Windows.Forms.CheckBox();
                this.ReprocessBase = new System.Windows.Forms.CheckBox();
                this.label14 = new System.Windows.Forms.Label();
                this.topLat = new System.Windows.Forms.TextBox();
                this.label15 = new System.Windows.Forms.Label();
                this.topLon = new System.Windows.Forms.TextBox();
                this.label16 = new System.Windows.Forms.Label();
                this.label17 = new System.Windows.Forms.Label();
                this.label18 = new System.Windows.Forms.Label();
                this.botLat = new System.Windows.Forms.TextBox();
                this.label19 = new System.Windows.Forms.Label();
                this.botLon = new System.Windows.Forms.TextBox();
                this.label20 = new System.Windows.Forms.Label();
                this.baseZoom = new System.Windows.Forms.TextBox();
                this.label21 = new System.Windows.Forms.Label();
                this.LoadAnyImage = new System.Windows.Forms.Button();
                this.groupBox1 = new System.Windows.Forms.GroupBox();
                this.label26 = new System.Windows.Forms.Label();
                this.label2 = new System.Windows.Forms.Label();
                this.label22 = new System.Windows.Forms.Label();
                this.label23 = new System.Windows.Forms.Label();
                this.LatLonWebLink = new System.Windows.Forms.LinkLabel();
                this.RemoveEmptyTiles = new System.Windows.Forms.CheckBox();
                this.label3 = new System.Windows.Forms.Label();
                this.PositioningWebLink = new System.Windows.Forms.LinkLabel();
                this.label24 = new System.Windows.Forms.Label();
                this.SetMapDir = new System.Windows.Forms.Button();
                this.NoCoords = new System.Windows.Forms.CheckBox();
                this.LoadScaleUpAnyImage = new System.Windows.Forms.Button();
                this.label25 = new System.Windows.Forms.Label();
                this.LocalGPSFStemp = new System.Windows.Forms.CheckBox();
                this.outPNG = new System.Windows.Forms.RadioButton();
                this.outJPEG = new System.Windows.Forms.RadioButton();
                this.NoGPSFS = new System.Windows.Forms.CheckBox();
                this.SelectedMap = new System.Windows.Forms.GroupBox();
                this.iOSM = new System.Windows.Forms.RadioButton();
                this.iMarsI = new System.Windows.Forms.RadioButton();
                this.iMarsV = new System.Windows.Forms.RadioButton();
                this.iMarsE = new System.Windows.Forms.RadioButton();
                this.iMoon = new System.Windows.Forms.RadioButton();
                this.iYs = new System.Windows.Forms.RadioButton();
                this.iASKm = new System.Windows.Forms.RadioButton();
                this.iASKs = new System.Windows.Forms.RadioButton();
                this.iASKt = new System.Windows.Forms.RadioButton();
                this.iM = new System.Windows.Forms.RadioButton();
                this.iT = new System.Windows.Forms.RadioButton();
                this.iS = new System.Windows.Forms.RadioButton();
                this.iMSNm = new System.Windows.Forms.RadioButton();
                this.iMSNs = new System.Windows.Forms.RadioButton();
                this.iMSNh = new System.Windows.Forms.RadioButton();
                ((System.ComponentModel.ISupportInitialize)(this.SourceImage)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.i00)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.i10)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.i01)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.i11)).BeginInit();
                this.groupBox1.SuspendLayout();
                this.SelectedMap.SuspendLayout();
                this.SuspendLayout();
                // 
                // LoadImage
                // 
                this.LoadImage.Location = new System.Drawing.Point(400, 88);
                this.LoadImage.Name = "LoadImage";
                this.LoadImage.Size = new System.Drawing.Size(120, 23);
                this.LoadImage.TabIndex = 100;
                this.LoadImage.Text = "Load Compliant PNG";
                this.LoadImage.UseVisualStyleBackColor = true;
                this.LoadImage.Click += new System.EventHandler(this.LoadImage_Click);
                // 
                // SourceImage
                // 
                this.SourceImage.Location = new System.Drawing.Point(8, 120);
                this.SourceImage.Name = "SourceImage";
                this.SourceImage.Size = new System.Drawing.Size(512, 512);
                this.SourceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                this.SourceImage.TabIndex = 1;
                this.SourceImage.TabStop = false;
                this.SourceImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SourceImage_MouseDown);
                // 
                // label6
                // 
                this.label6.AutoSize = true;
                this.label6.Location = new System.Drawing.Point(120, 736);
                this.label6.Name = "label6";
                this.label6.Size = new System.Drawing.Size(122, 13);
                this.label6.TabIndex = 24;
                this.label6.Text = "Map Name (start with _):";
                // 
                // map_name
                // 
                this.map_name.Location = new System.Drawing.Point(248, 736);
                this.map_name.Name = "map_name";
                this.map_name.Size = new System.Drawing.Size(192, 20);
                this.map_name.TabIndex = 23;
                // 
                // SaveTiles
                // 
                this.SaveTiles.Location = new System.Drawing.Point(8, 736);
                this.SaveTiles.Name = "SaveTiles";
                this.SaveTiles.Size = new System.Drawing.Size(104, 24);
                this.SaveTiles.TabIndex = 25;
                this.SaveTiles.Text = "Save Tiles";
                this.SaveTiles.UseVisualStyleBackColor = true;
                this.SaveTiles.Click += new System.EventHandler(this.SaveTiles_Click);
                // 
                // label7
                // 
                this.label7.AutoSize = true;
                this.label7.Location = new System.Drawing.Point(8, 768);
                this.label7.Name = "label7";
                this.label7.Size = new System.Drawing.Size(51, 13);
                this.label7.TabIndex = 27;
                this.label7.Text = "Progress:";
                // 
                // FilesDone
                // 
                this.FilesDone.Location = new System.Drawing.Point(68, 768);
                this.FilesDone.Name = "FilesDone";
                this.FilesDone.ReadOnly = true;
                this.FilesDone.Size = new System.Drawing.Size(452, 20);
                this.FilesDone.TabIndex = 26;
                // 
                // Mzoom
                // 
                this.Mzoom.Location = new System.Drawing.Point(80, 656);
                this.Mzoom.Name = "Mzoom";
                this.Mzoom.Size = new System.Drawing.Size(88, 20);
                this.Mzoom.TabIndex = 28;
                this.Mzoom.TextChanged += new System.EventHandler(this.Mzoom_TextChanged);
                // 
                // label1
                // 
                this.label1.AutoSize = true;
                this.label1.Location = new System.Drawing.Point(8, 660);
                this.label1.Name = "label1";
                this.label1.Size = new System.Drawing.Size(32, 13);
                this.label1.TabIndex = 29;
                this.label1.Text = "zoom";
                // 
                // Mx
                // 
                this.Mx.Location = new System.Drawing.Point(80, 680);
                this.Mx.Name = "Mx";
                this.Mx.Size = new System.Drawing.Size(88, 20);
                this.Mx.TabIndex = 30;
                this.Mx.TextChanged += new System.EventHandler(this.Mx_TextChanged);
                // 
                // My
                // 
                this.My.Location = new System.Drawing.Point(80, 704);
                this.My.Name = "My";
                this.My.Size = new System.Drawing.Size(88, 20);
                this.My.TabIndex = 32;
                this.My.TextChanged += new System.EventHandler(this.My_TextChanged);
                // 
                // Minzoom
                // 
                this.Minzoom.Location = new System.Drawing.Point(432, 656);
                this.Minzoom.Name = "Minzoom";
                this.Minzoom.ReadOnly = true;
                this.Minzoom.Size = new System.Drawing.Size(88, 20);
                this.Minzoom.TabIndex = 34;
                // 
                // label4
                // 
                this.label4.AutoSize = true;
                this.label4.Location = new System.Drawing.Point(360, 660);
                this.label4.Name = "label4";
                this.label4.Size = new System.Drawing.Size(32, 13);
                this.label4.TabIndex = 35;
                this.label4.Text = "zoom";
                // 
                // wTLx
                // 
                this.wTLx.Location = new System.Drawing.Point(432, 680);
                this.wTLx.Name = "wTLx";
                this.wTLx.ReadOnly = true;
                this.wTLx.Size = new System.Drawing.Size(88, 20);
                this.wTLx.TabIndex = 36;
                // 
                // label5
                // 
                this.label5.AutoSize = true;
                this.label5.Location = new System.Drawing.Point(360, 680);
                this.label5.Name = "label5";
                this.label5.Size = new System.Drawing.Size(12, 13);
                this.label5.TabIndex = 37;
                this.label5.Text = "x";
                // 
                // wTLy
                // 
                this.wTLy.Location = new System.Drawing.Point(432, 704);
                this.wTLy.Name = "wTLy";
                this.wTLy.ReadOnly = true;
                this.wTLy.Size = new System.Drawing.Size(88, 20);
                this.wTLy.TabIndex = 38;
                // 
                // label8
                // 
                this.label8.AutoSize = true;
                this.label8.Location = new System.Drawing.Point(360, 702);
                this.label8.Name = "label8";
                this.label8.Size = new System.Drawing.Size(12, 13);
                this.label8.TabIndex = 39;
                this.label8.Text = "y";
                // 
                // label9
                // 
                this.label9.AutoSize = true;
                this.label9.Location = new System.Drawing.Point(104, 640);
                this.label9.Name = "label9";
                this.label9.Size = new System.Drawing.Size(29, 13);
                this.label9.TabIndex = 40;
                this.label9.Text = "Top:";
                // 
                // label10
                // 
                this.label10.AutoSize = true;
                this.label10.Location = new System.Drawing.Point(456, 640);
                this.label10.Name = "label10";
                this.label10.Size = new System.Drawing.Size(43, 13);
                this.label10.TabIndex = 41;
                this.label10.Text = "Bottom:";
                // 
                // label11
                // 
                this.label11.AutoSize = true;
                this.label11.Location = new System.Drawing.Point(280, 640);
                this.label11.Name = "label11";
                this.label11.Size = new System.Drawing.Size(30, 13);
                this.label11.TabIndex = 46;
                this.label11.Text = "Size:";
                // 
                // dimensions
                // 
                this.dimensions.Location = new System.Drawing.Point(256, 656);
                this.dimensions.Name = "dimensions";
                this.dimensions.ReadOnly = true;
                this.dimensions.Size = new System.Drawing.Size(88, 20);
                this.dimensions.TabIndex = 42;
                // 
                // label12
                // 
                this.label12.AutoSize = true;
                this.label12.Location = new System.Drawing.Point(184, 660);
                this.label12.Name = "label12";
                this.label12.Size = new System.Drawing.Size(59, 13);
                this.label12.TabIndex = 43;
                this.label12.Text = "dimensions";
                // 
                // tiles
                // 
                this.tiles.Location = new System.Drawing.Point(256, 680);
                this.tiles.Name = "tiles";
                this.tiles.ReadOnly = true;
                this.tiles.Size = new System.Drawing.Size(88, 20);
                this.tiles.TabIndex = 44;
                // 
                // label13
                // 
                this.label13.AutoSize = true;
                this.label13.Location = new System.Drawing.Point(184, 680);
                this.label13.Name = "label13";
                this.label13.Size = new System.Drawing.Size(25, 13);
                this.label13.TabIndex = 45;
                this.label13.Text = "tiles";
                // 
                // i00
                // 
                this.i00.Location = new System.Drawing.Point(728, 112);
                this.i00.Name = "i00";
                this.i00.Size = new System.Drawing.Size(256, 256);
                this.i00.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                this.i00.TabIndex = 48;
                this.i00.TabStop = false;
                // 
                // ShowComparison
                // 
                this.ShowComparison.AutoSize = true;
                this.ShowComparison.Checked = true;
                this.ShowComparison.CheckState = System.Windows.Forms.CheckState.Checked;
                this.ShowComparison.Location = new System.Drawing.Point(536, 88);
                this.ShowComparison.Name = "ShowComparison";
                this.ShowComparison.Size = new System.Drawing.Size(222, 17);
                this.ShowComparison.TabIndex = 49;
                this.ShowComparison.Text = "Show Comparison (click off, on to refresh)";
                this.ShowComparison.UseVisualStyleBackColor = true;
                this.ShowComparison.CheckedChanged += new System.EventHandler(this.ShowComparison_CheckedChanged);
                // 
                // i10
                // 
                this.i10.Location = new System.Drawing.Point(984, 112);
                this.i10.Name = "i10";
                this.i10.Size = new System.Drawing.Size(256, 256);
                this.i10.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                this.i10.TabIndex = 50;
                this.i10.TabStop = false;
                // 
                // i01
                // 
                this.i01.Location = new System.Drawing.Point(728, 368);
                this.i01.Name = "i01";
                this.i01.Size = new System.Drawing.Size(256, 256);
                this.i01.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                this.i01.TabIndex = 51;
                this.i01.TabStop = false;
                // 
                // i11
                // 
                this.i11.Location = new System.Drawing.Point(984, 368);
                this.i11.Name = "i11";
                this.i11.Size = new System.Drawing.Size(256, 256);
                this.i11.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                this.i11.TabIndex = 52;
                this.i11.TabStop = false;
                // 
                // CopyIcons
                // 
                this.CopyIcons.Location = new System.Drawing.Point(528, 688);
                this.CopyIcons.Name = "CopyIcons";
                this.CopyIcons.Size = new System.Drawing.Size(102, 16);
                this.CopyIcons.TabIndex = 53;
                this.CopyIcons.Text = "Copy Icons";
                this.CopyIcons.UseVisualStyleBackColor = true;
                // 
                // ReprocessBase
                // 
                this.ReprocessBase.Checked = true;
                this.ReprocessBase.CheckState = System.Windows.Forms.CheckState.Checked;
                this.ReprocessBase.Location = new System.Drawing.Point(528, 744);
                this.ReprocessBase.Name = "ReprocessBase";
                this.ReprocessBase.Size = new System.Drawing.Size(176, 46);
                this.ReprocessBase.TabIndex = 54;
                this.ReprocessBase.Text = "Reprocess Base Level (runs significantly faster, but you end up with somewhat lar" +
                    "ger files)";
                this.ReprocessBase.UseVisualStyleBackColor = true;
                // 
                // label14
                // 
                this.label14.AutoSize = true;
                this.label14.Location = new System.Drawing.Point(528, 616);
                this.label14.Name = "label14";
                this.label14.Size = new System.Drawing.Size(139, 13);
                this.label14.TabIndex = 55;
                this.label14.Text = "<-- Click to show base zoom";
                // 
                // topLat
                // 
                this.topLat.Location = new System.Drawing.Point(40, 32);
                this.topLat.Name = "topLat";
                this.topLat.Size = new System.Drawing.Size(56, 20);
                this.topLat.TabIndex = 56;
                this.topLat.TextChanged += new System.EventHandler(this.topLat_TextChanged);
                // 
                // label15
                // 
                this.label15.AutoSize = true;
                this.label15.Location = new System.Drawing.Point(8, 32);
                this.label15.Name = "label15";
                this.label15.Size = new System.Drawing.Size(25, 13);
                this.label15.TabIndex = 57;
                this.label15.Text = "Lat:";
                // 
                // topLon
                // 
                this.topLon.Location = new System.Drawing.Point(40, 56);
                this.topLon.Name = "topLon";
                this.topLon.Size = new System.Drawing.Size(56, 20);
                this.topLon.TabIndex = 58;
                this.topLon.TextChanged += new System.EventHandler(this.topLon_TextChanged);
                // 
                // label16
                // 
                this.label16.AutoSize = true;
                this.label16.Location = new System.Drawing.Point(8, 54);
                this.label16.Name = "label16";
                this.label16.Size = new System.Drawing.Size(28, 13);
                this.label16.TabIndex = 59;
                this.label16.Text = "Lon:";
                // 
                // label17
                // 
                this.label17.AutoSize = true;
                this.label17.Location = new System.Drawing.Point(56, 16);
                this.label17.Name = "label17";
                this.label17.Size = new System.Drawing.Size(29, 13);
                this.label17.TabIndex = 60;
                this.label17.Text = "Top:";
                // 
                // label18
                // 
                this.label18.AutoSize = true;
                this.label18.Location = new System.Drawing.Point(200, 40);
                this.label18.Name = "label18";
                this.label18.Size = new System.Drawing.Size(43, 13);
                this.label18.TabIndex = 65;
                this.label18.Text = "Bottom:";
                // 
                // botLat
                // 
                this.botLat.Location = new System.Drawing.Point(192, 56);
                this.botLat.Name = "botLat";
                this.botLat.Size = new System.Drawing.Size(56, 20);
                this.botLat.TabIndex = 61;
                this.botLat.TextChanged += new System.EventHandler(this.botLat_TextChanged);
                // 
                // label19
                // 
                this.label19.AutoSize = true;
                this.label19.Location = new System.Drawing.Point(160, 56);
                this.label19.Name = "label19";
                this.label19.Size = new System.Drawing.Size(25, 13);
                this.label19.TabIndex = 62;
                this.label19.Text = "Lat:";
                // 
                // botLon
                // 
                this.botLon.Location = new System.Drawing.Point(192, 80);
                this.botLon.Name = "botLon";
                this.botLon.Size = new System.Drawing.Size(56, 20);
                this.botLon.TabIndex = 63;
                this.botLon.TextChanged += new System.EventHandler(this.botLon_TextChanged);
                // 
                // label20
                // 
                this.label20.AutoSize = true;
                this.label20.Location = new System.Drawing.Point(160, 78);
                this.label20.Name = "label20";
                this.label20.Size = new System.Drawing.Size(28, 13);
                this.label20.TabIndex = 64;
                this.label20.Text = "Lon:";
                // 
                // baseZoom
                // 
                this.baseZoom.Location = new System.Drawing.Point(104, 56);
                this.baseZoom.Name = "baseZoom";
                this.baseZoom.Size = new System.Drawing.Size(56, 20);
                this.baseZoom.TabIndex = 66;
                // 
                // label21
                // 
                this.label21.AutoSize = true;
                this.label21.Location = new System.Drawing.Point(104, 36);
                this.label21.Name = "label21";
                this.label21.Size = new System.Drawing.Size(62, 13);
                this.label21.TabIndex = 67;
                this.label21.Text = "Base zoom:";
                // 
                // LoadAnyImage
                // 
                this.LoadAnyImage.Location = new System.Drawing.Point(250, 10);
                this.LoadAnyImage.Name = "LoadAnyImage";
                this.LoadAnyImage.Size = new System.Drawing.Size(120, 23);
                this.LoadAnyImage.TabIndex = 68;
                this.LoadAnyImage.Text = "Load Any PNG";
                this.LoadAnyImage.UseVisualStyleBackColor = true;
                this.LoadAnyImage.Click += new System.EventHandler(this.LoadAnyImage_Click);
                // 
                // groupBox1
                // 
                this.groupBox1.Controls.Add(this.label26);
                this.groupBox1.Controls.Add(this.label15);
                this.groupBox1.Controls.Add(this.label16);
                this.groupBox1.Controls.Add(this.label17);
                this.groupBox1.Controls.Add(this.baseZoom);
                this.groupBox1.Controls.Add(this.topLon);
                this.groupBox1.Controls.Add(this.label21);
                this.groupBox1.Controls.Add(this.topLat);
                this.groupBox1.Controls.Add(this.label18);
                this.groupBox1.Controls.Add(this.label20);
                this.groupBox1.Controls.Add(this.botLat);
                this.groupBox1.Controls.Add(this.botLon);
                this.groupBox1.Controls.Add(this.LoadAnyImage);
                this.groupBox1.Controls.Add(this.label19);
                this.groupBox1.Location = new System.Drawing.Point(8, 8);
                this.groupBox1.Name = "groupBox1";
                this.groupBox1.Size = new System.Drawing.Size(382, 104);
                this.groupBox1.TabIndex = 69;
                this.groupBox1.TabStop = false;
                this.groupBox1.Text = "Map Parameters (enter \'deg:mm\' to parse)";
                // 
                // label26
                // 
                this.label26.Location = new System.Drawing.Point(256, 64);
                this.label26.Name = "label26";
                this.label26.Size = new System.Drawing.Size(112, 32);
                this.label26.TabIndex = 69;
                this.label26.Text = "Decimal (eg. 43.50) or Minutes (eg. 43:30)";
                // 
                // label2
                // 
                this.label2.AutoSize = true;
                this.label2.Location = new System.Drawing.Point(8, 682);
                this.label2.Name = "label2";
                this.label2.Size = new System.Drawing.Size(12, 13);
                this.label2.TabIndex = 70;
                this.label2.Text = "x";
                // 
                // label22
                // 
                this.label22.AutoSize = true;
                this.label22.Location = new System.Drawing.Point(8, 704);
                this.label22.Name = "label22";
                this.label22.Size = new System.Drawing.Size(12, 13);
                this.label22.TabIndex = 71;
                this.label22.Text = "y";
                // 
                // label23
                // 
                this.label23.AutoSize = true;
                this.label23.Location = new System.Drawing.Point(730, 640);
                this.label23.Name = "label23";
                this.label23.Size = new System.Drawing.Size(179, 13);
                this.label23.TabIndex = 72;
                this.label23.Text = "You may find this useful for points -->";
                // 
                // LatLonWebLink
                // 
                this.LatLonWebLink.AutoSize = true;
                this.LatLonWebLink.Location = new System.Drawing.Point(920, 640);
                this.LatLonWebLink.Name = "LatLonWebLink";
                this.LatLonWebLink.Size = new System.Drawing.Size(163, 13);
                this.LatLonWebLink.TabIndex = 73;
                this.LatLonWebLink.TabStop = true;
                this.LatLonWebLink.Text = "http://mapki.com/getLonLat.php";
                this.LatLonWebLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LatLonWebLink_LinkClicked);
                // 
                // RemoveEmptyTiles
                // 
                this.RemoveEmptyTiles.Checked = true;
                this.RemoveEmptyTiles.CheckState = System.Windows.Forms.CheckState.Checked;
                this.RemoveEmptyTiles.Location = new System.Drawing.Point(528, 704);
                this.RemoveEmptyTiles.Name = "RemoveEmptyTiles";
                this.RemoveEmptyTiles.Size = new System.Drawing.Size(130, 36);
                this.RemoveEmptyTiles.TabIndex = 74;
                this.RemoveEmptyTiles.Text = "Remove Empty Tiles (files of size < 2000)";
                this.RemoveEmptyTiles.UseVisualStyleBackColor = true;
                // 
                // label3
                // 
                this.label3.AutoSize = true;
                this.label3.Location = new System.Drawing.Point(390, 20);
                this.label3.Name = "label3";
                this.label3.Size = new System.Drawing.Size(318, 13);
                this.label3.TabIndex = 75;
                this.label3.Text = "<-- Needs to be north facing (and in \'Google\', Mercator, projection)";
                // 
                // PositioningWebLink
                // 
                this.PositioningWebLink.AutoSize = true;
                this.PositioningWebLink.Location = new System.Drawing.Point(920, 660);
                this.PositioningWebLink.Name = "PositioningWebLink";
                this.PositioningWebLink.Size = new System.Drawing.Size(290, 13);
                this.PositioningWebLink.TabIndex = 76;
                this.PositioningWebLink.TabStop = true;
                this.PositioningWebLink.Text = "http://overlay-tools.example/GMapsTransparenciesImgOver.php";
                this.PositioningWebLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.PositioningWebLink_LinkClicked);
                // 
                // label24
                // 
                this.label24.AutoSize = true;
                this.label24.Location = new System.Drawing.Point(730, 660);
                this.label24.Name = "label24";
                this.label24.Size = new System.Drawing.Size(178, 13);
                this.label24.TabIndex = 77;
                this.label24.Text = "and this for positioning (in Firefox) -->";
                // 
                // SetMapDir
                // 
                this.SetMapDir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.SetMapDir.Location = new System.Drawing.Point(448, 736);
                this.SetMapDir.Name = "SetMapDir";
                this.SetMapDir.Size = new System.Drawing.Size(72, 24);
                this.SetMapDir.TabIndex = 78;
                this.SetMapDir.Text = "Set Dir";
                this.SetMapDir.UseVisualStyleBackColor = true;
                this.SetMapDir.Click += new System.EventHandler(this.SetMapDir_Click);
                // 
                // NoCoords
                // 
                this.NoCoords.Location = new System.Drawing.Point(528, 664);
                this.NoCoords.Name = "NoCoords";
                this.NoCoords.Size = new System.Drawing.Size(164, 16);
                this.NoCoords.TabIndex = 79;
                this.NoCoords.Text = "No coords.txt";
                this.NoCoords.UseVisualStyleBackColor = true;
                // 
                // LoadScaleUpAnyImage
                // 
                this.LoadScaleUpAnyImage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.LoadScaleUpAnyImage.Location = new System.Drawing.Point(400, 50);
                this.LoadScaleUpAnyImage.Name = "LoadScaleUpAnyImage";
                this.LoadScaleUpAnyImage.Size = new System.Drawing.Size(120, 23);
                this.LoadScaleUpAnyImage.TabIndex = 0;
                this.LoadScaleUpAnyImage.Text = "Load Any PNG";
                this.LoadScaleUpAnyImage.UseVisualStyleBackColor = true;
                this.LoadScaleUpAnyImage.Click += new System.EventHandler(this.LoadScaleUpAnyImage_Click);
                // 
                // label25
                // 
                this.label25.AutoSize = true;
                this.label25.Location = new System.Drawing.Point(526, 52);
                this.label25.Name = "label25";
                this.label25.Size = new System.Drawing.Size(82, 13);
                this.label25.TabIndex = 81;
                this.label25.Text = "<-- Will scale up";
                // 
                // LocalGPSFStemp
                // 
                this.LocalGPSFStemp.Checked = true;
                this.LocalGPSFStemp.CheckState = System.Windows.Forms.CheckState.Checked;
                this.LocalGPSFStemp.Location = new System.Drawing.Point(528, 640);
                this.LocalGPSFStemp.Name = "LocalGPSFStemp";
                this.LocalGPSFStemp.Size = new System.Drawing.Size(164, 16);
                this.LocalGPSFStemp.TabIndex = 101;
                this.LocalGPSFStemp.Text = "Local temp if different drive";
                this.LocalGPSFStemp.UseVisualStyleBackColor = true;
                // 
                // outPNG
                // 
                this.outPNG.AutoSize = true;
                this.outPNG.Checked = true;
                this.outPNG.Location = new System.Drawing.Point(736, 720);
                this.outPNG.Name = "outPNG";
                this.outPNG.Size = new System.Drawing.Size(148, 17);
                this.outPNG.TabIndex = 102;
                this.outPNG.TabStop = true;
                this.outPNG.Text = "PNG tiles (better for maps)";
                this.outPNG.UseVisualStyleBackColor = true;
                // 
                // outJPEG
                // 
                this.outJPEG.AutoSize = true;
                this.outJPEG.Location = new System.Drawing.Point(736, 744);
                this.outJPEG.Name = "outJPEG";
                this.outJPEG.Size = new System.Drawing.Size(152, 17);
                this.outJPEG.TabIndex = 103;
                this.outJPEG.Text = "JPEG tiles (better for aerial)";
                this.outJPEG.UseVisualStyleBackColor = true;
                this.outJPEG.CheckedChanged += new System.EventHandler(this.outJPEG_CheckedChanged);
                // 
                // NoGPSFS
                // 
                this.NoGPSFS.Location = new System.Drawing.Point(736, 768);
                this.NoGPSFS.Name = "NoGPSFS";
                this.NoGPSFS.Size = new System.Drawing.Size(80, 24);
                this.NoGPSFS.TabIndex = 104;
                this.NoGPSFS.Text = "No GPSFS";
                this.NoGPSFS.UseVisualStyleBackColor = true;
                // 
                // SelectedMap
                // 
                this.SelectedMap.Controls.Add(this.iOSM);
                this.SelectedMap.Controls.Add(this.iMarsI);
                this.SelectedMap.Controls.Add(this.iMarsV);
                this.SelectedMap.Controls.Add(this.iMarsE);
                this.SelectedMap.Controls.Add(this.iMoon);
                this.SelectedMap.Controls.Add(this.iYs);
                this.SelectedMap.Controls.Add(this.iASKm);
                this.SelectedMap.Controls.Add(this.iASKs);
                this.SelectedMap.Controls.Add(this.iASKt);
                this.SelectedMap.Controls.Add(this.iM);
                this.SelectedMap.Controls.Add(this.iT);
                this.SelectedMap.Controls.Add(this.iS);
                this.SelectedMap.Controls.Add(this.iMSNm);
                this.SelectedMap.Controls.Add(this.iMSNs);
                this.SelectedMap.Controls.Add(this.iMSNh);
                this.SelectedMap.Location = new System.Drawing.Point(536, 112);
                this.SelectedMap.Name = "SelectedMap";
                this.SelectedMap.Size = new System.Drawing.Size(180, 280);
                this.SelectedMap.TabIndex = 105;
                this.SelectedMap.TabStop = false;
                this.SelectedMap.Text = "Select Comparison Source";
                // 
                // iOSM
                // 
                this.iOSM.AutoSize = true;
                this.iOSM.Location = new System.Drawing.Point(8, 200);
                this.iOSM.Name = "iOSM";
                this.iOSM.Size = new System.Drawing.Size(100, 17);
                this.iOSM.TabIndex = 43;
                this.iOSM.Text = "OpenStreetMap";
                this.iOSM.UseVisualStyleBackColor = true;
                // 
                // iMarsI
                // 
                this.iMarsI.AutoSize = true;
                this.iMarsI.Location = new System.Drawing.Point(120, 168);
                this.iMarsI.Name = "iMarsI";
                this.iMarsI.Size = new System.Drawing.Size(54, 17);
                this.iMarsI.TabIndex = 42;
                this.iMarsI.Text = "Mars I";
                this.iMarsI.UseVisualStyleBackColor = true;
                // 
                // iMarsV
                // 
                this.iMarsV.AutoSize = true;
                this.iMarsV.Location = new System.Drawing.Point(120, 152);
                this.iMarsV.Name = "iMarsV";
                this.iMarsV.Size = new System.Drawing.Size(58, 17);
                this.iMarsV.TabIndex = 41;
                this.iMarsV.Text = "Mars V";
                this.iMarsV.UseVisualStyleBackColor = true;
                // 
                // iMarsE
                // 
                this.iMarsE.AutoSize = true;
                this.iMarsE.Location = new System.Drawing.Point(120, 136);
                this.iMarsE.Name = "iMarsE";
                this.iMarsE.Size = new System.Drawing.Size(58, 17);
                this.iMarsE.TabIndex = 40;
                this.iMarsE.Text = "Mars E";
                this.iMarsE.UseVisualStyleBackColor = true;
                // 
                // iMoon
                // 
                this.iMoon.AutoSize = true;
                this.iMoon.Location = new System.Drawing.Point(120, 104);
                this.iMoon.Name = "iMoon";
                this.iMoon.Size = new System.Drawing.Size(52, 17);
                this.iMoon.TabIndex = 39;
                this.iMoon.Text = "Moon";
                this.iMoon.UseVisualStyleBackColor = true;
                // 
                // iYs
                // 
                this.iYs.AutoSize = true;
                this.iYs.Location = new System.Drawing.Point(16, 184);
                this.iYs.Name = "iYs";
                this.iYs.Size = new System.Drawing.Size(96, 17);
                this.iYs.TabIndex = 31;
                this.iYs.Text = "Yahoo Satellite";
                this.iYs.UseVisualStyleBackColor = true;
                // 
                // iASKm
                // 
                this.iASKm.AutoSize = true;
                this.iASKm.Location = new System.Drawing.Point(8, 136);
                this.iASKm.Name = "iASKm";
                this.iASKm.Size = new System.Drawing.Size(67, 17);
                this.iASKm.TabIndex = 28;
                this.iASKm.Text = "Ask Map";
                this.iASKm.UseVisualStyleBackColor = true;
                // 
                // iASKs
                // 
                this.iASKs.AutoSize = true;
                this.iASKs.Location = new System.Drawing.Point(8, 168);
                this.iASKs.Name = "iASKs";
                this.iASKs.Size = new System.Drawing.Size(83, 17);
                this.iASKs.TabIndex = 30;
                this.iASKs.Text = "Ask Satellite";
                this.iASKs.UseVisualStyleBackColor = true;
                // 
                // iASKt
                // 
                this.iASKt.AutoSize = true;
                this.iASKt.Location = new System.Drawing.Point(8, 152);
                this.iASKt.Name = "iASKt";
                this.iASKt.Size = new System.Drawing.Size(76, 17);
                this.iASKt.TabIndex = 29;
                this.iASKt.Text = "Ask Hybrid";
                this.iASKt.UseVisualStyleBackColor = true;
                // 
                // iM
                // 
                this.iM.AutoSize = true;
                this.iM.Checked = true;
                this.iM.Location = new System.Drawing.Point(8, 16);
                this.iM.Name = "iM";
                this.iM.Size = new System.Drawing.Size(83, 17);
                this.iM.TabIndex = 18;
                this.iM.TabStop = true;
                this.iM.Text = "Google Map";
                this.iM.UseVisualStyleBackColor = true;
                // 
                // iT
                // 
                this.iT.AutoSize = true;
                this.iT.Location = new System.Drawing.Point(8, 40);
                this.iT.Name = "iT";
                this.iT.Size = new System.Drawing.Size(92, 17);
                this.iT.TabIndex = 19;
                this.iT.Text = "Google Hybrid";
                this.iT.UseVisualStyleBackColor = true;
                // 
                // iS
                // 
                this.iS.AutoSize = true;
                this.iS.Location = new System.Drawing.Point(8, 64);
                this.iS.Name = "iS";
                this.iS.Size = new System.Drawing.Size(99, 17);
                this.iS.TabIndex = 20;
                this.iS.Text = "Google Satellite";
                this.iS.UseVisualStyleBackColor = true;
                // 
                // iMSNm
                // 
                this.iMSNm.AutoSize = true;
                this.iMSNm.Location = new System.Drawing.Point(16, 88);
                this.iMSNm.Name = "iMSNm";
                this.iMSNm.Size = new System.Drawing.Size(73, 17);
                this.iMSNm.TabIndex = 25;
                this.iMSNm.Text = "MSN Map";
                this.iMSNm.UseVisualStyleBackColor = true;
                // 
                // iMSNs
                // 
                this.iMSNs.AutoSize = true;
                this.iMSNs.Location = new System.Drawing.Point(16, 120);
                this.iMSNs.Name = "iMSNs";
                this.iMSNs.Size = new System.Drawing.Size(89, 17);
                this.iMSNs.TabIndex = 27;
                this.iMSNs.Text = "MSN Satellite";
                this.iMSNs.UseVisualStyleBackColor = true;
                // 
                // iMSNh
                // 
                this.iMSNh.AutoSize = true;
                this.iMSNh.Location = new System.Drawing.Point(16, 104);
                this.iMSNh.Name = "iMSNh";
                this.iMSNh.Size = new System.Drawing.Size(82, 17);
                this.iMSNh.TabIndex = 26;
                this.iMSNh.Text = "MSN Hybrid";
                this.iMSNh.UseVisualStyleBackColor = true;
                // 
                // CustomMap
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.AutoScroll = true;
                this.ClientSize = new System.Drawing.Size(1248, 797);
                this.Controls.Add(this.SelectedMap);
                this.Controls.Add(this.NoGPSFS);
                this.Controls.Add(this.outPNG);
                this.Controls.Add(this.outJPEG);
                this.Controls.Add(this.LocalGPSFStemp);
                this.Controls.Add(this.label25);
                this.Controls.Add(this.LoadScaleUpAnyImage);
                this.Controls.Add(this.NoCoords);
                this.Controls.Add(this.SetMapDir);
                this.Controls.Add(this.label24);
                this.Controls.Add(this.PositioningWebLink);
                this.Controls.Add(this.label3);
                this.Controls.Add(this.RemoveEmptyTiles);
                this.Controls.Add(this.LatLonWebLink);
                this.Controls.Add(this.label23);
                this.Controls.Add(this.label2);
                this.Controls.Add(this.label22);
                this.Controls.Add(this.groupBox1);
                this.Controls.Add(this.label14);
                this.Controls.Add(this.ReprocessBase);
                this.Controls.Add(this.CopyIcons);
                this.Controls.Add(this.i11);
                this.Controls.Add(this.i01);
                this.Controls.Add(this.i10);
                this.Controls.Add(this.ShowComparison);
                this.Controls.Add(this.i00);
                this.Controls.Add(this.label11);
                this.Controls.Add(this.dimensions);
                this.Controls.Add(this.label12);
                this.Controls.Add(this.tiles);
                this.Controls.Add(this.label13);
                this.Controls.Add(this.label10);
                this.Controls.Add(this.label9);
                this.Controls.Add(this.Minzoom);
                this.Controls.Add(this.label4);
                this.Controls.Add(this.wTLx);
                this.Controls.Add(this.label5);
                this.Controls.Add(this.wTLy);
                this.Controls.Add(this.label8);
                this.Controls.Add(this.Mzoom);
                this.Controls.Add(this.label1);
                this.Controls.Add(this.Mx);
                this.Controls.Add(this.My);
                this.Controls.Add(this.label7);
                this.Controls.Add(this.FilesDone);
                this.Controls.Add(this.SaveTiles);
                this.Controls.Add(this.label6);
                this.Controls.Add(this.map_name);
                this.Controls.Add(this.LoadImage);
                this.Controls.Add(this.SourceImage);
                this.Name = "CustomMap";
                this.Text = "Custom Map";
                ((System.ComponentModel.ISupportInitialize)(this.SourceImage)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.i00)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.i10)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.i01)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.i11)).EndInit();
                this.groupBox1.ResumeLayout(false);
                this.groupBox1.PerformLayout();
                this.SelectedMap.ResumeLayout(false);
                this.SelectedMap.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();

            }
            #endregion
        }
    }
