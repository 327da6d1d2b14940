/*
 * Exercises the File and view menu items of the demo window: opening TIFF and raw files, saving
 * raw, TIFF and BMP files, printing and previewing, the properties and about boxes, fit-in-window
 * and exit. File dialogs are answered through Ui.ExpectFile with a path made by Ui.NewPath. The
 * files written are checked after the window closes and are then deleted. Acquired images are 600
 * x 900.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IntraOralUsbDemo;
using IntraOralUsbSDK;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class FileMenuTests
	{
		private static Image Picture(Form1 pForm)
		{
			return Ui.Get<PictureBox>(pForm, "pctbxPicture").Image;
		}

		[Fact]
		public void AnOpenedTiffImageIsShownAndFillsTheRawBuffer()
		{
			string TTiff = Ui.NewPath(".tif");
			string TRaw = Ui.NewPath(".raw");
			using (Bitmap TBitmap = new Bitmap(40, 30))
			{
				for (int TX = 0; TX < 40; TX++)
				{
					for (int TY = 0; TY < 30; TY++)
					{
						// Each column gets the gray level TX * 6 and every row is the same, so
						// column 39 reaches 234.
						TBitmap.SetPixel(TX, TY, Color.FromArgb(TX * 6, TX * 6, TX * 6));
					}
				}
				TBitmap.Save(TTiff, ImageFormat.Tiff);
			}
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.ExpectFile(TTiff);
				Ui.Click(pForm, "tsmiOpenImage");
				Assert.Equal(new Size(40, 30), Picture(pForm).Size);
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiSaveRawFile").Enabled);
				Ui.ExpectFile(TRaw);
				Ui.Click(pForm, "tsmiSaveRawFile");
			});
			byte[] TBytes = File.ReadAllBytes(TRaw);
			Assert.Equal(40 * 30 * 2, TBytes.Length);
			// The raw buffer holds 16-bit pixels of 2 bytes each. Pixel (10, 5) sits at byte 2 *
			// (5 * 40 + 10) = 420, and its gray level of 60 is widened by 257 to 15420.
			Assert.Equal(10 * 6 * 257, BitConverter.ToUInt16(TBytes, 2 * (5 * 40 + 10)));
			File.Delete(TTiff);
			File.Delete(TRaw);
		}

		[Fact]
		public void ARawFileOpensAtTheSensorsSizeOrHalvedWhenBinned()
		{
			string TRaw = Ui.NewPath(".raw");
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Bitmap TAcquired = Ui.Acquire(pForm, "tsmiArmTestImage");
				Color TPixel = TAcquired.GetPixel(123, 456);
				Ui.ExpectFile(TRaw);
				Ui.Click(pForm, "tsmiSaveRawFile");
				// A dark image is acquired after saving, so the later pixel check proves the
				// picture came from the raw file and not from the last acquisition.
				Ui.Acquire(pForm, "tsmiArmDarkImageOnly");
				Ui.ExpectFile(TRaw);
				Ui.Click(pForm, "openRawFileToolStripMenuItem");
				Assert.Equal(new Size(600, 900), Picture(pForm).Size);
				Assert.Equal(TPixel, ((Bitmap)Picture(pForm)).GetPixel(123, 456));
				// A file of 300 * 450 * 2 bytes matches the sensor's size halved in each
				// direction, and opening it shows a 300 x 450 picture.
				File.WriteAllBytes(TRaw, new byte[300 * 450 * 2]);
				Ui.ExpectFile(TRaw);
				Ui.Click(pForm, "openRawFileToolStripMenuItem");
				Assert.Equal(new Size(300, 450), Picture(pForm).Size);
				Ui.Click(pForm, "tsmiDisconnect");
				// With the sensor disconnected, opening a raw file shows an error instead of an
				// image.
				Ui.Answer TError = Ui.Expect("MessageBoxForm");
				Ui.Click(pForm, "openRawFileToolStripMenuItem");
				Assert.Contains("A sensor must be open", TError.Text);
			});
			File.Delete(TRaw);
		}

		[Fact]
		public void SaveToTiffWritesTheFormatItsFilterNames()
		{
			string TTiff = Ui.NewPath(".tif");
			string TBmp = Ui.NewPath(".bmp");
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Acquire(pForm, "tsmiArmNormal");
				SaveFileDialog TDialog = Ui.Get<SaveFileDialog>(pForm, "sfdSaveDialog");
				// FilterIndex is set before each save: index 2 writes a TIFF and index 1 writes a
				// BMP, whose first byte is 'B'.
				TDialog.FilterIndex = 2;
				Ui.ExpectFile(TTiff);
				Ui.Click(pForm, "tsmiSaveImage");
				TDialog.FilterIndex = 1;
				Ui.ExpectFile(TBmp);
				Ui.Click(pForm, "tsmiSaveImage");
			});
			using (Image TImage = Image.FromFile(TTiff))
			{
				Assert.Equal(ImageFormat.Tiff, TImage.RawFormat);
				Assert.Equal(new Size(600, 900), TImage.Size);
			}
			Assert.Equal((byte)'B', File.ReadAllBytes(TBmp)[0]);
			File.Delete(TTiff);
			File.Delete(TBmp);
		}

		[Fact]
		public void PropertiesShowThePicturesSize()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Acquire(pForm, "tsmiArmNormal");
				string TWidth = null;
				Ui.Expect("PictureProperties", (Form pDialog) => TWidth = Ui.Get<Label>(pDialog, "lblWidth").Text + " " + Ui.Get<Label>(pDialog, "lblHeight").Text);
				Ui.Click(pForm, "tsmiProperties");
				Assert.Equal("Width :\t600 pixels Height :\t900 pixels", TWidth);
			});
		}

		[Fact]
		public void PrintLandsAsAPdfAndPreviewAfterItShowsThePageWithoutPrinting()
		{
			string TPdfFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
			Directory.CreateDirectory(TPdfFolder);
			// Only PDFs written after a point one second before the test started, and no longer
			// empty, are counted.
			DateTime TStart = DateTime.Now.AddSeconds(-1);
			Func<string[]> TPdfs = () => Directory.GetFiles(TPdfFolder, "*.pdf").Where(f => File.GetLastWriteTime(f) > TStart && new FileInfo(f).Length > 0).ToArray();
			int TPreviewPages = 0;
			// Print is answered with its OK button, which gives the document Mono's status-dialog
			// print controller.
			Action TPrintOk = () => Ui.Expect("DialogForm", (Form pDialog) => Ui.Get<Button>(Ui.Get<CommonDialog>(pDialog, "owner"), "accept_button").PerformClick());
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Acquire(pForm, "tsmiArmNormal");
				TPrintOk();
				Ui.Click(pForm, "tsmiPrint");
				Assert.True(Ui.WaitFor(() => TPdfs().Length == 1, 30000));
				PrintPreviewControl TPreview = null;
				Ui.Expect("PrintPreviewDialog", delegate (Form pDialog)
				{
					TPreview = pDialog.Controls.OfType<PrintPreviewControl>().First();
					// The handler waits up to 3 seconds for the preview's page_infos to be filled,
					// and records 0 pages if it never is.
					Ui.WaitFor(() => Ui.Get<Array>(TPreview, "page_infos") != null, 3000);
					TPreviewPages = Ui.Get<Array>(TPreview, "page_infos")?.Length ?? 0;
				});
				Ui.Click(pForm, "tsmiPrintPreview");
				Assert.Same(Ui.Get<object>(pForm, "aPrintDocument"), TPreview.Document);
				Assert.Equal(1, TPreviewPages);
				Ui.Answer TSetup = Ui.Expect("DialogForm");
				Ui.Click(pForm, "tsmiPrintSetup");
				Assert.True(TSetup.Done);
				TPrintOk();
				Ui.Click(pForm, "tsmiPrint");
			});
			// The second PDF is the Print after the preview; a page printed by the preview would
			// land as a third.
			for (int TTry = 0; TTry < 300 && TPdfs().Length < 2; TTry++)
			{
				Thread.Sleep(100);
			}
			// Once the second PDF appears, three more seconds let any third PDF land before the
			// exact count is checked.
			Thread.Sleep(3000);
			Assert.Equal(2, TPdfs().Length);
			Assert.All(TPdfs(), f => Assert.InRange(new FileInfo(f).Length, 10000, long.MaxValue));
		}

		[Fact]
		public void FitInWindowStretchesThePictureAndUncheckingRestoresIt()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Ui.Acquire(pForm, "tsmiArmNormal");
				PictureBox TPicture = Ui.Get<PictureBox>(pForm, "pctbxPicture");
				Ui.Click(pForm, "tsmiFitInWindow");
				// Checking the item stretches the picture and docks it to fill the window.
				// Unchecking returns to AutoSize, so the box takes the image's 600 x 900 again.
				Assert.Equal(PictureBoxSizeMode.StretchImage, TPicture.SizeMode);
				Assert.Equal(DockStyle.Fill, TPicture.Dock);
				Ui.Click(pForm, "tsmiFitInWindow");
				Assert.Equal(PictureBoxSizeMode.AutoSize, TPicture.SizeMode);
				Assert.Equal(new Size(600, 900), TPicture.Size);
			});
		}

		[Fact]
		public void AboutShowsTheVersion()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				string TText = null;
				Ui.Expect("About", (Form pDialog) => TText = Ui.Get<Label>(pDialog, "lblProduct").Text);
				Ui.Click(pForm, "tsmiHelp");
				Assert.EndsWith("\nVersion 1.0.0", TText);
			});
		}

		[Theory]
		[InlineData("button1")]
		[InlineData("button2")]
		public void ExitEndsTheLaunchersMessageLoop(string pTestButton)
		{
			// The launcher runs as Program.Main runs it, on a thread that a loop left running by
			// Exit keeps alive.
			Thread TMain = new Thread(delegate ()
			{
				Launcher TLauncher = new Launcher();
				TLauncher.Shown += (pSender, pArgs) => Ui.Get<Button>(TLauncher, pTestButton).PerformClick();
				Application.Run(TLauncher);
			});
			// As a background thread it cannot keep the test process alive if its loop never ends.
			// STA is the apartment state Windows Forms requires.
			TMain.IsBackground = true;
			TMain.SetApartmentState(ApartmentState.STA);
			TMain.Start();
			// button1 opens one window and button2 opens two.
			List<Form1> TForms = Ui.OpenedWindows(pTestButton == "button1" ? 1 : 2);
			foreach (Form1 TForm in TForms)
			{
				// Each click runs on its window's own thread through Invoke, so every sensor is
				// disconnected before Exit is clicked on the last window.
				TForm.Invoke(new MethodInvoker(() => Ui.Click(TForm, "tsmiDisconnect")));
			}
			Ui.ClickFromLoop(TForms[TForms.Count - 1], "tsmiExit");
			Assert.True(TMain.Join(30000), "The launcher's message loop still runs after Exit");
		}
	}
}
