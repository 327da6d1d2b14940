/*
 * Starts the Launcher form as the demo program does and checks the Form1 windows its two buttons
 * open. The single-thread button opens one window on the first sensor; the multi-thread button
 * opens one window per thread, each on its own sensor. A third test renames the driver library
 * away and checks that the launcher reports it and disposes itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IntraOralUsbDemo;
using IntraOralUsbSDK;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class LauncherTests
	{
		[Fact]
		public void MonoThreadTestOpensTheFirstSensorWithTheVersionInTheTitle()
		{
			string TStatus = null;
			string TTitle = null;
			bool TArmEnabled = false;
			Ui.Run(delegate ()
			{
				Launcher TLauncher = new Launcher();
				TLauncher.Show();
				// The expectation is set before button1 is clicked. Its handler reads the window's
				// status, title and Arm item, then disconnects the sensor.
				Ui.Expect("Form1", delegate (Form pForm)
				{
					TStatus = Ui.Status((Form1)pForm);
					TTitle = pForm.Text;
					TArmEnabled = Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled;
					Ui.Click(pForm, "tsmiDisconnect");
				});
				Ui.Get<Button>(TLauncher, "button1").PerformClick();
				TLauncher.Dispose();
			});
			Assert.Equal("IO_XRayUSB_0001 : \"Opened\"", TStatus);
			Assert.EndsWith(" v1.0.0", TTitle);
			Assert.True(TArmEnabled);
		}

		[Fact]
		public void MultiThreadTestOpensEachWindowOnItsOwnSensor()
		{
			List<string> TStatuses = new List<string>();
			// The watcher runs alongside Ui.Run. It waits for the two windows, reads each one on
			// that window's own thread, disconnects it, and closes any window still open.
			Thread TWatcher = new Thread(delegate ()
			{
				List<Form1> TForms = Ui.OpenedWindows(2);
				foreach (Form1 TForm in TForms)
				{
					TForm.Invoke(new MethodInvoker(delegate
					{
						// Adds are locked because each runs on a different window's thread.
						lock (TStatuses)
						{
							TStatuses.Add(TForm.Text + " | " + Ui.Status(TForm));
						}
						Ui.Click(TForm, "tsmiDisconnect");
					}));
				}
				// Under Mono, the Application.Exit that closing a window runs may leave the other
				// thread's window open: each window that is still open is closed on its thread.
				foreach (Form1 TForm in TForms)
				{
					try
					{
						for (int TTry = 0; TTry < 10 && !TForm.IsDisposed; TTry++)
						{
							Thread.Sleep(100);
						}
						if (!TForm.IsDisposed)
						{
							TForm.Invoke(new MethodInvoker(TForm.Close));
						}
					}
					catch (Exception)
					{
					}
				}
			});
			TWatcher.Start();
			Ui.Run(delegate ()
			{
				Launcher TLauncher = new Launcher();
				TLauncher.Show();
				Ui.Get<Button>(TLauncher, "button2").PerformClick();
				TLauncher.Dispose();
			});
			TWatcher.Join();
			// Sorting makes the check independent of the order in which the windows were read.
			TStatuses.Sort();
			Assert.Equal(new string[] { "vellatix IntraOral USB Red Panda SDK Thread 1 | IO_XRayUSB_0001 : \"Opened\"", "vellatix IntraOral USB Red Panda SDK Thread 2 | IO_XRayUSB_0002 : \"Opened\"" }, TStatuses);
		}

		[Fact]
		public void WithoutTheDriverTheLauncherSaysItAndCloses()
		{
			string TDriver = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IO_XRayUSB_RP_MD_VC80.dll");
			// The driver DLL is renamed away and always renamed back in finally, so the tests that
			// follow still find it.
			File.Move(TDriver, TDriver + ".absent");
			try
			{
				Ui.Run(delegate ()
				{
					Launcher TLauncher = new Launcher();
					TLauncher.Show();
					Ui.Answer TMessage = Ui.Expect("MessageBoxForm");
					Ui.Get<Button>(TLauncher, "button1").PerformClick();
					Assert.StartsWith("Unable to load IO_XRayUSB_RP_MD_VC80.dll", TMessage.Text);
					Assert.True(TLauncher.IsDisposed);
				});
			}
			finally
			{
				File.Move(TDriver + ".absent", TDriver);
			}
		}
	}
}
