/*
 * A fixed-size modal dialog that shows the product name and the running assembly's file version,
 * read once when the dialog is built. OK closes it with DialogResult.OK, and Enter presses OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

namespace IntraOralUsbDemo
{
	public class About : Form
	{
		private Label lblProduct;
		private Button btnOk;
		private Container components;

		public About()
		{
			this.InitializeComponent();
			FileVersionInfo TVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			this.lblProduct.Text = Application.ProductName + string.Format("\nVersion {0}.{1}.{2}", TVersionInfo.FileMajorPart, TVersionInfo.FileMinorPart, TVersionInfo.FileBuildPart);
		}

		private void InitializeComponent()
		{
			this.lblProduct = new Label();
			this.btnOk = new Button();
			this.SuspendLayout();
			this.lblProduct.Location = new Point(12, 12);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new Size(276, 35);
			this.lblProduct.Text = "";
			this.btnOk.Location = new Point(112, 55);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(300, 90);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblProduct);
			this.AcceptButton = this.btnOk;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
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
