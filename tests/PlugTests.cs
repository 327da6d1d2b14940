/*
 * Checks the notices the demo window shows when Show USB plugged devices is toggled on. Each
 * notice is a DelayMessageBox, read by a timer that polls the open forms while the menu click
 * runs. The XRAY_STUB_UNPLUG variable makes a named sensor report an unplug, and it is cleared in
 * a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class PlugTests
	{
		/// <summary>
		/// Clicks Show USB plugged devices and returns the notices shown, each answered with OK
		/// unless pLetLastClose, when the last one is left to close by itself.
		/// </summary>
		private static List<string> Notices(Form1 pForm, int pExpected, bool pLetLastClose = false)
		{
			List<string> TNotices = new List<string>();
			Timer TTimer = new Timer();
			TTimer.Interval = 50;
			TTimer.Tick += delegate
			{
				// The Tag marks a box as recorded so each notice is counted once across ticks, and
				// at most one box is handled per tick.
				foreach (Form TForm in Application.OpenForms)
				{
					if (TForm is DelayMessageBox && TForm.Visible && TForm.Tag == null)
					{
						TForm.Tag = "seen";
						TNotices.Add(Ui.Get<Label>(TForm, "lblMessage").Text);
						// When pLetLastClose is set, the last notice is not clicked and must close
						// by itself; the test times this at 2.5 to 10 seconds.
						if (!pLetLastClose || TNotices.Count < pExpected)
						{
							Ui.Get<Button>(TForm, "btnOk").PerformClick();
						}
						return;
					}
				}
			};
			TTimer.Start();
			Ui.Click(pForm, "tsmiShowUSBPluggedDevices");
			TTimer.Stop();
			return TNotices;
		}

		[Fact]
		public void PlugNoticesShowEachSensorAndAnUnplugUntilUnchecked()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				ToolStripMenuItem TItem = Ui.Get<ToolStripMenuItem>(pForm, "tsmiShowUSBPluggedDevices");
				Assert.Equal(new string[] { "\"IO_XRayUSB_0001\" has been Plugged...", "\"IO_XRayUSB_0002\" has been Plugged..." }, Notices(pForm, 2));
				Assert.True(TItem.Checked);
				// A second click unchecks the item and shows no notice.
				Assert.Empty(Notices(pForm, 0));
				Assert.False(TItem.Checked);
				Environment.SetEnvironmentVariable("XRAY_STUB_UNPLUG", "IO_XRayUSB_0002");
				try
				{
					Stopwatch TWatch = Stopwatch.StartNew();
					Assert.Equal(new string[] { "\"IO_XRayUSB_0001\" has been Plugged...", "\"IO_XRayUSB_0002\" has been Unplugged..." }, Notices(pForm, 2, true));
					Assert.InRange(TWatch.ElapsedMilliseconds, 2500, 10000);
				}
				finally
				{
					Environment.SetEnvironmentVariable("XRAY_STUB_UNPLUG", null);
				}
				Assert.Empty(Notices(pForm, 0));
			});
		}
	}
}
