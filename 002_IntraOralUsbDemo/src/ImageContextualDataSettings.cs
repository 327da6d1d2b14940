/*
 * Shows a contextual data string in a read-only rich text box while the enable check box is
 * ticked, and blanks it while it is not. The constructor stores the string, sets the check box and
 * then runs the check box handler itself, so the text box and the Save button start in step with
 * the flag. Load and Save move the box's current text to and from plain-text files. The caller
 * reads the final flag through mGetContextualDataEnabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
  public class ImageContextualDataSettings : Form
  {
    private String aContextualData;

    public ImageContextualDataSettings(String pContextualData, bool pContextualDataEnabled)
       
    {
      try 
      {
        InitializeComponent();

        aContextualData = pContextualData;

        chkbxEnableContextualData.Checked = pContextualDataEnabled;

        // Setting Checked to false on a new check box raises no CheckedChanged, so without this
        // call a false flag would leave the text box unfilled and Save enabled.
        chkbxEnableContextualData_CheckedChanged(this, null);
      }
      catch 
      {
        // A failure during setup disposes the partly built form before the exception reaches the
        // caller.
        Dispose(true);

        throw;
      }
    }

    #region Components & Methods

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

    private System.Windows.Forms.CheckBox chkbxEnableContextualData;
    private System.Windows.Forms.GroupBox grpbxContextualData;
    private System.Windows.Forms.RichTextBox txtbxContextualData;
    private System.Windows.Forms.Button btnSave;
    private System.Windows.Forms.Button btnLoad;
    private System.Windows.Forms.OpenFileDialog ofdLoad;
    private System.Windows.Forms.SaveFileDialog sfdSave;

    private void InitializeComponent()
    {
      this.chkbxEnableContextualData = new System.Windows.Forms.CheckBox();
      this.grpbxContextualData = new System.Windows.Forms.GroupBox();
      this.txtbxContextualData = new System.Windows.Forms.RichTextBox();
      this.btnSave = new System.Windows.Forms.Button();
      this.btnLoad = new System.Windows.Forms.Button();
      this.ofdLoad = new System.Windows.Forms.OpenFileDialog();
      this.sfdSave = new System.Windows.Forms.SaveFileDialog();
      this.grpbxContextualData.SuspendLayout();
      this.SuspendLayout();
      // 
      // chkbxEnableContextualData
      // 
      this.chkbxEnableContextualData.AutoSize = true;
      this.chkbxEnableContextualData.Location = new System.Drawing.Point(12, 12);
      this.chkbxEnableContextualData.Name = "chkbxEnableContextualData";
      this.chkbxEnableContextualData.Size = new System.Drawing.Size(138, 17);
      this.chkbxEnableContextualData.TabIndex = 0;
      this.chkbxEnableContextualData.Text = "Enable Contextual Data";
      this.chkbxEnableContextualData.UseVisualStyleBackColor = true;
      this.chkbxEnableContextualData.CheckedChanged += new System.EventHandler(this.chkbxEnableContextualData_CheckedChanged);
      // 
      // grpbxContextualData
      // 
      this.grpbxContextualData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.grpbxContextualData.Controls.Add(this.txtbxContextualData);
      this.grpbxContextualData.Location = new System.Drawing.Point(12, 35);
      this.grpbxContextualData.Name = "grpbxContextualData";
      this.grpbxContextualData.Size = new System.Drawing.Size(368, 190);
      this.grpbxContextualData.TabIndex = 4;
      this.grpbxContextualData.TabStop = false;
      this.grpbxContextualData.Text = "Contextual Data :";
      // 
      // txtbxContextualData
      // 
      this.txtbxContextualData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtbxContextualData.Location = new System.Drawing.Point(6, 19);
      this.txtbxContextualData.Name = "txtbxContextualData";
      this.txtbxContextualData.ReadOnly = true;
      this.txtbxContextualData.Size = new System.Drawing.Size(356, 165);
      this.txtbxContextualData.TabIndex = 0;
      this.txtbxContextualData.Text = "";
      // 
      // btnSave
      // 
      this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnSave.Location = new System.Drawing.Point(305, 231);
      this.btnSave.Name = "btnSave";
      this.btnSave.Size = new System.Drawing.Size(75, 23);
      this.btnSave.TabIndex = 5;
      this.btnSave.Text = "Save";
      this.btnSave.UseVisualStyleBackColor = true;
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      // 
      // btnLoad
      // 
      this.btnLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnLoad.Location = new System.Drawing.Point(12, 231);
      this.btnLoad.Name = "btnLoad";
      this.btnLoad.Size = new System.Drawing.Size(75, 23);
      this.btnLoad.TabIndex = 6;
      this.btnLoad.Text = "Load";
      this.btnLoad.UseVisualStyleBackColor = true;
      this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
      // 
      // ofdLoad
      // 
      this.ofdLoad.DefaultExt = "txt";
      this.ofdLoad.FileName = "*";
      this.ofdLoad.Filter = "Text Files|*.txt";
      this.ofdLoad.Title = "Load Contextual Data";
      // 
      // sfdSave
      // 
      this.sfdSave.DefaultExt = "txt";
      this.sfdSave.FileName = "*";
      this.sfdSave.Filter = "Text Files|*.txt";
      this.sfdSave.Title = "Save Contextual Data";
      // 
      // ImageContextualDataSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(392, 266);
      this.Controls.Add(this.btnLoad);
      this.Controls.Add(this.btnSave);
      this.Controls.Add(this.grpbxContextualData);
      this.Controls.Add(this.chkbxEnableContextualData);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ImageContextualDataSettings";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Image Contextual Data Settings";
      this.grpbxContextualData.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region EventHandling Methods
    /// <summary>
    /// Ticking the box again always restores aContextualData, so text loaded from a file is
    /// replaced by the stored string.
    /// </summary>
    private void chkbxEnableContextualData_CheckedChanged(object sender, EventArgs e)
    {
      if (chkbxEnableContextualData.Checked == true)
      {
        txtbxContextualData.Text = aContextualData;

        btnSave.Enabled = true;
      }
      else
      {
        txtbxContextualData.Text = String.Empty;

        btnSave.Enabled = false;
      }
    }

    public bool mGetContextualDataEnabled()
    {
      return (chkbxEnableContextualData.Checked);
    }

    private void btnLoad_Click(object sender, EventArgs e)
    {
      if (DialogResult.OK == ofdLoad.ShowDialog())
      {
        // Only the text box changes; aContextualData keeps the string given to the constructor.
        txtbxContextualData.LoadFile(ofdLoad.FileName,  RichTextBoxStreamType.PlainText);
      }
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
      if (DialogResult.OK == sfdSave.ShowDialog())
      {
        // Writes whatever the box shows now, which may be loaded text rather than aContextualData.
        txtbxContextualData.SaveFile(sfdSave.FileName,  RichTextBoxStreamType.PlainText);
      }
    }
    #endregion
  }

}
