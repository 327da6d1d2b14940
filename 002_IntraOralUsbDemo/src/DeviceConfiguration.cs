/*
 * A modal settings dialog that collects acquisition parameters for an X-ray sensor and exposes
 * them through getters. The Send Configuration and Cancel buttons close the form with OK or
 * Cancel, and the caller reads the values only after an OK result. Most getters return the raw
 * SelectedIndex of a drop-down list, so callers depend on the order of the items added in
 * InitializeComponent. The threshold getter instead maps its index to millivolts. Two
 * SelectedIndexChanged handlers enable or disable dependent inputs as the user picks modes.
 */
using System;

namespace IntraOralUsbDemo
{
    public class DeviceConfiguration : System.Windows.Forms.Form
    {
        /// <summary>
        /// Maximum is Int32.MaxValue and Minimum keeps the default of 0, so the value always fits
        /// the int conversion in mGetIntegrationTime.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudXRay_SetParametersIntegrationTime;

        private System.Windows.Forms.Label lblXRay_SetParametersIntegrationTime;

        private System.Windows.Forms.CheckBox chkbxXRay_SetParametersAutoRearm;

        /// <summary>
        /// Only usable while the chain offset selection is Manual; see
        /// comboBoxChainOffsetSelection_SelectedIndexChanged.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudXRay_SetParametersChainOffset;

        private System.Windows.Forms.Label lblXRay_SetParametersChainOffset;

        private System.Windows.Forms.Label lblXRay_SetParametersTriggerModeLevel;

        private System.Windows.Forms.Label lblXRay_SetParametersTriggerMode;

        private System.Windows.Forms.Label lblXRay_SetParametersBiningMode;

        private System.Windows.Forms.Label lblXRay_SetParametersIntegerMode;

        private System.Windows.Forms.Button button1;

        private System.Windows.Forms.Button button2;

        private System.Windows.Forms.ComboBox comboBoxIntegerMode;

        private System.Windows.Forms.ComboBox comboBoxBinning;

        private System.Windows.Forms.GroupBox groupBox1;

        private System.Windows.Forms.ComboBox comboBoxXRayDetectionMode;

        /// <summary>
        /// Its 16 items must stay in the same order as the cases in mGetTriggerModeLevel, which
        /// turns the index back into millivolts.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxXVISdetectionThreshold;

        private System.Windows.Forms.GroupBox groupBox2;

        private System.Windows.Forms.ComboBox comboBoxChainOffsetSelection;

        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.GroupBox groupBox3;

        private System.Windows.Forms.Label lblXRay_SetParametersGain;

