/*
 * Checks startup on a fresh folder: frmMain creates the export folder and empty tables, and shows
 * the unregistered status and the device number. F1 to F4 on the region box each open one form.
 * Esc disposes the main form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace privolin.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartCreatesDatabaseAndExportFolderAndIsNotRegistered()
		{
			frmMain main = Ui.Start();

			Assert.True(Directory.Exists(gParameters.ExpFile));
			// The counts are 0 only if both tables exist and are empty.
			Assert.Equal(0L, Ui.Sql("select count(region) from StockRegion"));
			Assert.Equal(0L, Ui.Sql("select count(region) + count(barcode) + count(qty) from StockInfo"));
			Assert.False(sysinfo.RegSta);
			Assert.Equal("未注册(试用)", Ui.Field<Label>(main, "lbRegSta").Text);
			Assert.Equal("设备编号:" + new sysinfo().getPID(), Ui.Field<Label>(main, "lbDevid").Text);
			main.Dispose();
		}

		[Fact]
		public void FunctionKeysOpenTheirFormsAndEscQuits()
		{
			frmMain main = Ui.Show(Ui.Start());
			Ui.Field<TextBox>(main, "txtRegion").Text = "02";
			List<Form> opened = new List<Form>();
			// Each new visible form other than main is recorded and closed, which ends the modal
			// wait. F2 passes the text box's region to frmStkList.psRegion.
			foreach (Keys key in new Keys[] { Keys.F1, Keys.F2, Keys.F3, Keys.F4 })
				Ui.During(() => Ui.Key(main, "txtRegion_KeyDown", key), delegate (Form f)
				{
					if (f == main) return false;
					opened.Add(f);
					f.Close();
					return true;
				});

			Assert.IsType<frmRegionSel>(opened[0]);
			Assert.Equal("02", Assert.IsType<frmStkList>(opened[1]).psRegion);
			Assert.IsType<frmExport>(opened[2]);
			Assert.IsType<frmDataDel>(opened[3]);
			Assert.Equal(4, opened.Count);

			Ui.Key(main, "txtRegion_KeyDown", Keys.Escape);
			Assert.True(main.IsDisposed);
		}
	}
}
