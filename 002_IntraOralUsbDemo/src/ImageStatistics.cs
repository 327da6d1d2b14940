/*
 * A modal dialog for the image statistics settings: an enable flag, a region of interest, an
 * exposure range and a cut-corner option. The dialog keeps no values of its own. The caller loads
 * the public controls before ShowDialog and reads them back after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	public class ImageStatistics : Form
	{
		public CheckBox checkBoxEnableStatistics;
		private Label lblRoiX;
		public NumericUpDown numericUpDownRoiX;
		private Label lblRoiY;
		public NumericUpDown numericUpDownRoiY;
		private Label lblRoiWidth;
		/// <summary>
		/// Width and height accept -1, which the labels describe as "all". X and Y start at 0.
		/// </summary>
		public NumericUpDown numericUpDownRoiWidth;
		private Label lblRoiHeight;
		public NumericUpDown numericUpDownRoiHeight;
		private Label lblMinExposure;
		/// <summary>
		/// Both exposure bounds accept -1 as their lowest value. Nothing here checks that the
		/// minimum stays below the maximum.
		/// </summary>
		public NumericUpDown numericUpDownMinExposure;
		private Label lblMaxExposure;
		public NumericUpDown numericUpDownMaxExposure;
		public CheckBox checkBoxExcludeCutCorners;
		private Button btnOk;
		private Button btnCancel;
		private Container components;

		public ImageStatistics()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.checkBoxEnableStatistics = new CheckBox();
			this.lblRoiX = new Label();
			this.numericUpDownRoiX = new NumericUpDown();
			this.lblRoiY = new Label();
			this.numericUpDownRoiY = new NumericUpDown();
			this.lblRoiWidth = new Label();
			this.numericUpDownRoiWidth = new NumericUpDown();
			this.lblRoiHeight = new Label();
			this.numericUpDownRoiHeight = new NumericUpDown();
			this.lblMinExposure = new Label();
			this.numericUpDownMinExposure = new NumericUpDown();
			this.lblMaxExposure = new Label();
			this.numericUpDownMaxExposure = new NumericUpDown();
			this.checkBoxExcludeCutCorners = new CheckBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.checkBoxEnableStatistics.Location = new Point(12, 12);
			this.checkBoxEnableStatistics.Name = "checkBoxEnableStatistics";
			this.checkBoxEnableStatistics.Size = new Size(200, 17);
			this.checkBoxEnableStatistics.Text = "Enable statistics";
			this.lblRoiX.Location = new Point(12, 40);
			this.lblRoiX.Name = "lblRoiX";
			this.lblRoiX.Size = new Size(120, 13);
			this.lblRoiX.Text = "ROI X :";
			this.numericUpDownRoiX.Location = new Point(180, 38);
			this.numericUpDownRoiX.Name = "numericUpDownRoiX";
			this.numericUpDownRoiX.Size = new Size(120, 20);
			this.numericUpDownRoiX.Minimum = 0;
			this.numericUpDownRoiX.Maximum = int.MaxValue;
			this.lblRoiY.Location = new Point(12, 66);
			this.lblRoiY.Name = "lblRoiY";
			this.lblRoiY.Size = new Size(120, 13);
			this.lblRoiY.Text = "ROI Y :";
			this.numericUpDownRoiY.Location = new Point(180, 64);
			this.numericUpDownRoiY.Name = "numericUpDownRoiY";
			this.numericUpDownRoiY.Size = new Size(120, 20);
			this.numericUpDownRoiY.Minimum = 0;
			this.numericUpDownRoiY.Maximum = int.MaxValue;
			this.lblRoiWidth.Location = new Point(12, 92);
			this.lblRoiWidth.Name = "lblRoiWidth";
			this.lblRoiWidth.Size = new Size(160, 13);
			this.lblRoiWidth.Text = "ROI width (-1: all) :";
			this.numericUpDownRoiWidth.Location = new Point(180, 90);
			this.numericUpDownRoiWidth.Name = "numericUpDownRoiWidth";
			this.numericUpDownRoiWidth.Size = new Size(120, 20);
			this.numericUpDownRoiWidth.Minimum = -1;
			this.numericUpDownRoiWidth.Maximum = int.MaxValue;
			this.lblRoiHeight.Location = new Point(12, 118);
			this.lblRoiHeight.Name = "lblRoiHeight";
			this.lblRoiHeight.Size = new Size(160, 13);
			this.lblRoiHeight.Text = "ROI height (-1: all) :";
			this.numericUpDownRoiHeight.Location = new Point(180, 116);
			this.numericUpDownRoiHeight.Name = "numericUpDownRoiHeight";
			this.numericUpDownRoiHeight.Size = new Size(120, 20);
			this.numericUpDownRoiHeight.Minimum = -1;
			this.numericUpDownRoiHeight.Maximum = int.MaxValue;
			this.lblMinExposure.Location = new Point(12, 144);
			this.lblMinExposure.Name = "lblMinExposure";
			this.lblMinExposure.Size = new Size(160, 13);
			this.lblMinExposure.Text = "Min exposure (LSB) :";
			this.numericUpDownMinExposure.Location = new Point(180, 142);
			this.numericUpDownMinExposure.Name = "numericUpDownMinExposure";
			this.numericUpDownMinExposure.Size = new Size(120, 20);
			this.numericUpDownMinExposure.Minimum = -1;
			this.numericUpDownMinExposure.Maximum = int.MaxValue;
			this.lblMaxExposure.Location = new Point(12, 170);
			this.lblMaxExposure.Name = "lblMaxExposure";
			this.lblMaxExposure.Size = new Size(160, 13);
			this.lblMaxExposure.Text = "Max exposure (LSB) :";
			this.numericUpDownMaxExposure.Location = new Point(180, 168);
			this.numericUpDownMaxExposure.Name = "numericUpDownMaxExposure";
			this.numericUpDownMaxExposure.Size = new Size(120, 20);
			this.numericUpDownMaxExposure.Minimum = -1;
			this.numericUpDownMaxExposure.Maximum = int.MaxValue;
			this.checkBoxExcludeCutCorners.Location = new Point(12, 196);
			this.checkBoxExcludeCutCorners.Name = "checkBoxExcludeCutCorners";
			this.checkBoxExcludeCutCorners.Size = new Size(160, 17);
			this.checkBoxExcludeCutCorners.Text = "Exclude cut corners";
			this.btnOk.Location = new Point(150, 226);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnCancel.Location = new Point(232, 226);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(320, 260);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.checkBoxExcludeCutCorners);
			this.Controls.Add(this.numericUpDownMaxExposure);
			this.Controls.Add(this.lblMaxExposure);
			this.Controls.Add(this.numericUpDownMinExposure);
			this.Controls.Add(this.lblMinExposure);
			this.Controls.Add(this.numericUpDownRoiHeight);
			this.Controls.Add(this.lblRoiHeight);
			this.Controls.Add(this.numericUpDownRoiWidth);
			this.Controls.Add(this.lblRoiWidth);
			this.Controls.Add(this.numericUpDownRoiY);
			this.Controls.Add(this.lblRoiY);
			this.Controls.Add(this.numericUpDownRoiX);
			this.Controls.Add(this.lblRoiX);
			this.Controls.Add(this.checkBoxEnableStatistics);
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImageStatistics";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Image Statistics";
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
