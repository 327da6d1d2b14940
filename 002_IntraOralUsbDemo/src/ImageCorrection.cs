/*
 * Lets the user switch the X-ray device's image correction on or off and apply the correction to
 * an existing raw image file through the IO_XRayUSB API. The constructor stores the device handle,
 * the committed enabled flag and the correction file path, then fills the controls from them. Both
 * radio buttons route to rdbtnEnablingImageCorrection, which enables the path controls and updates
 * the top Apply button. That Apply calls XRay_LoadCorrectionImageFileApi, and only a result of 0
 * commits the new state, which the caller reads through mGetEnabled and mGetCorrectionFile.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IO_XRayUSB_CSharp;

namespace IntraOralUsbDemo
{
  public partial class ImageCorrection : Form
  {
    /// <summary>
    /// Only wrapped in a new IntPtr for each API call; the form does not free it.
    /// </summary>
    unsafe private void* aDeviceHandle;
    private bool aEnabled;
    /// <summary>
    /// While true, the binned check box stays disabled whatever raw file is chosen.
    /// </summary>
    private bool m_bRedPandaModelName;
    private System.Windows.Forms.CheckBox checkBoxImgBinned;
    private String aCorrectionFile;

    /// <summary>
    /// InitializeComponent must run first because the lines below write to its controls. Setting
    /// the Enable radio to true raises CheckedChanged and enables the path controls; with false,
    /// the designer's default Disable selection stays and no handler runs.
    /// </summary>
    unsafe public ImageCorrection(bool pEnabled, String pCorrectionFile, void* pDeviceHandle, bool pRedPandaModelName, ushort* pOffsetTable, ushort* pGainTable, ushort* pDefectTable)
    {
      InitializeComponent();

      aEnabled = pEnabled;
      aCorrectionFile = pCorrectionFile;
      aDeviceHandle = pDeviceHandle;
      m_bRedPandaModelName = pRedPandaModelName;

      txtbxCorrectionImageFile.Text = pCorrectionFile;
      rdbtnEnableImageCorrection.Checked = pEnabled;
      // The raw-file section follows the committed flag, not later radio changes.
      mEnableRawImageFileCorrection(pEnabled);
    }

    #region Components & Methods

    private System.Windows.Forms.OpenFileDialog ofdOpenDialog;
    private System.Windows.Forms.RadioButton rdbtnDisableImageCorrection;
    private System.Windows.Forms.RadioButton rdbtnEnableImageCorrection;
    private System.Windows.Forms.Button btnApplyImageCorrectionEnabling;
    private System.Windows.Forms.GroupBox grpbxEnablingImageCorrection;
    private System.Windows.Forms.Button btnOpenCorrectionFile;
    private System.Windows.Forms.Label lblCorrectionImageFile;
    private System.Windows.Forms.TextBox txtbxCorrectionImageFile;
    private System.Windows.Forms.GroupBox grpbxApplyCorrectionToImageFile;
    private System.Windows.Forms.Button btnOpenImageFile;
    private System.Windows.Forms.Label lblImageFileToApplyCorrection;
    private System.Windows.Forms.TextBox txtbxImageFileToApplyCorrection;
    private System.Windows.Forms.Button btnApplyCorrectionToRawImageFile;

    private System.ComponentModel.Container components = null;
    protected override void Dispose(bool disposing)
    {
      try
      {
        if (disposing)
        {
          if (components != null)
            components.Dispose();
        }
      }
      finally
      {
        base.Dispose(disposing);
      }
    }

    private void InitializeComponent()
    {
      this.ofdOpenDialog = new System.Windows.Forms.OpenFileDialog();
      this.rdbtnDisableImageCorrection = new System.Windows.Forms.RadioButton();
      this.rdbtnEnableImageCorrection = new System.Windows.Forms.RadioButton();
      this.btnApplyImageCorrectionEnabling = new System.Windows.Forms.Button();
      this.grpbxEnablingImageCorrection = new System.Windows.Forms.GroupBox();
      this.btnOpenCorrectionFile = new System.Windows.Forms.Button();
      this.lblCorrectionImageFile = new System.Windows.Forms.Label();
      this.txtbxCorrectionImageFile = new System.Windows.Forms.TextBox();
      this.grpbxApplyCorrectionToImageFile = new System.Windows.Forms.GroupBox();
      this.checkBoxImgBinned = new System.Windows.Forms.CheckBox();
      this.btnOpenImageFile = new System.Windows.Forms.Button();
      this.lblImageFileToApplyCorrection = new System.Windows.Forms.Label();
      this.txtbxImageFileToApplyCorrection = new System.Windows.Forms.TextBox();
      this.btnApplyCorrectionToRawImageFile = new System.Windows.Forms.Button();
      this.grpbxEnablingImageCorrection.SuspendLayout();
      this.grpbxApplyCorrectionToImageFile.SuspendLayout();
      this.SuspendLayout();
      // 
      // ofdOpenDialog
      // 
      this.ofdOpenDialog.DefaultExt = "bmp";
      this.ofdOpenDialog.FileName = "*";
      this.ofdOpenDialog.Filter = "All Files|*.*";
      // 
      // rdbtnDisableImageCorrection
      // 
      this.rdbtnDisableImageCorrection.AutoSize = true;
      this.rdbtnDisableImageCorrection.Checked = true;
      this.rdbtnDisableImageCorrection.Location = new System.Drawing.Point(12, 19);
      this.rdbtnDisableImageCorrection.Name = "rdbtnDisableImageCorrection";
      this.rdbtnDisableImageCorrection.Size = new System.Drawing.Size(146, 17);
      this.rdbtnDisableImageCorrection.TabIndex = 0;
      this.rdbtnDisableImageCorrection.TabStop = true;
      this.rdbtnDisableImageCorrection.Text = "Disable Image Correction.";
      this.rdbtnDisableImageCorrection.UseVisualStyleBackColor = true;
      this.rdbtnDisableImageCorrection.CheckedChanged += new System.EventHandler(this.rdbtnDisableImageCorrection_CheckedChanged);
      // 
      // rdbtnEnableImageCorrection
      // 
      this.rdbtnEnableImageCorrection.AutoSize = true;
      this.rdbtnEnableImageCorrection.Location = new System.Drawing.Point(12, 42);
      this.rdbtnEnableImageCorrection.Name = "rdbtnEnableImageCorrection";
      this.rdbtnEnableImageCorrection.Size = new System.Drawing.Size(144, 17);
      this.rdbtnEnableImageCorrection.TabIndex = 1;
      this.rdbtnEnableImageCorrection.Text = "Enable Image Correction.";
      this.rdbtnEnableImageCorrection.UseVisualStyleBackColor = true;
      this.rdbtnEnableImageCorrection.CheckedChanged += new System.EventHandler(this.rdbtnEnableImageCorrection_CheckedChanged);
      // 
      // btnApplyImageCorrectionEnabling
      // 
      this.btnApplyImageCorrectionEnabling.Enabled = false;
      this.btnApplyImageCorrectionEnabling.Location = new System.Drawing.Point(429, 105);
      this.btnApplyImageCorrectionEnabling.Name = "btnApplyImageCorrectionEnabling";
      this.btnApplyImageCorrectionEnabling.Size = new System.Drawing.Size(75, 23);
      this.btnApplyImageCorrectionEnabling.TabIndex = 2;
      this.btnApplyImageCorrectionEnabling.Text = "Apply";
      this.btnApplyImageCorrectionEnabling.UseVisualStyleBackColor = true;
      this.btnApplyImageCorrectionEnabling.Click += new System.EventHandler(this.btnApplyImageCorrectionEnabling_Click);
      // 
      // grpbxEnablingImageCorrection
      // 
      this.grpbxEnablingImageCorrection.Controls.Add(this.btnOpenCorrectionFile);
      this.grpbxEnablingImageCorrection.Controls.Add(this.lblCorrectionImageFile);
      this.grpbxEnablingImageCorrection.Controls.Add(this.txtbxCorrectionImageFile);
      this.grpbxEnablingImageCorrection.Controls.Add(this.rdbtnDisableImageCorrection);
      this.grpbxEnablingImageCorrection.Controls.Add(this.btnApplyImageCorrectionEnabling);
      this.grpbxEnablingImageCorrection.Controls.Add(this.rdbtnEnableImageCorrection);
      this.grpbxEnablingImageCorrection.Dock = System.Windows.Forms.DockStyle.Top;
      this.grpbxEnablingImageCorrection.Location = new System.Drawing.Point(0, 0);
      this.grpbxEnablingImageCorrection.Name = "grpbxEnablingImageCorrection";
      this.grpbxEnablingImageCorrection.Size = new System.Drawing.Size(518, 134);
      this.grpbxEnablingImageCorrection.TabIndex = 3;
      this.grpbxEnablingImageCorrection.TabStop = false;
      this.grpbxEnablingImageCorrection.Text = "Enabling Image Correction :";
      // 
      // btnOpenCorrectionFile
      // 
      this.btnOpenCorrectionFile.Enabled = false;
      this.btnOpenCorrectionFile.Location = new System.Drawing.Point(480, 76);
      this.btnOpenCorrectionFile.Name = "btnOpenCorrectionFile";
      this.btnOpenCorrectionFile.Size = new System.Drawing.Size(24, 23);
      this.btnOpenCorrectionFile.TabIndex = 5;
      this.btnOpenCorrectionFile.Text = "...";
      this.btnOpenCorrectionFile.UseVisualStyleBackColor = true;
      this.btnOpenCorrectionFile.Click += new System.EventHandler(this.btnOpenCorrectionFile_Click);
      // 
      // lblCorrectionImageFile
      // 
      this.lblCorrectionImageFile.AutoSize = true;
      this.lblCorrectionImageFile.Enabled = false;
      this.lblCorrectionImageFile.Location = new System.Drawing.Point(12, 62);
      this.lblCorrectionImageFile.Name = "lblCorrectionImageFile";
      this.lblCorrectionImageFile.Size = new System.Drawing.Size(112, 13);
      this.lblCorrectionImageFile.TabIndex = 4;
      this.lblCorrectionImageFile.Text = "Correction Image File :";
      // 
      // txtbxCorrectionImageFile
      // 
      this.txtbxCorrectionImageFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtbxCorrectionImageFile.Enabled = false;
      this.txtbxCorrectionImageFile.Location = new System.Drawing.Point(12, 78);
      this.txtbxCorrectionImageFile.Name = "txtbxCorrectionImageFile";
      this.txtbxCorrectionImageFile.ReadOnly = true;
      this.txtbxCorrectionImageFile.Size = new System.Drawing.Size(464, 20);
      this.txtbxCorrectionImageFile.TabIndex = 3;
      this.txtbxCorrectionImageFile.TextChanged += new System.EventHandler(this.txtbxCorrectionImageFile_TextChanged);
      // 
      // grpbxApplyCorrectionToImageFile
      // 
      this.grpbxApplyCorrectionToImageFile.Controls.Add(this.checkBoxImgBinned);
      this.grpbxApplyCorrectionToImageFile.Controls.Add(this.btnOpenImageFile);
      this.grpbxApplyCorrectionToImageFile.Controls.Add(this.lblImageFileToApplyCorrection);
      this.grpbxApplyCorrectionToImageFile.Controls.Add(this.txtbxImageFileToApplyCorrection);
      this.grpbxApplyCorrectionToImageFile.Controls.Add(this.btnApplyCorrectionToRawImageFile);
      this.grpbxApplyCorrectionToImageFile.Dock = System.Windows.Forms.DockStyle.Top;
      this.grpbxApplyCorrectionToImageFile.Enabled = false;
      this.grpbxApplyCorrectionToImageFile.Location = new System.Drawing.Point(0, 134);
      this.grpbxApplyCorrectionToImageFile.Name = "grpbxApplyCorrectionToImageFile";
      this.grpbxApplyCorrectionToImageFile.Size = new System.Drawing.Size(518, 105);
      this.grpbxApplyCorrectionToImageFile.TabIndex = 4;
      this.grpbxApplyCorrectionToImageFile.TabStop = false;
      this.grpbxApplyCorrectionToImageFile.Text = "Apply Correction To Existing Raw Image File  (16 bits / pixels)  :";
      // 
      // checkBoxImgBinned
      // 
      this.checkBoxImgBinned.AutoSize = true;
      this.checkBoxImgBinned.Location = new System.Drawing.Point(12, 59);
      this.checkBoxImgBinned.Name = "checkBoxImgBinned";
      this.checkBoxImgBinned.Size = new System.Drawing.Size(119, 17);
      this.checkBoxImgBinned.TabIndex = 9;
      this.checkBoxImgBinned.Text = "Image File is binned";
      this.checkBoxImgBinned.UseVisualStyleBackColor = true;
      // 
      // btnOpenImageFile
      // 
      this.btnOpenImageFile.Enabled = false;
      this.btnOpenImageFile.Location = new System.Drawing.Point(480, 30);
      this.btnOpenImageFile.Name = "btnOpenImageFile";
      this.btnOpenImageFile.Size = new System.Drawing.Size(24, 23);
      this.btnOpenImageFile.TabIndex = 8;
      this.btnOpenImageFile.Text = "...";
      this.btnOpenImageFile.UseVisualStyleBackColor = true;
      this.btnOpenImageFile.Click += new System.EventHandler(this.btnOpenImageFile_Click);
      // 
      // lblImageFileToApplyCorrection
      // 
      this.lblImageFileToApplyCorrection.AutoSize = true;
      this.lblImageFileToApplyCorrection.Enabled = false;
      this.lblImageFileToApplyCorrection.Location = new System.Drawing.Point(12, 16);
      this.lblImageFileToApplyCorrection.Name = "lblImageFileToApplyCorrection";
      this.lblImageFileToApplyCorrection.Size = new System.Drawing.Size(111, 13);
      this.lblImageFileToApplyCorrection.TabIndex = 7;
      this.lblImageFileToApplyCorrection.Text = "Raw Image File Path :";
      // 
      // txtbxImageFileToApplyCorrection
      // 
      this.txtbxImageFileToApplyCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtbxImageFileToApplyCorrection.Enabled = false;
      this.txtbxImageFileToApplyCorrection.Location = new System.Drawing.Point(12, 32);
      this.txtbxImageFileToApplyCorrection.Name = "txtbxImageFileToApplyCorrection";
      this.txtbxImageFileToApplyCorrection.ReadOnly = true;
      this.txtbxImageFileToApplyCorrection.Size = new System.Drawing.Size(464, 20);
      this.txtbxImageFileToApplyCorrection.TabIndex = 6;
      this.txtbxImageFileToApplyCorrection.TextChanged += new System.EventHandler(this.txtbxImageFileToApplyCorrection_TextChanged);
      // 
      // btnApplyCorrectionToRawImageFile
      // 
      this.btnApplyCorrectionToRawImageFile.Enabled = false;
      this.btnApplyCorrectionToRawImageFile.Location = new System.Drawing.Point(429, 76);
      this.btnApplyCorrectionToRawImageFile.Name = "btnApplyCorrectionToRawImageFile";
      this.btnApplyCorrectionToRawImageFile.Size = new System.Drawing.Size(75, 23);
      this.btnApplyCorrectionToRawImageFile.TabIndex = 0;
      this.btnApplyCorrectionToRawImageFile.Text = "Apply";
      this.btnApplyCorrectionToRawImageFile.UseVisualStyleBackColor = true;
      this.btnApplyCorrectionToRawImageFile.Click += new System.EventHandler(this.btnApplyCorrectionToRawImageFile_Click);
      // 
      // ImageCorrection
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(518, 243);
      this.Controls.Add(this.grpbxApplyCorrectionToImageFile);
      this.Controls.Add(this.grpbxEnablingImageCorrection);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(524, 254);
      this.Name = "ImageCorrection";
      this.Text = "ImageCorrection";
      this.grpbxEnablingImageCorrection.ResumeLayout(false);
      this.grpbxEnablingImageCorrection.PerformLayout();
      this.grpbxApplyCorrectionToImageFile.ResumeLayout(false);
      this.grpbxApplyCorrectionToImageFile.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    /// <summary>
    /// Wraps the text in quotes, for example -11 gives "USB Device Not Connected" in quotes and an
    /// unlisted 7 gives "7" in quotes.
    /// </summary>
    private String mResultToString(int pFunctionResult)
    {
      String lConvert = String.Empty;

      lConvert += "\"";

      switch (pFunctionResult)
      {
        case -14: lConvert += "Invalid Mode"; break;
        case -13: lConvert += "Acquisition Timed Out"; break;
        case -12: lConvert += "Invalid Firmware File"; break;
        case -11: lConvert += "USB Device Not Connected"; break;
        case -10: lConvert += "USB Eeprom Not Enabled"; break;
        case -9: lConvert += "USB Transfer Failed"; break;
        case -8: lConvert += "File Access"; break;
        case -7: lConvert += "Access Denied"; break;
        case -6: lConvert += "Device Used By Same Process"; break;
        case -5: lConvert += "Device Used By Another Process"; break;
        case -4: lConvert += "Device Removed"; break;
        case -3: lConvert += "Warning More Device Found"; break;
        case -2: lConvert += "Invalid Param"; break;
        case -1: lConvert += "Invalid Handle"; break;
        case 0: lConvert += "Success"; break;
        default: lConvert += Convert.ToString(pFunctionResult); break;
      }

      return (lConvert + "\"");
    }

    public bool mGetEnabled()
    {
      return (aEnabled);
    }

    public String mGetCorrectionFile()
    {
      return (aCorrectionFile);
    }

    /// <summary>
    /// A switch unchecks one radio button and checks the other, so this runs twice per change. Both
    /// runs read only the Enable button, so they end in the same state.
    /// </summary>
    private void rdbtnEnablingImageCorrection()
    {
      if (rdbtnEnableImageCorrection.Checked == true)
      {
        lblCorrectionImageFile.Enabled = true;
        txtbxCorrectionImageFile.Enabled = true;
        btnOpenCorrectionFile.Enabled = true;

        // Apply becomes available only if the shown correction file exists.
        txtbxCorrectionImageFile_TextChanged(this, null);
      }
      else
      {
        lblCorrectionImageFile.Enabled = false;
        txtbxCorrectionImageFile.Enabled = false;
        btnOpenCorrectionFile.Enabled = false;

        // Turning correction off needs no file, so Apply is always offered.
        btnApplyImageCorrectionEnabling.Enabled = true;

        // The raw-file section stays off until a disable or enable is actually applied.
        grpbxApplyCorrectionToImageFile.Enabled = false;
        lblImageFileToApplyCorrection.Enabled = false;
        txtbxImageFileToApplyCorrection.Enabled = false;
        btnOpenImageFile.Enabled = false;
        btnApplyCorrectionToRawImageFile.Enabled = false;
      }
    }

    private void rdbtnDisableImageCorrection_CheckedChanged(object sender, EventArgs e)
    {
      rdbtnEnablingImageCorrection();
    }

    private void rdbtnEnableImageCorrection_CheckedChanged(object sender, EventArgs e)
    {
      rdbtnEnablingImageCorrection();
    }

    private void btnOpenCorrectionFile_Click(object sender, EventArgs e)
    {
      // The dialog is shared with the raw-file picker, which sets an xray filter, so the filter is
      // reset here. FileName is not reset, so the last chosen path is shown again.
      ofdOpenDialog.Filter = "All Files|*.*";
      ofdOpenDialog.FilterIndex = 1;
      ofdOpenDialog.DefaultExt = "*";
      if (DialogResult.OK == ofdOpenDialog.ShowDialog(this))
      {
        txtbxCorrectionImageFile.Text = ofdOpenDialog.FileName;

        btnApplyImageCorrectionEnabling.Enabled = true;
      }
      else
      {
        // Cancelling keeps Apply for the path already shown while that file exists.
        btnApplyImageCorrectionEnabling.Enabled = (File.Exists(txtbxCorrectionImageFile.Text) == true);
      }
    }

    private void txtbxCorrectionImageFile_TextChanged(object sender, EventArgs e)
    {
      btnApplyImageCorrectionEnabling.Enabled = (File.Exists(txtbxCorrectionImageFile.Text) == true);
    }

    private void txtbxImageFileToApplyCorrection_TextChanged(object sender, EventArgs e)
    {
      btnApplyCorrectionToRawImageFile.Enabled = (File.Exists(txtbxImageFileToApplyCorrection.Text) == true);
      // For example, with pRedPandaModelName false and an existing file, the binned option becomes
      // available. With it true, the option never becomes available.
      checkBoxImgBinned.Enabled = (!m_bRedPandaModelName && btnApplyCorrectionToRawImageFile.Enabled);
    }

    private void btnOpenImageFile_Click(object sender, EventArgs e)
    {
      // FilterIndex 1 selects the xray entry first, and All Files stays available as the second
      // choice.
      ofdOpenDialog.Filter = "XRay Raw Images Files|*.xray|All Files|*.*";
      ofdOpenDialog.FileName = "*";
      ofdOpenDialog.FilterIndex = 1;
      ofdOpenDialog.DefaultExt = "xray";
      if (DialogResult.OK == ofdOpenDialog.ShowDialog(this))
      {
        txtbxImageFileToApplyCorrection.Text = ofdOpenDialog.FileName;
      }
    }

    /// <summary>
    /// Correcting a raw file is offered only while a correction is applied.
    /// </summary>
    private void mEnableRawImageFileCorrection(bool pEnable)
    {
      grpbxApplyCorrectionToImageFile.Enabled = pEnable;
      lblImageFileToApplyCorrection.Enabled = pEnable;
      txtbxImageFileToApplyCorrection.Enabled = pEnable;
      btnOpenImageFile.Enabled = pEnable;
    }

    unsafe private void btnApplyImageCorrectionEnabling_Click(object sender, EventArgs e)
    {
      // Enabling loads the correction file; disabling loads none, which turns the correction off.
      bool lEnable = rdbtnEnableImageCorrection.Checked;
      int lResult = IO_XRayUSB.XRay_LoadCorrectionImageFileApi(new IntPtr(aDeviceHandle), lEnable ? txtbxCorrectionImageFile.Text : null);

      MessageBox.Show("Image correction " + (lEnable ? "enabling" : "disabling") + " : " + mResultToString(lResult), "Image correction", MessageBoxButtons.OK, (lResult == 0) ? MessageBoxIcon.Asterisk : MessageBoxIcon.Hand);

      // A failed call keeps the previous aEnabled and file, so the caller keeps reading the last
      // setting the device accepted.
      if (lResult == 0)
      {
        aEnabled = lEnable;
        // The shown path is stored even when correction is being disabled.
        aCorrectionFile = txtbxCorrectionImageFile.Text;
        mEnableRawImageFileCorrection(lEnable);
      }
    }

    unsafe private void btnApplyCorrectionToRawImageFile_Click(object sender, EventArgs e)
    {
      // The binned choice is passed as 1 or 0, and the result goes through mResultToString for the
      // message.
      int lResult = IO_XRayUSB.XRay_ApplyCorrectionToImageApi(new IntPtr(aDeviceHandle), txtbxImageFileToApplyCorrection.Text, checkBoxImgBinned.Checked ? 1 : 0);

      // An Asterisk icon marks a result of 0 and a Hand icon marks any other code.
      MessageBox.Show("Correction of " + txtbxImageFileToApplyCorrection.Text + " : " + mResultToString(lResult), "Image correction", MessageBoxButtons.OK, (lResult == 0) ? MessageBoxIcon.Asterisk : MessageBoxIcon.Hand);
    }
  }
}
