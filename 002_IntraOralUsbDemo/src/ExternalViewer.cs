/*
 * Dialog for choosing an external viewer program and whether images are sent to it automatically.
 * The path box is read-only, so only the browse button fills it. The caller reads the public text
 * box and check box after OK or Cancel closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	public class ExternalViewer : Form
	{
		private Label label1;
		public TextBox textBoxExternalViewer;
		private Button buttonBrowse;
		public CheckBox checkBoxSendToImageJ;
		private Button buttonOk;
		private Button buttonCancel;
		private Container components;

		private void ReleaseComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		[DebuggerStepThrough]
		[MethodImpl(MethodImplOptions.NoOptimization)]
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.textBoxExternalViewer = new TextBox();
			this.buttonBrowse = new Button();
			this.checkBoxSendToImageJ = new CheckBox();
			this.buttonOk = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 58);
			this.label1.Name = "label1";
			this.label1.Size = new Size(69, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Viewer path :";
			this.textBoxExternalViewer.Location = new Point(87, 58);
			this.textBoxExternalViewer.Name = "textBoxExternalViewer";
			this.textBoxExternalViewer.ReadOnly = true;
			this.textBoxExternalViewer.Size = new Size(346, 20);
			this.textBoxExternalViewer.TabIndex = 1;
			this.buttonBrowse.Location = new Point(451, 58);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new Size(50, 23);
			this.buttonBrowse.TabIndex = 2;
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += this.buttonBrowse_Click;
			this.checkBoxSendToImageJ.AutoSize = true;
			this.checkBoxSendToImageJ.Location = new Point(15, 21);
			this.checkBoxSendToImageJ.Name = "checkBoxSendToImageJ";
			this.checkBoxSendToImageJ.Size = new Size(217, 17);
			this.checkBoxSendToImageJ.TabIndex = 3;
			this.checkBoxSendToImageJ.Text = "Automatic send Image to external viewer";
			this.checkBoxSendToImageJ.UseVisualStyleBackColor = true;
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new Point(122, 99);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(75, 23);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(314, 99);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(522, 135);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.checkBoxSendToImageJ);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.textBoxExternalViewer);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ExternalViewer";
			this.ShowInTaskbar = false;
			this.Text = "External Viewer";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Executable files (*.exe)|*.exe|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = false;
			// The path changes only when a file is picked, so cancelling keeps the previous path;
			// the file dialog is disposed either way.
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.textBoxExternalViewer.Text = openFileDialog.FileName;
			}
			openFileDialog.Dispose();
		}

		public ExternalViewer()
		{
			// If InitializeComponent throws, the form is disposed before the exception propagates.
			bool flag = false;
			try
			{
				this.InitializeComponent();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
