/*
 * Dialog that collects a user name of up to 15 characters and two hex text fields of up to 32 and
 * 64 characters. Apply and Cancel close it with OK or Cancel as the result. The caller reads the
 * raw text through the getters and can turn hex text into bytes with mGetHexBytes, which decodes
 * each character pair through mHexStringToChar.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
	public class EEpromWriteParams : Form
	{
		private TextBox txtbxUserName;
		private Label lblUserName;
		private Label lblSpare1;
		private TextBox txtbxSpare1;
		private Label label2;
		private TextBox txtbxSpare2;
		private Button btnApply;
		private Button btnCancel;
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
			this.txtbxUserName = new TextBox();
			this.lblUserName = new Label();
			this.lblSpare1 = new Label();
			this.txtbxSpare1 = new TextBox();
			this.label2 = new Label();
			this.txtbxSpare2 = new TextBox();
			this.btnApply = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.txtbxUserName.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.txtbxUserName.Location = new Point(84, 6);
			this.txtbxUserName.MaxLength = 15;
			this.txtbxUserName.Name = "txtbxUserName";
			this.txtbxUserName.Size = new Size(303, 20);
			this.txtbxUserName.TabIndex = 0;
			this.lblUserName.AutoSize = true;
			this.lblUserName.Location = new Point(2, 9);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new Size(66, 13);
			this.lblUserName.TabIndex = 1;
			this.lblUserName.Text = "User Name :";
			this.lblSpare1.AutoSize = true;
			this.lblSpare1.Location = new Point(2, 35);
			this.lblSpare1.Name = "lblSpare1";
			this.lblSpare1.Size = new Size(76, 13);
			this.lblSpare1.TabIndex = 3;
			this.lblSpare1.Text = "Spare 1 (hex) :";
			this.txtbxSpare1.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.txtbxSpare1.Location = new Point(84, 32);
			this.txtbxSpare1.MaxLength = 32;
			this.txtbxSpare1.Name = "txtbxSpare1";
			this.txtbxSpare1.Size = new Size(303, 20);
			this.txtbxSpare1.TabIndex = 2;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(4, 61);
			this.label2.Name = "label2";
			this.label2.Size = new Size(76, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Spare 2 (hex) :";
			this.txtbxSpare2.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.txtbxSpare2.Location = new Point(84, 58);
			this.txtbxSpare2.MaxLength = 64;
			this.txtbxSpare2.Name = "txtbxSpare2";
			this.txtbxSpare2.Size = new Size(303, 20);
			this.txtbxSpare2.TabIndex = 4;
			this.btnApply.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnApply.DialogResult = DialogResult.OK;
			this.btnApply.Location = new Point(312, 86);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new Size(75, 23);
			this.btnApply.TabIndex = 6;
			this.btnApply.Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnCancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(231, 86);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(399, 128);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtbxSpare2);
			this.Controls.Add(this.lblSpare1);
			this.Controls.Add(this.txtbxSpare1);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.txtbxUserName);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(405, 153);
			this.Name = "EEpromWriteParams";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "EEprom Write Params";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public EEpromWriteParams()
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

		public string mGetUserName()
		{
			return this.txtbxUserName.Text;
		}

		public string mGetSpare1()
		{
			return this.txtbxSpare1.Text;
		}

		public string mGetSpare2()
		{
			return this.txtbxSpare2.Text;
		}

		/// <summary>
		/// Any character at or above 'A' is taken as its low four bits plus 9, so 'A' and 'a' both
		/// give 10; other characters use their low four bits. For example, "3F" gives 3*16=48, then
		/// 'F' adds 6+9=15, for 63.
		/// </summary>
		private byte mHexStringToChar(string pHexString)
		{
			byte result;
			if (pHexString[0] >= 'A')
			{
				result = (byte)(((pHexString[0] & 0x0F) + 9) * 16);
			}
			else
			{
				result = (byte)((pHexString[0] & 0x0F) * 16);
			}
			if (pHexString[1] >= 'A')
			{
				result = (byte)((pHexString[1] & 0x0F) + 9 + result);
			}
			else
			{
				result = (byte)((pHexString[1] & 0x0F) + result);
			}
			return result;
		}

		/// <summary>
		/// Decodes hex text, two characters a byte, into a buffer of pLength bytes; an odd last
		/// character is left out.
		/// </summary>
		public char[] mGetHexBytes(string pHexString, int pLength)
		{
			char[] TBytes = new char[pLength];
			// Stops when fewer than two characters remain or the buffer is full, and unfilled
			// slots stay zero, so "ABC" with pLength 2 gives 0xAB, 0.
			for (int TIndex = 0; TIndex + 1 < pHexString.Length && TIndex / 2 < pLength; TIndex += 2)
			{
				TBytes[TIndex / 2] = (char)this.mHexStringToChar(pHexString.Substring(TIndex, 2));
			}
			return TBytes;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The finally makes base disposal run even if releasing the components throws.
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
