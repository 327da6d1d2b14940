namespace IntraOralUsbSDK
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The program's start: runs the launcher on the main STA thread.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Launcher());
        }
    }
}
