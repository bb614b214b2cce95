/*
 * Shows a caller's bitmap stretched into a 512 by 512 window with no control box, so clicking the
 * picture closes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GMDL
{
    public class CustomMapZoom : Form
    {
        private PictureBox SourceImage;
        private IContainer components = null;

        public CustomMapZoom(Bitmap image)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates SourceImage; the bitmap is stretched
            // to 512 by 512 whatever its size.
            SourceImage.Image = image;
        }


        private void SourceImage_Click(object sender, EventArgs e)
        {
            this.Close();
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
            this.SourceImage = new PictureBox();
            ((ISupportInitialize)(this.SourceImage)).BeginInit();
            this.SuspendLayout();
            // 
            // SourceImage
            // 
            this.SourceImage.Location = new Point(0, 0);
            this.SourceImage.Name = "SourceImage";
            this.SourceImage.Size = new Size(512, 512);
            this.SourceImage.SizeMode = PictureBoxSizeMode.StretchImage;
            this.SourceImage.TabIndex = 2;
            this.SourceImage.TabStop = false;
            this.SourceImage.Click += new EventHandler(this.SourceImage_Click);
            // 
            // CustomMapZoom
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(512, 512);
            this.ControlBox = false;
            this.Controls.Add(this.SourceImage);
            this.Name = "CustomMapZoom";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Click picture to close";
            ((ISupportInitialize)(this.SourceImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
