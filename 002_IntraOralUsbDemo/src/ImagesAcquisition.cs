/*
 * A modal dialog for the image acquisition and FFC generation settings: an image count, output
 * folders, a calculator path, a file name and a filter flag. It checks nothing. The caller fills
 * the public controls, shows the dialog and reads the controls back on OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	public class ImagesAcquisition : Form
	{
		public CheckBox checkBoxImagesAcquisition;
		private Label lblNbImages;
		/// <summary>
		/// The count is limited to 1 to 10000, so a value read back is never zero.
		/// </summary>
		public NumericUpDown numericUpDownNbImages;
		private Label lblImagesOutputFolder;
		public TextBox textBoxImagesOutputFolder;
		public CheckBox checkBoxGenerateFfc;
		private Label lblFfcCalculatorPath;
		/// <summary>
		/// These are free-text fields, and nothing here checks that the path or the folders exist.
		/// </summary>
		public TextBox textBoxFfcCalculatorPath;
		private Label lblFfcFileName;
		public TextBox textBoxFfcFileName;
		private Label lblFfcOutputFolder;
		public TextBox textBoxFfcOutputFolder;
		public CheckBox checkBoxStripeHpFilter;
		private Button btnOk;
		private Button btnCancel;
		private Container components;

		public ImagesAcquisition()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.checkBoxImagesAcquisition = new CheckBox();
			this.lblNbImages = new Label();
			this.numericUpDownNbImages = new NumericUpDown();
			this.lblImagesOutputFolder = new Label();
			this.textBoxImagesOutputFolder = new TextBox();
			this.checkBoxGenerateFfc = new CheckBox();
			this.lblFfcCalculatorPath = new Label();
			this.textBoxFfcCalculatorPath = new TextBox();
			this.lblFfcFileName = new Label();
			this.textBoxFfcFileName = new TextBox();
			this.lblFfcOutputFolder = new Label();
			this.textBoxFfcOutputFolder = new TextBox();
			this.checkBoxStripeHpFilter = new CheckBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.checkBoxImagesAcquisition.Location = new Point(12, 12);
			this.checkBoxImagesAcquisition.Name = "checkBoxImagesAcquisition";
			this.checkBoxImagesAcquisition.Size = new Size(200, 17);
			this.checkBoxImagesAcquisition.Text = "Enable images acquisition";
			this.lblNbImages.Location = new Point(12, 40);
			this.lblNbImages.Name = "lblNbImages";
			this.lblNbImages.Size = new Size(120, 13);
			this.lblNbImages.Text = "Images to acquire :";
			this.numericUpDownNbImages.Location = new Point(150, 38);
			this.numericUpDownNbImages.Name = "numericUpDownNbImages";
			this.numericUpDownNbImages.Size = new Size(90, 20);
			this.numericUpDownNbImages.Minimum = 1;
			this.numericUpDownNbImages.Maximum = 10000;
			this.lblImagesOutputFolder.Location = new Point(12, 68);
			this.lblImagesOutputFolder.Name = "lblImagesOutputFolder";
			this.lblImagesOutputFolder.Size = new Size(135, 13);
			this.lblImagesOutputFolder.Text = "Images output folder :";
			this.textBoxImagesOutputFolder.Location = new Point(150, 64);
			this.textBoxImagesOutputFolder.Name = "textBoxImagesOutputFolder";
			this.textBoxImagesOutputFolder.Size = new Size(275, 20);
			this.checkBoxGenerateFfc.Location = new Point(12, 100);
			this.checkBoxGenerateFfc.Name = "checkBoxGenerateFfc";
			this.checkBoxGenerateFfc.Size = new Size(200, 17);
			this.checkBoxGenerateFfc.Text = "Generate FFC";
			this.lblFfcCalculatorPath.Location = new Point(12, 128);
			this.lblFfcCalculatorPath.Name = "lblFfcCalculatorPath";
			this.lblFfcCalculatorPath.Size = new Size(135, 13);
			this.lblFfcCalculatorPath.Text = "FFC calculator :";
			this.textBoxFfcCalculatorPath.Location = new Point(150, 124);
			this.textBoxFfcCalculatorPath.Name = "textBoxFfcCalculatorPath";
			this.textBoxFfcCalculatorPath.Size = new Size(275, 20);
			this.lblFfcFileName.Location = new Point(12, 154);
			this.lblFfcFileName.Name = "lblFfcFileName";
			this.lblFfcFileName.Size = new Size(135, 13);
			this.lblFfcFileName.Text = "FFC file name :";
			this.textBoxFfcFileName.Location = new Point(150, 150);
			this.textBoxFfcFileName.Name = "textBoxFfcFileName";
			this.textBoxFfcFileName.Size = new Size(275, 20);
			this.lblFfcOutputFolder.Location = new Point(12, 180);
			this.lblFfcOutputFolder.Name = "lblFfcOutputFolder";
			this.lblFfcOutputFolder.Size = new Size(135, 13);
			this.lblFfcOutputFolder.Text = "FFC output folder :";
			this.textBoxFfcOutputFolder.Location = new Point(150, 176);
			this.textBoxFfcOutputFolder.Name = "textBoxFfcOutputFolder";
			this.textBoxFfcOutputFolder.Size = new Size(275, 20);
			this.checkBoxStripeHpFilter.Location = new Point(12, 206);
			this.checkBoxStripeHpFilter.Name = "checkBoxStripeHpFilter";
			this.checkBoxStripeHpFilter.Size = new Size(150, 17);
			this.checkBoxStripeHpFilter.Text = "Stripe HP filter";
			this.btnOk.Location = new Point(270, 215);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnCancel.Location = new Point(352, 215);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(440, 250);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.checkBoxStripeHpFilter);
			this.Controls.Add(this.textBoxFfcOutputFolder);
			this.Controls.Add(this.lblFfcOutputFolder);
			this.Controls.Add(this.textBoxFfcFileName);
			this.Controls.Add(this.lblFfcFileName);
			this.Controls.Add(this.textBoxFfcCalculatorPath);
			this.Controls.Add(this.lblFfcCalculatorPath);
			this.Controls.Add(this.checkBoxGenerateFfc);
			this.Controls.Add(this.textBoxImagesOutputFolder);
			this.Controls.Add(this.lblImagesOutputFolder);
			this.Controls.Add(this.numericUpDownNbImages);
			this.Controls.Add(this.lblNbImages);
			this.Controls.Add(this.checkBoxImagesAcquisition);
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImagesAcquisition";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "FFC & Images acquisition";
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
