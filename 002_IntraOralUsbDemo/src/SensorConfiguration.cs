/*
 * A modal dialog whose checkbox and path box callers read through the public fields after it
 * closes. OK and Cancel set DialogResult and also answer the Enter and Escape keys. The browse
 * button only fills the path box; nothing here reads or checks the file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	/// <summary>
	/// A file of lines, each a register address and a value, written to the sensor when it opens.
	/// </summary>
	public class SensorConfiguration : Form
	{
		public CheckBox checkBoxEnableSensorConfig;
		private Label lblSensorConfigFile;
		public TextBox textBoxSensorConfigFile;
		private Button buttonBrowse;
		private Button btnOk;
		private Button btnCancel;
		private Container components;

		public SensorConfiguration()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.checkBoxEnableSensorConfig = new CheckBox();
			this.lblSensorConfigFile = new Label();
			this.textBoxSensorConfigFile = new TextBox();
			this.buttonBrowse = new Button();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.checkBoxEnableSensorConfig.Location = new Point(12, 12);
			this.checkBoxEnableSensorConfig.Name = "checkBoxEnableSensorConfig";
			this.checkBoxEnableSensorConfig.Size = new Size(200, 17);
			this.checkBoxEnableSensorConfig.Text = "Enable sensor configuration";
			this.lblSensorConfigFile.Location = new Point(12, 42);
			this.lblSensorConfigFile.Name = "lblSensorConfigFile";
			this.lblSensorConfigFile.Size = new Size(40, 13);
			this.lblSensorConfigFile.Text = "File :";
			this.textBoxSensorConfigFile.Location = new Point(55, 38);
			this.textBoxSensorConfigFile.Name = "textBoxSensorConfigFile";
			this.textBoxSensorConfigFile.Size = new Size(300, 20);
			this.buttonBrowse.Location = new Point(360, 37);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new Size(45, 23);
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
			this.btnOk.Location = new Point(250, 68);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnCancel.Location = new Point(332, 68);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(420, 100);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.textBoxSensorConfigFile);
			this.Controls.Add(this.lblSensorConfigFile);
			this.Controls.Add(this.checkBoxEnableSensorConfig);
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SensorConfiguration";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Sensor Configuration";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
			// Cancelling the picker leaves the typed path unchanged.
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				this.textBoxSensorConfigFile.Text = openFileDialog.FileName;
			}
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
