/*
 * A modal box that shows, as text, the width and height passed to its constructor. It reads
 * nothing from an image itself and closes on OK or Enter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	public class PictureProperties : Form
	{
		private Label lblWidth;
		private Label lblHeight;
		private Button btnOk;
		private Container components;

		public PictureProperties(int width, int height)
		{
			this.InitializeComponent();
			// A tab separates each label from its number. A width of 1500, for example, reads
			// "Width :" then a tab, then "1500 pixels".
			this.lblWidth.Text = "Width :\t" + width + " pixels";
			this.lblHeight.Text = "Height :\t" + height + " pixels";
		}

		private void InitializeComponent()
		{
			this.lblWidth = new Label();
			this.lblHeight = new Label();
			this.btnOk = new Button();
			this.SuspendLayout();
			this.lblWidth.Location = new Point(12, 12);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new Size(196, 13);
			this.lblWidth.Text = "";
			this.lblHeight.Location = new Point(12, 32);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new Size(196, 13);
			this.lblHeight.Text = "";
			this.btnOk.Location = new Point(72, 55);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(220, 90);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblHeight);
			this.Controls.Add(this.lblWidth);
			this.AcceptButton = this.btnOk;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PictureProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Properties";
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
