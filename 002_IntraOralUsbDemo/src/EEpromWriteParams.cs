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
			Container container = this.components;
			if (container != null)
			{
				((IDisposable)container).Dispose();
			}
		}

		/// <summary>
		/// Apply and Cancel close the modal dialog through their DialogResult alone; typed length
		/// is capped at 15, 32 and 64 characters.
		/// </summary>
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
			((Control)this).SuspendLayout();
			this.txtbxUserName.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Size minimumSize = new Size(303, 20);
			this.txtbxUserName.Location = new Point(84, 6);
			this.txtbxUserName.MaxLength = 15;
			this.txtbxUserName.Name = "txtbxUserName";
			this.txtbxUserName.Size = minimumSize;
			this.txtbxUserName.TabIndex = 0;
			((Control)this.lblUserName).AutoSize = true;
			this.lblUserName.Location = new Point(2, 9);
			this.lblUserName.Name = "lblUserName";
			minimumSize = new Size(66, 13);
			this.lblUserName.Size = minimumSize;
			this.lblUserName.TabIndex = 1;
			((Control)this.lblUserName).Text = "User Name :";
			((Control)this.lblSpare1).AutoSize = true;
			this.lblSpare1.Location = new Point(2, 35);
			this.lblSpare1.Name = "lblSpare1";
			minimumSize = new Size(76, 13);
			this.lblSpare1.Size = minimumSize;
			this.lblSpare1.TabIndex = 3;
			((Control)this.lblSpare1).Text = "Spare 1 (hex) :";
			this.txtbxSpare1.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.txtbxSpare1.Location = new Point(84, 32);
			this.txtbxSpare1.MaxLength = 32;
			this.txtbxSpare1.Name = "txtbxSpare1";
			minimumSize = new Size(303, 20);
			this.txtbxSpare1.Size = minimumSize;
			this.txtbxSpare1.TabIndex = 2;
			((Control)this.label2).AutoSize = true;
			this.label2.Location = new Point(4, 61);
			this.label2.Name = "label2";
			minimumSize = new Size(76, 13);
			this.label2.Size = minimumSize;
			this.label2.TabIndex = 5;
			((Control)this.label2).Text = "Spare 2 (hex) :";
			this.txtbxSpare2.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.txtbxSpare2.Location = new Point(84, 58);
			this.txtbxSpare2.MaxLength = 64;
			this.txtbxSpare2.Name = "txtbxSpare2";
			minimumSize = new Size(303, 20);
			this.txtbxSpare2.Size = minimumSize;
			this.txtbxSpare2.TabIndex = 4;
			this.btnApply.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnApply.DialogResult = DialogResult.OK;
			this.btnApply.Location = new Point(312, 86);
			this.btnApply.Name = "btnApply";
			minimumSize = new Size(75, 23);
			this.btnApply.Size = minimumSize;
			this.btnApply.TabIndex = 6;
			((Control)this.btnApply).Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnCancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(231, 86);
			this.btnCancel.Name = "btnCancel";
			minimumSize = new Size(75, 23);
			this.btnCancel.Size = minimumSize;
			this.btnCancel.TabIndex = 7;
			((Control)this.btnCancel).Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			minimumSize = new Size(399, 128);
			((Control)this).ClientSize = minimumSize;
			((Control)this).Controls.Add((Control)(object)this.btnCancel);
			((Control)this).Controls.Add((Control)(object)this.btnApply);
			((Control)this).Controls.Add((Control)(object)this.label2);
			((Control)this).Controls.Add((Control)(object)this.txtbxSpare2);
			((Control)this).Controls.Add((Control)(object)this.lblSpare1);
			((Control)this).Controls.Add((Control)(object)this.txtbxSpare1);
			((Control)this).Controls.Add((Control)(object)this.lblUserName);
			((Control)this).Controls.Add((Control)(object)this.txtbxUserName);
			((Form)this).FormBorderStyle = FormBorderStyle.FixedDialog;
			((Form)this).MaximizeBox = false;
			((Form)this).MinimizeBox = false;
			minimumSize = new Size(405, 153);
			((Form)this).MinimumSize = minimumSize;
			this.Name = "EEpromWriteParams";
			((Form)this).StartPosition = FormStartPosition.CenterParent;
			((Form)this).Text = "EEprom Write Params";
			((Control)this).ResumeLayout(false);
			((Control)this).PerformLayout();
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

		/// <summary>
		/// Raw text, neither trimmed nor checked as hex.
		/// </summary>
		public string mGetUserName()
		{
			return ((Control)this.txtbxUserName).Text;
		}

		public string mGetSpare1()
		{
			return ((Control)this.txtbxSpare1).Text;
		}

		public string mGetSpare2()
		{
			return ((Control)this.txtbxSpare2).Text;
		}

		/// <summary>
		/// Reads only the first two characters; shorter input throws. A leading digit keeps its low
		/// nibble: '7' gives 0x70.
		/// </summary>
		private byte mHexStringToChar(string pHexString)
		{
			byte result;
			if (pHexString[0] >= 'A')
			{
				result = (byte)((((byte)pHexString[0] & 0x0F) + 9) * 16);
			}
			else
			{
				result = (byte)((byte)(pHexString[0] & '\u000F') * 16);
			}
			if (pHexString[1] >= 'A')
			{
				result = (byte)((((uint)(byte)pHexString[1] & 15u) + 9u) + (uint)result);
			}
			else
			{
				result = (byte)(((uint)pHexString[1] & 15u) + (uint)result);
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
