/*
 * Read-only view that lists barcode and qty for the StockInfo rows whose region matches psRegion,
 * and labels the list with their summed quantity. The constructor opens the connection and maps a
 * grid table style to the "StockInfo" table name that Load fills. The caller sets psRegion before
 * the form loads, because Load runs both queries once. Escape on the grid or the form closes it,
 * and the Closing handler releases the database objects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.ComponentModel;

namespace privolin
{
	public class frmStkList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbRegion;
		public System.Windows.Forms.DataGrid dgStkList;
		private System.Windows.Forms.Label label1;

		private System.ComponentModel.IContainer components = null;
		string ls_db=gParameters.DBFile;
		/// <summary>
		/// Compared with LIKE, so % and _ act as wildcards; for example "A%" lists every region
		/// starting with A. Null is sent as an empty string, which matches only empty regions.
		/// </summary>
		public string ls_region = null;
		SqlCeConnection conn=null;
		SqlCeEngine engine=null;
		SqlCeCommand cmd=null;
		
		public frmStkList()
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
	
			dgStkList.RowHeadersVisible=false;
			// Create a DataGridTableStyle and set its MappingName to the table name. This must be
			// done to ensure that this style is used for display.
			DataGridTableStyle dgTable = new DataGridTableStyle();
			dgTable.MappingName = "StockInfo";

		
			// Create two DataGridColumnStyle objects and set their MappingName properties
			// to the names of columns in the DataTable. Set the headers and then add the objects to
			// the TableStyles collection of the DataGrid.
			DataGridColumnStyle barcodeColumn = new DataGridTextBoxColumn();
			DataGridColumnStyle qtyColumn = new DataGridTextBoxColumn();
			barcodeColumn.MappingName = "barcode";
			barcodeColumn.HeaderText = "货号";
			// The two column widths, 160 + 50 = 210, fit inside the 233-pixel grid, so no
			// horizontal scroll is needed.
			barcodeColumn.Width = 160;
			dgTable.GridColumnStyles.Add(barcodeColumn);
			qtyColumn.MappingName = "qty";
			qtyColumn.HeaderText = "数量";
			qtyColumn.Width = 50;
			dgTable.GridColumnStyles.Add(qtyColumn);

			dgStkList.TableStyles.Clear();
			dgStkList.TableStyles.Add(dgTable);

		}

		public string psRegion
		{
			get
			{
				return ls_region;
			}
			set 
			{
				ls_region = value;
			}
		}


		private void frmStkList_Load(object sender, System.EventArgs e)
		{
			
			string sql="select barcode,qty from StockInfo where region like @region";
			DataSet ds=new DataSet();
			SqlCeDataAdapter sda = new SqlCeDataAdapter(sql,conn);
			// Uses the same region pattern as the sum query below, so the label total covers
			// exactly the listed rows.
			sda.SelectCommand.Parameters.Add(new SqlCeParameter("@region",ls_region ?? ""));
			try
			{
				sda.Fill(ds,"StockInfo");
				dgStkList.DataSource=ds.Tables["StockInfo"];
			}
			catch(Exception ex)
			{
				MessageBox.Show("出错信息"+ex.Message);
				Close();
				throw;
			}
			cmd.CommandText="SELECT sum(qty) FROM StockInfo where region like @region";
			cmd.Parameters.Clear();
			cmd.Parameters.Add(new SqlCeParameter("@region",ls_region ?? ""));
			// Null ls_region concatenates as empty; when no rows match, the sum is DBNull, so
			// nothing appears after the colon.
			lbRegion.Text=ls_region+" 区清单:　合计数:"+cmd.ExecuteScalar().ToString();
			cmd.Parameters.Clear();

		}

		private void lbRegion_ParentChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The grid usually holds focus, so it needs its own Escape handling; closing the form
		/// triggers Closing, which releases the connection.
		/// </summary>
		private void dgStkList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			Keys key;
			key=e.KeyCode;
			if (key==Keys.Escape)
			{
				Close();
				Dispose();
			}
		}

		/// <summary>
		/// Releases the command, engine and connection opened in the constructor.
		/// </summary>
		private void frmStkList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			conn.Close();
			cmd.Dispose();
			engine.Dispose();
			conn.Dispose();
		}

		private void frmStkList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			Keys key=e.KeyCode;
			if (key==Keys.Escape)
			{
				Close();
				Dispose();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
			this.dgStkList = new System.Windows.Forms.DataGrid();
			this.lbRegion = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// dgStkList
			// 
			this.dgStkList.BackgroundColor = System.Drawing.Color.White;
			this.dgStkList.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.dgStkList.Location = new System.Drawing.Point(4, 31);
			this.dgStkList.Name = "dgStkList";
			this.dgStkList.RowHeadersVisible = false;
			this.dgStkList.Size = new System.Drawing.Size(233, 147);
			this.dgStkList.TabIndex = 0;
			this.dgStkList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgStkList_KeyDown);
			// 
			// lbRegion
			// 
			this.lbRegion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.lbRegion.Location = new System.Drawing.Point(4, 4);
			this.lbRegion.Name = "lbRegion";
			this.lbRegion.Size = new System.Drawing.Size(233, 21);
			this.lbRegion.Text = "区域货品清单：";
			this.lbRegion.ParentChanged += new System.EventHandler(this.lbRegion_ParentChanged);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(3, 181);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 17);
			this.label1.Text = "Esc返回";
			// 
			// frmStkList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lbRegion);
			this.Controls.Add(this.dgStkList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "frmStkList";
			this.Text = "盘点明细";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmStkList_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmStkList_KeyDown);
			this.Load += new System.EventHandler(this.frmStkList_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
