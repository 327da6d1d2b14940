/*
 * A modeless panel of image processing parameters: six step checkboxes, eleven numeric parameters
 * with three decimals, and two read-only boxes for bit depth and image size. It has no logic of
 * its own: Apply raises ProcessingEvent with empty arguments, and subscribers read the public
 * controls directly. A close by the user becomes a Hide, so the same instance and its values
 * survive to be shown again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	/// <summary>
	/// The modeless dialog of the processing parameters; Apply raises ProcessingEvent, and closing
	/// it only hides it, since Form1 shows it again.
	/// </summary>
	public class ProcessingDlg : Form
	{
		public CheckBox checkBoxDirectXremoval;
		public CheckBox checkBoxHistogram;
		public CheckBox checkBoxSharpness;
		public CheckBox checkBoxContrast;
		public CheckBox checkBoxDisplay;
		public CheckBox checkBoxInversion;
		private Label lblNoise;
		/// <summary>
		/// Noise and contrast window size run from 0 to 10000. The other numeric parameters run
		/// from 0 to 100. All of them step by 0.001.
		/// </summary>
		public NumericUpDown numericUpDownNoise;
		private Label lblHistogramBlack;
		public NumericUpDown numericUpDownHistogramBlack;
		private Label lblHistogramWhite;
		public NumericUpDown numericUpDownHistogramWhite;
		private Label lblSharpnessStrength;
		public NumericUpDown numericUpDownSharpnessStrength;
		private Label lblSharpnessFilter;
		public NumericUpDown numericUpDownSharpnessFilter;
		private Label lblContrastStrenght;
		public NumericUpDown numericUpDownContrastStrenght;
		private Label lblContrastWindows;
		public NumericUpDown numericUpDownContrastWindows;
		private Label lblContrastSaturation;
		public NumericUpDown numericUpDownContrastSaturation;
		private Label lblDisplayCurve;
		public NumericUpDown numericUpDownDisplayCurve;
		private Label lblDisplayTranslation;
		public NumericUpDown numericUpDownDisplayTranslation;
		private Label lblDisplaySaturation;
		public NumericUpDown numericUpDownDisplaySaturation;
		private Label lblBitdepth;
		/// <summary>
		/// This box and textBoxImageSize are read-only to the user, so only code sets their text.
		/// </summary>
		public TextBox textBoxBitdepth;
		private Label lblImageSize;
		public TextBox textBoxImageSize;
		private Button buttonApply;
		private Container components;

		public ProcessingDlg()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.checkBoxDirectXremoval = new CheckBox();
			this.checkBoxHistogram = new CheckBox();
			this.checkBoxSharpness = new CheckBox();
			this.checkBoxContrast = new CheckBox();
			this.checkBoxDisplay = new CheckBox();
			this.checkBoxInversion = new CheckBox();
			this.lblNoise = new Label();
			this.numericUpDownNoise = new NumericUpDown();
			this.lblHistogramBlack = new Label();
			this.numericUpDownHistogramBlack = new NumericUpDown();
			this.lblHistogramWhite = new Label();
			this.numericUpDownHistogramWhite = new NumericUpDown();
			this.lblSharpnessStrength = new Label();
			this.numericUpDownSharpnessStrength = new NumericUpDown();
			this.lblSharpnessFilter = new Label();
			this.numericUpDownSharpnessFilter = new NumericUpDown();
			this.lblContrastStrenght = new Label();
			this.numericUpDownContrastStrenght = new NumericUpDown();
			this.lblContrastWindows = new Label();
			this.numericUpDownContrastWindows = new NumericUpDown();
			this.lblContrastSaturation = new Label();
			this.numericUpDownContrastSaturation = new NumericUpDown();
			this.lblDisplayCurve = new Label();
			this.numericUpDownDisplayCurve = new NumericUpDown();
			this.lblDisplayTranslation = new Label();
			this.numericUpDownDisplayTranslation = new NumericUpDown();
			this.lblDisplaySaturation = new Label();
			this.numericUpDownDisplaySaturation = new NumericUpDown();
			this.lblBitdepth = new Label();
			this.textBoxBitdepth = new TextBox();
			this.lblImageSize = new Label();
			this.textBoxImageSize = new TextBox();
			this.buttonApply = new Button();
			this.SuspendLayout();
			this.checkBoxDirectXremoval.Location = new Point(12, 12);
			this.checkBoxDirectXremoval.Name = "checkBoxDirectXremoval";
			this.checkBoxDirectXremoval.Size = new Size(180, 17);
			this.checkBoxDirectXremoval.Text = "Direct X removal";
			this.checkBoxHistogram.Location = new Point(12, 36);
			this.checkBoxHistogram.Name = "checkBoxHistogram";
			this.checkBoxHistogram.Size = new Size(180, 17);
			this.checkBoxHistogram.Text = "Histogram stretch";
			this.checkBoxSharpness.Location = new Point(12, 60);
			this.checkBoxSharpness.Name = "checkBoxSharpness";
			this.checkBoxSharpness.Size = new Size(180, 17);
			this.checkBoxSharpness.Text = "Sharpness";
			this.checkBoxContrast.Location = new Point(12, 84);
			this.checkBoxContrast.Name = "checkBoxContrast";
			this.checkBoxContrast.Size = new Size(180, 17);
			this.checkBoxContrast.Text = "Contrast";
			this.checkBoxDisplay.Location = new Point(12, 108);
			this.checkBoxDisplay.Name = "checkBoxDisplay";
			this.checkBoxDisplay.Size = new Size(180, 17);
			this.checkBoxDisplay.Text = "Display enhancement";
			this.checkBoxInversion.Location = new Point(12, 132);
			this.checkBoxInversion.Name = "checkBoxInversion";
			this.checkBoxInversion.Size = new Size(180, 17);
			this.checkBoxInversion.Text = "Inversion";
			this.lblNoise.Location = new Point(210, 14);
			this.lblNoise.Name = "lblNoise";
			this.lblNoise.Size = new Size(150, 13);
			this.lblNoise.Text = "Noise threshold :";
			this.numericUpDownNoise.Location = new Point(365, 12);
			this.numericUpDownNoise.Name = "numericUpDownNoise";
			this.numericUpDownNoise.Size = new Size(90, 20);
			this.numericUpDownNoise.Minimum = 0;
			this.numericUpDownNoise.Maximum = 10000;
			this.numericUpDownNoise.DecimalPlaces = 3;
			this.numericUpDownNoise.Increment = 0.001m;
			this.lblHistogramBlack.Location = new Point(210, 40);
			this.lblHistogramBlack.Name = "lblHistogramBlack";
			this.lblHistogramBlack.Size = new Size(150, 13);
			this.lblHistogramBlack.Text = "Histogram black (%) :";
			this.numericUpDownHistogramBlack.Location = new Point(365, 38);
			this.numericUpDownHistogramBlack.Name = "numericUpDownHistogramBlack";
			this.numericUpDownHistogramBlack.Size = new Size(90, 20);
			this.numericUpDownHistogramBlack.Minimum = 0;
			this.numericUpDownHistogramBlack.Maximum = 100;
			this.numericUpDownHistogramBlack.DecimalPlaces = 3;
			this.numericUpDownHistogramBlack.Increment = 0.001m;
			this.lblHistogramWhite.Location = new Point(210, 66);
			this.lblHistogramWhite.Name = "lblHistogramWhite";
			this.lblHistogramWhite.Size = new Size(150, 13);
			this.lblHistogramWhite.Text = "Histogram white (%) :";
			this.numericUpDownHistogramWhite.Location = new Point(365, 64);
			this.numericUpDownHistogramWhite.Name = "numericUpDownHistogramWhite";
			this.numericUpDownHistogramWhite.Size = new Size(90, 20);
			this.numericUpDownHistogramWhite.Minimum = 0;
			this.numericUpDownHistogramWhite.Maximum = 100;
			this.numericUpDownHistogramWhite.DecimalPlaces = 3;
			this.numericUpDownHistogramWhite.Increment = 0.001m;
			this.lblSharpnessStrength.Location = new Point(210, 92);
			this.lblSharpnessStrength.Name = "lblSharpnessStrength";
			this.lblSharpnessStrength.Size = new Size(150, 13);
			this.lblSharpnessStrength.Text = "Sharpness strength :";
			this.numericUpDownSharpnessStrength.Location = new Point(365, 90);
			this.numericUpDownSharpnessStrength.Name = "numericUpDownSharpnessStrength";
			this.numericUpDownSharpnessStrength.Size = new Size(90, 20);
			this.numericUpDownSharpnessStrength.Minimum = 0;
			this.numericUpDownSharpnessStrength.Maximum = 100;
			this.numericUpDownSharpnessStrength.DecimalPlaces = 3;
			this.numericUpDownSharpnessStrength.Increment = 0.001m;
			this.lblSharpnessFilter.Location = new Point(210, 118);
			this.lblSharpnessFilter.Name = "lblSharpnessFilter";
			this.lblSharpnessFilter.Size = new Size(150, 13);
			this.lblSharpnessFilter.Text = "Sharpness low-pass filter :";
			this.numericUpDownSharpnessFilter.Location = new Point(365, 116);
			this.numericUpDownSharpnessFilter.Name = "numericUpDownSharpnessFilter";
			this.numericUpDownSharpnessFilter.Size = new Size(90, 20);
			this.numericUpDownSharpnessFilter.Minimum = 0;
			this.numericUpDownSharpnessFilter.Maximum = 100;
			this.numericUpDownSharpnessFilter.DecimalPlaces = 3;
			this.numericUpDownSharpnessFilter.Increment = 0.001m;
			this.lblContrastStrenght.Location = new Point(210, 144);
			this.lblContrastStrenght.Name = "lblContrastStrenght";
			this.lblContrastStrenght.Size = new Size(150, 13);
			this.lblContrastStrenght.Text = "Contrast strength :";
			this.numericUpDownContrastStrenght.Location = new Point(365, 142);
			this.numericUpDownContrastStrenght.Name = "numericUpDownContrastStrenght";
			this.numericUpDownContrastStrenght.Size = new Size(90, 20);
			this.numericUpDownContrastStrenght.Minimum = 0;
			this.numericUpDownContrastStrenght.Maximum = 100;
			this.numericUpDownContrastStrenght.DecimalPlaces = 3;
			this.numericUpDownContrastStrenght.Increment = 0.001m;
			this.lblContrastWindows.Location = new Point(210, 170);
			this.lblContrastWindows.Name = "lblContrastWindows";
			this.lblContrastWindows.Size = new Size(150, 13);
			this.lblContrastWindows.Text = "Contrast window size :";
			this.numericUpDownContrastWindows.Location = new Point(365, 168);
			this.numericUpDownContrastWindows.Name = "numericUpDownContrastWindows";
			this.numericUpDownContrastWindows.Size = new Size(90, 20);
			this.numericUpDownContrastWindows.Minimum = 0;
			this.numericUpDownContrastWindows.Maximum = 10000;
			this.numericUpDownContrastWindows.DecimalPlaces = 3;
			this.numericUpDownContrastWindows.Increment = 0.001m;
			this.lblContrastSaturation.Location = new Point(210, 196);
			this.lblContrastSaturation.Name = "lblContrastSaturation";
			this.lblContrastSaturation.Size = new Size(150, 13);
			this.lblContrastSaturation.Text = "Contrast saturation :";
			this.numericUpDownContrastSaturation.Location = new Point(365, 194);
			this.numericUpDownContrastSaturation.Name = "numericUpDownContrastSaturation";
			this.numericUpDownContrastSaturation.Size = new Size(90, 20);
			this.numericUpDownContrastSaturation.Minimum = 0;
			this.numericUpDownContrastSaturation.Maximum = 100;
			this.numericUpDownContrastSaturation.DecimalPlaces = 3;
			this.numericUpDownContrastSaturation.Increment = 0.001m;
			this.lblDisplayCurve.Location = new Point(210, 222);
			this.lblDisplayCurve.Name = "lblDisplayCurve";
			this.lblDisplayCurve.Size = new Size(150, 13);
			this.lblDisplayCurve.Text = "Display curve :";
			this.numericUpDownDisplayCurve.Location = new Point(365, 220);
			this.numericUpDownDisplayCurve.Name = "numericUpDownDisplayCurve";
			this.numericUpDownDisplayCurve.Size = new Size(90, 20);
			this.numericUpDownDisplayCurve.Minimum = 0;
			this.numericUpDownDisplayCurve.Maximum = 100;
			this.numericUpDownDisplayCurve.DecimalPlaces = 3;
			this.numericUpDownDisplayCurve.Increment = 0.001m;
			this.lblDisplayTranslation.Location = new Point(210, 248);
			this.lblDisplayTranslation.Name = "lblDisplayTranslation";
			this.lblDisplayTranslation.Size = new Size(150, 13);
			this.lblDisplayTranslation.Text = "Display translation :";
			this.numericUpDownDisplayTranslation.Location = new Point(365, 246);
			this.numericUpDownDisplayTranslation.Name = "numericUpDownDisplayTranslation";
			this.numericUpDownDisplayTranslation.Size = new Size(90, 20);
			this.numericUpDownDisplayTranslation.Minimum = 0;
			this.numericUpDownDisplayTranslation.Maximum = 100;
			this.numericUpDownDisplayTranslation.DecimalPlaces = 3;
			this.numericUpDownDisplayTranslation.Increment = 0.001m;
			this.lblDisplaySaturation.Location = new Point(210, 274);
			this.lblDisplaySaturation.Name = "lblDisplaySaturation";
			this.lblDisplaySaturation.Size = new Size(150, 13);
			this.lblDisplaySaturation.Text = "Display saturation :";
			this.numericUpDownDisplaySaturation.Location = new Point(365, 272);
			this.numericUpDownDisplaySaturation.Name = "numericUpDownDisplaySaturation";
			this.numericUpDownDisplaySaturation.Size = new Size(90, 20);
			this.numericUpDownDisplaySaturation.Minimum = 0;
			this.numericUpDownDisplaySaturation.Maximum = 100;
			this.numericUpDownDisplaySaturation.DecimalPlaces = 3;
			this.numericUpDownDisplaySaturation.Increment = 0.001m;
			this.lblBitdepth.Location = new Point(12, 170);
			this.lblBitdepth.Name = "lblBitdepth";
			this.lblBitdepth.Size = new Size(80, 13);
			this.lblBitdepth.Text = "Bit depth :";
			this.textBoxBitdepth.Location = new Point(100, 167);
			this.textBoxBitdepth.Name = "textBoxBitdepth";
			this.textBoxBitdepth.Size = new Size(90, 20);
			this.textBoxBitdepth.ReadOnly = true;
			this.lblImageSize.Location = new Point(12, 196);
			this.lblImageSize.Name = "lblImageSize";
			this.lblImageSize.Size = new Size(80, 13);
			this.lblImageSize.Text = "Image size :";
			this.textBoxImageSize.Location = new Point(100, 193);
			this.textBoxImageSize.Name = "textBoxImageSize";
			this.textBoxImageSize.Size = new Size(90, 20);
			this.textBoxImageSize.ReadOnly = true;
			this.buttonApply.Location = new Point(380, 302);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new Size(75, 23);
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new EventHandler(this.buttonApply_Click);
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(470, 338);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.textBoxImageSize);
			this.Controls.Add(this.lblImageSize);
			this.Controls.Add(this.textBoxBitdepth);
			this.Controls.Add(this.lblBitdepth);
			this.Controls.Add(this.numericUpDownDisplaySaturation);
			this.Controls.Add(this.lblDisplaySaturation);
			this.Controls.Add(this.numericUpDownDisplayTranslation);
			this.Controls.Add(this.lblDisplayTranslation);
			this.Controls.Add(this.numericUpDownDisplayCurve);
			this.Controls.Add(this.lblDisplayCurve);
			this.Controls.Add(this.numericUpDownContrastSaturation);
			this.Controls.Add(this.lblContrastSaturation);
			this.Controls.Add(this.numericUpDownContrastWindows);
			this.Controls.Add(this.lblContrastWindows);
			this.Controls.Add(this.numericUpDownContrastStrenght);
			this.Controls.Add(this.lblContrastStrenght);
			this.Controls.Add(this.numericUpDownSharpnessFilter);
			this.Controls.Add(this.lblSharpnessFilter);
			this.Controls.Add(this.numericUpDownSharpnessStrength);
			this.Controls.Add(this.lblSharpnessStrength);
			this.Controls.Add(this.numericUpDownHistogramWhite);
			this.Controls.Add(this.lblHistogramWhite);
			this.Controls.Add(this.numericUpDownHistogramBlack);
			this.Controls.Add(this.lblHistogramBlack);
			this.Controls.Add(this.numericUpDownNoise);
			this.Controls.Add(this.lblNoise);
			this.Controls.Add(this.checkBoxInversion);
			this.Controls.Add(this.checkBoxDisplay);
			this.Controls.Add(this.checkBoxContrast);
			this.Controls.Add(this.checkBoxSharpness);
			this.Controls.Add(this.checkBoxHistogram);
			this.Controls.Add(this.checkBoxDirectXremoval);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProcessingDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Image Processing Parameters";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The event arguments carry no data, so a handler must take every value from the dialog's
		/// public controls.
		/// </summary>
		public delegate void ProcessingHandler(object sender, ProcessingEventArgs e);

		public event ProcessingHandler ProcessingEvent;

		private void buttonApply_Click(object sender, EventArgs e)
		{
			// When nothing has subscribed, Apply does nothing.
			if (this.ProcessingEvent != null)
			{
				this.ProcessingEvent(this, new ProcessingEventArgs());
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Other close reasons, such as application exit or Windows shutdown, are let through
			// so the form can still close.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				// Hiding keeps the window and the control values, so reopening the dialog shows
				// the last settings.
				this.Hide();
			}
			base.OnFormClosing(e);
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

	/// <summary>
	/// The arguments carry nothing. They only signal that Apply was pressed.
	/// </summary>
	public class ProcessingEventArgs : EventArgs
	{
	}
}
