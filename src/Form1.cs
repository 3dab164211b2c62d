/*
 * A full-screen form for listing, adding and deleting stock region codes in a SQL Server CE
 * database. The constructor opens one connection and one command object, and every query in the
 * form reuses that command. Each refresh fills a new DataSet and binds it to the grid. Moving
 * around the grid copies the selected row's code into the text box, and that text is the input for
 * both AddRegion and DelRegion. Key handlers on the text box, the grid and the form send F2, F3,
 * Enter, Escape and Left to deleting, adding or closing, and the Closing handler releases the
 * database objects.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Data.Common;
using System.Data.SqlServerCe;

namespace privolin
{
	/// <summary>
	/// Stock region maintenance form.
	/// </summary>
	public class frmRegionSel : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtRegion;
		private System.Windows.Forms.DataGrid dgRegion;
		private System.Windows.Forms.Label label3;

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
			this.label2 = new System.Windows.Forms.Label();
			this.txtRegion = new System.Windows.Forms.TextBox();
			this.dgRegion = new System.Windows.Forms.DataGrid();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(3, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 20);
			this.label2.Text = "区域:";
			// 
			// txtRegion
			// 
			this.txtRegion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.txtRegion.Location = new System.Drawing.Point(56, 12);
			this.txtRegion.Name = "txtRegion";
			this.txtRegion.Size = new System.Drawing.Size(119, 29);
			this.txtRegion.TabIndex = 2;
			this.txtRegion.TextChanged += new System.EventHandler(this.txtRegion_TextChanged);
			this.txtRegion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtRegion_KeyDown);
			// 
			// dgRegion
			// 
			this.dgRegion.BackgroundColor = System.Drawing.Color.White;
			this.dgRegion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.dgRegion.Location = new System.Drawing.Point(0, 47);
			this.dgRegion.Name = "dgRegion";
			this.dgRegion.Size = new System.Drawing.Size(195, 124);
			this.dgRegion.TabIndex = 5;
			this.dgRegion.CurrentCellChanged += new System.EventHandler(this.dgRegion_CurrentCellChanged);
			this.dgRegion.GotFocus += new System.EventHandler(this.dgRegion_GotFocus);
			this.dgRegion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgRegion_KeyDown);
			this.dgRegion.Click += new System.EventHandler(this.dgRegion_Click);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(3, 174);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(225, 18);
			this.label3.Text = "Esc返回　F2删除　F3/ENT增加";
			// 
			// frmRegionSel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.ControlBox = false;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.dgRegion);
			this.Controls.Add(this.txtRegion);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "frmRegionSel";
			this.Text = "区域管理";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmRegionSel_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmRegionSel_KeyDown);
			this.Load += new System.EventHandler(this.frmRegionSel_Load);
			this.ResumeLayout(false);
		}
		#endregion

		//database 
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The database path is read from gParameters.DBFile when the form is constructed.
		/// </summary>
		private string ls_db = gParameters.DBFile;
		/// <summary>
		/// Opened in the constructor and kept open until the form closes.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeConnection conn = null;
		private System.Data.SqlServerCe.SqlCeEngine engine = null;
		/// <summary>
		/// A single shared command, so each method must reset Parameters and CommandText before
		/// running a query.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeCommand cmd = null;
		public frmRegionSel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			string  ls_dbl= "Data Source = " + this.ls_db;
			this.engine  = new SqlCeEngine(ls_dbl);					
			this.conn = new System.Data.SqlServerCe.SqlCeConnection(ls_dbl);
			// If the database file cannot be opened, this throws before the form is ever shown.
			this.conn.Open();
			this.cmd = this.conn.CreateCommand();		
			
			this.dgRegion.RowHeadersVisible = false;

			DataGridTableStyle my_dgStyle = new DataGridTableStyle();
			// Must match the table name passed to Fill in DataRenew; otherwise this style is
			// ignored and the grid shows default columns.
			my_dgStyle.MappingName = "StockRegion";
			DataGridColumnStyle my_dgsCol = new DataGridTextBoxColumn();
			my_dgsCol.MappingName = "region";
			my_dgsCol.HeaderText = "区域编码";
			my_dgsCol.Width = 100;
			my_dgStyle.GridColumnStyles.Add(my_dgsCol);    
			// Clearing first leaves this one style in effect.
			this.dgRegion.TableStyles.Clear();
			this.dgRegion.TableStyles.Add(my_dgStyle);  
			
		}
		private void frmRegionSel_Load(object sender, System.EventArgs e)
		{
			// The first call can also seed the default regions when the table is empty.
			DataRenew();
		}

		/// <summary>
		/// Rejects empty input, then refuses a code that already matches. Because the check uses
		/// LIKE, % and _ in the input act as wildcards, so "0%" counts "01" as an existing match.
		/// </summary>
		private void AddRegion()
		{
			string ls_reg = this.txtRegion.Text;
			if (ls_reg.Length == 0)
			{
				MessageBox.Show("请输入区域编号", "提示");
				return;
			}
			this.cmd.Parameters.Clear();
			// The @region parameter set here is also used by the INSERT below, so it must stay in
			// place between the two queries.
			this.cmd.Parameters.Add(new SqlCeParameter("@region", ls_reg));
			this.cmd.CommandText = "SELECT count(*) FROM StockRegion where region like @region";
			string ls = this.cmd.ExecuteScalar().ToString();
			if (   Convert.ToInt32(ls) > 0)
			{
				MessageBox.Show("区域 ["+ ls_reg + " ] 已存在,请更改或重新输入.", "提示");
				this.txtRegion.SelectAll();
				this.txtRegion.Focus();
				return;
			}
			// Inserts by position, so it relies on StockRegion holding a single column.
			this.cmd.CommandText = "insert into StockRegion values(@region)";
			this.cmd.ExecuteNonQuery();
			DataRenew();
			this.txtRegion.SelectAll();
			this.txtRegion.Focus();
		}
		/// <summary>
		/// Counts the rows first. An empty table is seeded with four codes, then the whole table is
		/// reloaded into a new DataSet and rebound. On a fill error it shows the message, closes
		/// the form and rethrows to the caller.
		/// </summary>
		private void DataRenew()
		{
			string ls_sql = "";
			// Clears any @region parameter left over from AddRegion or DelRegion.
			this.cmd.Parameters.Clear();
			this.cmd.CommandText = "SELECT count(*) FROM StockRegion";
			ls_sql  = this.cmd.ExecuteScalar().ToString();
			int li_count = 0;
			if( ls_sql == "0")
			{
				// The counter runs from 1 to 4, giving "01", "02", "03" and "04".
				for (li_count = 1; li_count < 5; li_count++)
				{
					ls_sql = "0"+ li_count.ToString();
					this.cmd.CommandText = "INSERT INTO StockRegion VALUES ('" + ls_sql + "')";
					this.cmd.ExecuteNonQuery();
				}
			}
			ls_sql = "select * from StockRegion";
			DataSet ds= new DataSet();
			SqlCeDataAdapter da = new SqlCeDataAdapter(ls_sql, conn);
			try
			{
				da.Fill(ds, "StockRegion");
				this.dgRegion.DataSource = ds.Tables["StockRegion"];
			}
			catch(Exception e)	
			{
				MessageBox.Show("出错信息" + e.Message);
				// The form closes before the exception is rethrown, so the caller receives the
				// error after the window is gone.
				this.Close();
				throw;

			}
		}

		/// <summary>
		/// Copies column 0 of the current row into the text box, so F2 then acts on that code.
		/// </summary>
		private void dgRegion_Click(object sender, System.EventArgs e)
		{
			this.txtRegion.Text = this.dgRegion[this.dgRegion.CurrentCell.RowNumber, 0].ToString();	
		}

		private void dgRegion_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// Left disposes the connection itself before closing. Escape leaves that to the
				// Closing handler.
				case Keys.Left:
					this.conn.Close();
					this.conn.Dispose();
					this.Close();
					this.Dispose();
					break;
				case Keys.Right:
					this.txtRegion.SelectAll();
					this.txtRegion.Focus();
					break;
				
				case Keys.Escape:
					this.Close();
					this.Dispose();
					break;
				case Keys.F2:
					this.DelRegion();
					break;
				case Keys.Up:
					this.txtRegion.Text = this.dgRegion[this.dgRegion.CurrentCell.RowNumber, 0].ToString();	
					break;
				case Keys.Down:
					this.txtRegion.Text = this.dgRegion[this.dgRegion.CurrentCell.RowNumber, 0].ToString();	
					break;
				case Keys.F3:
					this.AddRegion();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Deletes a region only if a matching region exists, no StockInfo rows use it, and the
		/// user confirms. Deleting the last region leaves the table empty, so the refresh
		/// afterwards reseeds codes 01 to 04.
		/// </summary>
		private void DelRegion()
		{
			string ls_reg = this.txtRegion.Text;
			if (ls_reg.Length == 0)
			{
				MessageBox.Show("请输入区域编号", "提示");
				return;
			}
			this.cmd.Parameters.Clear();
			this.cmd.Parameters.Add(new SqlCeParameter("@region", ls_reg));
			this.cmd.CommandText = "SELECT count(*) FROM StockRegion where region like @region";
			string ls = this.cmd.ExecuteScalar().ToString();
			if (  Convert.ToInt32(ls) == 0)
			{
				MessageBox.Show("区域" + ls_reg + "不存在,请更改或重新输入.", "提示");
				this.txtRegion.SelectAll();
				this.txtRegion.Focus();
				return;
			}

			//check if there are any data added to the region already
			this.cmd.CommandText = "SELECT count(*) FROM StockInfo where region like @region";
			ls = this.cmd.ExecuteScalar().ToString();
			if (  Convert.ToInt32(ls) > 0)
			{
				MessageBox.Show("[" + ls_reg + "] 区已存在盘点数据, 禁止删除!", "提示");
				this.txtRegion.SelectAll();
				this.txtRegion.Focus();
				return;
			}

			//confirm the data delete
			DialogResult dialog_result;
			// Button2 makes No the default, so pressing Enter on the dialog does not delete.
			dialog_result = MessageBox.Show("是否要删除区域编码" + ls_reg, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (dialog_result == DialogResult.Yes)
			{
				// With LIKE, a wildcard pattern that passed the checks removes every matching row.
				this.cmd.CommandText = "delete from StockRegion where region like @region";
				this.cmd.ExecuteNonQuery();
				DataRenew();
			}
			this.txtRegion.SelectAll();
			this.txtRegion.Focus();
		}

		private void txtRegion_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			DialogResult dialog_result;
			switch (e.KeyCode)
			{
				// Enter asks for confirmation before adding. F3 calls AddRegion with no prompt.
				case Keys.Enter:
					dialog_result = MessageBox.Show("是否要增加区域编码 [ " + this.txtRegion.Text +" ]?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
					if (dialog_result == DialogResult.No)
					{
						this.txtRegion.SelectAll();
						this.txtRegion.Focus();
						break;
					}
					this.AddRegion();
					break;
				case Keys.Escape:					
					this.Close();
					this.Dispose();
					break;

				case Keys.Down:
					// When the grid gains focus, dgRegion_GotFocus copies the current row into the
					// text box, replacing what was typed.
					this.dgRegion.Focus();
					break;
				case Keys.F2:
					this.DelRegion();
					break;
				case Keys.F3:
					this.AddRegion();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Form-level keys mirror the grid's handling. Up is handled explicitly but does nothing.
		/// </summary>
		private void frmRegionSel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Right:
					this.txtRegion.SelectAll();
					this.txtRegion.Focus();
					break;
				case Keys.Escape:
					this.Close();
					this.Dispose();
					break;
				case Keys.Left:
					this.conn.Close();
					this.conn.Dispose();
					this.Close();
					this.Dispose();
					break;
				case Keys.F2:
					this.DelRegion();
					break;
				case Keys.F3:
					this.AddRegion();
					break;
				case Keys.Up:
					break;
				default:
					break;
			}
		}

		private void txtRegion_TextChanged(object sender, System.EventArgs e)
		{
			// Shows the warning on every change while the text holds 10 or more characters. The
			// text is not shortened or blocked.
			if (this.txtRegion.Text.Length >= 10)
			{
				MessageBox.Show("区域编号不能超过10位", "提示");
			}
		}

		/// <summary>
		/// Runs on every close path, including after a Left key has already closed and disposed the
		/// connection.
		/// </summary>
		private void frmRegionSel_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.cmd.Dispose();
			this.conn.Close();
			this.conn.Dispose();
			this.engine.Dispose();
		}

		/// <summary>
		/// Keeps the text box in step with the grid as the selection moves.
		/// </summary>
		private void dgRegion_CurrentCellChanged(object sender, System.EventArgs e)
		{
			this.txtRegion.Text = this.dgRegion[this.dgRegion.CurrentCell.RowNumber, 0].ToString();
		}

		private void dgRegion_GotFocus(object sender, System.EventArgs e)
		{
			this.txtRegion.Text = this.dgRegion[this.dgRegion.CurrentCell.RowNumber, 0].ToString();	

		}
	}
}
