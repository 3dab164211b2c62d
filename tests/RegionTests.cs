/*
 * Checks the region form. A new database lists regions 01 to 04 in the grid. Keys on the region
 * text box add regions (Enter, F3) and delete them (F2), and F2 on the grid deletes the current
 * row's region. An existing region, a region still used in StockInfo, an unknown region, empty
 * text and overlong text are each refused with a message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace privolin.Tests
{
	public class RegionTests
	{
		private static List<string> Regions(frmRegionSel form)
		{
			List<string> regions = new List<string>();
			// Rows are read in grid order, so the assertions also check sorting.
			foreach (DataRow row in ((DataTable)Ui.Field<DataGrid>(form, "dgRegion").DataSource).Rows)
				regions.Add(row["region"].ToString());
			return regions;
		}

		[Fact]
		public void NewDatabaseShowsFourRegionsThatCanBeAddedAndDeleted()
		{
			Ui.Start().Dispose();
			frmRegionSel form = Ui.Show(new frmRegionSel());
			TextBox txt = Ui.Field<TextBox>(form, "txtRegion");
			Assert.Equal(new[] { "01", "02", "03", "04" }, Regions(form));

			txt.Text = "A1";
			// Both Enter and F3 add a region, but only Enter shows a message box.
			Assert.Single(Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "txtRegion_KeyDown", Keys.Enter)));
			txt.Text = "A2";
			Assert.Empty(Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "txtRegion_KeyDown", Keys.F3)));
			Assert.Equal(new[] { "01", "02", "03", "04", "A1", "A2" }, Regions(form));

			txt.Text = "A1";
			Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "txtRegion_KeyDown", Keys.F2));
			Assert.Equal(new[] { "01", "02", "03", "04", "A2" }, Regions(form));

			// on the handheld the grid's KeyDown comes before the cell moves
			Ui.Key(form, "dgRegion_KeyDown", Keys.Down);
			// The text box then shows the region of row 1, 02, and the grid's F2 deletes that
			// region.
			Ui.Field<DataGrid>(form, "dgRegion").CurrentRowIndex = 1;
			Assert.Equal("02", txt.Text);
			Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "dgRegion_KeyDown", Keys.F2));
			Assert.Equal(new[] { "01", "03", "04", "A2" }, Regions(form));
			form.Close();
		}

		[Fact]
		public void ExistingUsedUnknownEmptyAndLongRegionsAreRefused()
		{
			Ui.Start().Dispose();
			// Region 02 now has a stock row, so deleting it is refused.
			Ui.Sql("insert into StockInfo values('02','6901',1)");
			frmRegionSel form = Ui.Show(new frmRegionSel());
			TextBox txt = Ui.Field<TextBox>(form, "txtRegion");

			txt.Text = "01";
			Assert.Contains("已存在", Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "txtRegion_KeyDown", Keys.F3))[0]);
			txt.Text = "02";
			Assert.Contains("禁止删除", Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "txtRegion_KeyDown", Keys.F2))[0]);
			txt.Text = "ZZ";
			Assert.Contains("不存在", Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "txtRegion_KeyDown", Keys.F2))[0]);
			Assert.Equal(new[] { "01", "02", "03", "04" }, Regions(form));

			txt.Text = "";
			Assert.Equal(new[] { "请输入区域编号" }, Ui.Answer(DialogResult.Yes, () => Ui.Key(form, "txtRegion_KeyDown", Keys.F3)));
			// Ten characters raise the length message as soon as the text is set, without any key.
			Assert.Equal(new[] { "区域编号不能超过10位" }, Ui.Answer(DialogResult.Yes, () => txt.Text = "0123456789"));
			form.Close();
		}
	}
}
