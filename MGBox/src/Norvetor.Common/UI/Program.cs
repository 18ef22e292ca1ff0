using Norvetor.Common.Properties;
using System;
using System.Windows.Forms;

namespace Norvetor.Common.UI
{
    /// <summary>
    /// The start of the MGBox application.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Runs the main window; an argument names the serial port to connect to instead of the saved one.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Changes the setting in memory for this run; it is not saved here.
            if (args.Length > 0)
            {
                Settings.Default.connectionPort = args[0];
            }
            // Both calls must come before the first window is created.
            // SetCompatibleTextRenderingDefault throws otherwise.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
