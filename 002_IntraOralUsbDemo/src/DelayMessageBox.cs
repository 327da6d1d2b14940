/*
 * A modal notice that closes itself. The constructor starts a WinForms timer owned by the dialog's
 * component container. Its first tick stops the timer and closes the form, unless OK has already
 * closed it with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	/// <summary>
	/// The modal notice of one plug event; it closes by itself after gDelay milliseconds, or on OK.
	/// </summary>
	public class DelayMessageBox : Form
	{
		private Label lblMessage;
		private Button btnOk;
		private Container components;

		public DelayMessageBox(string pMessage)
		{
			this.InitializeComponent();
			this.lblMessage.Text = pMessage;
			// InitializeComponent leaves the container null, so it is created here. Dispose then
			// disposes it, and the timer with it.
			this.components = new Container();
			this.aTimer = new Timer(this.components);
			this.aTimer.Interval = gDelay;
			this.aTimer.Tick += new EventHandler(this.aTimer_Tick);
			this.aTimer.Start();
		}

		private void InitializeComponent()
		{
			this.lblMessage = new Label();
			this.btnOk = new Button();
			this.SuspendLayout();
			this.lblMessage.Location = new Point(12, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(336, 35);
			this.lblMessage.Text = "";
			this.btnOk.Location = new Point(142, 55);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(360, 90);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblMessage);
			this.AcceptButton = this.btnOk;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DelayMessageBox";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "USB plugged devices";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Milliseconds, so the notice stays up for three seconds.
		/// </summary>
		private const int gDelay = 3000;

		private Timer aTimer;

		private void aTimer_Tick(object sender, EventArgs e)
		{
			// The timer is stopped before Close so that it cannot tick again while the form is
			// closing.
			this.aTimer.Stop();
			this.Close();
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
