/*
 * Downloads a rectangular grid of map tiles from a URL template into a directory, stitches those
 * tiles into larger PNG images, and copies a tile directory with its tiles renumbered. The grid
 * parameters live in the form's text boxes. They are saved to the directory as dir.settings lines
 * of the form "#Name#value", where Name is a control's Name, so loading writes each value back
 * into the matching text box. Pulling names each tile "column_row" plus the suffix, and the merge
 * and shift steps both rely on that naming. Long operations run on the UI thread and call
 * Application.DoEvents so the progress text repaints.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace GMDL {
	public class TileLevelPullMerge : Form {
		string user_agent;
		/// <summary>
		/// Shared client passed in by the caller; its headers persist across downloads.
		/// </summary>
		private System.Net.WebClient wc;
		private TextBox Dir;
		private Button SetDir;
		private LinkLabel Cz;
		private LinkLabel Cy;
		private LinkLabel Cx;
		private TextBox CUSTOMurl;
		private TextBox Mzoom;
		private Label label1;
		private TextBox Mx;
		private Label label2;
		private TextBox My;
		private Label label3;
		private TextBox MxI;
		private Label label4;
		private TextBox MyI;
		private Label label5;
		private LinkLabel LayoutCSV;
		private Button PullLevel;
		private TextBox Prog;
		private Button MergeLevel;
		private Label label6;
		private TextBox MxS;
		private Label label7;
		private TextBox MyS;
		private Label label8;
		private TextBox ext;
		private Label label9;
		private Button AddDir;
		private TextBox MzF;
		private Label label10;
		private TextBox MxF;
		private Label label11;
		private TextBox MyF;
		private Label label12;
		private Label label13;
		private Label label14;
		private Label label15;
		private Button MoveUp;
		private TextBox MUx;
		private Label label16;
		private TextBox MUy;
		private Label label17;
		private Label label18;
		private Label label19;
		private GroupBox groupBox1;
		private System.ComponentModel.IContainer components=null;

		/// <summary>
		/// Takes the shared WebClient and the agent string that wcUA sends.
		/// </summary>
		public TileLevelPullMerge(System.Net.WebClient WC, string User_Agent) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			wc=WC;
			user_agent=User_Agent;
		}

		private void Cx_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Replaces the current selection, or inserts at the caret, with the placeholder that
			// PullLevel substitutes.
			CUSTOMurl.SelectedText="$x$";
		}

		private void Cy_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			CUSTOMurl.SelectedText="$y$";
		}

		private void Cz_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			CUSTOMurl.SelectedText="$z$";
		}
		/// <summary>
		/// Adds the User-Agent only while the client has no headers at all, so repeated calls add
		/// it once; if another header is already present, no agent is added.
		/// </summary>
		private void wcUA() {
			if(wc.Headers.Count==0)wc.Headers.Add("User-Agent",user_agent);
		}
		private void PullLevel_Click(object sender, System.EventArgs e) {
			Prog.Text="Working . . .";
			Application.DoEvents();

			DirectoryInfo di=new DirectoryInfo(Dir.Text);
			if(!di.Exists)di.Create();

			// Writes dir.settings first, without a message box, so the directory records the
			// parameters used for this pull.
			LayoutCSV_LinkClicked_Proc(false);

			int z=int.Parse(Mzoom.Text);
			int x1=int.Parse(Mx.Text);
			int y1=int.Parse(My.Text);
			int tileXinc=int.Parse(MxI.Text);
			int tileYinc=int.Parse(MyI.Text);
			int tileXspan=int.Parse(MxS.Text);
			int tileYspan=int.Parse(MyS.Text);


			int cnt=1;
			int total=tileXspan*tileYspan;
			int done=0;
			int error=0;
			// ty counts columns (x) and tx counts rows (y) from zero; the outer loop walks columns
			// and the inner loop walks rows.
			int tileX=tileXspan;
			int ty=0;
			while(tileX>0) {
				int tileY=tileYspan;
				int tx=0;

				while(tileY>0) {

					// For example, Mx=10, MxI=1 and ty=3 give x=13; My=20, MyI=-1 and tx=2 give
					// y=18.
					int x=x1+ty*tileXinc;
					int y=y1+tx*tileYinc;

					// Local names use grid indices, not server coordinates, so the merge step can
					// find tiles as "3_2" plus the suffix.
					string filename=ty.ToString()+"_"+tx.ToString()+ext.Text;
					string custom_filename=CUSTOMurl.Text;
					// The format strings pad numbers, e.g. 7 with "00" becomes "07".
					custom_filename=custom_filename.Replace("$x$",x.ToString(MxF.Text));
					custom_filename=custom_filename.Replace("$y$",y.ToString(MyF.Text));
					custom_filename=custom_filename.Replace("$z$",z.ToString(MzF.Text));


					Prog.Text=
						"On "+cnt.ToString()+
						" of "+total.ToString()+
						" ("+done.ToString()+" done, "+
						error.ToString()+" errors)";
					Application.DoEvents();
					cnt++;

					// Any existing file is skipped, including 0-byte placeholders, so a rerun
					// fetches only the tiles whose placeholders were deleted.
					if(!new FileInfo(Dir.Text+"\\"+filename).Exists) {
						try{
							wcUA();wc.DownloadFile(custom_filename,Dir.Text+"\\"+filename);
							
							// Decoding the bytes as a Bitmap throws for a non-image response,
							// which sends it to the catch block.
							Bitmap b=new Bitmap(new MemoryStream(File.ReadAllBytes(Dir.Text+"\\"+filename)));//hopefully catches 404 type pages too
							b.Dispose();
							done++;
						}catch{
							error++;
							// Any failure leaves an empty file, which marks the tile as missing.
							StreamWriter sw=new StreamWriter(Dir.Text+"\\"+filename,false);sw.Close();
						}
					}

					tileY--;tx++;

				}
				tileX--;ty++;
			}

			MessageBox.Show("Done: "+total.ToString()+" ("+done.ToString()+" done, "+error.ToString()+" errors)\n\n(you may wish to rerun to fill in the blanks, and delete 0 sized tiles prior to that)");
			Prog.Text="Done";
			Application.DoEvents();
		}

		private void MergeLevel_Click(object sender, System.EventArgs e) {

			// Output goes to a sibling "_MERGED" directory; an existing one stops the merge.
			DirectoryInfo di=new DirectoryInfo(Dir.Text+"_MERGED");
			if(di.Exists) {MessageBox.Show("Already there");return;}
			Prog.Text="Working . . .";
			Application.DoEvents();

			di.Create();



			string theFirstFile="";

			// Tile size is taken from the first listed file that doesn't start with '.', contains
			// '_', and isn't empty; dir.settings has no '_', so it is excluded.
			foreach(FileInfo fi in new DirectoryInfo(Dir.Text).GetFiles()) {
				if(theFirstFile==""){
					if(!fi.Name.StartsWith(".")){
						if(fi.Name.IndexOf("_")!=-1){
							if(fi.Length>0){
								theFirstFile=fi.Name;
							}
						}
					}
				}
			}

			Bitmap bmp=new Bitmap(Dir.Text+"/"+theFirstFile);
			int height=bmp.Height;
			int width=bmp.Width;
			bmp.Dispose();

			// Tiles per output image; 256-pixel tiles give 10000/256 = 39, so 39*256 = 9984
			// pixels.
			int chunkx=(10000/width);//device memory restrictions
			int chunky=(10000/height);//device memory restrictions

			// file_number is the first column of the current vertical strip; number names the
			// strip; save_index names the block within the strip.
			int file_number=0;
			int number=0;
			int save_index=0;
			int imgCnt=0;

			bool gogogo2=true;
			while(gogogo2) {

				int ychunk=0;
				save_index=0;

				bool gogogo=true;
				while(gogogo) {

					int xx=0;
					int yy;

					int maxx=0;
					int maxy=0;

					imgCnt=0;
					// The first pass counts tiles present in this block, 0-byte ones included, and
					// finds the furthest column and row, so the canvas covers only those.
					while(xx<chunkx) {
						yy=0;
						while(yy<chunky) {

							string searchfor=Dir.Text+"\\"+(file_number+xx).ToString()+"_"+(ychunk+yy).ToString()+ext.Text;
							FileInfo fith=new FileInfo(searchfor);
							if(fith.Exists) {

								imgCnt++;
								if(xx>maxx)maxx=xx;
								if(yy>maxy)maxy=yy;
							}
							yy++;
						}
						xx++;
					}

					if(imgCnt>0) {
						// For example, maxx=4 and maxy=2 with 256-pixel tiles give a 1280x768
						// canvas.
						Bitmap bmp2=new Bitmap(((maxx+1))*width,((maxy+1))*height);
						Rectangle destination=new Rectangle();
						Rectangle source=new Rectangle();
						Graphics g;
						xx=0;
						while(xx<chunkx) {
							yy=0;
							while(yy<chunky) {
								string searchfor=Dir.Text+"/"+(file_number+xx).ToString()+"_"+(ychunk+yy).ToString()+ext.Text;
								FileInfo fil=new FileInfo(searchfor);
								if(fil.Exists) {
									// Empty placeholders count toward imgCnt but aren't drawn, so
									// their area keeps the canvas's initial pixels.
									if(fil.Length>0) {
										Bitmap bmpT=new Bitmap(searchfor);
										source.Width=width;
										source.Height=height;
										destination.Width=width;
										destination.Height=height;
										destination.X=xx*width;
										int vidx=yy;
										destination.Y=vidx*height;

										g=Graphics.FromImage(bmp2);
										try{
											SolidBrush br=new SolidBrush(Color.Transparent);
											g.FillRectangle(br,destination);
											br.Dispose();
											g.DrawImage(bmpT,destination,source,GraphicsUnit.Pixel);
										}finally{
											if(g!=null)g.Dispose();
										}
										bmpT.Dispose();
									}
								}
								yy++;
							}
							xx++;
						}
						// Named strip_block.png, e.g. 0_0.png, 0_1.png.
						bmp2.Save(Dir.Text+"_MERGED/"+number.ToString()+"_"+save_index.ToString()+".png",System.Drawing.Imaging.ImageFormat.Png);
						bmp2.Dispose();
					}
					save_index++;

					ychunk+=chunky;

					// One wholly empty block of rows ends the current strip.
					if(imgCnt==0) {
						gogogo=false;
					}

				}
				number++;
				file_number+=chunkx;

				// The whole merge stops when a strip's very first block was empty, i.e. ychunk
				// advanced only once.
				if(imgCnt==0) {
					if(gogogo==false) {
						if(ychunk==chunky) {
							gogogo2=false;
						}
					}
				}
			}
			Prog.Text="Done";
			Application.DoEvents();
			MessageBox.Show("Done: "+Dir.Text+"_MERGED");
		}

		private void SetDir_Click(object sender, System.EventArgs e) {

			string w=Directory.GetCurrentDirectory();
			FolderBrowserDialog fdlg=new FolderBrowserDialog();

			fdlg.ShowDialog();
			// Puts the process working directory back as it was before the dialog.
			Directory.SetCurrentDirectory(w);
			if(fdlg.SelectedPath!="") {
				Dir.Text=fdlg.SelectedPath;
				// After a folder is picked, any dir.settings in it is loaded at once.
				AddDir_Click(new object(),new System.EventArgs());
			}

		}

		private void MoveUp_Click(object sender, System.EventArgs e) {

			if(Dir.Text!="") {
				DirectoryInfo di_from=new DirectoryInfo(Dir.Text);
				DirectoryInfo di_to=new DirectoryInfo(Dir.Text+"_SHIFTED");

				// Runs only when the source exists and no "_SHIFTED" copy exists yet.
				if(di_from.Exists && !di_to.Exists) {
					Prog.Text="Working . . .";
					Application.DoEvents();
					DirectoryInfo di=di_to;
					di.Create();

					int idx=int.Parse(MUx.Text);
					int idy=int.Parse(MUy.Text);

					foreach(FileInfo fi in di_from.GetFiles()) {
						string inFilename=fi.Name;

						if(inFilename=="dir.settings") {
							StreamReader sr=new StreamReader(Dir.Text+"\\dir.settings");
							StreamWriter sw=new StreamWriter(Dir.Text+"_SHIFTED"+"\\dir.settings");

							while(!sr.EndOfStream) {
								string l=sr.ReadLine();
								// Moving the origin back by shift×increment and growing the span
								// by the shift keeps every tile's coordinates; e.g. Mx=10, MxI=1,
								// MxS=5 and shift 2 give Mx=8 and MxS=7, and old tile 0_0 (x=10)
								// becomes 2_0 (8+2×1=10).
								if(l.StartsWith("#Mx#") || l.StartsWith("#MxS#") || l.StartsWith("#My#") || l.StartsWith("#MyS#")) {
									string varname=l.Substring(1,l.IndexOf("#",1)-1);
									string varvalue=l.Substring(l.LastIndexOf("#")+1,l.Length-1-l.LastIndexOf("#"));
									if(l.StartsWith("#Mx#"))sw.WriteLine("#"+varname+"#"+(int.Parse(varvalue)-(int.Parse(MxI.Text)*(idx))).ToString());
									if(l.StartsWith("#MxS#"))sw.WriteLine("#"+varname+"#"+(int.Parse(varvalue)+(idx)).ToString());

									if(l.StartsWith("#My#"))sw.WriteLine("#"+varname+"#"+(int.Parse(varvalue)-(int.Parse(MyI.Text)*(idy))).ToString());
									if(l.StartsWith("#MyS#"))sw.WriteLine("#"+varname+"#"+(int.Parse(varvalue)+(idy)).ToString());
								}else{
									sw.WriteLine(l);
								}
							}

							sr.Close();
							sw.Close();

						} else {

							// Every other file must be named "int_int" with an optional extension;
							// "3_2.png" with shift (2,1) becomes "5_3.png". Appending "." makes
							// extensionless names parse too.
							int file_x=int.Parse(inFilename.Substring(0,inFilename.IndexOf("_")));
							int file_y=int.Parse(inFilename.Substring(inFilename.IndexOf("_")+1,(inFilename+".").IndexOf(".")-1-inFilename.IndexOf("_")));

							string outFilename=(file_x+(idx)).ToString()+"_"+(file_y+(idy)).ToString();
							if(inFilename.IndexOf(".")!=-1) {
								outFilename+=inFilename.Substring(inFilename.IndexOf("."),inFilename.Length-inFilename.IndexOf("."));
							}

							// CopyTo without overwrite throws if the target name already exists.
							fi.CopyTo(Dir.Text+"_SHIFTED"+"\\"+outFilename);
						}
					}
					Prog.Text="Done";
					Application.DoEvents();
					MessageBox.Show("Done: "+Dir.Text+"_SHIFTED");
				}

			}



		}

		private void LayoutCSV_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			LayoutCSV_LinkClicked_Proc(true);
		}
		/// <summary>
		/// Overwrites dir.settings; each key equals a text box Name so AddDir can restore it.
		/// </summary>
		private void LayoutCSV_LinkClicked_Proc(bool do_msg) {
			DirectoryInfo di=new DirectoryInfo(Dir.Text);
			if(!di.Exists)di.Create();
			
			StreamWriter sw=new StreamWriter(Dir.Text+"\\dir.settings",false);
			sw.WriteLine("#ext#"+ext.Text);
			sw.WriteLine("#CUSTOMurl#"+CUSTOMurl.Text);
			sw.WriteLine("#Mzoom#"+Mzoom.Text);
			sw.WriteLine("#Mx#"+Mx.Text);
			sw.WriteLine("#My#"+My.Text);
			sw.WriteLine("#MzF#"+MzF.Text);
			sw.WriteLine("#MxF#"+MxF.Text);
			sw.WriteLine("#MyF#"+MyF.Text);
			sw.WriteLine("#MxI#"+MxI.Text);
			sw.WriteLine("#MyI#"+MyI.Text);
			sw.WriteLine("#MxS#"+MxS.Text);
			sw.WriteLine("#MyS#"+MyS.Text);
			sw.Close();

			if(do_msg) {
						MessageBox.Show("Done: "+Dir.Text+"\\dir.settings");
			}
		}

		/// <summary>
		/// The name is the text between the first two '#' characters.
		/// </summary>
		private void AddDir_Click(object sender, System.EventArgs e) {


			if(Dir.Text!="") {
				DirectoryInfo di=new DirectoryInfo(Dir.Text);
				if(di.Exists) {
					if(new FileInfo(Dir.Text+"\\dir.settings").Exists) {
						StreamReader sr=new StreamReader(Dir.Text+"\\dir.settings");
						while(!sr.EndOfStream){
							string l=sr.ReadLine();
							if(l.StartsWith("#")) {
								string varname=l.Substring(1,l.IndexOf("#",1)-1);
								// The value is the text after the second '#', so it may hold '#' itself.
								string varvalue=l.Substring(l.IndexOf("#",1)+1);

								// Only the form's top-level controls are searched, so MUx and MUy,
								// which sit inside groupBox1, are never set this way.
								foreach(Control c in Controls) {
									if(c.Name==varname)((TextBox)c).Text=varvalue;
								}
							}
						}
						sr.Close();
						MessageBox.Show("Loaded settings");
					}
				}

			}


		}

		protected override void Dispose(bool disposing) {
			if(disposing && components!=null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Default values set here: zoom 4, x inc 1, y inc -1, zoom format "0", x and y formats
		/// "00", and shifts 0.
		/// </summary>
		private void InitializeComponent() {
			this.Dir=new TextBox();
			this.SetDir=new Button();
			this.Cz=new LinkLabel();
			this.Cy=new LinkLabel();
			this.Cx=new LinkLabel();
			this.CUSTOMurl=new TextBox();
			this.Mzoom=new TextBox();
			this.label1=new Label();
			this.Mx=new TextBox();
			this.label2=new Label();
			this.My=new TextBox();
			this.label3=new Label();
			this.MxI=new TextBox();
			this.label4=new Label();
			this.MyI=new TextBox();
			this.label5=new Label();
			this.LayoutCSV=new LinkLabel();
			this.PullLevel=new Button();
			this.Prog=new TextBox();
			this.MergeLevel=new Button();
			this.label6=new Label();
			this.MxS=new TextBox();
			this.label7=new Label();
			this.MyS=new TextBox();
			this.label8=new Label();
			this.ext=new TextBox();
			this.label9=new Label();
			this.AddDir=new Button();
			this.MzF=new TextBox();
			this.label10=new Label();
			this.MxF=new TextBox();
			this.label11=new Label();
			this.MyF=new TextBox();
			this.label12=new Label();
			this.label13=new Label();
			this.label14=new Label();
			this.label15=new Label();
			this.MoveUp=new Button();
			this.MUx=new TextBox();
			this.label16=new Label();
			this.MUy=new TextBox();
			this.label17=new Label();
			this.label18=new Label();
			this.label19=new Label();
			this.groupBox1=new GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			// Dir
			//
			this.Dir.Location=new Point(8,40);
			this.Dir.Name="Dir";
			this.Dir.Size=new Size(296,20);
			this.Dir.TabIndex=7;
			//
			// SetDir
			//
			this.SetDir.Location=new Point(8,8);
			this.SetDir.Name="SetDir";
			this.SetDir.Size=new Size(72,23);
			this.SetDir.TabIndex=8;
			this.SetDir.Text="Set Dir";
			this.SetDir.UseVisualStyleBackColor=true;
			this.SetDir.Click+=new System.EventHandler(this.SetDir_Click);
			//
			// Cz
			//
			this.Cz.AutoSize=true;
			this.Cz.Location=new Point(56,88);
			this.Cz.Name="Cz";
			this.Cz.Size=new Size(24,13);
			this.Cz.TabIndex=12;
			this.Cz.TabStop=true;
			this.Cz.Text="$z$";
			this.Cz.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.Cz_LinkClicked);
			//
			// Cy
			//
			this.Cy.AutoSize=true;
			this.Cy.Location=new Point(32,88);
			this.Cy.Name="Cy";
			this.Cy.Size=new Size(24,13);
			this.Cy.TabIndex=11;
			this.Cy.TabStop=true;
			this.Cy.Text="$y$";
			this.Cy.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.Cy_LinkClicked);
			//
			// Cx
			//
			this.Cx.AutoSize=true;
			this.Cx.Location=new Point(8,88);
			this.Cx.Name="Cx";
			this.Cx.Size=new Size(24,13);
			this.Cx.TabIndex=10;
			this.Cx.TabStop=true;
			this.Cx.Text="$x$";
			this.Cx.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.Cx_LinkClicked);
			//
			// CUSTOMurl
			//
			this.CUSTOMurl.Location=new Point(8,104);
			this.CUSTOMurl.Multiline=true;
			this.CUSTOMurl.Name="CUSTOMurl";
			this.CUSTOMurl.Size=new Size(168,80);
			this.CUSTOMurl.TabIndex=9;
			//
			// Mzoom
			//
			this.Mzoom.Location=new Point(240,104);
			this.Mzoom.Name="Mzoom";
			this.Mzoom.Size=new Size(88,20);
			this.Mzoom.TabIndex=1207;
			this.Mzoom.Text="4";
			//
			// label1
			//
			this.label1.AutoSize=true;
			this.label1.Location=new Point(200,102);
			this.label1.Name="label1";
			this.label1.Size=new Size(32,13);
			this.label1.TabIndex=1204;
			this.label1.Text="zoom";
			//
			// Mx
			//
			this.Mx.Location=new Point(240,127);
			this.Mx.Name="Mx";
			this.Mx.Size=new Size(88,20);
			this.Mx.TabIndex=1208;
			//
			// label2
			//
			this.label2.AutoSize=true;
			this.label2.Location=new Point(200,125);
			this.label2.Name="label2";
			this.label2.Size=new Size(12,13);
			this.label2.TabIndex=1205;
			this.label2.Text="x";
			//
			// My
			//
			this.My.Location=new Point(240,150);
			this.My.Name="My";
			this.My.Size=new Size(88,20);
			this.My.TabIndex=1209;
			//
			// label3
			//
			this.label3.AutoSize=true;
			this.label3.Location=new Point(200,148);
			this.label3.Name="label3";
			this.label3.Size=new Size(12,13);
			this.label3.TabIndex=1206;
			this.label3.Text="y";
			//
			// MxI
			//
			this.MxI.Location=new Point(544,127);
			this.MxI.Name="MxI";
			this.MxI.Size=new Size(88,20);
			this.MxI.TabIndex=1212;
			this.MxI.Text="1";
			//
			// label4
			//
			this.label4.AutoSize=true;
			this.label4.Location=new Point(504,126);
			this.label4.Name="label4";
			this.label4.Size=new Size(29,13);
			this.label4.TabIndex=1210;
			this.label4.Text="x inc";
			//
			// MyI
			//
			this.MyI.Location=new Point(544,150);
			this.MyI.Name="MyI";
			this.MyI.Size=new Size(88,20);
			this.MyI.TabIndex=1213;
			this.MyI.Text="-1";
			//
			// label5
			//
			this.label5.AutoSize=true;
			this.label5.Location=new Point(504,149);
			this.label5.Name="label5";
			this.label5.Size=new Size(29,13);
			this.label5.TabIndex=1211;
			this.label5.Text="y inc";
			//
			// LayoutCSV
			//
			this.LayoutCSV.AutoSize=true;
			this.LayoutCSV.Location=new Point(424,224);
			this.LayoutCSV.Name="LayoutCSV";
			this.LayoutCSV.Size=new Size(74,13);
			this.LayoutCSV.TabIndex=1215;
			this.LayoutCSV.TabStop=true;
			this.LayoutCSV.Text="Save .settings";
			this.LayoutCSV.LinkClicked+=new LinkLabelLinkClickedEventHandler(this.LayoutCSV_LinkClicked);
			//
			// PullLevel
			//
			this.PullLevel.Location=new Point(424,240);
			this.PullLevel.Name="PullLevel";
			this.PullLevel.Size=new Size(75,23);
			this.PullLevel.TabIndex=1214;
			this.PullLevel.Text="Pull Level";
			this.PullLevel.UseVisualStyleBackColor=true;
			this.PullLevel.Click+=new System.EventHandler(this.PullLevel_Click);
			//
			// Prog
			//
			this.Prog.Location=new Point(88,256);
			this.Prog.Name="Prog";
			this.Prog.ReadOnly=true;
			this.Prog.Size=new Size(320,20);
			this.Prog.TabIndex=1216;
			//
			// MergeLevel
			//
			this.MergeLevel.Location=new Point(424,272);
			this.MergeLevel.Name="MergeLevel";
			this.MergeLevel.Size=new Size(75,23);
			this.MergeLevel.TabIndex=1217;
			this.MergeLevel.Text="Merge Level";
			this.MergeLevel.UseVisualStyleBackColor=true;
			this.MergeLevel.Click+=new System.EventHandler(this.MergeLevel_Click);
			//
			// label6
			//
			this.label6.AutoSize=true;
			this.label6.Location=new Point(8,256);
			this.label6.Name="label6";
			this.label6.Size=new Size(51,13);
			this.label6.TabIndex=1219;
			this.label6.Text="Progress:";
			//
			// MxS
			//
			this.MxS.Location=new Point(688,127);
			this.MxS.Name="MxS";
			this.MxS.Size=new Size(88,20);
			this.MxS.TabIndex=1222;
			//
			// label7
			//
			this.label7.AutoSize=true;
			this.label7.Location=new Point(640,126);
			this.label7.Name="label7";
			this.label7.Size=new Size(38,13);
			this.label7.TabIndex=1220;
			this.label7.Text="x span";
			//
			// MyS
			//
			this.MyS.Location=new Point(688,150);
			this.MyS.Name="MyS";
			this.MyS.Size=new Size(88,20);
			this.MyS.TabIndex=1223;
			//
			// label8
			//
			this.label8.AutoSize=true;
			this.label8.Location=new Point(640,149);
			this.label8.Name="label8";
			this.label8.Size=new Size(38,13);
			this.label8.TabIndex=1221;
			this.label8.Text="y span";
			//
			// ext
			//
			this.ext.Location=new Point(168,216);
			this.ext.Name="ext";
			this.ext.Size=new Size(88,20);
			this.ext.TabIndex=1225;
			//
			// label9
			//
			this.label9.AutoSize=true;
			this.label9.Location=new Point(8,219);
			this.label9.Name="label9";
			this.label9.Size=new Size(152,13);
			this.label9.TabIndex=1224;
			this.label9.Text="Suffix (eg .png but don't need):";
			//
			// AddDir
			//
			this.AddDir.Location=new Point(232,8);
			this.AddDir.Name="AddDir";
			this.AddDir.Size=new Size(72,23);
			this.AddDir.TabIndex=1226;
			this.AddDir.Text="Load Dir";
			this.AddDir.UseVisualStyleBackColor=true;
			this.AddDir.Click+=new System.EventHandler(this.AddDir_Click);
			//
			// MzF
			//
			this.MzF.Location=new Point(408,104);
			this.MzF.Name="MzF";
			this.MzF.Size=new Size(88,20);
			this.MzF.TabIndex=1230;
			this.MzF.Text="0";
			//
			// label10
			//
			this.label10.AutoSize=true;
			this.label10.Location=new Point(336,104);
			this.label10.Name="label10";
			this.label10.Size=new Size(64,13);
			this.label10.TabIndex=1227;
			this.label10.Text="zoom format";
			//
			// MxF
			//
			this.MxF.Location=new Point(408,127);
			this.MxF.Name="MxF";
			this.MxF.Size=new Size(88,20);
			this.MxF.TabIndex=1231;
			this.MxF.Text="00";
			//
			// label11
			//
			this.label11.AutoSize=true;
			this.label11.Location=new Point(336,127);
			this.label11.Name="label11";
			this.label11.Size=new Size(44,13);
			this.label11.TabIndex=1228;
			this.label11.Text="x format";
			//
			// MyF
			//
			this.MyF.Location=new Point(408,150);
			this.MyF.Name="MyF";
			this.MyF.Size=new Size(88,20);
			this.MyF.TabIndex=1232;
			this.MyF.Text="00";
			//
			// label12
			//
			this.label12.AutoSize=true;
			this.label12.Location=new Point(336,150);
			this.label12.Name="label12";
			this.label12.Size=new Size(44,13);
			this.label12.TabIndex=1229;
			this.label12.Text="y format";
			//
			// label13
			//
			this.label13.AutoSize=true;
			this.label13.Location=new Point(640,182);
			this.label13.Name="label13";
			this.label13.Size=new Size(172,13);
			this.label13.TabIndex=1233;
			this.label13.Text="Note: span is actual number of tiles";
			//
			// label14
			//
			this.label14.AutoSize=true;
			this.label14.Location=new Point(200,182);
			this.label14.Name="label14";
			this.label14.Size=new Size(126,13);
			this.label14.TabIndex=1234;
			this.label14.Text="Note: Top Left tile values";
			//
			// label15
			//
			this.label15.AutoSize=true;
			this.label15.Location=new Point(504,248);
			this.label15.Name="label15";
			this.label15.Size=new Size(362,13);
			this.label15.TabIndex=1235;
			this.label15.Text="Note: no download error handling, delete the 0 byte files by hand and re-run";
			//
			// MoveUp
			//
			this.MoveUp.Location=new Point(8,16);
			this.MoveUp.Name="MoveUp";
			this.MoveUp.Size=new Size(72,23);
			this.MoveUp.TabIndex=1240;
			this.MoveUp.Text="Move Up";
			this.MoveUp.UseVisualStyleBackColor=true;
			this.MoveUp.Click+=new System.EventHandler(this.MoveUp_Click);
			//
			// MUx
			//
			this.MUx.Location=new Point(144,24);
			this.MUx.Name="MUx";
			this.MUx.Size=new Size(88,20);
			this.MUx.TabIndex=1238;
			this.MUx.Text="0";
			//
			// label16
			//
			this.label16.AutoSize=true;
			this.label16.Location=new Point(96,22);
			this.label16.Name="label16";
			this.label16.Size=new Size(34,13);
			this.label16.TabIndex=1236;
			this.label16.Text="x shift";
			//
			// MUy
			//
			this.MUy.Location=new Point(144,47);
			this.MUy.Name="MUy";
			this.MUy.Size=new Size(88,20);
			this.MUy.TabIndex=1239;
			this.MUy.Text="0";
			//
			// label17
			//
			this.label17.AutoSize=true;
			this.label17.Location=new Point(96,45);
			this.label17.Name="label17";
			this.label17.Size=new Size(34,13);
			this.label17.TabIndex=1237;
			this.label17.Text="y shift";
			//
			// label18
			//
			this.label18.Location=new Point(248,24);
			this.label18.Name="label18";
			this.label18.Size=new Size(272,40);
			this.label18.TabIndex=1241;
			this.label18.Text="Note: only 0 and positive numbers (shifts down and right from top left origin, change span to expand in other directions). Uses x inc and y inc from below.";
			//
			// label19
			//
			this.label19.AutoSize=true;
			this.label19.Location=new Point(504,280);
			this.label19.Name="label19";
			this.label19.Size=new Size(335,13);
			this.label19.TabIndex=1242;
			this.label19.Text="Note: into 10k x 10k tiles (or less), CS3 works well for further assembly";
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.MoveUp);
			this.groupBox1.Controls.Add(this.label17);
			this.groupBox1.Controls.Add(this.label18);
			this.groupBox1.Controls.Add(this.MUy);
			this.groupBox1.Controls.Add(this.label16);
			this.groupBox1.Controls.Add(this.MUx);
			this.groupBox1.Location=new Point(376,0);
			this.groupBox1.Name="groupBox1";
			this.groupBox1.Size=new Size(528,72);
			this.groupBox1.TabIndex=1243;
			this.groupBox1.TabStop=false;
			this.groupBox1.Text="Shift an existing directory";
			//
			// TileLevelPullMerge
			//
			this.AutoScaleDimensions=new SizeF(6F,13F);
			this.AutoScaleMode=AutoScaleMode.Font;
			this.AutoScroll=true;
			this.ClientSize=new Size(910,313);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label19);
			this.Controls.Add(this.label15);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.MzF);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.MxF);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.MyF);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.AddDir);
			this.Controls.Add(this.ext);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.MxS);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.MyS);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.MergeLevel);
			this.Controls.Add(this.Prog);
			this.Controls.Add(this.LayoutCSV);
			this.Controls.Add(this.PullLevel);
			this.Controls.Add(this.MxI);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.MyI);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Mzoom);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Mx);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.My);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.Cz);
			this.Controls.Add(this.Cy);
			this.Controls.Add(this.Cx);
			this.Controls.Add(this.CUSTOMurl);
			this.Controls.Add(this.Dir);
			this.Controls.Add(this.SetDir);
			this.Name="TileLevelPullMerge";
			this.Text="TileLevelPullMerge";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
