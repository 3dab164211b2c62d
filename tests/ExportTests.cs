/*
 * Checks the export form on four rows: region 01 has 6901 twice (3 and 2) and 6902 once (1), and
 * region 02 has 6901 once (4). The export keys are pressed on the region box, and the written text
 * files are read back in code page 936. A file name is the device prefix, a region or TTL/TLR tag,
 * today's date, and Q with the summed quantity. Each line holds a barcode and its summed quantity,
 * separated by a tab unless sysSEP is changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace privolin.Tests
{
	public class ExportTests
	{
		private static frmExport Open()
		{
			Ui.Start().Dispose();
			Ui.Sql("insert into StockInfo values('01','6901',3)");
			Ui.Sql("insert into StockInfo values('01','6901',2)");
			Ui.Sql("insert into StockInfo values('01','6902',1)");
			Ui.Sql("insert into StockInfo values('02','6901',4)");
			return Ui.Show(new frmExport());
		}

		private static List<string> Press(frmExport form, Keys key)
		{
			return Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "cboxRegion_KeyDown", key));
		}

		// name: what follows <sysHID>, with DATE for today
		private static string[] Lines(string name)
		{
			return File.ReadAllLines(gParameters.ExpFile + gParameters.sysHID + name.Replace("DATE", DateTime.Now.ToString("yyyyMMdd")) + ".txt", Encoding.GetEncoding(936));
		}

		[Fact]
		public void F5ExportsTheChosenRegionSummedPerBarcode()
		{
			frmExport form = Open();
			Ui.Field<ComboBox>(form, "cboxRegion").Text = "01";
			Press(form, Keys.F5);
			// Region 01 sums 6901 as 3+2=5 and 6902 as 1, so the name carries Q6, the region total
			// 5+1.
			Assert.Equal(new[] { "6901\t5", "6902\t1" }, Lines("-01-DATEQ6"));
			form.Close();
		}

		[Fact]
		public void F2F3F4ExportEachRegionAllWithoutAndAllWithRegion()
		{
			frmExport form = Open();
			Press(form, Keys.F2);
			Assert.Equal(new[] { "6901\t5", "6902\t1" }, Lines("-01-DATEQ6"));
			Assert.Equal(new[] { "6901\t4" }, Lines("-02-DATEQ4"));
			Press(form, Keys.F3);
			// F3 sums across regions with no region column: 6901 is 5+4=9, and the total is 10.
			Assert.Equal(new[] { "6901\t9", "6902\t1" }, Lines("-TTL-DATEQ10"));
			Press(form, Keys.F4);
			// F4 writes one line per region and barcode, with the region first, in region then
			// barcode order.
			Assert.Equal(new[] { "01\t6901\t5", "01\t6902\t1", "02\t6901\t4" }, Lines("-TLR-DATEQ10"));
			form.Close();
		}

		[Fact]
		public void CommaSeparatorWritesCodePage936WithHeaderAndRewritesTheFileWhenRunAgain()
		{
			// sysSEP is static and shared by all tests, so it is put back in finally for the tests
			// that expect a tab.
			string ls_sep = gParameters.sysSEP;
			gParameters.sysSEP = ",";
			try
			{
				frmExport form = Open();
				Press(form, Keys.F3);
				Press(form, Keys.F3);
				// With a comma separator a header line comes first. Pressing twice still leaves
				// one header and each row once, so a second export replaces the file instead of
				// appending to it.
				Assert.Equal(new[] { "条形码,\t数量", "6901,9", "6902,1" }, Lines("-TTL-DATEQ10"));
				Press(form, Keys.F2);
				Press(form, Keys.F2);
				Assert.Equal(new[] { "条形码,\t数量", "6901,4" }, Lines("-02-DATEQ4"));
				form.Close();
			}
			finally { gParameters.sysSEP = ls_sep; }
		}

		[Fact]
		public void UnregisteredStopsAfterThreeLinesAndNoRegionIsRefused()
		{
			frmExport form = Open();
			Ui.Sql("insert into StockInfo values('01','6903',1)");
			Ui.Sql("insert into StockInfo values('01','6904',1)");
			ComboBox cbox = Ui.Field<ComboBox>(form, "cboxRegion");
			cbox.Text = "01";
			// Region 01 now has four barcodes with a total of 3+2+1+1+1=8. Unregistered, Enter
			// shows the registration message and the Q8 file holds only three lines.
			Assert.Contains(Press(form, Keys.Enter), t => t.StartsWith("此功能需注册后才可以使用"));
			Assert.Equal(3, Lines("-01-DATEQ8").Length);

			cbox.Text = "";
			// F5 with an empty region yields only the choose-region message.
			Assert.Equal(new[] { "请选择区域." }, Press(form, Keys.F5));
			form.Close();
		}
	}
}
