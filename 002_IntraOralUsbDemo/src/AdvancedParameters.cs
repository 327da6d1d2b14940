/*
 * A modal dialog for two signed integer values. It stores nothing itself: the caller sets the
 * public spinners before ShowDialog and reads them back after OK. Cancel and Escape return
 * DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	/// <summary>
	/// The values at X_FILTER_DETECTION_ADDRESS and CLOCK_PIXEL_TO_DETX_RATIO_ADDRESS.
	/// </summary>
	public class AdvancedParameters : Form
	{
		private Label lblXFilterDetection;
		/// <summary>
		/// InitializeComponent gives this spinner and numericUpDownClockPixelRatio the full Int32
		/// range, so their Value always converts to int without overflow.
		/// </summary>
		public NumericUpDown numericUpDownXFilterDetection;
		private Label lblClockPixelRatio;
		public NumericUpDown numericUpDownClockPixelRatio;
		private Button btnOk;
		private Button btnCancel;
		private Container components;

		public AdvancedParameters()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblXFilterDetection = new Label();
			this.numericUpDownXFilterDetection = new NumericUpDown();
			this.lblClockPixelRatio = new Label();
			this.numericUpDownClockPixelRatio = new NumericUpDown();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblXFilterDetection.Location = new Point(12, 14);
			this.lblXFilterDetection.Name = "lblXFilterDetection";
			this.lblXFilterDetection.Size = new Size(150, 13);
			this.lblXFilterDetection.Text = "X filter detection :";
			this.numericUpDownXFilterDetection.Location = new Point(170, 12);
			this.numericUpDownXFilterDetection.Name = "numericUpDownXFilterDetection";
			this.numericUpDownXFilterDetection.Size = new Size(115, 20);
			this.numericUpDownXFilterDetection.Minimum = int.MinValue;
			this.numericUpDownXFilterDetection.Maximum = int.MaxValue;
			this.lblClockPixelRatio.Location = new Point(12, 40);
			this.lblClockPixelRatio.Name = "lblClockPixelRatio";
			this.lblClockPixelRatio.Size = new Size(150, 13);
			this.lblClockPixelRatio.Text = "Clock pixel to DETX ratio :";
			this.numericUpDownClockPixelRatio.Location = new Point(170, 38);
			this.numericUpDownClockPixelRatio.Name = "numericUpDownClockPixelRatio";
			this.numericUpDownClockPixelRatio.Size = new Size(115, 20);
			this.numericUpDownClockPixelRatio.Minimum = int.MinValue;
			this.numericUpDownClockPixelRatio.Maximum = int.MaxValue;
			this.btnOk.Location = new Point(128, 68);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnCancel.Location = new Point(210, 68);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(300, 100);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.numericUpDownClockPixelRatio);
			this.Controls.Add(this.lblClockPixelRatio);
			this.Controls.Add(this.numericUpDownXFilterDetection);
			this.Controls.Add(this.lblXFilterDetection);
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedParameters";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Advanced parameters";
			this.ResumeLayout(false);
			this.PerformLayout();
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
