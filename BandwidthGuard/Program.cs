using System;
using System.Windows.Forms;

namespace BandwidthGuard
{
    static class Program
    {
        /// <summary>
        /// The hidden FormHide owns the program: tray icon, floating widget and main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormHide());
        }
    }
}
