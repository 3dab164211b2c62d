/*
 * Sets up the main screen of a stock-count app. The constructor passes the RegUser and RegSN
 * settings to sysinfo.chkSN. It then makes sure the export folder and the database file exist, and
 * builds the StockRegion and StockInfo tables when the file is new. Finally it shows the device id
 * and the registration state read from sysinfo.RegSta. Function keys typed in the region box open
 * the other forms as modal dialogs, and only F2 gets the region text.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace privolin
{
	/// <summary>
	/// Main form: registration state, region field and the keys to the other forms.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbDevid;
		private System.Windows.Forms.Label lbRegSta;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtRegion;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.IContainer components = null;

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The instance is kept for getPID below, while the settings and RegSta are static
			// members of sysinfo.
			sysinfo my_sys = new sysinfo();
			sysinfo.RegUser = ConfigurationManager.AppSettings["RegUser"];
			sysinfo.RegSN = ConfigurationManager.AppSettings["RegSN"];
			my_sys.chkSN(sysinfo.RegUser, sysinfo.RegSN);

			// CreateDirectory does nothing when the folder already exists, so this runs safely on
			// every start.
			Directory.CreateDirectory(gParameters.ExpFile);
			// The schema is built only on the run that creates the file.
			if (!File.Exists(gParameters.DBFile))
			{
				string ls_dbl = "Data Source = " + gParameters.DBFile;
				SqlCeEngine engine = new SqlCeEngine(ls_dbl);
				engine.CreateDatabase();
				// The engine is disposed before a connection is opened on the same file.
				engine.Dispose();
				SqlCeConnection conn = new SqlCeConnection(ls_dbl);
				conn.Open();
				SqlCeCommand cmd = conn.CreateCommand();
				cmd.CommandText = "create table StockRegion (region nvarchar(10))";
				cmd.ExecuteNonQuery();
				cmd.CommandText = "create table StockInfo (region nvarchar(10), barcode nvarchar(30), qty int)";
				cmd.ExecuteNonQuery();
				cmd.Dispose();
				conn.Close();
				conn.Dispose();
			}

			this.lbDevid.Text = "设备编号:" + my_sys.getPID();
			this.lbRegSta.Text = sysinfo.RegSta ? "已注册" : "未注册(试用)";
		}

		private void txtRegion_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Any key not listed falls to default and is ignored.
			switch (e.KeyCode)
			{
				case Keys.F1:
					frmRegionSel lf_region = new frmRegionSel();
					lf_region.ShowDialog();
					break;
				case Keys.F2:
					frmStkList lf_list = new frmStkList();
					// The typed text goes in unchecked, so an empty box hands the list form an
					// empty region.
					lf_list.psRegion = this.txtRegion.Text;
					lf_list.ShowDialog();
					break;
				case Keys.F3:
					frmExport lf_exp = new frmExport();
					lf_exp.ShowDialog();
					break;
				case Keys.F4:
					frmDataDel lf_del = new frmDataDel();
					lf_del.ShowDialog();
					break;
				case Keys.Escape:
					this.Close();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbDevid = new System.Windows.Forms.Label();
			this.lbRegSta = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtRegion = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbDevid
			// 
			this.lbDevid.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.lbDevid.Location = new System.Drawing.Point(3, 10);
			this.lbDevid.Name = "lbDevid";
			this.lbDevid.Size = new System.Drawing.Size(234, 21);
			this.lbDevid.Text = "设备编号:";
			// 
			// lbRegSta
			// 
			this.lbRegSta.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.lbRegSta.Location = new System.Drawing.Point(3, 36);
			this.lbRegSta.Name = "lbRegSta";
			this.lbRegSta.Size = new System.Drawing.Size(234, 21);
			this.lbRegSta.Text = "未注册(试用)";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(3, 74);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 20);
			this.label2.Text = "区域:";
			// 
			// txtRegion
			// 
			this.txtRegion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.txtRegion.Location = new System.Drawing.Point(56, 70);
			this.txtRegion.Name = "txtRegion";
			this.txtRegion.Size = new System.Drawing.Size(119, 29);
			this.txtRegion.TabIndex = 0;
			this.txtRegion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtRegion_KeyDown);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(3, 110);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(234, 40);
			this.label3.Text = "F1区域管理 F2区域清单\nF3数据导出 F4清除 Esc退出";
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtRegion);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lbRegSta);
			this.Controls.Add(this.lbDevid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "frmMain";
			this.Text = "盘点";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
