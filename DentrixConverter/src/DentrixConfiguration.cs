using System.IO;
using System.Text;
using RalraTra.Unified_Core.WinAPI;
using Microsoft.Win32;

namespace DentrixConverter  {
  /// <summary>
  /// encapsulates information retrievable from the registry pertaining to the Dentrix database configuration
  /// </summary>
  public class DentrixConfiguration {

    #region Private Fields
    const string DentrixDirectoriesKey = @"SOFTWARE\Integra Medical\Vipersoft\Directories";
    const string DentrixPmsDataKey = @"SOFTWARE\Dentrix Dental Systems, Inc.\Dentrix\General";
    #endregion

    #region Public Properties
    /// <summary>
    /// Get the Dentrix Audio Path
    /// </summary>
    public string Audio {
      get { return GetLocalMachineValue(DentrixDirectoriesKey, "AUDIO"); }
    }
    /// <summary>
    /// Get the Dentrix Images Path
    /// </summary>
    public string Images {
      get { return GetLocalMachineValue(DentrixDirectoriesKey, "IMAGES"); }
    }
    /// <summary>
    /// Get the Dentrix Movie Path
    /// </summary>
    public string Movies {
      get { return GetLocalMachineValue(DentrixDirectoriesKey, "MOVIES"); }
    }
    /// <summary>
    /// Get the Dentrix Notes Path
    /// </summary>
    public string Notes {
      get { return GetLocalMachineValue(DentrixDirectoriesKey, "NOTES"); }
    }
    /// <summary>
    /// Get the Dentrix Data File Path
    /// </summary>
    public string Data {
      get {
        // The current user's value takes precedence, and the local machine value is used only when
        // the user key or value is missing.
        return GetCurrentUserValue(DentrixPmsDataKey, "PATH") ??
          GetLocalMachineValue(DentrixPmsDataKey, "PATH");
      }
    }
    /// <summary>
    /// Get the Dentrix Database Instance
    /// </summary>
    public string DatabaseInstance {
      get {
        // The server name is read from the "server" entry in the "Database" section of RTX.CON in
        // the images folder. Null is returned when the file or the entry is missing.
        if (!string.IsNullOrEmpty(Images)) {
          string sFile = Path.Combine(Images, "RTX.CON");
          if (File.Exists(sFile)) {
            StringBuilder buffer = new StringBuilder(1024);
            // A null default leaves the buffer empty when the entry is absent, and values longer
            // than the buffer are cut off.
            Kernel32.GetPrivateProfileString("Database", "server", null, buffer, (uint)buffer.Capacity, sFile);
            string sInstance = buffer.ToString();
            if (sInstance != null && sInstance.Length > 0)
              return sInstance;
          }
        }
        return null;
      }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// retrieves a specific local machine registry value
    /// </summary>
    /// <returns>the string representation of the path value</returns>
    static string GetLocalMachineValue(string keyName, string valueName) {
      // Values that are not strings, such as DWORDs, come back as null rather than throwing.
      using (var key = Registry.LocalMachine.OpenSubKey(keyName))
        return key == null ? null : key.GetValue(valueName, null) as string;
    }
    /// <summary>
    /// retrieves a specific current user registry value
    /// </summary>
    /// <returns>the string representation of the path value</returns>
    static string GetCurrentUserValue(string keyName, string valueName) {
      using(var key = Registry.CurrentUser.OpenSubKey(keyName))
        return key == null ? null : key.GetValue(valueName, null) as string;
    }
    #endregion
  }
}
