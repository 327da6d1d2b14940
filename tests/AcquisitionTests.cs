/*
 * xUnit tests that drive the demo's main window through the Ui helper. They click arm and menu
 * items, fill each dialog as it appears, and then check the picture, the status text and private
 * fields read by name. Each Ui.Expect is registered before the click that opens its modal dialog,
 * so the handler is in place when the dialog shows. Tests that change device settings or the
 * environment set them back before they end.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IntraOralUsbDemo;
using IO_XRayUSB_CSharp;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class AcquisitionTests
	{
		[Fact]
		public void EachArmModeShowsItsOwnImage()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Bitmap TNormal = Ui.Acquire(pForm, "tsmiArmNormal");
				Assert.Equal(new Size(600, 900), TNormal.Size);
				// Saving a raw file becomes possible once an image has been acquired.
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiSaveRawFile").Enabled);
				double TNormalMean = Ui.Mean(TNormal);
				double TLightMean = Ui.Mean(Ui.Acquire(pForm, "tsmiArmLightImageOnly"));
				double TDarkMean = Ui.Mean(Ui.Acquire(pForm, "tsmiArmDarkImageOnly"));
				Bitmap TTest = Ui.Acquire(pForm, "tsmiArmTestImage");
				Assert.InRange(TDarkMean, 0, 10);
				Assert.InRange(TLightMean, 100, 140);
				// Normal must sit at least 20 above dark and 10 below light; for example, dark 5
				// and light 120 allow a normal mean from 25 to 110.
				Assert.InRange(TNormalMean, TDarkMean + 20, TLightMean - 10);
				// For the test pattern, the first pixel is black and the pixel in the last column
				// (599 of 600) on row 30 is close to full white.
				Assert.Equal(0, TTest.GetPixel(0, 0).R);
				Assert.InRange(TTest.GetPixel(599, 30).R, 250, 255);
			});
		}

		[Fact]
		public void CancelStopsTheWaitAndTheArmItemComesBack()
		{
			// A 60000 value keeps the arm waiting long enough for the cancel to arrive, and the
			// finally block clears it so other tests run with the default.
			Environment.SetEnvironmentVariable("XRAY_STUB_EXPOSURE_MS", "60000");
			try
			{
				Ui.WithWindow(delegate (Form1 pForm)
				{
					Ui.Click(pForm, "tsmiArmNormal");
					// While an acquisition is pending, the Arm menu stays disabled.
					Assert.False(Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled);
					Form TStatusWindow = Ui.Get<Form>(pForm, "aAquiringStatusWindow");
					Assert.True(TStatusWindow.Visible);
					Ui.Get<Button>(TStatusWindow, "btnCancel").PerformClick();
					// The status text is passed as the failure message, so a timeout shows what
					// the window reported instead.
					Assert.True(Ui.WaitFor(() => Ui.Status(pForm).EndsWith("\"Acquisition cancelled\"")), Ui.Status(pForm));
					Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled);
					// A cancelled acquisition leaves the picture box empty.
					Assert.Null(Ui.Get<PictureBox>(pForm, "pctbxPicture").Image);
				});
			}
			finally
			{
				Environment.SetEnvironmentVariable("XRAY_STUB_EXPOSURE_MS", null);
			}
		}

		[Fact]
		public void ConfigureSendsBinningIntegrationTimeAndGainAndAutoRearm()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				// This is the baseline light level with the default settings, used for the ratio
				// checked below.
				double TDefaultMean = Ui.Mean(Ui.Acquire(pForm, "tsmiArmLightImageOnly"));
				Ui.Expect("DeviceConfiguration", delegate (Form pDialog)
				{
					// Binning index 1 is expected to halve each side, turning 600 x 900 into the
					// 300 x 450 checked below.
					Ui.Get<ComboBox>(pDialog, "comboBoxBinning").SelectedIndex = 1;
					Ui.Get<NumericUpDown>(pDialog, "nudXRay_SetParametersIntegrationTime").Value = 100;
					Ui.Get<ComboBox>(pDialog, "comboBoxXRayGain").SelectedIndex = 2;
					Ui.Get<CheckBox>(pDialog, "chkbxXRay_SetParametersAutoRearm").Checked = true;
				});
				Ui.Click(pForm, "tsmiConfigure");
				Assert.Equal("IO_XRayUSB_0001 : \"Configured\"", Ui.Status(pForm));
				// No chain offset picked: the offset stays the one computed by COC.
				IO_XRayUSB.XRay_PARAM_DEMONIAC TParam;
				// mDeviceHandle is private, so reflection fetches the handle for a direct driver
				// call that reads the settings back.
				IntPtr THandle = (IntPtr)typeof(Form1).GetMethod("mDeviceHandle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pForm, null);
				Assert.Equal(0, IO_XRayUSB.XRay_GetParameters(THandle, out TParam, Ui.Get<IO_XRayUSB.tSensorType>(pForm, "aSensorType")));
				Assert.Equal(0, TParam.nChainOffsetSelection);
				PictureBox TPicture = Ui.Get<PictureBox>(pForm, "pctbxPicture");
				Ui.Click(pForm, "tsmiArmLightImageOnly");
				Assert.True(Ui.WaitFor(() => TPicture.Image.Size == new Size(300, 450)));
				// With integration time 100 and gain index 2, the light mean must be 1.4 to 1.6
				// times the default; for example, a default of 120 allows 168 to 192.
				Assert.InRange(Ui.Mean(TPicture.Image) / TDefaultMean, 1.4, 1.6);
				// Auto rearm: the sensor is armed again after the image, until Cancel.
				Assert.True(Ui.WaitFor(() => Ui.Get<Form>(pForm, "aAquiringStatusWindow") != null));
				Assert.Equal("IO_XRayUSB_0001 : \"Armed\"", Ui.Status(pForm));
				Ui.Get<Button>(Ui.Get<Form>(pForm, "aAquiringStatusWindow"), "btnCancel").PerformClick();
				Assert.True(Ui.WaitFor(() => Ui.Status(pForm).EndsWith("\"Acquisition cancelled\"")));
				// Binning and gain are set back to index 0 before the window closes.
				Ui.Expect("DeviceConfiguration", delegate (Form pDialog)
				{
					Ui.Get<ComboBox>(pDialog, "comboBoxBinning").SelectedIndex = 0;
					Ui.Get<NumericUpDown>(pDialog, "nudXRay_SetParametersIntegrationTime").Value = 100;
					Ui.Get<ComboBox>(pDialog, "comboBoxXRayGain").SelectedIndex = 0;
				});
				Ui.Click(pForm, "tsmiConfigure");
			});
		}

		[Fact]
		public void ConfigureReportsTheDriversRefusal()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				// This sensor type is set directly on the form, and the driver refuses its
				// configuration with "Invalid Param".
				Ui.Set(pForm, "aSensorType", IO_XRayUSB_CSharp.IO_XRayUSB.tSensorType.eDemoniac600);
				Ui.Expect("DeviceConfiguration");
				// The error box opens after the configuration dialog, so the test waits on its
				// answer's Done flag before reading the text.
				Ui.Answer TError = Ui.Expect("MessageBoxForm");
				Ui.Click(pForm, "tsmiConfigure");
				Assert.True(Ui.WaitFor(() => TError.Done));
				Assert.Contains("Configure failed: \"Invalid Param\"", TError.Text);
			});
		}

		[Fact]
		public void ContextualDataOfTheLastImageIsShown()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				// Contextual data is switched on before the acquisition so the dark image carries
				// it.
				Ui.Expect("ImageContextualDataSettings", (Form pDialog) => Ui.Get<CheckBox>(pDialog, "chkbxEnableContextualData").Checked = true);
				Ui.Click(pForm, "tsmiImageContextualDatas");
				Ui.Acquire(pForm, "tsmiArmDarkImageOnly");
				string TShown = null;
				// Opening the dialog a second time is how the test reads the text it shows.
				Ui.Expect("ImageContextualDataSettings", (Form pDialog) => TShown = Ui.Get<RichTextBox>(pDialog, "txtbxContextualData").Text);
				Ui.Click(pForm, "tsmiImageContextualDatas");
				Assert.Contains("Sensor: IO_XRayUSB_0001", TShown);
				Assert.Contains("Arm mode: Dark image only", TShown);
				Assert.Contains("Image size: 600 x 900", TShown);
			});
		}

		[Fact]
		public void StatisticsShowUnderAndOverExposureAsSet()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				// The ROI is 100 wide starting at x 100, with the window set to 4000 to 4095; a
				// light image averaging about 100 to 140 falls below that range and reads as under
				// exposure.
				Ui.Expect("ImageStatistics", delegate (Form pDialog)
				{
					Ui.Get<CheckBox>(pDialog, "checkBoxEnableStatistics").Checked = true;
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownRoiX").Value = 100;
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownRoiWidth").Value = 200;
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownMinExposure").Value = 4000;
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownMaxExposure").Value = 4095;
				});
				Ui.Click(pForm, "imageStatisticsToolStripMenuItem");
				Ui.Acquire(pForm, "tsmiArmLightImageOnly");
				ToolStripStatusLabel TLevel = Ui.Get<ToolStripStatusLabel>(pForm, "toolStripStatusExpositionLevel");
				Assert.StartsWith("Under exposure (min ", TLevel.Text);
				// The dialog stores its settings in the registry as strings under Parameters.
				Assert.Equal("200", Application.UserAppDataRegistry.OpenSubKey("Parameters").GetValue("RoiWidth"));
				Ui.Expect("ImageStatistics", delegate (Form pDialog)
				{
					// With a window of 10 to 50, the same light image lies above the maximum and
					// reads as over exposure.
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownMinExposure").Value = 10;
					Ui.Get<NumericUpDown>(pDialog, "numericUpDownMaxExposure").Value = 50;
				});
				Ui.Click(pForm, "imageStatisticsToolStripMenuItem");
				Ui.Acquire(pForm, "tsmiArmLightImageOnly");
				Assert.StartsWith("Over exposure (min ", TLevel.Text);
				// Statistics are switched off again at the end.
				Ui.Expect("ImageStatistics", (Form pDialog) => Ui.Get<CheckBox>(pDialog, "checkBoxEnableStatistics").Checked = false);
				Ui.Click(pForm, "imageStatisticsToolStripMenuItem");
			});
		}
	}
}
