/*
 * Builds the start window and opens the program's tool screens from it. One WebClient is created
 * with the window and handed to the mapURL, the TOS and update checks, the Custom Map screen and
 * the tile pull screen, so they all share it. The map folder text is read only when a GPSFS screen
 * is opened. Load runs the TOS check first, and runs the update check only while the window is
 * still open.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace GMDL
{
    /// <summary>
    /// The start window: holds the WebClient and mapURL that the screens share, runs the TOS and
    /// update checks on Load and opens each screen.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Passed only to the Tile Level Pull / Merge screen.
        /// </summary>
        private const string UserAgent = "Mozilla/5.0 (compatible; MapTiles)";
        private WebClient wc = new WebClient();
        private mapURL mu;
        private Label label1;
        private TextBox MapDir;
        private Button SetMapDir;
        private Button OpenCustomMap;
        private Button OpenGPSFSdirViewer;
        private Button OpenGPSFSdirTester;
        private Button OpenTileLevelPullMerge;
        private Button OpenYumCruncher;
        private Button OpenVectorGeo;
        private Button OpenKMLpathToOSM;
        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            InitializeComponent();
            // Made after InitializeComponent from the shared WebClient; every Custom Map screen
            // opened from here gets this same instance.
            mu = new mapURL(wc);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            new TOScompliance(wc);
            if (!IsDisposed)
                new UpdateCheck(Application.ProductVersion, wc);
            // Exit and Get It call Application.Exit, which disposes this window; under Mono its
            // quit message ends only the dialog's loop, so the program is ended here.
            if (IsDisposed)
                Environment.Exit(0);
        }

        private void SetMapDir_Click(object sender, EventArgs e)
        {
            string CurDir = Directory.GetCurrentDirectory();
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.ShowDialog();
            // The folder dialog may change the current directory, so it is put back here.
            Directory.SetCurrentDirectory(CurDir);
            // An empty SelectedPath leaves whatever is already typed in the box as it is.
            if (FBD.SelectedPath != "")
            {
                MapDir.Text = FBD.SelectedPath;
            }
        }

        private void OpenCustomMap_Click(object sender, EventArgs e)
        {
            new CustomMap(mu, wc).Show();
        }

        private void OpenGPSFSdirViewer_Click(object sender, EventArgs e)
        {
            // The box's text is read when the button is clicked and passed as it stands, even when
            // empty.
            new GPSFSdirViewer(MapDir.Text).Show();
        }

        private void OpenGPSFSdirTester_Click(object sender, EventArgs e)
        {
            new GPSFSdirTester(MapDir.Text).Show();
        }

        private void OpenTileLevelPullMerge_Click(object sender, EventArgs e)
        {
            new TileLevelPullMerge(wc, UserAgent).Show();
        }

        private void OpenYumCruncher_Click(object sender, EventArgs e)
        {
            new YumCruncher().Show();
        }

        private void OpenVectorGeo_Click(object sender, EventArgs e)
        {
            new VectorGeo().Show();
        }

        private void OpenKMLpathToOSM_Click(object sender, EventArgs e)
        {
            new KMLpathToOSM().Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places a button at y = 40 + 30 * row, so rows 0 to 6 run from 40 to 220 and the last
        /// ends at 243, inside the 256-high client area; TabIndex 2 + row follows MapDir (0) and
        /// SetMapDir (1). It adds the button to Controls itself, which is why the form block below
        /// adds only the three top controls.
        /// </summary>
        private Button ScreenButton(string name, string text, int row, EventHandler click)
        {
            Button b = new Button();
            b.Location = new System.Drawing.Point(8, 40 + row * 30);
            b.Name = name;
            b.Size = new System.Drawing.Size(200, 23);
            b.TabIndex = 2 + row;
            b.Text = text;
            b.UseVisualStyleBackColor = true;
            b.Click += click;
            this.Controls.Add(b);
            return b;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.MapDir = new TextBox();
            this.SetMapDir = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 12);
            this.label1.Name = "label1";
            this.label1.Text = "Map dir";
            // 
            // MapDir
            // 
            this.MapDir.Location = new System.Drawing.Point(64, 8);
            this.MapDir.Name = "MapDir";
            this.MapDir.Size = new System.Drawing.Size(320, 20);
            this.MapDir.TabIndex = 0;
            // 
            // SetMapDir
            // 
            this.SetMapDir.Location = new System.Drawing.Point(392, 8);
            this.SetMapDir.Name = "SetMapDir";
            this.SetMapDir.Size = new System.Drawing.Size(75, 23);
            this.SetMapDir.TabIndex = 1;
            this.SetMapDir.Text = "Set Dir";
            this.SetMapDir.UseVisualStyleBackColor = true;
            this.SetMapDir.Click += new EventHandler(this.SetMapDir_Click);
            // 
            // screen buttons
            // 
            this.OpenCustomMap = ScreenButton("OpenCustomMap", "Custom Map", 0, this.OpenCustomMap_Click);
            this.OpenGPSFSdirViewer = ScreenButton("OpenGPSFSdirViewer", "GPSFS Viewer (map dir)", 1, this.OpenGPSFSdirViewer_Click);
            this.OpenGPSFSdirTester = ScreenButton("OpenGPSFSdirTester", "GPSFS Tester (map dir)", 2, this.OpenGPSFSdirTester_Click);
            this.OpenTileLevelPullMerge = ScreenButton("OpenTileLevelPullMerge", "Tile Level Pull / Merge", 3, this.OpenTileLevelPullMerge_Click);
            this.OpenYumCruncher = ScreenButton("OpenYumCruncher", "YUM Cruncher", 4, this.OpenYumCruncher_Click);
            this.OpenVectorGeo = ScreenButton("OpenVectorGeo", "Vector Geo", 5, this.OpenVectorGeo_Click);
            this.OpenKMLpathToOSM = ScreenButton("OpenKMLpathToOSM", "KML Path to OSM", 6, this.OpenKMLpathToOSM_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 256);
            this.Controls.Add(this.SetMapDir);
            this.Controls.Add(this.MapDir);
            this.Controls.Add(this.label1);
            this.Name = "MainForm";
            this.Text = "MapTiles";
            this.Load += new EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
