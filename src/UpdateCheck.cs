/*
 * Checks for a newer release while being constructed, unless config.txt contains UPDATE=0. It
 * downloads a text file whose first line is a version name and whose remainder is a download
 * address, then compares that name with the running version as strings. If the remote name sorts
 * later, the dialog shows the name and address modally. Otherwise, including after any download or
 * parsing failure, the form disposes itself unseen.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;

namespace GMDL
{
	/// <summary>
	/// Summary description for Update.
	/// </summary>
	public class UpdateCheck : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button GetIt;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label getURL;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label getName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Net.WebClient wc;

		#region Windows Form Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GetIt = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.getURL = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.getName = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// GetIt
			// 
			this.GetIt.Location = new System.Drawing.Point(16, 160);
			this.GetIt.Name = "GetIt";
			this.GetIt.Size = new System.Drawing.Size(75, 23);
			this.GetIt.TabIndex = 0;
			this.GetIt.Text = "Get It";
			this.GetIt.UseVisualStyleBackColor = true;
			this.GetIt.Click += new System.EventHandler(this.GetIt_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(308, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "A newer version seems to be available, at the following location:";
			// 
			// getURL
			// 
			this.getURL.AutoSize = true;
			this.getURL.Location = new System.Drawing.Point(16, 40);
			this.getURL.Name = "getURL";
			this.getURL.Size = new System.Drawing.Size(29, 13);
			this.getURL.TabIndex = 2;
			this.getURL.Text = "URL";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(16, 192);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(192, 13);
			this.label3.TabIndex = 3;
			this.label3.Text = "You can disable this check in config.txt";
			// 
			// getName
			// 
			this.getName.AutoSize = true;
			this.getName.Location = new System.Drawing.Point(16, 64);
			this.getName.Name = "getName";
			this.getName.Size = new System.Drawing.Size(38, 13);
			this.getName.TabIndex = 4;
			this.getName.Text = "NAME";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(15, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(308, 40);
			this.label2.TabIndex = 5;
			this.label2.Text = "This may also mean that there is a newer version of Map This! or that there are s" +
				"ome notes that you should read, so you may want to visit:";
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(16, 136);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(145, 13);
			this.linkLabel1.TabIndex = 6;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://homepage.example/";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// UpdateCheck
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(338, 218);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.getName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.getURL);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.GetIt);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "UpdateCheck";
			this.Text = "Update Check";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.Container components = null;

		public UpdateCheck(string this_version,WebClient WC)
		{
			wc = WC;

			bool please = true;

			if(new FileInfo("config.txt").Exists)
			{
				StreamReader sr = new StreamReader("config.txt");
				// Spaces are removed and the text uppercased, so "update = 0" also turns the check
				// off.
				if(sr.ReadToEnd().Replace(" ","").ToUpper().IndexOf("UPDATE=0") != -1) please = false;
				sr.Close();
			}

			if(please)
			{
				string url = "";
				string name = "";

				try
				{
					string results = wc.DownloadString("http://updates.example/psp/gmdl.txt");
					// A response without a newline makes IndexOf return -1, so Substring throws
					// and the catch leaves url empty.
					name = results.Substring(0, results.IndexOf("\n"));
					string rest = results.Substring(results.IndexOf("\n")+1, results.Length-1-results.IndexOf("\n"));


					// Null characters are stripped first; the comparison is string ordering, not
					// numeric, so "1.10" sorts before "1.9".
					if(string.Compare(this_version,name.Replace("\0",""))<0)
						url = rest;
				}
				catch{}

				// An empty url covers both an up-to-date version and a failed download.
				if(url != "")
				{
					InitializeComponent();
					this.Text = this_version;
					getURL.Text = url;
					getName.Text = name;
					this.ShowDialog();
				}
				else
				{
					this.Dispose();
				}
			}
			else
			{
				this.Dispose();
			}
		}

		/// <summary>
		/// The address is handed to the shell only if it parses as an absolute http or https URI;
		/// the application exits whether or not it was opened.
		/// </summary>
		private void GetIt_Click(object sender, System.EventArgs e)
		{
			Uri target;
			if(Uri.TryCreate(getURL.Text.Trim(), UriKind.Absolute, out target) &&
				(target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
			{
				System.Diagnostics.Process p = new System.Diagnostics.Process();
				p.StartInfo.FileName = target.AbsoluteUri;
				p.Start();
			}
			Application.Exit();
		}

		/// <summary>
		/// Opens the link label's fixed text through the shell.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = linkLabel1.Text;
			p.Start();
		}
	}
}
