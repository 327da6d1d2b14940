/*
 * Launcher dialog that starts one of two demo modes against a native driver loaded through
 * Module1. The mono-thread path shows one Form1 modally on the launcher's own thread. The
 * multi-thread path starts two STA threads, each running its own Form1 message loop, and blocks
 * until both end. In both modes the driver is loaded before any Form1 is built and freed after
 * they have closed, and a failed load closes the launcher.
 */
namespace IntraOralUsbSDK
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using IntraOralUsbDemo;
    
    public partial class Launcher : Form
    {
        private Thread m_Thread1;
        private Thread m_Thread2;
        
        private void OnMonoThread(object sender, EventArgs e)
        {
            if (this.mLoadDriver())
            {
                Form1 form1 = new Form1(tThreadNb.Thread1);
                // If Form1 is already disposed when its constructor returns, no dialog is shown,
                // but the driver is still freed.
                if (!form1.IsDisposed)
                    form1.ShowDialog();
                form1.Dispose();
                this.mFreeDriver();
            }
            else
                this.Close();
        }
        
        private void OnMultiThread(object sender, EventArgs e)
        {
            if (this.mLoadDriver())
            {
                this.m_Thread1 = new Thread(new ThreadStart(this.Thread1Process));
                // Windows Forms message loops need a single-threaded apartment, and this state
                // must be set before Start.
                this.m_Thread1.SetApartmentState(ApartmentState.STA);
                this.m_Thread2 = new Thread(new ThreadStart(this.Thread2Process));
                this.m_Thread2.SetApartmentState(ApartmentState.STA);
                this.m_Thread1.Start();
                this.m_Thread2.Start();
                Cursor.Current = Cursors.WaitCursor;
                // Joining blocks this UI thread until both windows close, so the driver is freed
                // only after neither thread can still use it.
                if (this.m_Thread1.IsAlive)
                    this.m_Thread1.Join();
                if (this.m_Thread2.IsAlive)
                    this.m_Thread2.Join();
                this.mFreeDriver();
                // Under Mono, Application.Exit run from a window thread closes the launcher but
                // quits only that thread's loop: the launcher's own loop is ended here.
                if (this.IsDisposed)
                    Application.ExitThread();
            }
            else
                this.Close();
            Cursor.Current = Cursors.Default;
        }
        
        public void Thread1Process()
        {
            UiThreadLock.mEnter();
            Form1 form1 = new Form1(tThreadNb.Thread1);
            // Each thread brackets its whole message loop with UiThreadLock.mEnter and mLeave. The
            // closing handler is hooked up before Application.Run starts the loop.
            form1.FormClosing += new FormClosingEventHandler(UiThreadLock.OnFormClosing);
            if (!form1.IsDisposed)
            {
                form1.Text = "vellatix IntraOral USB Red Panda SDK Thread 1";
                Application.Run(form1);
            }
            UiThreadLock.mLeave();
        }
        
        public void Thread2Process()
        {
            UiThreadLock.mEnter();
            Form1 form1 = new Form1(tThreadNb.Thread2);
            form1.FormClosing += new FormClosingEventHandler(UiThreadLock.OnFormClosing);
            if (!form1.IsDisposed)
            {
                form1.Text = "vellatix IntraOral USB Red Panda SDK Thread 2";
                form1.StartPosition = FormStartPosition.Manual;
                // With StartPosition set to Manual, the offset Location is honoured. A form at
                // (100, 50) therefore opens at (300, 250).
                form1.Location = new Point(form1.Location.X + 200, form1.Location.Y + 200);
                Application.Run(form1);
            }
            UiThreadLock.mLeave();
        }
        
        private bool mLoadDriver()
        {
            bool loaded = Module1.mLoadDriver();
            if (!loaded)
            {
                MessageBox.Show(string.Format("Unable to load {0}\nThe application must close.", "IO_XRayUSB_RP_MD_VC80.dll"), "Library error:", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Even on failure, mFreeDriver is called before false is returned.
                Module1.mFreeDriver();
            }
            return loaded;
        }
        
        private void mFreeDriver()
        {
            Module1.mFreeDriver();
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    // The finally makes base.Dispose(true) run even if disposing the designer
                    // components throws. The false path, taken during finalization, skips those
                    // components.
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }

}
