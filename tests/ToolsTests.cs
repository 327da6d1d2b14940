/*
 * Covers the Tools menu: the external viewer that receives each new image, the sensor
 * configuration file applied at once and on reopening, and the series acquisition that saves
 * numbered raw images and computes a flat-field file. A Register helper reads values back through
 * the register dialog. Settings are entered through dialogs answered by Ui.Expect, and some are
 * then checked in the registry under Parameters. Temporary folders from Ui.NewFolder are deleted
 * at the end of each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class ToolsTests
	{
		private static void ExternalViewer(Form1 pForm, string pPath, bool pAutoSend)
		{
			Ui.Expect("ExternalViewer", delegate (Form pDialog)
			{
				Ui.Get<TextBox>(pDialog, "textBoxExternalViewer").Text = pPath;
				Ui.Get<CheckBox>(pDialog, "checkBoxSendToImageJ").Checked = pAutoSend;
			});
			Ui.Click(pForm, "tsmiExternalViewer");
		}

		[Fact]
		public void EachNewImageGoesToTheViewerNamedInTheSettings()
		{
			string TFolder = Ui.NewFolder();
			string[] TViewers = { Path.Combine(TFolder, "viewer1.sh"), Path.Combine(TFolder, "viewer2.sh") };
			foreach (string TViewer in TViewers)
			{
				// Each viewer is a shell script that copies its first argument next to itself as
				// <script>.pgm, so that file's presence shows the viewer was run.
				File.WriteAllText(TViewer, "#!/bin/sh\ncp \"$1\" \"$0.pgm\"\n");
				System.Diagnostics.Process.Start("chmod", "+x " + TViewer).WaitForExit();
			}
			Ui.WithWindow(delegate (Form1 pForm)
			{
				ExternalViewer(pForm, TViewers[0], true);
				Assert.Equal(TViewers[0], Application.UserAppDataRegistry.OpenSubKey("Parameters").GetValue("ExternalViewerPath"));
				Ui.Acquire(pForm, "tsmiArmNormal");
				Assert.True(Ui.WaitFor(() => File.Exists(TViewers[0] + ".pgm")));
				ExternalViewer(pForm, TViewers[1], true);
				Ui.Acquire(pForm, "tsmiArmDarkImageOnly");
				Assert.True(Ui.WaitFor(() => File.Exists(TViewers[1] + ".pgm")));
				// With sending off, the image acquired after the old .pgm is deleted must not
				// recreate it; the sleep before the check gives a late run time to show.
				ExternalViewer(pForm, TViewers[0], false);
				File.Delete(TViewers[0] + ".pgm");
				Ui.Acquire(pForm, "tsmiArmNormal");
			});
			System.Threading.Thread.Sleep(500);
			Assert.False(File.Exists(TViewers[0] + ".pgm"));
			byte[] TPgm = File.ReadAllBytes(TViewers[1] + ".pgm");
			// The header "P5\n600 900\n4095\n" is 16 bytes, followed by 600 * 900 pixels of 2
			// bytes. PGM stores such pixels most significant byte first, so the first dark pixel
			// is TPgm[16] * 256 + TPgm[17].
			Assert.Equal("P5\n600 900\n4095\n", Encoding.ASCII.GetString(TPgm, 0, 16));
			Assert.Equal(16 + 600 * 900 * 2, TPgm.Length);
			Assert.InRange(TPgm[16] * 256 + TPgm[17], 100, 107);
			Directory.Delete(TFolder, true);
		}

		private static string Register(Form1 pForm, int pAddress)
		{
			string TRead = null;
			Ui.Expect("RegisterReadWrite", delegate (Form pDialog)
			{
				Ui.Get<NumericUpDown>(pDialog, "numericUpDownAddress").Value = pAddress;
				Ui.Get<Button>(pDialog, "btnRead").PerformClick();
				TRead = Ui.Get<Label>(pDialog, "lblResult").Text;
			});
			Ui.Click(pForm, "readWriteRegistersToolStripMenuItem");
			return TRead;
		}

		private static string SensorConfiguration(Form1 pForm, bool pEnable, string pFile)
		{
			Ui.Answer TError = Ui.Expect("MessageBoxForm");
			Ui.Expect("SensorConfiguration", delegate (Form pDialog)
			{
				Ui.Get<CheckBox>(pDialog, "checkBoxEnableSensorConfig").Checked = pEnable;
				Ui.Get<TextBox>(pDialog, "textBoxSensorConfigFile").Text = pFile;
			});
			Ui.Click(pForm, "sensorConfigurationToolStripMenuItem");
			// The message box is waited for up to 300 ms. Its text stays null when no box
			// appeared, which is how the callers recognise success.
			Ui.WaitFor(() => TError.Done, 300);
			TError.Done = true;
			return TError.Text;
		}

		[Fact]
		public void SensorConfigurationIsWrittenNowAndWhenTheSensorOpensAgain()
		{
			string TFolder = Ui.NewFolder();
			string TFile = Path.Combine(TFolder, "sensor.cfg");
			// Lines may be decimal or hex pairs, with or without "=": "40 5" sets register 40 to
			// 5, and "0x21 = 0x10" sets register 33 to 16.
			File.WriteAllText(TFile, "40 5\n0x21 = 0x10\n");
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Assert.Null(SensorConfiguration(pForm, true, TFile));
				Assert.Equal("Read 5 at 40", Register(pForm, 40));
				Assert.Equal("Read 16 at 33", Register(pForm, 33));
				File.WriteAllText(TFile, "40 7\n");
				Assert.Null(SensorConfiguration(pForm, true, TFile));
				Ui.Click(pForm, "tsmiDisconnect");
				// Reopening the sensor applies the changed file again, giving 7 at 40.
				Ui.Click(pForm, "tsmiReselect");
				Assert.Equal("Read 7 at 40", Register(pForm, 40));
				File.WriteAllText(TFile, "");
				Assert.Contains("is empty or missing", SensorConfiguration(pForm, true, TFile));
				Assert.Contains("is empty or missing", SensorConfiguration(pForm, true, Path.Combine(TFolder, "none.cfg")));
				// An empty or missing file is reported, and it leaves the configuration disabled.
				Assert.False(Ui.Get<bool>(pForm, "m_bEnableSensorConfig"));
			});
			Directory.Delete(TFolder, true);
		}

		private static void ImagesAcquisition(Form1 pForm, int pCount, string pImages, bool pFfc, string pFfcFolder)
		{
			Ui.Expect("ImagesAcquisition", delegate (Form pDialog)
			{
				Ui.Get<CheckBox>(pDialog, "checkBoxImagesAcquisition").Checked = pCount > 0;
				// The count box gets at least 1 even when pCount is 0 and acquisition is switched
				// off.
				Ui.Get<NumericUpDown>(pDialog, "numericUpDownNbImages").Value = Math.Max(1, pCount);
				Ui.Get<TextBox>(pDialog, "textBoxImagesOutputFolder").Text = pImages;
				Ui.Get<CheckBox>(pDialog, "checkBoxGenerateFfc").Checked = pFfc;
				Ui.Get<TextBox>(pDialog, "textBoxFfcCalculatorPath").Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffc_calculator.exe");
				Ui.Get<TextBox>(pDialog, "textBoxFfcFileName").Text = "Flat";
				Ui.Get<TextBox>(pDialog, "textBoxFfcOutputFolder").Text = pFfcFolder;
			});
			Ui.Click(pForm, "imagesAcquisitionToolStripMenuItem");
		}

		[Fact]
		public void ImagesAcquisitionSavesEachImageUntilTheCountThenTheFfcIsComputed()
		{
			string TImages = Ui.NewFolder();
			string TFfc = Ui.NewFolder();
			string TFewImages = Ui.NewFolder();
			Ui.WithWindow(delegate (Form1 pForm)
			{
				ImagesAcquisition(pForm, 3, TImages, true, TFfc);
				Assert.Equal("3", Application.UserAppDataRegistry.OpenSubKey("Parameters").GetValue("NbImagesToAquire"));
				Ui.Click(pForm, "tsmiArmLightImageOnly");
				// After three light images the flat-field file is generated, and arming is enabled
				// again.
				Assert.True(Ui.WaitFor(() => Ui.Status(pForm).EndsWith("\"FFC generated\"")), Ui.Status(pForm));
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled);
				ImagesAcquisition(pForm, 1, TFewImages, false, TFfc);
				Ui.Acquire(pForm, "tsmiArmDarkImageOnly");
				ImagesAcquisition(pForm, 0, TFewImages, false, TFfc);
			});
			Assert.Equal(new string[] { "Image_0001.raw", "Image_0002.raw", "Image_0003.raw" }, Directory.GetFiles(TImages).Select(Path.GetFileName).OrderBy(f => f).ToArray());
			Assert.Equal(new string[] { "Image_0001.raw" }, Directory.GetFiles(TFewImages).Select(Path.GetFileName).ToArray());
			byte[] TFlat = File.ReadAllBytes(Path.Combine(TFfc, "Flat.raw"));
			byte[][] TAcquired = Directory.GetFiles(TImages).Select(File.ReadAllBytes).ToArray();
			Assert.Equal(600 * 900 * 2, TFlat.Length);
			// The Flat.raw pixel at byte 1000 must equal the rounded mean of that pixel over the
			// three saved images.
			int TMean = (int)Math.Round(TAcquired.Average(b => (double)BitConverter.ToUInt16(b, 1000)));
			Assert.Equal(TMean, BitConverter.ToUInt16(TFlat, 1000));
			Directory.Delete(TImages, true);
			Directory.Delete(TFfc, true);
			Directory.Delete(TFewImages, true);
		}
	}
}
