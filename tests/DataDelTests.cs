/*
 * Checks the data-deletion form. Each test starts on a fresh database holding counts for regions
 * 01 and 02, plus one export file per region, then presses keys on the region box and answers Yes
 * to every message box. F2 with a region chosen removes that region's rows and its export file and
 * updates the total label. F3 then removes all rows and files. With no region, only a message is
 * shown and nothing is removed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace privolin.Tests
{
	public class DataDelTests
	{
		private static frmDataDel Open()
		{
			Ui.Start().Dispose();
			Ui.Sql("insert into StockInfo values('01','6901',3)");
			Ui.Sql("insert into StockInfo values('02','6901',4)");
			// The file names start with the region, so the folder listing after F2 shows whether
			// only region 01's file was removed.
			File.WriteAllText(gParameters.ExpFile + "01-a.txt", "6901\t3");
			File.WriteAllText(gParameters.ExpFile + "02-a.txt", "6901\t4");
			return Ui.Show(new frmDataDel());
		}

		[Fact]
		public void ClearRegionThenAllDeletesRowsAndExportFiles()
		{
			frmDataDel form = Open();
			Ui.Field<ComboBox>(form, "cboxRegion").Text = "01";
			Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "cboxRegion_KeyDown", Keys.F2));
			Assert.Equal("02", Ui.Sql("select group_concat(region) from StockInfo"));
			Assert.Equal(new[] { gParameters.ExpFile + "02-a.txt" }, Directory.GetFiles(gParameters.ExpFile));
			// After region 01's 3 is deleted, the total is region 02's 4.
			Assert.Equal("全盘合计数量:4", Ui.Field<Label>(form, "lbQTYall").Text);

			Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "cboxRegion_KeyDown", Keys.F3));
			Assert.Equal(0L, Ui.Sql("select count(*) from StockInfo"));
			Assert.Empty(Directory.GetFiles(gParameters.ExpFile));
			form.Close();
		}

		[Fact]
		public void ClearWithoutRegionDeletesNothing()
		{
			frmDataDel form = Open();
			Ui.Field<ComboBox>(form, "cboxRegion").Text = "";
			Assert.Equal(new[] { "请选择区域." }, Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "cboxRegion_KeyDown", Keys.F2)));
			Assert.Equal(2L, Ui.Sql("select count(*) from StockInfo"));
			Assert.Equal(2, Directory.GetFiles(gParameters.ExpFile).Length);
			form.Close();
		}
	}
}
