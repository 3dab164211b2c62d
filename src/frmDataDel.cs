/*
 * Form for deleting stock-count rows from the StockInfo table of a SQL Server Compact database,
 * either for every region or for one chosen region, while showing quantity totals. The constructor
 * opens one connection and one command, and every query on the form reuses that shared command.
 * Load fills the region combo box with distinct regions and shows the overall sum. Picking a
 * region shows that region's sum. Keys start the actions: F2 (or Enter in the combo box) deletes
 * one region, F3 deletes everything, and Escape (or Left in the combo box) closes the form. The
 * Closing handler releases the database objects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.ComponentModel;

namespace privolin
{
	public class frmDataDel : System.Windows.Forms.Form
	{

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Export folder whose .txt files are deleted along with the matching rows.
		/// </summary>
		string ls_expf = gParameters.ExpFile;
		string ls_db = gParameters.DBFile;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lbQTYall;
		private System.Windows.Forms.Label lbRegionQTY;
		private System.Windows.Forms.ComboBox cboxRegion;
		private System.Windows.Forms.Label label4;
		SqlCeConnection conn=null;
		SqlCeEngine engine=null;
		SqlCeCommand cmd=null;

		public frmDataDel()
		{
			
			string strdb;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			strdb="Data Source = "+ ls_db;
			engine=new SqlCeEngine(strdb);
			conn=new SqlCeConnection(strdb);
			conn.Open();
			cmd=conn.CreateCommand();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Asks first, with No as the default button; on Yes removes every StockInfo row and every
		/// .txt file in the export folder, then sets both totals to 0 without querying again.
		/// </summary>
		private void DelAll()
		{
			DialogResult dlgr;

			dlgr=MessageBox.Show("是否要删除所有的盘点数据?","提示",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
			if (dlgr==DialogResult.Yes)
			{
				cmd.CommandText="delete from StockInfo";
				cmd.ExecuteNonQuery();
				lbRegionQTY.Text="区域合计数量:0";
				lbQTYall.Text="全盘合计数量:0";
				string [] fileEntries = System.IO.Directory.GetFiles(ls_expf,"*.txt");
				foreach(string fileName in fileEntries)
					System.IO.File.Delete(fileName);

			}

		}

		private void btnDelAll_Click(object sender, System.EventArgs e)
		{
			DialogResult dlgr;

			dlgr=MessageBox.Show("是否要删除所有的盘点数据?","提示",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
			if (dlgr==DialogResult.Yes)
			{
				cmd.CommandText="delete from StockInfo";
				cmd.ExecuteNonQuery();
				lbRegionQTY.Text="区域合计数量:0";
				lbQTYall.Text="全盘合计数量:0";

			}
				
		}

		/// <summary>
		/// An empty region shows a prompt and deletes nothing. On Yes it deletes that region's rows
		/// and its export files, binds the combo box again to the remaining regions, and recomputes
		/// the overall total.
		/// </summary>
		private void DelRegion()
		{
			string qtyInt="0";
			string expa;	//导出文件名
			DialogResult dlgr;
			string sql;
			DataSet ds;
			SqlCeDataAdapter sda;
			
			if (cboxRegion.Text.Length==0)
			{
				MessageBox.Show("请选择区域.","提示");
			}else{
				dlgr=MessageBox.Show("是否要删除 [ "+cboxRegion.Text+" ] 区所有的盘点数据?","提示",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
				if (dlgr==DialogResult.Yes)
				{
					cmd.CommandText="delete from StockInfo where region =@region";
					cmd.Parameters.Clear();
					cmd.Parameters.Add(new SqlCeParameter("@region",cboxRegion.Text));
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();

					//删除文件
					expa=cboxRegion.Text+"-*.txt";
					string [] fileEntries = System.IO.Directory.GetFiles(ls_expf,expa);
					foreach(string fileName in fileEntries)
						System.IO.File.Delete(fileName);

					sql="select distinct region from StockInfo";
					ds=new DataSet();
					sda = new SqlCeDataAdapter(sql,conn);
					try
					{
						sda.Fill(ds,"StockInfo");
					}
					catch(Exception ex)
					{
						MessageBox.Show("出错信息"+ex.Message);
						Close();
						// The message is shown and the form closed, but the exception still
						// reaches the key handler that called this method.
						throw;
					}
					cboxRegion.DataSource=ds.Tables[0];
					cboxRegion.DisplayMember="region";
					cboxRegion.ValueMember="region";
	
					cmd.CommandText="SELECT sum(qty) FROM StockInfo ";
					// After binding again, empty text means no regions remain, so both totals are
					// 0 and the sum query is skipped.
					if (cboxRegion.Text.Length==0)
					{
						lbRegionQTY.Text="区域合计数量:0";
						lbQTYall.Text="全盘合计数量:0";
						return ;
					}
					qtyInt=cmd.ExecuteScalar().ToString();
					// SUM over no rows returns DBNull, whose ToString is empty, so it is shown as
					// 0.
					if (qtyInt.Length==0) qtyInt="0";
					lbQTYall.Text="全盘合计数量:"+qtyInt;
					return;
				}
			}
		}

		private void cboxRegion_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string region;
			region=cboxRegion.Text;
			// An empty region, or one longer than 10 characters, skips the query and shows 0.
			if (region.Length==0 || region.Length>10)
			{
				lbRegionQTY.Text="[ "+region+" ] 区\n合计数量:0";
				return ;
			}
			cmd.CommandText="SELECT sum(qty) FROM StockInfo where region = @region";
			cmd.Parameters.Clear();
			cmd.Parameters.Add(new SqlCeParameter("@region",region));
			lbRegionQTY.Text="[ "+region+" ] 区\n合计数量:"+cmd.ExecuteScalar().ToString();
			cmd.Parameters.Clear();
		}

		/// <summary>
		/// Binds the combo box to the distinct regions and shows the sum of every row's qty.
		/// </summary>
		private void frmDataDel_Load(object sender, System.EventArgs e)
		{
			string qtyInt;
			string sql="select distinct region from StockInfo";
			DataSet ds=new DataSet();
			SqlCeDataAdapter sda = new SqlCeDataAdapter(sql,conn);
			try
			{
				sda.Fill(ds,"StockInfo");
			}
			catch(Exception ex)
			{
				MessageBox.Show("出错信息"+ex.Message);
				Close();
				throw;
			}
			cboxRegion.DataSource=ds.Tables[0];
			cboxRegion.DisplayMember="region";
			cboxRegion.ValueMember="region";
	
			cmd.CommandText="SELECT sum(qty) FROM StockInfo ";
			qtyInt=cmd.ExecuteScalar().ToString();
			if (qtyInt.Length==0) qtyInt="0";
			lbQTYall.Text="全盘合计数量:"+qtyInt;
			
		}

		/// <summary>
		/// Escape releases the database objects and closes the form, F3 deletes all data and F2
		/// deletes the selected region.
		/// </summary>
		private void frmDataDel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			Keys key=e.KeyCode;
			if (key==Keys.Escape)
			{
				conn.Close();
				cmd.Dispose();
				engine.Dispose();
				conn.Dispose();
				Close();
				Dispose();
				return;
			} 
			if ((key==Keys.F3))
			{
				DelAll();
				return;
			} 
			if ((key==Keys.F2))
			{
				DelRegion();
				return;
			} 
			
		}

		/// <summary>
		/// The combo box adds Enter as another region-delete key and Left as another close key.
		/// </summary>
		private void cboxRegion_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			Keys key=e.KeyCode;
			switch (key)
			{
			case Keys.Escape:
				conn.Close();
				cmd.Dispose();
				engine.Dispose();
				conn.Dispose();
				Close();
				Dispose();
				break;
			case (Keys.F3):
				DelAll();
				break;
			case (Keys.F2):
				DelRegion();
				break;
			case (Keys.Enter):
				DelRegion();
				break;
			case(Keys.Left):
				conn.Close();
				cmd.Dispose();
				engine.Dispose();
				conn.Dispose();
				Close();
				Dispose();
				break;
			}
		
		}

		/// <summary>
		/// Runs on every close path, so the connection is released even when the form is closed
		/// without Escape.
		/// </summary>
		private void frmDataDel_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			conn.Close();
			cmd.Dispose();
			engine.Dispose();
			conn.Dispose();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.label3 = new System.Windows.Forms.Label();
			this.lbQTYall = new System.Windows.Forms.Label();
			this.lbRegionQTY = new System.Windows.Forms.Label();
			this.cboxRegion = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(10, 21);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(66, 25);
			this.label3.Text = "区域:";
			// 
			// lbQTYall
			// 
			this.lbQTYall.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lbQTYall.Location = new System.Drawing.Point(10, 143);
			this.lbQTYall.Name = "lbQTYall";
			this.lbQTYall.Size = new System.Drawing.Size(227, 25);
			this.lbQTYall.Text = "全盘合计数量:0";
			// 
			// lbRegionQTY
			// 
			this.lbRegionQTY.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.lbRegionQTY.Location = new System.Drawing.Point(10, 51);
			this.lbRegionQTY.Name = "lbRegionQTY";
			this.lbRegionQTY.Size = new System.Drawing.Size(215, 57);
			this.lbRegionQTY.Text = "区域合计数量:0";
			// 
			// cboxRegion
			// 
			this.cboxRegion.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.cboxRegion.Location = new System.Drawing.Point(91, 15);
			this.cboxRegion.Name = "cboxRegion";
			this.cboxRegion.Size = new System.Drawing.Size(134, 33);
			this.cboxRegion.TabIndex = 12;
			this.cboxRegion.SelectedIndexChanged += new System.EventHandler(this.cboxRegion_SelectedIndexChanged);
			this.cboxRegion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboxRegion_KeyDown);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label4.Location = new System.Drawing.Point(10, 179);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(215, 20);
			this.label4.Text = "Esc返回 F2清区域 F3清全部";
			// 
			// frmDataDel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lbQTYall);
			this.Controls.Add(this.lbRegionQTY);
			this.Controls.Add(this.cboxRegion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "frmDataDel";
			this.Text = "清除数据";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDataDel_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDataDel_KeyDown);
			this.Load += new System.EventHandler(this.frmDataDel_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
