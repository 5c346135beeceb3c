using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace UnifiedCore.Tests
{
    /// <summary>
    /// Fresh settings files and data directory for each test, as the host program sets them.
    /// </summary>
    internal static class Settings
    {
        public static string Folder;

        public static void Fresh()
        {
            Folder = Path.Combine(Path.GetTempPath(), "UnifiedCoreTests", Guid.NewGuid().ToString("N"));
            DEXISPreferences.InitializeIniFilePaths(Path.Combine(Folder, "DEXIS.ini"), Path.Combine(Folder, "User", "DEXIS_User.ini"));
            Directory.CreateDirectory(Path.Combine(Folder, "Data"));
            DEXISPreferences.Data.DataDirectory = Path.Combine(Folder, "Data");
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs action while a timer closes each window of the named type that opens (as the
        /// user's Later/Cancel would); returns how many were closed.
        /// </summary>
        public static int CloseWhenShown(string formType, Action action)
        {
            int closed = 0;
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType && f.Visible);
                    if (form != null)
                    {
                        closed++;
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return closed;
        }
    }
}
