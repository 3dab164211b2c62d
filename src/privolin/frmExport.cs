/*
 * A handheld-style form that exports stock-count totals from the StockInfo table in a SQL Server
 * CE database to text files. The constructor opens one connection and one shared command, which
 * every export method and the region-total handler reuse by clearing parameters and swapping
 * CommandText before each query. Load fills the region combo box and the overall total, and
 * function keys on the form or combo box start one of four exports. Each export writes one
 * "barcode, separator, summed quantity" line per group, and an unregistered install stops after
 * three rows.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace privolin
{
	public class frmExport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cboxRegion;
		private System.Windows.Forms.Label lbRegionQTY;
		private System.Windows.Forms.Label lbQTYall;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Directory or path prefix that every export file name starts with; the file name is
		/// appended to it directly.
		/// </summary>
		private string ls_expf = gParameters.ExpFile;
		private string ls_db = gParameters.DBFile;
		/// <summary>
		/// First file-name segment of every export, ahead of the region or TTL/TLR tag.
		/// </summary>
		private string is_hid = gParameters.sysHID;
		/// <summary>
		/// Tab until Load replaces it with gParameters.sysSEP; a comma also switches ExpAll and
		/// ExpAllRegion to code page 936 with a header line.
		/// </summary>
		private string ls_sep = "\t";

		/// <summary>
		/// Opened in the constructor and shared by every query on the form; it is closed only by
		/// the exit keys or the Closing handler.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeConnection conn = null;
		private System.Data.SqlServerCe.SqlCeEngine engine = null;
		private System.Data.SqlServerCe.SqlCeCommand cmd = null;
		private System.Data.SqlServerCe.SqlCeDataReader rdr = null;
		private bool ib_reg = false;

		public frmExport()
		{
			String connectionString;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The database path is used as-is in the connection string, so it must already point
			// to an existing .sdf file.
			connectionString = "Data Source = " + ls_db;
			engine = new SqlCeEngine(connectionString);
			conn = new SqlCeConnection(connectionString); 
			conn.Open();
			cmd = conn.CreateCommand();
		}

		/// <summary>
		/// Writes one file per region whose total quantity is above zero, with the outer reader on
		/// a separate command so the shared command can run the per-region queries while it is
		/// open.
		/// </summary>
		private void ExpAllRegion()
		{
			String ls_str,ls_file;
			string ls_region = "";
			string lsTxt = "";
			string ls_qty = "";

			SqlCeCommand tmpCmd = null;
			SqlCeDataReader tmpRdr = null;
			StreamWriter sw = null;

			int li_qty = 0;
			DialogResult dialogResult;

			dialogResult = MessageBox.Show("是否要分区导出全部的盘点数据?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if (dialogResult == DialogResult.No) return;
			
			tmpCmd = conn.CreateCommand();

			ls_str = DateTime.Now.ToString("yyyyMMdd");
		
			// HAVING drops regions whose summed quantity is zero or negative, so those get no
			// file.
			tmpCmd.CommandText = "SELECT region,sum(qty) FROM StockInfo group by region having sum(qty) > 0";

			tmpRdr = tmpCmd.ExecuteReader();
			while(tmpRdr.Read())
			{
				ls_region = tmpRdr.GetValue(0).ToString();
				cmd.Parameters.Clear();
				// The same @region parameter serves both the total query and the per-barcode query
				// below.
				cmd.Parameters.Add(new SqlCeParameter("@region", ls_region));
				cmd.CommandText = "SELECT sum(qty) FROM StockInfo where region like @region";  
				ls_qty = "Q" + cmd.ExecuteScalar().ToString();		
				// For prefix P, ID H1, region A1, total 120 the name is P + "H1-A1-" + yyyyMMdd +
				// "Q120.txt".
				ls_file = ls_expf + is_hid + "-"+ ls_region +"-" + ls_str + ls_qty + ".txt";
						
				// Reset per region so the trial limit counts rows within each file, not across
				// files.
				li_qty = 0;

				if (ls_sep.Equals(","))
				{
					sw = new StreamWriter(ls_file,false,Encoding.GetEncoding(936));
					sw.WriteLine("条形码,\t数量");
				}
				else
				{
					sw = new StreamWriter(ls_file);
				}

				//导出Ex格式
				cmd.CommandText = "SELECT barcode,sum(qty) FROM StockInfo where region = @region group by barcode having sum(qty) > 0";

				rdr = cmd.ExecuteReader();
				while (rdr.Read())
				{
					li_qty++;
					lsTxt = rdr.GetValue(0).ToString() + ls_sep + rdr.GetValue(1).ToString();					
					
					// Lines of two characters or fewer are skipped; with a tab separator an empty
					// barcode and quantity 5 gives "\t5" (length 2) and is dropped.
					if(lsTxt.Length > 2)sw.WriteLine(lsTxt);
					
					// Unregistered installs break out after the third row has been written, and
					// each remaining region file still gets its own three rows and its own
					// message.
					if (!sysinfo.RegSta && li_qty > 2) 
					{
						MessageBox.Show("此功能需注册后才可以使用.\n\n联系方式:\n电话:000-00000000\nQQ:10000\nMSN:support@vendor.example\n邮件:support@vendor.example","提示");
						break; //试用退出.
					}
				}
				rdr.Close();
				
				sw.Close();
				
			}

			tmpRdr.Close();
			tmpCmd.Dispose();
			MessageBox.Show("全盘数据分区导出完成,文件名为 [设备编号-区域编码-日期(YYYYMMDD)-Q数量.txt]'","提示");

			
		}
		/// <summary>
		/// Writes one file of per-barcode totals across all regions, tagged TTL in its name.
		/// </summary>
		private void ExpAll()
		{
			String ls_str,ls_file;
			string lsTxt = "";
			string ls_qty = "";
			int li_qty = 0;
			StreamWriter sw = null;

			DialogResult dialogResult;

			dialogResult = MessageBox.Show("是否要导出全部的盘点数据?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if (dialogResult == DialogResult.No) return;

			cmd.Parameters.Clear();
			cmd.CommandText = "SELECT sum(qty) FROM StockInfo";  
			// On an empty table SUM returns DBNull, which becomes "" here, giving a bare "Q" in
			// the file name.
			ls_qty = "Q" + cmd.ExecuteScalar().ToString();			
			
			ls_str = DateTime.Now.ToString("yyyyMMdd") + ls_qty;
			ls_file = ls_expf + is_hid + "-TTL-"+ ls_str + ".txt";
					
			if (ls_sep.Equals(","))
			{
				sw = new StreamWriter(ls_file,false,Encoding.GetEncoding(936));
				sw.WriteLine("条形码,\t数量");
			}
			else
			{
				sw = new StreamWriter(ls_file);
			}

			//导出Ex格式
			cmd.CommandText = "SELECT barcode,sum(qty) FROM StockInfo group by barcode having sum(qty) > 0";

			rdr = cmd.ExecuteReader();
			while (rdr.Read())
			{

				lsTxt = rdr.GetValue(0).ToString() + ls_sep + rdr.GetValue(1).ToString();
				
				li_qty++;

				if(lsTxt.Length > 2)sw.WriteLine(lsTxt);

				// The row counter is incremented before the write, yet the check comes after it,
				// so three rows reach the file before stopping.
				if (!sysinfo.RegSta && li_qty > 2) 
				{
					MessageBox.Show("此功能需注册后才可以使用.\n\n联系方式:\n电话:000-00000000\nQQ:10000\nMSN:support@vendor.example\n邮件:support@vendor.example","提示");
					break; //试用退出.
				}
			}
			rdr.Close();
			
			sw.Close();
			MessageBox.Show("全盘数据导出完成,文件名为 [设备编号-TTL-日期(YYYYMMDD)-Q数量.txt], 文件位置为:" + ls_file,"提示");

			
		}

		/// <summary>
		/// Writes one file with region, barcode and total per line, tagged TLR, always in the
		/// writer's default encoding and with no header regardless of separator.
		/// </summary>
		private void ExpAllReg()
		{
			String ls_str,ls_file;
			string lsTxt = "";
			string ls_qty = "";

			int li_qty = 0;
			DialogResult dialogResult;

			dialogResult = MessageBox.Show("是否要导出全部的盘点数据?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if (dialogResult == DialogResult.No) return;

			cmd.Parameters.Clear();
			cmd.CommandText = "SELECT sum(qty) FROM StockInfo";  
			ls_qty ="Q"+ cmd.ExecuteScalar().ToString();
			
			ls_str = DateTime.Now.ToString("yyyyMMdd") + ls_qty;
			ls_file = ls_expf + is_hid + "-TLR-"+ ls_str + ".txt";
			
			StreamWriter sw = new StreamWriter(ls_file);

			//导出Ex格式
			cmd.CommandText = "SELECT region,barcode,sum(qty) FROM StockInfo group by region,barcode having sum(qty) > 0";

			rdr = cmd.ExecuteReader();
			while (rdr.Read())
			{
				li_qty++;
				lsTxt = rdr.GetValue(0).ToString() + ls_sep + rdr.GetValue(1).ToString() + ls_sep + rdr.GetValue(2).ToString();
				if(lsTxt.Length > 2)sw.WriteLine(lsTxt);
				if (!sysinfo.RegSta && li_qty > 2) 
				{
					MessageBox.Show("此功能需注册后才可以使用.\n\n联系方式:\n电话:000-00000000\nQQ:10000\nMSN:support@vendor.example\n邮件:support@vendor.example","提示");
					break; //试用退出.
				}
			}
			rdr.Close();
			
			sw.Close();
			MessageBox.Show("全盘数据导出完成,文件名为 [设备编号-TLR-日期(YYYYMMDD)-Q数量.txt], 文件位置为:" + ls_file,"提示");

			
		}

		/// <summary>
		/// Exports the region typed or selected in the combo box; the text is used directly, so a
		/// value not in the list still runs and matches by LIKE.
		/// </summary>
		private void ExpRegion()
		{
			string ls_str,ls_file;
			string ls_region = cboxRegion.Text;
			string lsTxt = "";
			string ls_qty = "";

			int li_qty = 0;
			DialogResult dialogResult;

			if (ls_region.Length==0) 
			{
				MessageBox.Show("请选择区域.","提示");
				return;
			}

			dialogResult = MessageBox.Show("是否要导出 [" + ls_region + "] 区的盘点数据?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if (dialogResult == DialogResult.No) return;
			
			cmd.Parameters.Clear();
			cmd.Parameters.Add(new SqlCeParameter("@region", ls_region));
			// LIKE lets a region text containing % or _ match several regions, and both the total
			// and the rows below use the same match.
			cmd.CommandText = "SELECT sum(qty) FROM StockInfo where region like @region";  
			ls_qty = "Q" + cmd.ExecuteScalar().ToString();
			ls_str = DateTime.Now.ToString("yyyyMMdd") + ls_qty;
		

			ls_file = ls_expf + is_hid + "-" + ls_region + "-"+ ls_str + ".txt";
			StreamWriter sw = new StreamWriter(ls_file);

			//导出Ex格式
			cmd.CommandText = "SELECT barcode,sum(qty) FROM StockInfo where region like @region group by barcode  having sum(qty) > 0";

			rdr = cmd.ExecuteReader();
			while (rdr.Read())
			{
				lsTxt = rdr.GetValue(0).ToString() + ls_sep + rdr.GetValue(1).ToString();
				if(lsTxt.Length > 2)sw.WriteLine(lsTxt);
				li_qty++;
				if (!sysinfo.RegSta && li_qty > 2) 
				{
					MessageBox.Show("此功能需注册后才可以使用.\n\n联系方式:\n电话:000-00000000\nQQ:10000\nMSN:support@vendor.example\n邮件:support@vendor.example","提示");
					break; //试用退出.
				}
			}
			rdr.Close();
			sw.Close();
			MessageBox.Show("[" + ls_region + "] 区数据导出完成,文件名为 [设备编号-区域编号-日期(YYYYMMDD)-Q数量.txt],文件位置为:" + ls_file,"提示");

			
		}

		/// <summary>
		/// Shows the selected region's total; the length check skips empty text and any text longer
		/// than ten characters.
		/// </summary>
		private void cboxRegion_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			String ls_region = cboxRegion.Text;
			String ls_str;
			if (ls_region.Length == 0 || ls_region.Length > 10) return;		
			
			cmd.Parameters.Clear();
			cmd.Parameters.Add(new SqlCeParameter("@region", ls_region));
			cmd.CommandText = "SELECT sum(qty) FROM StockInfo where region = @region";  
			ls_str = cmd.ExecuteScalar().ToString();
			// An empty string here means SUM returned DBNull because the region has no rows.
			if (ls_str.Length == 0) ls_str = "0";
			lbRegionQTY.Text = "[ " + ls_region + " ] 区合计数:" + ls_str;

		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cboxRegion = new System.Windows.Forms.ComboBox();
			this.lbRegionQTY = new System.Windows.Forms.Label();
			this.lbQTYall = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cboxRegion
			// 
			this.cboxRegion.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.cboxRegion.Location = new System.Drawing.Point(71, 25);
			this.cboxRegion.Name = "cboxRegion";
			this.cboxRegion.Size = new System.Drawing.Size(132, 33);
			this.cboxRegion.TabIndex = 4;
			this.cboxRegion.SelectedIndexChanged += new System.EventHandler(this.cboxRegion_SelectedIndexChanged);
			this.cboxRegion.SelectedValueChanged += new System.EventHandler(this.cboxRegion_SelectedValueChanged);
			this.cboxRegion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboxRegion_KeyDown);
			// 
			// lbRegionQTY
			// 
			this.lbRegionQTY.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lbRegionQTY.Location = new System.Drawing.Point(4, 65);
			this.lbRegionQTY.Name = "lbRegionQTY";
			this.lbRegionQTY.Size = new System.Drawing.Size(233, 25);
			this.lbRegionQTY.Text = "区域合计数:0";
			// 
			// lbQTYall
			// 
			this.lbQTYall.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lbQTYall.Location = new System.Drawing.Point(3, 127);
			this.lbQTYall.Name = "lbQTYall";
			this.lbQTYall.Size = new System.Drawing.Size(219, 24);
			this.lbQTYall.Text = "全盘合计数:0";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(4, 30);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 24);
			this.label3.Text = "区域:";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(4, 90);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(233, 20);
			this.label2.Text = "[F5-导出选中区域]";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label4.Location = new System.Drawing.Point(4, 150);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(156, 20);
			this.label4.Text = "[F2-分区导出文件]";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label5.Location = new System.Drawing.Point(4, 166);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(182, 20);
			this.label5.Text = "[F3-全部导出(不含区)]";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label6.Location = new System.Drawing.Point(4, 184);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(235, 20);
			this.label6.Text = "[F4-全部导出(含区)]   Esc返回";
			// 
			// frmExport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lbQTYall);
			this.Controls.Add(this.lbRegionQTY);
			this.Controls.Add(this.cboxRegion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "frmExport";
			this.Text = "数据导出";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.frmExport_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmExport_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmExport_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Releases only designer components; the database objects are released by the exit keys
		/// and the Closing handler.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components!=null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Runs before any key handler, so the separator and region list are in place before an
		/// export can start.
		/// </summary>
		private void frmExport_Load(object sender, System.EventArgs e)
		{
			string sqlString = "select distinct region from StockInfo";
			ls_sep = gParameters.sysSEP;

            // Create a new data set
            System.Data.DataSet myDataSet = new System.Data.DataSet();

            // Create a data adapter for the StockInfo table
            System.Data.SqlServerCe.SqlCeDataAdapter myDataAdapter = new System.Data.SqlServerCe.SqlCeDataAdapter(sqlString, conn);

            // Use the data adapter to populate the StockInfo table in the data set
            try 
            {
                // On failure the form shows the message, closes, and rethrows, so the caller of
                // Load sees the exception.
                myDataAdapter.Fill(myDataSet, "StockInfo");
            } 
            catch (Exception ee)
            {
                MessageBox.Show("出错信息" + ee.Message);
                this.Close();
                throw;
            } 

            // Set a combo box to display the regions of the StockInfo table
			cboxRegion.DataSource = myDataSet.Tables[0];
			// Display and value both come from the region column, so cboxRegion.Text is the raw
			// region code used by the queries.
			cboxRegion.DisplayMember = "region";
			cboxRegion.ValueMember = "region";

			cmd.CommandText = "SELECT sum(qty) FROM StockInfo ";  
			// Uses the shared command with no parameters set yet, since Load is the first query
			// after construction.
			string ls_str = cmd.ExecuteScalar().ToString();  
			if (ls_str.Length == 0) ls_str = "0";
			lbQTYall.Text = "全盘合计数:" + ls_str;
			ib_reg = sysinfo.RegSta;
		}

		private void cboxRegion_SelectedValueChanged(object sender, System.EventArgs e)
		{
			
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Mirrors the form's key handling while the combo box has focus, adding Left as a second
		/// exit key and Enter as a shortcut for exporting the chosen region.
		/// </summary>
		private void cboxRegion_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode) 
			{
				case System.Windows.Forms.Keys.Left :
					// Closes and disposes the connection objects before closing the form; the
					// Closing handler then disposes them again.
					conn.Close();
					cmd.Dispose();
					engine.Dispose();
					conn.Dispose();
					this.Close();
					this.Dispose();
					break;
				case System.Windows.Forms.Keys.Escape :
					conn.Close();
					cmd.Dispose();
					engine.Dispose();
					conn.Dispose();
					this.Close();
					this.Dispose();
					break;		
				case System.Windows.Forms.Keys.F3 :
					ExpAll();
					break;
				case System.Windows.Forms.Keys.F4 :
					ExpAllReg();
					break;
				case System.Windows.Forms.Keys.F5 :
					ExpRegion();
					break;
				case System.Windows.Forms.Keys.F2 :
					ExpAllRegion();
					break;
				case System.Windows.Forms.Keys.Enter :
					ExpRegion();
					break;
			}
		}

		/// <summary>
		/// Form-level keys: Escape exits, F2 exports per region, F3 exports all totals without
		/// region, F4 exports all with region, F5 exports the chosen region.
		/// </summary>
		private void frmExport_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode) 
			{
				case System.Windows.Forms.Keys.Escape :
					conn.Close();
					cmd.Dispose();
					engine.Dispose();
					conn.Dispose();
					this.Close();
					this.Dispose();
					break;		
				case System.Windows.Forms.Keys.F3 :
					ExpAll();
					break;
				case System.Windows.Forms.Keys.F4 :
					ExpAllReg();
					break;
				case System.Windows.Forms.Keys.F5 :
					ExpRegion();
					break;
				case System.Windows.Forms.Keys.F2:
					ExpAllRegion();
					break;
			}
		}

		/// <summary>
		/// Runs on every close path, including the one started by the exit keys, releasing the
		/// command before the connection and engine.
		/// </summary>
		private void frmExport_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			cmd.Dispose();
			conn.Close();
			conn.Dispose();
			engine.Dispose();
		}


	}

}
