/*
 * Drives the register dialog, the advanced parameters dialog and the log dialog of the demo
 * window. Register values are written, read back and checked against the auto test. The advanced
 * values are set in one opening of their dialog and read in a second, cancelled one. The log is
 * created with a size limit, disabled, enabled and closed, and its file is read after the window
 * ends.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class RegisterAndLogTests
	{
		[Fact]
		public void RegistersAreWrittenThenReadBackAndABadAddressGivesTheDriversError()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				string TWrote = null;
				string TRead = null;
				string TBad = null;
				decimal TValue = 0;
				Ui.Expect("RegisterReadWrite", delegate (Form pDialog)
				{
					NumericUpDown TAddress = Ui.Get<NumericUpDown>(pDialog, "numericUpDownAddress");
					NumericUpDown TValueBox = Ui.Get<NumericUpDown>(pDialog, "numericUpDownValue");
					Label TResult = Ui.Get<Label>(pDialog, "lblResult");
					TAddress.Value = 17;
					TValueBox.Value = -1234;
					Ui.Get<Button>(pDialog, "btnWrite").PerformClick();
					TWrote = TResult.Text;
					// The value box is zeroed after writing -1234 at 17, so the read must bring
					// -1234 back into it.
					TValueBox.Value = 0;
					Ui.Get<Button>(pDialog, "btnRead").PerformClick();
					TRead = TResult.Text;
					TValue = TValueBox.Value;
					// Address 4096 is refused, and the label shows the driver's "Invalid Param"
					// text.
					TAddress.Value = 4096;
					Ui.Get<Button>(pDialog, "btnRead").PerformClick();
					TBad = TResult.Text;
				});
				Ui.Click(pForm, "readWriteRegistersToolStripMenuItem");
				Assert.Equal("Wrote -1234 at 17", TWrote);
				Assert.Equal("Read -1234 at 17", TRead);
				Assert.Equal(-1234, TValue);
				Assert.Equal("Read failed : \"Invalid Param\"", TBad);
				// The auto test of the stand-in fails on a negative register.
				Ui.Answer TAutoTest = Ui.Expect("MessageBoxForm");
				Ui.Click(pForm, "tsmiAutoTest");
				Assert.Equal("Auto test 1 : failed (17)", TAutoTest.Text);
				Ui.Expect("RegisterReadWrite", delegate (Form pDialog)
				{
					// Register 17 is written back to 0, undoing the -1234.
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownAddress").Value = 17;
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownValue").Value = 0;
					Ui.Get<Button>(pDialog, "btnWrite").PerformClick();
				});
				Ui.Click(pForm, "readWriteRegistersToolStripMenuItem");
			});
		}

		[Fact]
		public void AdvancedParametersShowAndWriteBothValues()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Expect("AdvancedParameters", delegate (Form pDialog)
				{
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownXFilterDetection").Value = 12;
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownClockPixelRatio").Value = 34;
				});
				Ui.Click(pForm, "tsmiAdvancedParameters");
				decimal TXFilter = 0;
				decimal TRatio = 0;
				// Reopened and cancelled, the dialog shows 12 and 34, the values the first opening
				// wrote.
				Ui.Expect("AdvancedParameters", delegate (Form pDialog)
				{
					TXFilter = Ui.Get<NumericUpDown>(pDialog, "numericUpDownXFilterDetection").Value;
					TRatio = Ui.Get<NumericUpDown>(pDialog, "numericUpDownClockPixelRatio").Value;
				}, DialogResult.Cancel);
				Ui.Click(pForm, "tsmiAdvancedParameters");
				Assert.Equal(12, TXFilter);
				Assert.Equal(34, TRatio);
			});
		}

		/// <summary>
		/// Sets the expectation for the Log dialog, which lets pSettings fill its fields and then
		/// clicks pButton, and opens the dialog from the menu.
		/// </summary>
		private static void LogAction(Form1 pForm, string pButton, Action<Form> pSettings = null)
		{
			Ui.Expect("Log", delegate (Form pDialog)
			{
				if (pSettings != null)
				{
					pSettings(pDialog);
				}
				Ui.Get<Button>(pDialog, pButton).PerformClick();
			});
			Ui.Click(pForm, "logToolStripMenuItem");
		}

		[Fact]
		public void LogIsCreatedDisabledEnabledAndClosedWithinItsSizeLimit()
		{
			string TFolder = Ui.NewFolder();
			string TFile = Path.Combine(TFolder, "driver.log");
			Ui.WithWindow(delegate (Form1 pForm)
			{
				LogAction(pForm, "buttonCreateLog", delegate (Form pDialog)
				{
					Ui.Get<TextBox>(pDialog, "LogFolder").Text = TFolder;
					Ui.Get<TextBox>(pDialog, "textBoxFileName").Text = "driver.log";
					Ui.Get<CheckBox>(pDialog, "checkBoxLimitFileSize").Checked = true;
					// With the limit checked and set to 1, the log file must end between 1000 and
					// 1088 bytes however many calls are made.
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownFileSize").Value = 1;
				});
				Assert.True(Ui.Get<bool>(pForm, "m_bLogCreated"));
				Assert.Equal("driver.log", Application.UserAppDataRegistry.OpenSubKey("Parameters").GetValue("LogFileName"));
				Ui.Expect("MessageBoxForm");
				Ui.Click(pForm, "tsmiGetIdentification");
				// Disabling the log between identification and the auto test keeps XRay_AutoTest
				// out of the file, while XRay_GetSensorInfo is still written.
				LogAction(pForm, "buttonEnableDisable");
				Assert.False(Ui.Get<bool>(pForm, "m_bLogEnable"));
				Ui.Expect("MessageBoxForm");
				Ui.Click(pForm, "tsmiAutoTest");
				LogAction(pForm, "buttonEnableDisable");
				Assert.True(Ui.Get<bool>(pForm, "m_bLogEnable"));
				// One hundred cancelled openings of the advanced dialog log enough
				// XRay_GetParametersExt calls to reach the size limit.
				for (int TIndex = 0; TIndex < 100; TIndex++)
				{
					Ui.Expect("AdvancedParameters", null, DialogResult.Cancel);
					Ui.Click(pForm, "tsmiAdvancedParameters");
				}
				LogAction(pForm, "buttonCloseLog");
				Assert.False(Ui.Get<bool>(pForm, "m_bLogCreated"));
			});
			string TLog = File.ReadAllText(TFile);
			Directory.Delete(TFolder, true);
			Assert.Contains("XRay_GetSensorInfo -> 0", TLog);
			Assert.DoesNotContain("XRay_AutoTest", TLog);
			Assert.Contains("XRay_GetParametersExt -> 0", TLog);
			Assert.InRange(TLog.Length, 1000, 1024 + 64);
		}
	}
}