        /// <summary>
        /// Callers receive this list's index, not the gain text, so reordering the items changes
        /// what mGetGain means.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxXRayGain;

        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public DeviceConfiguration()
        {
            // Builds every control. The getters read those controls, so they only work after this
            // has run.
            InitializeComponent();
        }

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is only disposed when it was created and managed cleanup was
            // requested.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.nudXRay_SetParametersIntegrationTime = new System.Windows.Forms.NumericUpDown();
            this.lblXRay_SetParametersIntegrationTime = new System.Windows.Forms.Label();
            this.chkbxXRay_SetParametersAutoRearm = new System.Windows.Forms.CheckBox();
            this.nudXRay_SetParametersChainOffset = new System.Windows.Forms.NumericUpDown();
            this.lblXRay_SetParametersChainOffset = new System.Windows.Forms.Label();
            this.lblXRay_SetParametersTriggerModeLevel = new System.Windows.Forms.Label();
            this.lblXRay_SetParametersTriggerMode = new System.Windows.Forms.Label();
            this.lblXRay_SetParametersBiningMode = new System.Windows.Forms.Label();
            this.lblXRay_SetParametersIntegerMode = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.comboBoxIntegerMode = new System.Windows.Forms.ComboBox();
            this.comboBoxBinning = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxXVISdetectionThreshold = new System.Windows.Forms.ComboBox();
            this.comboBoxXRayDetectionMode = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxChainOffsetSelection = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.comboBoxXRayGain = new System.Windows.Forms.ComboBox();
            this.lblXRay_SetParametersGain = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudXRay_SetParametersIntegrationTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudXRay_SetParametersChainOffset)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // nudXRay_SetParametersIntegrationTime
            // 
            this.nudXRay_SetParametersIntegrationTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nudXRay_SetParametersIntegrationTime.Location = new System.Drawing.Point(520, 25);
            this.nudXRay_SetParametersIntegrationTime.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.nudXRay_SetParametersIntegrationTime.Name = "nudXRay_SetParametersIntegrationTime";
            this.nudXRay_SetParametersIntegrationTime.Size = new System.Drawing.Size(176, 20);
            this.nudXRay_SetParametersIntegrationTime.TabIndex = 23;
            this.nudXRay_SetParametersIntegrationTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblXRay_SetParametersIntegrationTime
            // 
            this.lblXRay_SetParametersIntegrationTime.AutoSize = true;
            this.lblXRay_SetParametersIntegrationTime.Location = new System.Drawing.Point(370, 27);
            this.lblXRay_SetParametersIntegrationTime.Name = "lblXRay_SetParametersIntegrationTime";
            this.lblXRay_SetParametersIntegrationTime.Size = new System.Drawing.Size(111, 13);
            this.lblXRay_SetParametersIntegrationTime.TabIndex = 22;
            this.lblXRay_SetParametersIntegrationTime.Text = "Integration Time (ms) :";
            // 
            // chkbxXRay_SetParametersAutoRearm
            // 
            this.chkbxXRay_SetParametersAutoRearm.AutoSize = true;
            this.chkbxXRay_SetParametersAutoRearm.Location = new System.Drawing.Point(388, 49);
            this.chkbxXRay_SetParametersAutoRearm.Name = "chkbxXRay_SetParametersAutoRearm";
            this.chkbxXRay_SetParametersAutoRearm.Size = new System.Drawing.Size(85, 17);
            this.chkbxXRay_SetParametersAutoRearm.TabIndex = 36;
            this.chkbxXRay_SetParametersAutoRearm.Text = "Auto Rearm.";
            this.chkbxXRay_SetParametersAutoRearm.UseVisualStyleBackColor = true;
            // 
            // nudXRay_SetParametersChainOffset
            // 
            this.nudXRay_SetParametersChainOffset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nudXRay_SetParametersChainOffset.Location = new System.Drawing.Point(525, 49);
            this.nudXRay_SetParametersChainOffset.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.nudXRay_SetParametersChainOffset.Name = "nudXRay_SetParametersChainOffset";
            this.nudXRay_SetParametersChainOffset.Size = new System.Drawing.Size(171, 20);
            this.nudXRay_SetParametersChainOffset.TabIndex = 34;
            this.nudXRay_SetParametersChainOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblXRay_SetParametersChainOffset
            // 
            this.lblXRay_SetParametersChainOffset.AutoSize = true;
            this.lblXRay_SetParametersChainOffset.Location = new System.Drawing.Point(370, 51);
            this.lblXRay_SetParametersChainOffset.Name = "lblXRay_SetParametersChainOffset";
            this.lblXRay_SetParametersChainOffset.Size = new System.Drawing.Size(130, 13);
            this.lblXRay_SetParametersChainOffset.TabIndex = 33;
            this.lblXRay_SetParametersChainOffset.Text = "Manual chain offset (mV) :";
            // 
            // lblXRay_SetParametersTriggerModeLevel
            // 
            this.lblXRay_SetParametersTriggerModeLevel.AutoSize = true;
            this.lblXRay_SetParametersTriggerModeLevel.Location = new System.Drawing.Point(370, 34);
            this.lblXRay_SetParametersTriggerModeLevel.Name = "lblXRay_SetParametersTriggerModeLevel";
            this.lblXRay_SetParametersTriggerModeLevel.Size = new System.Drawing.Size(130, 13);
            this.lblXRay_SetParametersTriggerModeLevel.TabIndex = 30;
            this.lblXRay_SetParametersTriggerModeLevel.Text = "XVIS detection threshold :";
            // 
            // lblXRay_SetParametersTriggerMode
            // 
            this.lblXRay_SetParametersTriggerMode.AutoSize = true;
            this.lblXRay_SetParametersTriggerMode.Location = new System.Drawing.Point(6, 35);
            this.lblXRay_SetParametersTriggerMode.Name = "lblXRay_SetParametersTriggerMode";
            this.lblXRay_SetParametersTriggerMode.Size = new System.Drawing.Size(116, 13);
            this.lblXRay_SetParametersTriggerMode.TabIndex = 28;
            this.lblXRay_SetParametersTriggerMode.Text = "XRay detection Mode :";
            // 
            // lblXRay_SetParametersBiningMode
            // 
            this.lblXRay_SetParametersBiningMode.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.lblXRay_SetParametersBiningMode.AutoSize = true;
            this.lblXRay_SetParametersBiningMode.Location = new System.Drawing.Point(21, 50);
            this.lblXRay_SetParametersBiningMode.Name = "lblXRay_SetParametersBiningMode";
            this.lblXRay_SetParametersBiningMode.Size = new System.Drawing.Size(78, 13);
            this.lblXRay_SetParametersBiningMode.TabIndex = 26;
            this.lblXRay_SetParametersBiningMode.Text = "Binning Mode :";
            // 
            // lblXRay_SetParametersIntegerMode
            // 
            this.lblXRay_SetParametersIntegerMode.AutoSize = true;
            this.lblXRay_SetParametersIntegerMode.Location = new System.Drawing.Point(6, 25);
            this.lblXRay_SetParametersIntegerMode.Name = "lblXRay_SetParametersIntegerMode";
            this.lblXRay_SetParametersIntegerMode.Size = new System.Drawing.Size(93, 13);
            this.lblXRay_SetParametersIntegerMode.TabIndex = 24;
            this.lblXRay_SetParametersIntegerMode.Text = "Integration Mode :";
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(598, 382);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(130, 23);
            this.button1.TabIndex = 40;
            this.button1.Text = "Send Configuration";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(462, 382);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(130, 23);
            this.button2.TabIndex = 42;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // comboBoxIntegerMode
            // 
            this.comboBoxIntegerMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIntegerMode.FormattingEnabled = true;
            this.comboBoxIntegerMode.Items.AddRange(new object[] {
            "TWI adjustment",
            "X detection duration",
            "Max between TWI and X detection"});
            this.comboBoxIntegerMode.Location = new System.Drawing.Point(128, 19);
            this.comboBoxIntegerMode.Name = "comboBoxIntegerMode";
            this.comboBoxIntegerMode.Size = new System.Drawing.Size(220, 21);
            this.comboBoxIntegerMode.TabIndex = 43;
            // 
            // comboBoxBinning
            // 
            this.comboBoxBinning.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBinning.FormattingEnabled = true;
            this.comboBoxBinning.Items.AddRange(new object[] {
            "Disable",
            "Binning 2x2"});
            this.comboBoxBinning.Location = new System.Drawing.Point(144, 42);
            this.comboBoxBinning.Name = "comboBoxBinning";
            this.comboBoxBinning.Size = new System.Drawing.Size(193, 21);
            this.comboBoxBinning.TabIndex = 44;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBoxXVISdetectionThreshold);
            this.groupBox1.Controls.Add(this.comboBoxXRayDetectionMode);
            this.groupBox1.Controls.Add(this.lblXRay_SetParametersTriggerMode);
            this.groupBox1.Controls.Add(this.lblXRay_SetParametersTriggerModeLevel);
            this.groupBox1.Location = new System.Drawing.Point(15, 79);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(712, 78);
            this.groupBox1.TabIndex = 45;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "XRay Detection";
            // 
            // comboBoxXVISdetectionThreshold
            // 
            this.comboBoxXVISdetectionThreshold.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxXVISdetectionThreshold.FormattingEnabled = true;
            this.comboBoxXVISdetectionThreshold.Items.AddRange(new object[] {
            "0 mV",
            "20 mV",
            "40 mV",
            "60 mV",
            "80 mV",
            "100 mV",
            "120 mV",
            "140 mV",
            "160 mV",
            "180 mV",
            "200 mV",
            "250 mV",
            "300 mV",
            "400 mV",
            "550 mV",
            "800 mV"});
            this.comboBoxXVISdetectionThreshold.Location = new System.Drawing.Point(520, 31);
            this.comboBoxXVISdetectionThreshold.MaxDropDownItems = 16;
            this.comboBoxXVISdetectionThreshold.Name = "comboBoxXVISdetectionThreshold";
            this.comboBoxXVISdetectionThreshold.Size = new System.Drawing.Size(176, 21);
            this.comboBoxXVISdetectionThreshold.TabIndex = 31;
            // 
            // comboBoxXRayDetectionMode
            // 
            this.comboBoxXRayDetectionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxXRayDetectionMode.FormattingEnabled = true;
            this.comboBoxXRayDetectionMode.Items.AddRange(new object[] {
            "XVIS detection",
            "TWI request detection"});
            this.comboBoxXRayDetectionMode.Location = new System.Drawing.Point(129, 34);
            this.comboBoxXRayDetectionMode.Name = "comboBoxXRayDetectionMode";
            this.comboBoxXRayDetectionMode.Size = new System.Drawing.Size(193, 21);
            this.comboBoxXRayDetectionMode.TabIndex = 29;
            this.comboBoxXRayDetectionMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxXRayDetectionMode_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBoxChainOffsetSelection);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.lblXRay_SetParametersChainOffset);
            this.groupBox2.Controls.Add(this.nudXRay_SetParametersChainOffset);
            this.groupBox2.Location = new System.Drawing.Point(15, 268);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(712, 100);
            this.groupBox2.TabIndex = 46;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Chain offset";
            // 
            // comboBoxChainOffsetSelection
            // 
            this.comboBoxChainOffsetSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChainOffsetSelection.FormattingEnabled = true;
            this.comboBoxChainOffsetSelection.Items.AddRange(new object[] {
            "Computed by COC",
            "Manual"});
            this.comboBoxChainOffsetSelection.Location = new System.Drawing.Point(129, 43);
            this.comboBoxChainOffsetSelection.Name = "comboBoxChainOffsetSelection";
            this.comboBoxChainOffsetSelection.Size = new System.Drawing.Size(193, 21);
            this.comboBoxChainOffsetSelection.TabIndex = 1;
            this.comboBoxChainOffsetSelection.SelectedIndexChanged += new System.EventHandler(this.comboBoxChainOffsetSelection_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Chain offset selection :";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.comboBoxXRayGain);
            this.groupBox3.Controls.Add(this.lblXRay_SetParametersGain);
            this.groupBox3.Controls.Add(this.lblXRay_SetParametersIntegerMode);
            this.groupBox3.Controls.Add(this.comboBoxIntegerMode);
            this.groupBox3.Controls.Add(this.lblXRay_SetParametersIntegrationTime);
            this.groupBox3.Controls.Add(this.nudXRay_SetParametersIntegrationTime);
            this.groupBox3.Location = new System.Drawing.Point(15, 164);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(712, 98);
            this.groupBox3.TabIndex = 47;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Acquisition";
            // 
            // comboBoxXRayGain
            // 
            this.comboBoxXRayGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxXRayGain.FormattingEnabled = true;
            this.comboBoxXRayGain.Items.AddRange(new object[] {
            "1.0",
            "1.2",
            "1.5",
            "2.0",
            "4.0",
            "6.0"});
            this.comboBoxXRayGain.Location = new System.Drawing.Point(129, 57);
            this.comboBoxXRayGain.Name = "comboBoxXRayGain";
            this.comboBoxXRayGain.Size = new System.Drawing.Size(193, 21);
            this.comboBoxXRayGain.TabIndex = 45;
            // 
            // lblXRay_SetParametersGain
            // 
            this.lblXRay_SetParametersGain.AutoSize = true;
            this.lblXRay_SetParametersGain.Location = new System.Drawing.Point(6, 65);
            this.lblXRay_SetParametersGain.Name = "lblXRay_SetParametersGain";
            this.lblXRay_SetParametersGain.Size = new System.Drawing.Size(38, 13);
            this.lblXRay_SetParametersGain.TabIndex = 44;
            this.lblXRay_SetParametersGain.Text = "Gain  :";
            // 
            // DeviceConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(740, 424);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.comboBoxBinning);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chkbxXRay_SetParametersAutoRearm);
            this.Controls.Add(this.lblXRay_SetParametersBiningMode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 304);
            this.Name = "DeviceConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configuration...";
            ((System.ComponentModel.ISupportInitialize)(this.nudXRay_SetParametersIntegrationTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudXRay_SetParametersChainOffset)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Get selected Binning mode : must be called once click on OK DialogResult
        /// </summary>
        public int mGetBiningMode()
        {
            // Gives 0 for Disable and 1 for Binning 2x2. Nothing in this class preselects an item,
            // so the result is -1 if the user never chose one.
            return this.comboBoxBinning.SelectedIndex;
        }

        /// <summary>
        /// Get selected Integer mode : must be called once click on OK DialogResult
        /// </summary>
        public int mGetIntegerMode()
        {
            // Gives 0, 1 or 2 in the list's order: TWI adjustment, X detection duration, or the
            // maximum of both. Gives -1 with no selection.
            return this.comboBoxIntegerMode.SelectedIndex;
        }

        /// <summary>
        /// Get the Integration time value : must be called once click on OK DialogResult
        /// </summary>
        public int mGetIntegrationTime()
        {
            // The control keeps the default of zero decimal places, so the decimal holds a whole
            // number of milliseconds.
            return Convert.ToInt32(this.nudXRay_SetParametersIntegrationTime.Value);
        }

        /// <summary>
        /// Get the manual chain offset value, this value should not be use to configure the xray generator : must be called once click on OK DialogResult
        /// </summary>
        public int mGetChainOffset()
        {
            // Gives the value even when the box is disabled because Computed by COC is selected.
            // Check mGetChainOffsetSelection to know whether it applies.
            return Convert.ToInt32(this.nudXRay_SetParametersChainOffset.Value);
        }

        /// <summary>
        /// Get the Trigger Mode : must be called once click on OK DialogResult
        /// </summary>
        public int mGetTriggerMode()
        {
            // Gives 0 for XVIS detection and 1 for TWI request detection.
            return this.comboBoxXRayDetectionMode.SelectedIndex;
        }

        public int mGetGain()
        {
            // Index into the gain list. For example, 3 stands for the 2.0 entry.
            return this.comboBoxXRayGain.SelectedIndex;
        }
        /// <summary>
        /// Get the Trigger Mode level : must be called once click on OK DialogResult
        /// </summary>
        public int mGetTriggerModeLevel()
        {
            // Starts at 0, so an unselected list (-1) returns the same value as the 0 mV entry.
            int triggerLevel = 0;
            // Repeats the millivolt labels as numbers. For example, index 11 is the "250 mV" item
            // and returns 250. The steps are 20 mV up to 200, then uneven.
            switch (this.comboBoxXVISdetectionThreshold.SelectedIndex)
            {
                case 0:
                    triggerLevel = 0;
                    break;
                case 1:
                    triggerLevel = 20;
                    break;
                case 2:
                    triggerLevel = 40;
                    break;
                case 3:
                    triggerLevel = 60;
                    break;
                case 4:
                    triggerLevel = 80;
                    break;
                case 5:
                    triggerLevel = 100;
                    break;
                case 6:
                    triggerLevel = 120;
                    break;
                case 7:
                    triggerLevel = 140;
                    break;
                case 8:
                    triggerLevel = 160;
                    break;
                case 9:
                    triggerLevel = 180;
                    break;
                case 10:
                    triggerLevel = 200;
                    break;
                case 11:
                    triggerLevel = 250;
                    break;
                case 12:
                    triggerLevel = 300;
                    break;
                case 13:
                    triggerLevel = 400;
                    break;
                case 14:
                    triggerLevel = 550;
                    break;
                case 15:
                    triggerLevel = 800;
                    break;
                // Covers -1 and any index past 15, leaving triggerLevel at 0.
                default:
                    break;
            }
            return triggerLevel;
        }

        /// <summary>
        /// Get the auto rearm parameters : must be called once click on OK DialogResult
        /// </summary>
        public bool mGetAutoRearm()
        {
            return this.chkbxXRay_SetParametersAutoRearm.Checked;
        }

        public bool mGetChainOffsetSelection()
        {
            // "Manual" (1) gives true; "Computed by COC" (0) and no selection (-1) give false.
            return (this.comboBoxChainOffsetSelection.SelectedIndex > 0);
        }

        /// <summary>
        /// Do nothing
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
        }

        private void comboBoxChainOffsetSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Convert.ToBoolean is true for any nonzero index, so Manual (1) enables the offset
            // box and Computed by COC (0) disables it.
            this.nudXRay_SetParametersChainOffset.Enabled = Convert.ToBoolean(this.comboBoxChainOffsetSelection.SelectedIndex);
        }

        private void comboBoxXRayDetectionMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The reverse test: XVIS detection (0) enables the threshold list, and TWI request
            // detection (1) disables it because the threshold is not needed then.
            this.comboBoxXVISdetectionThreshold.Enabled = !Convert.ToBoolean(this.comboBoxXRayDetectionMode.SelectedIndex);
        }
        #endregion
    }
}
