/*
 * Decides while being constructed whether to block the application based on the machine's public
 * IP address. If config.txt has BAN= entries, it downloads a page from an IP-lookup service, takes
 * the address from the text before the closing title tag, and compares it with each banned prefix.
 * Only on a match is the dialog built and shown modally; its Exit button ends the whole
 * application. Otherwise, including after any download or parsing failure, the form disposes
 * itself without appearing.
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
	/// Summary description for TOScompliance.
	/// </summary>
	public class TOScompliance : System.Windows.Forms.Form
	{
		private System.Net.WebClient wc;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label thisIP;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button bExit;

		private System.ComponentModel.Container components = null;

		public TOScompliance(WebClient WC)
		{
			wc = WC;

			string thisip = "";
			bool ban = false;

			if(new FileInfo("config.txt").Exists)
			{
				StreamReader s = new StreamReader("config.txt");
				// Spaces are removed and the text uppercased, so "ban = 10" and "BAN=10" match
				// alike.
				string config = s.ReadToEnd().Replace(" ","").ToUpper();
				s.Close();

				// This pre-check only asks whether some entry begins with a digit from 1 to 9
				// before contacting the network; the loop below then reads every entry.
				if(config.IndexOf("BAN=1") !=-1 || config.IndexOf("BAN=2") !=-1 || config.IndexOf("BAN=3") !=-1 || config.IndexOf("BAN=4") !=-1 || config.IndexOf("BAN=5") !=-1 ||
					config.IndexOf("BAN=6") !=-1 || config.IndexOf("BAN=7") !=-1 || config.IndexOf("BAN=8") !=-1 || config.IndexOf("BAN=9") !=-1)
				{
					try
					{
						string result = wc.DownloadString("http://www.whatismyip.com");
						thisip = result.Substring(0, result.IndexOf("</TITLE>"));
						// The address is taken as the last space-separated word of the page title.
						thisip = thisip.Substring(thisip.LastIndexOf(" ")+1, thisip.Length-1-thisip.LastIndexOf(" "));

						int index = config.IndexOf("BAN=");
						while(index != -1)
						{
							index += 4;
							// Each entry runs from after BAN= to the next '#'; an entry without a
							// '#' throws, and the empty catch then ends the check.
							string banned = config.Substring(index, config.IndexOf("#", index) - index);

							// Matching is a plain string prefix test on the address text.
							if(thisip.StartsWith(config.Substring(index, config.IndexOf("#", index) - index)))
								ban = true;
							
							index = config.IndexOf("BAN=", index);
						}
					}
					catch{}
				}
			}

			if(ban)
			{
				InitializeComponent();
				thisIP.Text = thisip;
				// ShowDialog blocks inside the constructor; with ControlBox off, Exit is the only
				// way out of the dialog.
				this.ShowDialog();
			}
			else
			{
				this.Dispose();
			}
		}

		private void bExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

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
			this.label3 = new System.Windows.Forms.Label();
			this.thisIP = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.bExit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(16, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(206, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "You can edit compliance rules in config.txt";
			// 
			// thisIP
			// 
			this.thisIP.AutoSize = true;
			this.thisIP.Location = new System.Drawing.Point(16, 64);
			this.thisIP.Name = "thisIP";
			this.thisIP.Size = new System.Drawing.Size(17, 13);
			this.thisIP.TabIndex = 6;
			this.thisIP.Text = "IP";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(308, 40);
			this.label1.TabIndex = 5;
			this.label1.Text = "Your IP (below) is in a range that is believed to be located in a jurisdiction whe" +
				"re running this application would violate the TOS of the websites it queries.";
			// 
			// bExit
			// 
			this.bExit.Location = new System.Drawing.Point(16, 88);
			this.bExit.Name = "bExit";
			this.bExit.Size = new System.Drawing.Size(75, 23);
			this.bExit.TabIndex = 4;
			this.bExit.Text = "Exit";
			this.bExit.UseVisualStyleBackColor = true;
			this.bExit.Click += new System.EventHandler(this.bExit_Click);
			// 
			// TOScompliance
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(350, 149);
			this.ControlBox = false;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.thisIP);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.bExit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "TOScompliance";
			this.Text = "TOS Compliance";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
