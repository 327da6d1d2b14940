/*
 * A small box with no control box, so the usual way out is the public Cancel button. That button
 * has no handler or DialogResult here, so the owner wires it. mSetMessage lets the acquisition
 * thread update the label by moving the call onto the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	/// <summary>
	/// Shown while the sensor is armed: the acquisition's message, and Cancel that disarms it.
	/// </summary>
	public class AquiringStatus : Form
	{
		private Label lblMessage;
		public Button btnCancel;
		private Container components;

		public AquiringStatus()
		{
			this.InitializeComponent();
			// Hiding the control box removes the title-bar close button.
			this.ControlBox = false;
		}

		private void InitializeComponent()
		{
			this.lblMessage = new Label();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblMessage.Location = new Point(12, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(276, 45);
			this.lblMessage.Text = "";
			this.btnCancel.Location = new Point(112, 65);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(300, 100);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AquiringStatus";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Acquiring...";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Safe from any thread: the device callback calls it from the acquiring thread.
		/// </summary>
		public void mSetMessage(string pMessage)
		{
			if (this.InvokeRequired)
			{
				// BeginInvoke queues the call on the UI thread and returns at once, so the device
				// thread never waits on the UI. The re-entered call then finds InvokeRequired
				// false and sets the text.
				this.BeginInvoke(new MethodInvoker(delegate { this.mSetMessage(pMessage); }));
				return;
			}
			this.lblMessage.Text = pMessage;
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
