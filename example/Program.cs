using System;
using System.IO;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace Example
{
    /// <summary>
    /// Does the host program's part for the libraries: the settings files and the culture, then
    /// the main window. Optional argument: a folder for DEXIS.ini and DEXIS_User.ini (by default
    /// the program data and local application data folders).
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length > 0)
                DEXISPreferences.InitializeIniFilePaths(Path.Combine(args[0], "DEXIS.ini"), Path.Combine(args[0], "DEXIS_User.ini"));
            else
                DEXISPreferences.InitializeIniFilePaths();
            // A data directory the first time: a Data folder beside the settings.
            if (string.IsNullOrEmpty(DEXISPreferences.Data.DataDirectory))
            {
                var dataDirectory = Path.Combine(Path.GetDirectoryName(DEXISPreferences.ApplicationIniFile), "Data");
                Directory.CreateDirectory(dataDirectory);
                DEXISPreferences.Data.DataDirectory = dataDirectory;
            }
            DEXISPreferences.SetCulture();

            // A later start hands its command line (the bridge's, after the settings folder) to the first.
            if (Host.HandOverToFirstInstance(args))
                return;

            Application.EnableVisualStyles();
            // An exception in a menu or dialog is shown and the program runs on, as WinForms does
            // by default on .NET Framework (Mono would close every window and run on without any).
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message, e.Exception.GetType().Name);
            var mainForm = new MainForm();
            Host.Start(mainForm, args);
            Application.Run(mainForm);
        }
    }
}
