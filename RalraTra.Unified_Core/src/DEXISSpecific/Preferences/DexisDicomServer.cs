/*
 * Models one DICOM server entry and converts it to and from a single text form,
 * Name(peer,port,timeout,aetitle,autostore). The static helpers use reflection to walk the
 * numbered properties Server1 to ServerN of the DicomPacs preferences section, up to
 * MaxNumberOfServers. They parse each non-empty entry with the string constructor, and entries
 * that fail to parse are logged and skipped. WriteListToIniFile does the reverse, so ToString and
 * the parser must agree on the format.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using RalraTra.Dicom;
using RalraTra.Logging_Core;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
using RalraTra.Unified_Core.Properties;
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
  public class DexisDicomServer
  {
    private static readonly ILog Log = LogManager.GetLogger(typeof (DexisDicomServer));
    private string friendlyName;
    private string aeTitle;
    private string peer;
    private int port;
    private int timeout;
    private bool autoStore;
    #region Constructors

    /// <summary>
    /// Placeholder values for a new entry; 104 is the well-known DICOM port.
    /// </summary>
    public DexisDicomServer()
    {
      this.FriendlyName = "FriendlyName";
      this.Peer         = "localhost";
      this.Port         = 104;
      this.Timeout      = 5;
      this.AETitle      = "MY_AE_TITLE";
      this.AutoStore    = false;
    }

    public DexisDicomServer(string iniString)
    {
      var pattern = @"^\s*(\w+)\s*\(\s*([\S]+)\s*,\s*(\d+)\s*,\s*(\d+)\s*,\s*(\w+)\s*,\s*(\w+)\s*\)";
      var regex = new Regex(pattern);
      Match m = regex.Match(iniString);
      if (m.Success && m.Groups.Count == 7)
      {
        this.FriendlyName = m.Groups[1].ToString();
        this.Peer         = m.Groups[2].ToString();
        // A digit run too large for int makes int.Parse throw OverflowException rather than
        // DicomException.
        this.Port         = int.Parse(m.Groups[3].ToString());
        this.Timeout      = int.Parse(m.Groups[4].ToString());
        this.AETitle      = m.Groups[5].ToString();
        // bool.Parse ignores case, so the True or False written by ToString reads back.
        this.AutoStore    = bool.Parse(m.Groups[6].ToString());
      }
      else
        throw new DicomException(string.Format(Resources.StringDicomServerStringFailedToParse, iniString));
    }
    #endregion

    public string FriendlyName
    {
      get => friendlyName;
      set => friendlyName = value;
    }

    public string AETitle
    {
      get => aeTitle;
      set => aeTitle = value;
    }

    public string Peer
    {
      get => peer;
      set => peer = value;
    }

    public int Port
    {
      get => port;
      set => port = value;
    }

    public int Timeout
    {
      get => timeout;
      set => timeout = value;
    }

    public bool AutoStore
    {
      get => autoStore;
      set => autoStore = value;
    }

    public static void WriteListToIniFile(List<DexisDicomServer> list)
    {
      // Slots are named Server1 through Server{cnt}: the first cnt list items fill them in order,
      // later items are dropped, and leftover slots are set to empty so stale entries are not left
      // behind.
      int cnt = DEXISPreferences.DicomPacs.MaxNumberOfServers;
      System.Type type = DEXISPreferences.DicomPacs.GetType();
      for (int i = 0; i < cnt; i++)
      {
        PropertyInfo p = type.GetProperty("Server" + (object) (i + 1));
        if(i < list.Count)
        p.SetValue(DEXISPreferences.DicomPacs, list[i].ToString(), null);
        else
        p.SetValue(DEXISPreferences.DicomPacs, string.Empty, null);
      }
    }

 /// <summary>
    /// Find a DICOM server by its friendly name in the list.
    /// </summary>
    /// <param name="friendlyName">The requested server's friendly name</param>
    /// <returns>the server object, or null if it was not found in the list</returns>
    public static DexisDicomServer GetServerByName(string friendlyName)
    {
      if (string.IsNullOrEmpty(friendlyName))
        return null;

      // Each call parses the slots again; the first entry in slot order whose name matches
      // exactly, with case counted, is returned.
      int cnt = DEXISPreferences.DicomPacs.MaxNumberOfServers;
      System.Type type = DEXISPreferences.DicomPacs.GetType();

      for (int i = 0; i < cnt; i++)
      {
        PropertyInfo p = type.GetProperty("Server" + (object) (i + 1));
        string s    = p.GetValue(DEXISPreferences.DicomPacs, null).ToString();
        if (s != string.Empty)
        {
          try
          {
            var server = new DexisDicomServer(s);
            if (server.FriendlyName == friendlyName)
              return server;
          }
          catch (DicomException ex)
          {
            Log.Error( string.Format("GetServerByName(): failed to parse entry {0}.", s), ex );
          }
        }
      }
      return null;
    }

    public static IEnumerable<DexisDicomServer> ReadListFromIniFile()
    {
      int cnt = DEXISPreferences.DicomPacs.MaxNumberOfServers;
      var list = new List<DexisDicomServer>();
      System.Type type = DEXISPreferences.DicomPacs.GetType();

      for (int i = 0; i < cnt; i++)
      {
        PropertyInfo p = type.GetProperty("Server" + (object) (i + 1));
        string s    = p.GetValue(DEXISPreferences.DicomPacs, null).ToString();
        if (s != string.Empty)
        {
          try
          {
            var server = new DexisDicomServer(s);
            list.Add(server);
          }
          catch (DicomException ex)
          {
            Log.Error( string.Format("ReadListFromIniFile(): failed to parse entry {0}.", s), ex );
          }
        }
      }
      return list;
    }

    public static IEnumerable<DexisDicomServer> ReadDefaultsFromIniFile()
    {
      // Reads the shipped default values rather than the current preference values, so these
      // defaults can be restored.
      int cnt = (int)DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "MaxNumberOfServers");
      var list = new List<DexisDicomServer>();
      System.Type type = DEXISPreferences.DicomPacs.GetType();

      for (int i = 0; i < cnt; i++)
      {
        string s    = (string)DEXISPreferences.GetSettingsDefault( typeof(DicomPacsSection), "Server" + (object) (i + 1));
        if (s != string.Empty)
        {
          try
          {
            var server = new DexisDicomServer(s);
            list.Add(server);
          }
          catch (DicomException ex)
          {
            Log.Error( string.Format("ReadDefaultsFromIniFile(): failed to parse entry {0}.", s), ex );
          }
        }
      }
      return list;
    }

    /// <summary>
    /// Gets a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      // An empty or "--" name makes the entry serialize to an empty string, which marks the slot
      // as unused.
      if (string.IsNullOrEmpty(this.FriendlyName) || this.FriendlyName == "--")
        return string.Empty;
      // For example, the default object gives FriendlyName(localhost,104,5,MY_AE_TITLE,False),
      // which the string constructor parses back.
      return $"{this.FriendlyName}({this.Peer},{this.Port},{this.Timeout},{this.AETitle},{this.AutoStore})";
    }
  }
}
