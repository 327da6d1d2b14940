/*
 * Modal dialog that shows the current log settings and lets the user choose one log action:
 * create, enable/disable, or close. The constructor copies the caller's values into the controls
 * and enables only the groups that fit whether a log already exists. Each action button has
 * DialogResult OK, so a click records its action in m_eAction and then closes the dialog. The
 * caller then reads the edited values and the chosen action back through GetLogInfo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IntraOralUsbDemo
{
    public class Log : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonFolderLog;
        public System.Windows.Forms.TextBox LogFolder;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.GroupBox groupBoxCreateLog;
        private System.Windows.Forms.CheckBox checkBoxTrunc;
        private System.Windows.Forms.GroupBox groupBoxLimitFileSize;
        private System.Windows.Forms.GroupBox groupBoxFileSize;
        private System.Windows.Forms.NumericUpDown numericUpDownFileSize;
        private System.Windows.Forms.CheckBox checkBoxLimitFileSize;
        private System.Windows.Forms.GroupBox groupBoxEnableLog;
        private System.Windows.Forms.GroupBox groupBoxCloseLog;
        private System.Windows.Forms.Button buttonCloseLog;
        private System.Windows.Forms.Button buttonCreateLog;
        /// <summary>
        /// Holds the action picked by the last action button clicked; stays ACTION_UNDEFINE if the
        /// dialog is closed without using one.
        /// </summary>
        tLogAction m_eAction;
        private System.Windows.Forms.Button buttonEnableDisable;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public Log(String strLogFolderName, String strLogFileName, bool bLogTrunc, bool bLogLimitMaxFileSize, int nLogMaxFileSize, bool bLogEnable, bool bLogCreated)
        {
            int    nMinFileSize                    = 1;
            int    nMaxFileSize                    = int.MaxValue;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            LogFolder.Text              = strLogFolderName;
            textBoxFileName.Text        = strLogFileName;
            checkBoxTrunc.Checked       = bLogTrunc;
            checkBoxLimitFileSize.Checked = bLogLimitMaxFileSize;
            // Minimum and Maximum are set before Value because NumericUpDown throws
            // ArgumentOutOfRangeException when Value falls outside that range. Setting Maximum
            // first lifts the control's default ceiling of 100, so a size like 500 is accepted,
            // while an nLogMaxFileSize of 0 or below throws here.
            numericUpDownFileSize.Minimum = nMinFileSize;
            numericUpDownFileSize.Maximum = nMaxFileSize;
            numericUpDownFileSize.Value   = nLogMaxFileSize;

            // The button shows the opposite of the current state, so a log that is already enabled
            // offers "Disable".
            if ( bLogEnable == true )
                buttonEnableDisable.Text = "Disable";
            else
                buttonEnableDisable.Text = "Enable";

            // Create is available only while no log exists; enable/disable and close are available
            // only once a log has been created.
            groupBoxCreateLog.Enabled  = !bLogCreated;
            groupBoxEnableLog.Enabled  = bLogCreated;
            groupBoxCloseLog.Enabled   = bLogCreated;
            // The size box follows the checkbox, and checkBoxLimitFileSize_Click keeps it in step
            // afterwards.
            groupBoxFileSize.Enabled   = checkBoxLimitFileSize.Checked;
            m_eAction                   = tLogAction.ACTION_UNDEFINE;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonFolderLog = new System.Windows.Forms.Button();
            this.LogFolder = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.groupBoxCreateLog = new System.Windows.Forms.GroupBox();
            this.buttonCreateLog = new System.Windows.Forms.Button();
            this.groupBoxLimitFileSize = new System.Windows.Forms.GroupBox();
            this.groupBoxFileSize = new System.Windows.Forms.GroupBox();
            this.numericUpDownFileSize = new System.Windows.Forms.NumericUpDown();
            this.checkBoxLimitFileSize = new System.Windows.Forms.CheckBox();
            this.checkBoxTrunc = new System.Windows.Forms.CheckBox();
            this.groupBoxEnableLog = new System.Windows.Forms.GroupBox();
            this.buttonEnableDisable = new System.Windows.Forms.Button();
            this.groupBoxCloseLog = new System.Windows.Forms.GroupBox();
            this.buttonCloseLog = new System.Windows.Forms.Button();
            this.groupBoxCreateLog.SuspendLayout();
            this.groupBoxLimitFileSize.SuspendLayout();
            this.groupBoxFileSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFileSize)).BeginInit();
            this.groupBoxEnableLog.SuspendLayout();
            this.groupBoxCloseLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonFolderLog
            // 
            this.buttonFolderLog.Location = new System.Drawing.Point(400, 21);
            this.buttonFolderLog.Name = "buttonFolderLog";
            this.buttonFolderLog.Size = new System.Drawing.Size(45, 23);
            this.buttonFolderLog.TabIndex = 10;
            this.buttonFolderLog.Text = "...";
            this.buttonFolderLog.UseVisualStyleBackColor = true;
            this.buttonFolderLog.Click += new System.EventHandler(this.buttonFolderLog_Click);
            // 
            // LogFolder
            // 
            this.LogFolder.Location = new System.Drawing.Point(107, 23);
            this.LogFolder.Name = "LogFolder";
            this.LogFolder.ReadOnly = true;
            this.LogFolder.Size = new System.Drawing.Size(287, 20);
            this.LogFolder.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 26);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(90, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Log output folder:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Log file name:";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new System.Drawing.Point(107, 56);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(169, 20);
            this.textBoxFileName.TabIndex = 12;
            // 
            // groupBoxCreateLog
            // 
            this.groupBoxCreateLog.Controls.Add(this.buttonCreateLog);
            this.groupBoxCreateLog.Controls.Add(this.groupBoxLimitFileSize);
            this.groupBoxCreateLog.Controls.Add(this.checkBoxTrunc);
            this.groupBoxCreateLog.Controls.Add(this.label5);
            this.groupBoxCreateLog.Controls.Add(this.textBoxFileName);
            this.groupBoxCreateLog.Controls.Add(this.LogFolder);
            this.groupBoxCreateLog.Controls.Add(this.label1);
            this.groupBoxCreateLog.Controls.Add(this.buttonFolderLog);
            this.groupBoxCreateLog.Location = new System.Drawing.Point(12, 3);
            this.groupBoxCreateLog.Name = "groupBoxCreateLog";
            this.groupBoxCreateLog.Size = new System.Drawing.Size(478, 197);
            this.groupBoxCreateLog.TabIndex = 13;
            this.groupBoxCreateLog.TabStop = false;
            this.groupBoxCreateLog.Text = "Create Log";
            // 
            // buttonCreateLog
            // 
            this.buttonCreateLog.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCreateLog.Location = new System.Drawing.Point(201, 166);
            this.buttonCreateLog.Name = "buttonCreateLog";
            this.buttonCreateLog.Size = new System.Drawing.Size(75, 23);
            this.buttonCreateLog.TabIndex = 15;
            this.buttonCreateLog.Text = "Create";
            this.buttonCreateLog.UseVisualStyleBackColor = true;
            this.buttonCreateLog.Click += new System.EventHandler(this.buttonCreateLog_Click);
            // 
            // groupBoxLimitFileSize
            // 
            this.groupBoxLimitFileSize.Controls.Add(this.groupBoxFileSize);
            this.groupBoxLimitFileSize.Controls.Add(this.checkBoxLimitFileSize);
            this.groupBoxLimitFileSize.Location = new System.Drawing.Point(9, 89);
            this.groupBoxLimitFileSize.Name = "groupBoxLimitFileSize";
            this.groupBoxLimitFileSize.Size = new System.Drawing.Size(455, 71);
            this.groupBoxLimitFileSize.TabIndex = 14;
            this.groupBoxLimitFileSize.TabStop = false;
            this.groupBoxLimitFileSize.Text = "Limit log file size";
            // 
            // groupBoxFileSize
            // 
            this.groupBoxFileSize.Controls.Add(this.numericUpDownFileSize);
            this.groupBoxFileSize.Location = new System.Drawing.Point(98, 19);
            this.groupBoxFileSize.Name = "groupBoxFileSize";
            this.groupBoxFileSize.Size = new System.Drawing.Size(103, 45);
            this.groupBoxFileSize.TabIndex = 2;
            this.groupBoxFileSize.TabStop = false;
            this.groupBoxFileSize.Text = "File size in Ko";
            // 
            // numericUpDownFileSize
            // 
            this.numericUpDownFileSize.Location = new System.Drawing.Point(16, 19);
            this.numericUpDownFileSize.Name = "numericUpDownFileSize";
            this.numericUpDownFileSize.Size = new System.Drawing.Size(67, 20);
            this.numericUpDownFileSize.TabIndex = 1;
            // 
            // checkBoxLimitFileSize
            // 
            this.checkBoxLimitFileSize.AutoSize = true;
            this.checkBoxLimitFileSize.Location = new System.Drawing.Point(7, 20);
            this.checkBoxLimitFileSize.Name = "checkBoxLimitFileSize";
            this.checkBoxLimitFileSize.Size = new System.Drawing.Size(84, 17);
            this.checkBoxLimitFileSize.TabIndex = 0;
            this.checkBoxLimitFileSize.Text = "Limit file size";
            this.checkBoxLimitFileSize.UseVisualStyleBackColor = true;
            this.checkBoxLimitFileSize.Click += new System.EventHandler(this.checkBoxLimitFileSize_Click);
            // 
            // checkBoxTrunc
            // 
            this.checkBoxTrunc.AutoSize = true;
            this.checkBoxTrunc.Location = new System.Drawing.Point(312, 59);
            this.checkBoxTrunc.Name = "checkBoxTrunc";
            this.checkBoxTrunc.Size = new System.Drawing.Size(125, 17);
            this.checkBoxTrunc.TabIndex = 13;
            this.checkBoxTrunc.Text = "Truncate exisiting file";
            this.checkBoxTrunc.UseVisualStyleBackColor = true;
            // 
            // groupBoxEnableLog
            // 
            this.groupBoxEnableLog.Controls.Add(this.buttonEnableDisable);
            this.groupBoxEnableLog.Location = new System.Drawing.Point(12, 206);
            this.groupBoxEnableLog.Name = "groupBoxEnableLog";
            this.groupBoxEnableLog.Size = new System.Drawing.Size(478, 56);
            this.groupBoxEnableLog.TabIndex = 14;
            this.groupBoxEnableLog.TabStop = false;
            this.groupBoxEnableLog.Text = "Enable / disable log";
            // 
            // buttonEnableDisable
            // 
            this.buttonEnableDisable.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonEnableDisable.Location = new System.Drawing.Point(201, 19);
            this.buttonEnableDisable.Name = "buttonEnableDisable";
            this.buttonEnableDisable.Size = new System.Drawing.Size(75, 23);
            this.buttonEnableDisable.TabIndex = 1;
            this.buttonEnableDisable.Text = "Enable";
            this.buttonEnableDisable.UseVisualStyleBackColor = true;
            this.buttonEnableDisable.Click += new System.EventHandler(this.buttonEnableDisable_Click);
            // 
            // groupBoxCloseLog
            // 
            this.groupBoxCloseLog.Controls.Add(this.buttonCloseLog);
            this.groupBoxCloseLog.Location = new System.Drawing.Point(12, 268);
            this.groupBoxCloseLog.Name = "groupBoxCloseLog";
            this.groupBoxCloseLog.Size = new System.Drawing.Size(477, 50);
            this.groupBoxCloseLog.TabIndex = 15;
            this.groupBoxCloseLog.TabStop = false;
            this.groupBoxCloseLog.Text = "Close log";
            // 
            // buttonCloseLog
            // 
            this.buttonCloseLog.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCloseLog.Location = new System.Drawing.Point(201, 19);
            this.buttonCloseLog.Name = "buttonCloseLog";
            this.buttonCloseLog.Size = new System.Drawing.Size(75, 23);
            this.buttonCloseLog.TabIndex = 0;
            this.buttonCloseLog.Text = "Close";
            this.buttonCloseLog.UseVisualStyleBackColor = true;
            this.buttonCloseLog.Click += new System.EventHandler(this.buttonCloseLog_Click);
            // 
            // Log
            // 
            this.ClientSize = new System.Drawing.Size(498, 325);
            this.Controls.Add(this.groupBoxCloseLog);
            this.Controls.Add(this.groupBoxEnableLog);
            this.Controls.Add(this.groupBoxCreateLog);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Log";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Log";
            this.groupBoxCreateLog.ResumeLayout(false);
            this.groupBoxCreateLog.PerformLayout();
            this.groupBoxLimitFileSize.ResumeLayout(false);
            this.groupBoxLimitFileSize.PerformLayout();
            this.groupBoxFileSize.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFileSize)).EndInit();
            this.groupBoxEnableLog.ResumeLayout(false);
            this.groupBoxCloseLog.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private void buttonFolderLog_Click(object sender, EventArgs e)
        {
            // Select a directory
            FolderBrowserDialog ObjectBrowser = new FolderBrowserDialog();

            // Disable the new folder button
            ObjectBrowser.ShowNewFolderButton = false;

            // Set the current path as the default
            ObjectBrowser.SelectedPath = LogFolder.Text;

            // Open the browse form, and check the result
            if (ObjectBrowser.ShowDialog() == DialogResult.OK)
            {
                // Change the Log output directory
                LogFolder.Text = ObjectBrowser.SelectedPath;

            }
            // Releases the browser dialog once SelectedPath has been read.
            ObjectBrowser.Dispose();
        }
        private void buttonCreateLog_Click(object sender, EventArgs e)
        {
            // Runs before the form closes through the button's DialogResult, so GetLogInfo sees
            // this action.
            m_eAction = tLogAction.ACTION_CREATE;
        }
        private void buttonEnableDisable_Click(object sender, EventArgs e)
        {
            m_eAction = tLogAction.ACTION_ENABLE_DISABLE;
        }
        private void buttonCloseLog_Click(object sender, EventArgs e)
        {
            m_eAction = tLogAction.ACTION_CLOSE;
        }

        public void GetLogInfo(ref String  strLogFolderName, ref String strLogFileName, ref bool bLogTrunc, ref bool bLogLimitMaxFileSize, ref int nLogMaxFileSize, ref bool bLogEnable, ref tLogAction eLogAction)
        {
        strLogFolderName        = LogFolder.Text;
        strLogFileName          = textBoxFileName.Text;
        bLogTrunc               = checkBoxTrunc.Checked;
        bLogLimitMaxFileSize    = checkBoxLimitFileSize.Checked;
        // The control's range of 1 to int.MaxValue means the decimal Value always fits in an int.
        nLogMaxFileSize         = Convert.ToInt32(numericUpDownFileSize.Value);
        // Returns the requested new state, not the current one, because the button text is never
        // changed on this form. For example, bLogEnable false passed in shows "Enable" and comes
        // back true.
        bLogEnable              = ( buttonEnableDisable.Text == "Enable" ) ? true : false;
        // The caller should check this value first, because the other outputs are returned
        // whichever action was chosen.
        eLogAction              = m_eAction;
        }

        private void checkBoxLimitFileSize_Click(object sender, EventArgs e)
        {
            // Applies the constructor's rule again, so the size can be edited only while limiting
            // is checked.
            groupBoxFileSize.Enabled = checkBoxLimitFileSize.Checked;
        }
    }
}
