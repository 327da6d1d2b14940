/*
 * Lets the user read or write one integer at a device address through the driver's extended
 * parameter calls, and reports each outcome in lblResult. The constructor wraps the raw device
 * pointer in an IntPtr, which both click handlers pass to the driver. A successful read also
 * copies the value into the value box, and a write sends whatever that box holds. A non-zero
 * driver result is shown through Form1.mResultToString.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IO_XRayUSB_CSharp;

namespace IntraOralUsbDemo
{
	/// <summary>
	/// Reads or writes the value at an address of the open sensor (XRay_GetParametersExt and
	/// XRay_SetParametersExt) and shows the value read or the driver error.
	/// </summary>
	public class RegisterReadWrite : Form
	{
		private Label lblAddress;
		public NumericUpDown numericUpDownAddress;
		private Label lblValue;
		public NumericUpDown numericUpDownValue;
		private Button btnRead;
		private Button btnWrite;
		public Label lblResult;
		private Button btnClose;
		private Container components;

		public unsafe RegisterReadWrite(void* pDeviceHandle)
		{
			this.InitializeComponent();
			// The handle is only kept here: Dispose releases the designer components and never
			// this handle.
			this.aDeviceHandle = new IntPtr(pDeviceHandle);
		}

		private void InitializeComponent()
		{
			this.lblAddress = new Label();
			this.numericUpDownAddress = new NumericUpDown();
			this.lblValue = new Label();
			this.numericUpDownValue = new NumericUpDown();
			this.btnRead = new Button();
			this.btnWrite = new Button();
			this.lblResult = new Label();
			this.btnClose = new Button();
			this.SuspendLayout();
			this.lblAddress.Location = new Point(12, 14);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new Size(80, 13);
			this.lblAddress.Text = "Address :";
			this.numericUpDownAddress.Location = new Point(100, 12);
			this.numericUpDownAddress.Name = "numericUpDownAddress";
			this.numericUpDownAddress.Size = new Size(120, 20);
			this.numericUpDownAddress.Minimum = 0;
			this.numericUpDownAddress.Maximum = int.MaxValue;
			this.lblValue.Location = new Point(12, 40);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new Size(80, 13);
			this.lblValue.Text = "Value :";
			this.numericUpDownValue.Location = new Point(100, 38);
			this.numericUpDownValue.Name = "numericUpDownValue";
			this.numericUpDownValue.Size = new Size(120, 20);
			this.numericUpDownValue.Minimum = int.MinValue;
			this.numericUpDownValue.Maximum = int.MaxValue;
			this.btnRead.Location = new Point(235, 11);
			this.btnRead.Name = "btnRead";
			this.btnRead.Size = new Size(80, 23);
			this.btnRead.Text = "Read";
			this.btnRead.Click += new EventHandler(this.btnRead_Click);
			this.btnWrite.Location = new Point(235, 37);
			this.btnWrite.Name = "btnWrite";
			this.btnWrite.Size = new Size(80, 23);
			this.btnWrite.Text = "Write";
			this.btnWrite.Click += new EventHandler(this.btnWrite_Click);
			this.lblResult.Location = new Point(12, 70);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new Size(303, 13);
			this.lblResult.Text = "";
			this.btnClose.Location = new Point(240, 95);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.Text = "Close";
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(330, 130);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblResult);
			this.Controls.Add(this.btnWrite);
			this.Controls.Add(this.btnRead);
			this.Controls.Add(this.numericUpDownValue);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.numericUpDownAddress);
			this.Controls.Add(this.lblAddress);
			this.CancelButton = this.btnClose;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterReadWrite";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Read / Write registers";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private IntPtr aDeviceHandle;

		private void btnRead_Click(object sender, EventArgs e)
		{
			int TValue;
			// The address box runs from 0 to int.MaxValue, so casting its decimal to int cannot
			// overflow.
			int TResult = IO_XRayUSB.XRay_GetParametersExtApi(this.aDeviceHandle, (int)this.numericUpDownAddress.Value, out TValue);
			if (TResult == 0)
			{
				// TValue is used only when the result is 0, and the value box's int range accepts
				// any int the driver returns.
				this.numericUpDownValue.Value = TValue;
				this.lblResult.Text = "Read " + TValue + " at " + this.numericUpDownAddress.Value;
				return;
			}
			this.lblResult.Text = "Read failed : " + Form1.mResultToString(TResult);
		}

		private void btnWrite_Click(object sender, EventArgs e)
		{
			int TResult = IO_XRayUSB.XRay_SetParametersExtApi(this.aDeviceHandle, (int)this.numericUpDownAddress.Value, (int)this.numericUpDownValue.Value);
			this.lblResult.Text = (TResult == 0) ? ("Wrote " + this.numericUpDownValue.Value + " at " + this.numericUpDownAddress.Value) : ("Write failed : " + Form1.mResultToString(TResult));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
