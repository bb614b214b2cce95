namespace GMDL {
    partial class KMLpathToOSM {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.ToOSM = new System.Windows.Forms.Button();
            this.FileMain = new System.Windows.Forms.TextBox();
            this.SetKML = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ToOSM
            // 
            this.ToOSM.Location = new System.Drawing.Point( 432, 8 );
            this.ToOSM.Name = "ToOSM";
            this.ToOSM.Size = new System.Drawing.Size( 88, 23 );
            this.ToOSM.TabIndex = 8;
            this.ToOSM.Text = "To OSM";
            this.ToOSM.UseVisualStyleBackColor = true;
            this.ToOSM.Click += new System.EventHandler( this.ToOSM_Click );
            // 
            // FileMain
            // 
            this.FileMain.Location = new System.Drawing.Point( 104, 8 );
            this.FileMain.Name = "FileMain";
            this.FileMain.Size = new System.Drawing.Size( 320, 20 );
            this.FileMain.TabIndex = 7;
            // 
            // SetKML
            // 
            this.SetKML.Location = new System.Drawing.Point( 8, 8 );
            this.SetKML.Name = "SetKML";
            this.SetKML.Size = new System.Drawing.Size( 88, 23 );
            this.SetKML.TabIndex = 6;
            this.SetKML.Text = "Set KML";
            this.SetKML.UseVisualStyleBackColor = true;
            this.SetKML.Click += new System.EventHandler( this.SetKML_Click );
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point( 104, 48 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 318, 13 );
            this.label1.TabIndex = 9;
            this.label1.Text = "Name is road type (1 main, 2 lesser, etc.), description is road name";
            // 
            // KMLpathToOSM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 532, 77 );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.ToOSM );
            this.Controls.Add( this.FileMain );
            this.Controls.Add( this.SetKML );
            this.Name = "KMLpathToOSM";
            this.Text = "KMLpathToOSM";
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button ToOSM;
        private System.Windows.Forms.TextBox FileMain;
        private System.Windows.Forms.Button SetKML;
        private System.Windows.Forms.Label label1;
    }
}
