/*
 * Tests for flat-field correction. They save a light image as a raw file, load it through the
 * Image correction dialog, and check that later images, or a raw file saved earlier, change. Every
 * dialog action goes through Correction, which registers handlers for the dialog and its message
 * box before the menu click and returns the box's text. Temporary files come from Ui.NewPath and
 * are deleted after the window closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class CorrectionTests
	{
		/// <summary>
		/// The spread of grey levels over the middle row of a picture.
		/// </summary>
		private static int Spread(Image pImage)
		{
			Bitmap TBitmap = (Bitmap)pImage;
			// Reads the red channel along row Height / 2 (row 450 for a 900-high image); levels
			// from 40 to 90 give a spread of 50.
			int[] TLevels = Enumerable.Range(0, TBitmap.Width).Select(x => (int)TBitmap.GetPixel(x, TBitmap.Height / 2).R).ToArray();
			return TLevels.Max() - TLevels.Min();
		}

		private static void SaveRaw(Form1 pForm, string pPath)
		{
			// The save dialog's path is registered before the click that opens it.
			Ui.ExpectFile(pPath);
			Ui.Click(pForm, "tsmiSaveRawFile");
		}

		/// <summary>
		/// Opens Image correction, lets pAction fill it, clicks pButton and returns the message.
		/// </summary>
		private static string Correction(Form1 pForm, Action<Form> pAction, string pButton)
		{
			string TMessage = null;
			Ui.Expect("ImageCorrection", delegate (Form pDialog)
			{
				pAction(pDialog);
				// The message box opens during the button click, so it must be expected before
				// PerformClick.
				Ui.Answer TAnswer = Ui.Expect("MessageBoxForm");
				Ui.Get<Button>(pDialog, pButton).PerformClick();
				TMessage = TAnswer.Text;
			});
			Ui.Click(pForm, "tsmiImageCorrection");
			return TMessage;
		}

		private static string LoadCorrection(Form1 pForm, bool pEnable, string pFile)
		{
			return Correction(pForm, delegate (Form pDialog)
			{
				Ui.Get<RadioButton>(pDialog, pEnable ? "rdbtnEnableImageCorrection" : "rdbtnDisableImageCorrection").Checked = true;
				Ui.Get<TextBox>(pDialog, "txtbxCorrectionImageFile").Text = pFile;
			}, "btnApplyImageCorrectionEnabling");
		}

		[Fact]
		public void AFlatFieldFromALightImageFlattensTheNextImagesUntilDisabled()
		{
			string TFlatField = Ui.NewPath(".raw");
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Image TUncorrected = Ui.Acquire(pForm, "tsmiArmLightImageOnly");
				Assert.InRange(Spread(TUncorrected), 30, 255);
				SaveRaw(pForm, TFlatField);
				// Each pixel takes two bytes: 600 × 900 × 2 = 1,080,000 bytes.
				Assert.Equal(600 * 900 * 2, new FileInfo(TFlatField).Length);
				Assert.Equal("Image correction enabling : \"Success\"", LoadCorrection(pForm, true, TFlatField));
				Assert.True(Ui.Get<bool>(pForm, "aImageCorrectionEnabled"));
				Assert.Equal(TFlatField, Ui.Get<string>(pForm, "aImageCorrectionFile"));
				// Once corrected, a light image is nearly flat, with a spread of 0 to 2 against at
				// least 30 before.
				Assert.InRange(Spread(Ui.Acquire(pForm, "tsmiArmLightImageOnly")), 0, 2);
				Assert.Equal("Image correction disabling : \"Success\"", LoadCorrection(pForm, false, TFlatField));
				Assert.False(Ui.Get<bool>(pForm, "aImageCorrectionEnabled"));
				// Once disabled, images show the uneven light again.
				Assert.InRange(Spread(Ui.Acquire(pForm, "tsmiArmLightImageOnly")), 30, 255);
			});
			File.Delete(TFlatField);
		}

		[Fact]
		public void ARawFileSavedByTheProgramIsCorrectedInPlace()
		{
			string TFlatField = Ui.NewPath(".raw");
			string TImage = Ui.NewPath(".raw");
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Acquire(pForm, "tsmiArmLightImageOnly");
				SaveRaw(pForm, TFlatField);
				Ui.Acquire(pForm, "tsmiArmNormal");
				SaveRaw(pForm, TImage);
				// The file's bytes are kept so the test can check that the file is rewritten at
				// the same size with different content.
				byte[] TBefore = File.ReadAllBytes(TImage);
				LoadCorrection(pForm, true, TFlatField);
				string TMessage = Correction(pForm, (Form pDialog) => Ui.Get<TextBox>(pDialog, "txtbxImageFileToApplyCorrection").Text = TImage, "btnApplyCorrectionToRawImageFile");
				Assert.Equal("Correction of " + TImage + " : \"Success\"", TMessage);
				byte[] TAfter = File.ReadAllBytes(TImage);
				Assert.Equal(TBefore.Length, TAfter.Length);
				Assert.NotEqual(TBefore, TAfter);
				// Correction is disabled before the window closes.
				LoadCorrection(pForm, false, TFlatField);
			});
			File.Delete(TFlatField);
			File.Delete(TImage);
		}

		[Fact]
		public void AMissingOrWrongSizedCorrectionFileGivesTheDriversError()
		{
			string TWrongSize = Ui.NewPath(".raw");
			// At 1000 bytes, this file is far from the 1,080,000 bytes of a 600 × 900 raw image,
			// so the driver answers "Invalid Param".
			File.WriteAllBytes(TWrongSize, new byte[1000]);
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Assert.Equal("Image correction enabling : \"Invalid Param\"", LoadCorrection(pForm, true, TWrongSize));
				// Apply is offered only for an existing file: this one goes after it is chosen.
				string TMessage = Correction(pForm, delegate (Form pDialog)
				{
					Ui.Get<RadioButton>(pDialog, "rdbtnEnableImageCorrection").Checked = true;
					Ui.Get<TextBox>(pDialog, "txtbxCorrectionImageFile").Text = TWrongSize;
					File.Delete(TWrongSize);
				}, "btnApplyImageCorrectionEnabling");
				Assert.Equal("Image correction enabling : \"File Access\"", TMessage);
				// A failed enable leaves the correction flag false.
				Assert.False(Ui.Get<bool>(pForm, "aImageCorrectionEnabled"));
			});
		}
	}
}
