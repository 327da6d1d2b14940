using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	/// <summary>
	/// Drives the program's windows as a user does: runs a test body on its own STA thread,
	/// clicks menu items by field name, and answers modal dialogs from a timer.
	/// </summary>
	internal static class Ui
	{
		public static void Run(Action pBody)
		{
			Exception TError = null;
			Thread TThread = new Thread(delegate ()
			{
				try
				{
					pBody();
				}
				catch (Exception exception)
				{
					TError = exception;
				}
				// Windows left open on this thread would be closed by the next Application.Exit
				// of another test, which waits for this thread's messages.
				foreach (Form TForm in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
				{
					TForm.Dispose();
				}
			});
			TThread.SetApartmentState(ApartmentState.STA);
			TThread.Start();
			if (!TThread.Join(120000))
			{
				throw new TimeoutException("The UI test did not end");
			}
			if (TError != null)
			{
				throw new Exception("UI test failed", TError);
			}
		}

		/// <summary>
		/// Opens a device window of a launcher thread (the first by default), runs the body, and disconnects
		/// the sensor after, so that the next test finds it free.
		/// </summary>
		public static void WithWindow(Action<Form1> pBody, tThreadNb pThreadNb = tThreadNb.Thread1)
		{
			Run(delegate ()
			{
				Form1 TForm = new Form1(pThreadNb);
				TForm.Show();
				try
				{
					pBody(TForm);
				}
				finally
				{
					ToolStripMenuItem TDisconnect = Get<ToolStripMenuItem>(TForm, "tsmiDisconnect");
					if (TDisconnect.Enabled)
					{
						TDisconnect.PerformClick();
					}
					TForm.Dispose();
				}
			});
		}

		/// <summary>
		/// Waits, from a thread of its own, until pCount device windows show an opened sensor.
		/// </summary>
		public static List<Form1> OpenedWindows(int pCount)
		{
			List<Form1> TForms = new List<Form1>();
			for (int TTry = 0; TTry < 300 && TForms.Count < pCount; TTry++)
			{
				Thread.Sleep(100);
				try
				{
					TForms = Application.OpenForms.OfType<Form1>().Where(f => f.IsHandleCreated && f.Visible && Status(f).EndsWith("\"Opened\"")).ToList();
				}
				catch (InvalidOperationException)
				{
				}
			}
			return TForms;
		}

		public static string NewPath(string pExtension)
		{
			return Path.Combine(Path.GetTempPath(), "IntraOralUsb" + Guid.NewGuid().ToString("N") + pExtension);
		}

		public static string NewFolder()
		{
			return Directory.CreateDirectory(NewPath(string.Empty)).FullName;
		}

		public static T Get<T>(object pObject, string pName)
		{
			return (T)Field(pObject, pName).GetValue(pObject);
		}

		public static void Set(object pObject, string pName, object pValue)
		{
			Field(pObject, pName).SetValue(pObject, pValue);
		}

		private static FieldInfo Field(object pObject, string pName)
		{
			for (Type TType = pObject.GetType(); TType != null; TType = TType.BaseType)
			{
				FieldInfo TField = TType.GetField(pName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (TField != null)
				{
					return TField;
				}
			}
			throw new MissingFieldException(pObject.GetType().Name, pName);
		}

		public static void Click(Form pForm, string pItemName)
		{
			Get<ToolStripMenuItem>(pForm, pItemName).PerformClick();
		}

		/// <summary>
		/// Clicks a window's menu item from another thread, in the window's message loop as a
		/// user's click comes: under Mono, what Invoke or a timer runs runs inside GetMessage, where
		/// a modal loop takes for itself the quit that Application.Exit posts.
		/// </summary>
		public static void ClickFromLoop(Form pForm, string pItemName)
		{
			LoopClick TClick = new LoopClick();
			TClick.Form = pForm;
			Application.AddMessageFilter(TClick);
			pForm.Invoke(new MethodInvoker(delegate
			{
				TClick.Item = Get<ToolStripMenuItem>(pForm, pItemName);
				pForm.Invalidate();
			}));
		}

		public static string Status(Form1 pForm)
		{
			return Get<ToolStripStatusLabel>(pForm, "tsslDeviceStatus").Text;
		}

		/// <summary>
		/// Answers the next modal form whose type name is pTypeName (MessageBoxForm for a message
		/// box) with pAnswer, which returns what to record; the form is then closed with pResult.
		/// </summary>
		public static Answer Expect(string pTypeName, Action<Form> pAnswer = null, DialogResult pResult = DialogResult.OK)
		{
			Answer TAnswer = new Answer();
			System.Windows.Forms.Timer TTimer = new System.Windows.Forms.Timer();
			TTimer.Interval = 50;
			TTimer.Tick += delegate
			{
				foreach (Form TForm in Application.OpenForms)
				{
					if (TForm.GetType().Name == pTypeName && TForm.Visible && !TForm.InvokeRequired && !TAnswer.Done)
					{
						TTimer.Stop();
						TAnswer.Done = true;
						FieldInfo TText = TForm.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
						TAnswer.Text = TText != null ? (string)TText.GetValue(TForm) : TForm.Text;
						if (pAnswer != null)
						{
							pAnswer(TForm);
						}
						if (TForm.Visible)
						{
							TForm.DialogResult = pResult;
							TForm.Close();
						}
						return;
					}
				}
			};
			TTimer.Start();
			return TAnswer;
		}

		/// <summary>
		/// Pumps the window's messages until pDone holds or the time runs out.
		/// </summary>
		public static bool WaitFor(Func<bool> pDone, int pMilliseconds = 15000)
		{
			DateTime TEnd = DateTime.Now.AddMilliseconds(pMilliseconds);
			while (!pDone() && DateTime.Now < TEnd)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return pDone();
		}

		/// <summary>
		/// Answers the next file dialog with pPath, as typed in its file name box.
		/// </summary>
		public static Answer ExpectFile(string pPath)
		{
			return Expect("DialogForm", delegate (Form pForm)
			{
				CommonDialog TDialog = Get<CommonDialog>(pForm, "owner");
				Get<ComboBox>(TDialog, "fileNameComboBox").Text = pPath;
				Get<Button>(TDialog, "openSaveButton").PerformClick();
			});
		}

		/// <summary>
		/// Arms the sensor with the given Arm item and waits until the picture shows.
		/// </summary>
		public static Bitmap Acquire(Form1 pForm, string pArmItem = "tsmiArmNormal")
		{
			Click(pForm, pArmItem);
			Assert.True(WaitFor(() => Status(pForm).EndsWith("\"Image acquired\"")), Status(pForm));
			return (Bitmap)Get<PictureBox>(pForm, "pctbxPicture").Image;
		}

		/// <summary>
		/// The mean grey level of a picture, over every seventh pixel.
		/// </summary>
		public static double Mean(Image pImage)
		{
			Bitmap TBitmap = (Bitmap)pImage;
			double TSum = 0.0;
			int TCount = 0;
			for (int TIndex = 0; TIndex < TBitmap.Width * TBitmap.Height; TIndex += 7)
			{
				TSum += TBitmap.GetPixel(TIndex % TBitmap.Width, TIndex / TBitmap.Width).R;
				TCount++;
			}
			return TSum / TCount;
		}

		/// <summary>
		/// Clicks its item at the next message that the form's thread dispatches, then does nothing.
		/// </summary>
		private class LoopClick : IMessageFilter
		{
			public Form Form;

			public ToolStripMenuItem Item;

			public bool PreFilterMessage(ref Message m)
			{
				if (this.Item != null && !this.Form.InvokeRequired)
				{
					ToolStripMenuItem TItem = this.Item;
					this.Item = null;
					TItem.PerformClick();
				}
				return false;
			}
		}

		internal class Answer
		{
			public bool Done;

			public string Text;
		}
	}
}
