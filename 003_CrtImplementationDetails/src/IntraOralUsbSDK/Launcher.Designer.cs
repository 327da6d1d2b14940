namespace IntraOralUsbSDK
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    public partial class Launcher : Form
    {
        private Button button1;
        private Button button2;
        private System.ComponentModel.Container components;
        public Launcher()
        {
            bool initialized = false;
            try
            {
                InitializeComponent();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                    base.Dispose(true);
            }
        }
        
        private void DisposeComponents()
        {
            if (this.components != null)
                this.components.Dispose();
        }
        
        private void InitializeComponent()
        {
            this.button1 = new Button();
            this.button2 = new Button();
            base.SuspendLayout();

            // 
            // button1
            // 
            this.button1.Location = new Point(30, 15);
            this.button1.Name = "button1";
            this.button1.Size = new Size(117, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Mono Thread Test";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.OnMonoThread);
            // 
            // button2
            // 
            this.button2.Location = new Point(30, 54);
            this.button2.MaximumSize = new Size(117, 23);
            this.button2.MinimumSize = new Size(117, 23);
            this.button2.Name = "button2";
            this.button2.Size = new Size(117, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "Multi Thread Test";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.OnMultiThread);
            // 
            // Launcher
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(186, 103);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(192, 128);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(192, 128);
            this.Name = "Launcher";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Intra Oral Usb SDK Launcher";
            base.ResumeLayout(false);
            
        }
    }
}
