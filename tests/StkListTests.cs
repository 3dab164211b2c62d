/*
 * Checks that the stock list shows only the chosen region's rows in barcode order and labels them
 * with their sum.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace privolin.Tests
{
	public class StkListTests
	{
		[Fact]
		public void ListShowsTheRegionsRowsAndSum()
		{
			Ui.Start().Dispose();
			Ui.Sql("insert into StockInfo values('01','6901',3)");
			Ui.Sql("insert into StockInfo values('01','6902',2)");
			Ui.Sql("insert into StockInfo values('02','6901',7)");
			frmStkList form = new frmStkList();
			// psRegion is set before the form is shown, and region 02's 7 must not be counted: the
			// label's sum is 3+2=5.
			form.psRegion = "01";
			Ui.Show(form);

			DataTable rows = (DataTable)form.dgStkList.DataSource;
			Assert.Equal(2, rows.Rows.Count);
			Assert.Equal("6901 3", rows.Rows[0]["barcode"] + " " + rows.Rows[0]["qty"]);
			Assert.Equal("6902 2", rows.Rows[1]["barcode"] + " " + rows.Rows[1]["qty"]);
			Assert.Equal("01 区清单:　合计数:5", Ui.Field<Label>(form, "lbRegion").Text);
			form.Close();
		}
	}
}
