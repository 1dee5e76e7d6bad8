using System;
using System.Windows.Forms;

namespace EgPaleoLoader
{
    /// <summary>
    /// Entry point; runs the derived EgPaleo form, so EgPaleoLoader's setup and load logic run
    /// through that subclass.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new EgPaleo());
        }
    }
}
