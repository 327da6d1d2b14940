/*
 * Checks the image-processing menu. With the plugin present, turning processing on and applying
 * inversion or a histogram stretch from the processing dialog changes the shown pixels, and
 * turning processing off restores them. With the plugin file renamed away, the menu is hidden.
 * Pixel (180, 450) is the dark sample and (10, 10) the bright one.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class ProcessingTests
	{
		[Fact]
		public unsafe void InversionAndHistogramStretchChangeTheShownImageAndOffRestoresIt()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiImageProcessingToolStripMenuItem").Available);
				PictureBox TPicture = Ui.Get<PictureBox>(pForm, "pctbxPicture");
				Bitmap TAcquired = Ui.Acquire(pForm, "tsmiArmNormal");
				int TDark = TAcquired.GetPixel(180, 450).R;
				int TBright = TAcquired.GetPixel(10, 10).R;
				Ui.Click(pForm, "tsmiParametersToolStripMenuItem");
				ProcessingDlg TDialog = Ui.Get<ProcessingDlg>(pForm, "m_pDlgProcessing");
				Assert.Equal("600 x 900", TDialog.textBoxImageSize.Text);
				Ui.Click(pForm, "tsmiActivateProcessingToolStripMenuItem");
				Assert.Equal("Processing on", Ui.Get<ToolStripStatusLabel>(pForm, "toolStripStatusProcessing").Text);
				// Turning processing on with no option checked leaves the dark pixel unchanged.
				Assert.Equal(TDark, ((Bitmap)TPicture.Image).GetPixel(180, 450).R);
				TDialog.checkBoxInversion.Checked = true;
				Ui.Get<Button>(TDialog, "buttonApply").PerformClick();
				// Inversion maps a gray level g to about 255 - g; the range allows one level
				// either way.
				Assert.InRange(((Bitmap)TPicture.Image).GetPixel(180, 450).R, 254 - TDark, 256 - TDark);
				TDialog.checkBoxInversion.Checked = false;
				TDialog.checkBoxHistogram.Checked = true;
				// Black and white levels of 1 stretch the histogram, so the dark sample gets
				// darker and the bright one brighter.
				TDialog.numericUpDownHistogramBlack.Value = 1;
				TDialog.numericUpDownHistogramWhite.Value = 1;
				Ui.Get<Button>(TDialog, "buttonApply").PerformClick();
				Bitmap TStretched = (Bitmap)TPicture.Image;
				Assert.True(TStretched.GetPixel(180, 450).R < TDark);
				Assert.True(TStretched.GetPixel(10, 10).R > TBright);
				Ui.Click(pForm, "tsmiActivateProcessingToolStripMenuItem");
				Assert.Equal(TDark, ((Bitmap)TPicture.Image).GetPixel(180, 450).R);
				Assert.Equal("Processing off", Ui.Get<ToolStripStatusLabel>(pForm, "toolStripStatusProcessing").Text);
			});
		}

		[Fact]
		public unsafe void TheProcessingMenuHidesWhenThePluginIsAbsent()
		{
			string TPlugin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NativeGlobals.ProcessingPluginDllName);
			File.Move(TPlugin, TPlugin + ".absent");
			// The plugin handle is cleared before the window opens without the file, and again
			// after the file is restored.
			NativeGlobals.g_ProcessingHandle = null;
			try
			{
				Ui.WithWindow((Form1 pForm) => Assert.False(Ui.Get<ToolStripMenuItem>(pForm, "tsmiImageProcessingToolStripMenuItem").Available));
			}
			finally
			{
				File.Move(TPlugin + ".absent", TPlugin);
				NativeGlobals.g_ProcessingHandle = null;
			}
		}
	}
}
