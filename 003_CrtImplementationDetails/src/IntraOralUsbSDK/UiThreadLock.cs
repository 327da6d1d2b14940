namespace IntraOralUsbSDK
{
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Under Mono, libgdiplus draws text through pango, and file dialogs fill a shared table:
    /// two UI threads must not do either at once. Each window thread of the Multi Thread Test
    /// therefore works while holding one lock: it takes it to build its window and to dispatch a
    /// message, and lets it go while its message queue is empty, when it closes a window and when
    /// it ends.
    /// </summary>
    internal class UiThreadLock : IMessageFilter
    {
        /// <summary>
        /// Mono calls the message filters while it locks its list of them, so that list is the
        /// lock too: one lock, taken in one order.
        /// </summary>
        private static readonly object m_Lock = typeof(Application).GetField("message_filters", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) ?? new object();

        [ThreadStatic]
        private static bool m_bEnabled;

        [ThreadStatic]
        private static bool m_bHeld;

        internal static void mEnter()
        {
            Application.AddMessageFilter(new UiThreadLock());
            Application.Idle += new EventHandler(UiThreadLock.OnIdle);
            UiThreadLock.m_bEnabled = true;
            UiThreadLock.mTake();
        }

        internal static void mLeave()
        {
            UiThreadLock.m_bEnabled = false;
            UiThreadLock.OnIdle(null, EventArgs.Empty);
        }

        /// <summary>
        /// Closing a window runs Application.Exit, which Mono lets close and dispose the other
        /// thread's window from this thread, leaving that thread's message loop running: the
        /// closing thread lets the lock go for good, and asks the window's own thread to end its
        /// loop.
        /// </summary>
        internal static void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            Form TForm = (Form)sender;
            if (TForm.InvokeRequired)
            {
                TForm.BeginInvoke(new MethodInvoker(Application.ExitThread));
            }
            UiThreadLock.mLeave();
        }

        private static void mTake()
        {
            if (UiThreadLock.m_bEnabled && !UiThreadLock.m_bHeld)
            {
                Monitor.Enter(UiThreadLock.m_Lock);
                UiThreadLock.m_bHeld = true;
            }
        }

        private static void OnIdle(object sender, EventArgs e)
        {
            if (UiThreadLock.m_bHeld)
            {
                UiThreadLock.m_bHeld = false;
                Monitor.Exit(UiThreadLock.m_Lock);
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            UiThreadLock.mTake();
            return false;
        }
    }
}
