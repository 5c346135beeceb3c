/*
 * Starts the Windows Forms application after setting up preference file paths and culture, and
 * reports any exception that escapes the main form.
 */
using System;
using System.Windows.Forms;
using DentrixConverter.DataProvider;
using DentrixConverter.Properties;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;


namespace DentrixConverter
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            DEXISPreferences.InitializeIniFilePaths();
            DEXISPreferences.SetCulture();

            try
            {
                Application.Run(new MainForm());
            }
            catch (Exception ex)
            {
                // Logging happens before the blocking message box; once it closes, Main returns
                // and the application exits.
                Logger.Instance.Log(LogType.Error, "Exited application on system exception.\n" + ex.Message);
                MessageBox.Show(Resources.StringExitApplication + ex.Message);
            }
        }

    }
}
