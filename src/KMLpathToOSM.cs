using System;
using System.Windows.Forms;
using System.IO;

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
            OpenFileDialog SaveFinal = new OpenFileDialog();
            SaveFinal.Filter = "KML File - Paths (*.kml)|*.kml";
            SaveFinal.ShowDialog();
            // The file dialog can change the working directory; restoring it keeps relative paths
            // elsewhere resolving as before.
            Directory.SetCurrentDirectory(CurDir);
            // Cancelling leaves FileName empty, so the previous path stays.
            if (SaveFinal.FileName != "")
            {
                FileMain.Text = SaveFinal.FileName;
            }
        }

        private void ToOSM_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Not even remotely done.");
        }
    }
}
