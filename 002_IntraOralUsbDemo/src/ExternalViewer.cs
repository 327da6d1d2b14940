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
			Container container = this.components;
			if (container != null)
			{
				((IDisposable)container).Dispose();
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
			((Control)this).SuspendLayout();
			((Control)this.label1).AutoSize = true;
			this.label1.Location = new Point(12, 58);
			this.label1.Name = "label1";
			Size maximumSize = new Size(69, 13);
			this.label1.Size = maximumSize;
			this.label1.TabIndex = 0;
			((Control)this.label1).Text = "Viewer path :";
			this.textBoxExternalViewer.Location = new Point(87, 58);
			this.textBoxExternalViewer.Name = "textBoxExternalViewer";
			this.textBoxExternalViewer.ReadOnly = true;
			maximumSize = new Size(346, 20);
			this.textBoxExternalViewer.Size = maximumSize;
			this.textBoxExternalViewer.TabIndex = 1;
			this.buttonBrowse.Location = new Point(451, 58);
			this.buttonBrowse.Name = "buttonBrowse";
			maximumSize = new Size(50, 23);
			this.buttonBrowse.Size = maximumSize;
			this.buttonBrowse.TabIndex = 2;
			((Control)this.buttonBrowse).Text = "...";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			((Control)this.buttonBrowse).Click += this.buttonBrowse_Click;
			((Control)this.checkBoxSendToImageJ).AutoSize = true;
			this.checkBoxSendToImageJ.Location = new Point(15, 21);
			this.checkBoxSendToImageJ.Name = "checkBoxSendToImageJ";
			maximumSize = new Size(217, 17);
			this.checkBoxSendToImageJ.Size = maximumSize;
			this.checkBoxSendToImageJ.TabIndex = 3;
			((Control)this.checkBoxSendToImageJ).Text = "Automatic send Image to external viewer";
			this.checkBoxSendToImageJ.UseVisualStyleBackColor = true;
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new Point(122, 99);
			this.buttonOk.Name = "buttonOk";
			maximumSize = new Size(75, 23);
			this.buttonOk.Size = maximumSize;
			this.buttonOk.TabIndex = 4;
			((Control)this.buttonOk).Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(314, 99);
			this.buttonCancel.Name = "buttonCancel";
			maximumSize = new Size(75, 23);
			this.buttonCancel.Size = maximumSize;
			this.buttonCancel.TabIndex = 5;
			((Control)this.buttonCancel).Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			maximumSize = new Size(522, 135);
			((Control)this).ClientSize = maximumSize;
			((Control)this).Controls.Add((Control)(object)this.buttonCancel);
			((Control)this).Controls.Add((Control)(object)this.buttonOk);
			((Control)this).Controls.Add((Control)(object)this.checkBoxSendToImageJ);
			((Control)this).Controls.Add((Control)(object)this.buttonBrowse);
			((Control)this).Controls.Add((Control)(object)this.textBoxExternalViewer);
			((Control)this).Controls.Add((Control)(object)this.label1);
			((Form)this).FormBorderStyle = FormBorderStyle.FixedDialog;
			((Form)this).MaximizeBox = false;
			this.Name = "ExternalViewer";
			((Form)this).ShowInTaskbar = false;
			((Form)this).Text = "External Viewer";
			((Control)this).ResumeLayout(false);
			((Control)this).PerformLayout();
		}

		/// <summary>
		/// The path box is read-only, so this is its only UI input; cancelling keeps the previous
		/// path. FilterIndex is 1-based, selecting the .exe filter.
		/// </summary>
		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Executable files (*.exe)|*.exe|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = false;
			if (((CommonDialog)openFileDialog).ShowDialog() == DialogResult.OK)
			{
				((Control)this.textBoxExternalViewer).Text = ((FileDialog)openFileDialog).FileName;
			}
			((Component)openFileDialog).Dispose();
		}

		/// <summary>
		/// If InitializeComponent throws, flag stays false and the half-built form is disposed
		/// before the exception propagates.
		/// </summary>
		public ExternalViewer()
		{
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
