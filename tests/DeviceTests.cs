/*
 * Drives the demo window through its device menu items and checks what the status bar, the menu's
 * enabled states and the message boxes show. Each test runs inside Ui.WithWindow, which hands it a
 * Form1. The answer to each message box or dialog is set up with Ui.Expect before the click that
 * raises it. The XRAY_STUB_SENSORS environment variable sets how many sensors are found; one test
 * sets it and always clears it again in a finally block.
 */
using System;
using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class DeviceTests
	{
		/// <summary>
		/// Sets the expectation for the message box before clicking Get Identification, then
		/// returns the text that box showed.
		/// </summary>
		private static string Identification(Form1 pForm)
		{
			Ui.Answer TMessage = Ui.Expect("MessageBoxForm");
			Ui.Click(pForm, "tsmiGetIdentification");
			return TMessage.Text;
		}

		[Fact]
		public void DisconnectThenReselectOpensTheSensorAgain()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Click(pForm, "tsmiDisconnect");
				Assert.Equal("IO_XRayUSB_0001 : \"Disconnected\"", Ui.Status(pForm));
				Assert.False(Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled);
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiReselect").Enabled);
				Ui.Click(pForm, "tsmiReselect");
				Assert.Equal("IO_XRayUSB_0001 : \"Opened\"", Ui.Status(pForm));
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled);
			});
		}

		[Fact]
		public void ReselectWithNoSensorSaysSoAndKeepsTheDeviceItemsDisabled()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Click(pForm, "tsmiDisconnect");
				// With the variable at "0" the reselect finds no sensor. Clearing it in finally
				// keeps later tests from seeing zero sensors even when the click throws.
				Environment.SetEnvironmentVariable("XRAY_STUB_SENSORS", "0");
				try
				{
					Ui.Click(pForm, "tsmiReselect");
				}
				finally
				{
					Environment.SetEnvironmentVariable("XRAY_STUB_SENSORS", null);
				}
				Assert.StartsWith("No sensor found", Ui.Status(pForm));
				Assert.False(Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled);
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiReselect").Enabled);
			});
		}

		[Fact]
		public void GetIdentificationShowsEachSensorsOwnInfo()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				string TText = Identification(pForm);
				Assert.Contains("Size :\t\t600 x 900", TText);
				Assert.Contains("Serial number :\t0001", TText);
				Assert.Contains("Chip number :\t900", TText);
			});
			// The second window runs on Thread2 and must report the other sensor, 500 x 750 with
			// serial 0002, not the first window's 600 x 900.
			Ui.WithWindow(delegate (Form1 pForm)
			{
				string TText = Identification(pForm);
				Assert.Contains("Size :\t\t500 x 750", TText);
				Assert.Contains("Serial number :\t0002", TText);
			}, tThreadNb.Thread2);
		}

		[Fact]
		public void AutoTestReportsTheDriversResult()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Answer TMessage = Ui.Expect("MessageBoxForm");
				Ui.Click(pForm, "tsmiAutoTest");
				Assert.Equal("Auto test 1 : passed", TMessage.Text);
			});
		}

		[Theory]
		[InlineData("Dr Smith", "A5ff01", "A5FF0100000000000000000000000000")]
		[InlineData("Clinic 2", "7e", "7E000000000000000000000000000000")]
		public void EepromWriteIsShownByGetIdentification(string pUserName, string pSpare1, string pShownSpare1)
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Expect("EEpromWriteParams", delegate (Form pDialog)
				{
					Ui.Get<TextBox>(pDialog, "txtbxUserName").Text = pUserName;
					Ui.Get<TextBox>(pDialog, "txtbxSpare1").Text = pSpare1;
					Ui.Get<TextBox>(pDialog, "txtbxSpare2").Text = "0102";
				});
				Ui.Click(pForm, "tsmiEepromWrite");
				string TText = Identification(pForm);
				Assert.Contains("User name :\t" + pUserName + "\n", TText);
				// Spare 1 is shown as 32 upper-case hex digits (16 bytes) padded with zeros, so
				// "A5ff01" appears as A5FF01 followed by 26 zeros. Spare 2 is shown as 64 digits,
				// "0102" followed by 60 zeros.
				Assert.Contains("Spare 1 :\t" + pShownSpare1 + "\n", TText);
				Assert.Contains("Spare 2 :\t0102" + new string('0', 60), TText);
			});
		}
	}
}
