/*
 * Keeps a process-wide, name-sorted list of implant families read from XML library files in a
 * local cache folder, and syncs that folder from a shared source folder under the data directory.
 * Init starts UpdateCache, which first loads the local files. It then reads a GUID from
 * UpdateCache.dat in the shared folder and stops early when that GUID equals the one saved in
 * preferences. Otherwise it deletes local files the shared folder lacks, copies new or
 * re-versioned ones, reloads the list if the notify panel was shown and closes the panel.
 * ActiveFamilies and the GetFamily lookups read whatever list Init leaves behind.
 */
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.Interfaces;
using RalraTra.Unified_Core.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace RalraTra.Unified_Core.Implants
{
    using System.Xml;

    public sealed class ImplantFactory
    {
        /// <summary>
        /// Folder name used for the local cache and for the shared source folder; the path matching
        /// in UpdateCache also searches file names for this text.
        /// </summary>
        const string ImplantFolder = "Implants";
        /// <summary>
        /// Parent folder of CommonAppDataPath plus "Implants": the substring keeps everything up to
        /// and including the last separator, so for X\Y\Z the cache is X\Y\Implants.
        /// </summary>
        static readonly string ImplantPath = Application.CommonAppDataPath.Substring(0, Application.CommonAppDataPath.LastIndexOf(Path.DirectorySeparatorChar) + 1) + ImplantFolder;
        /// <summary>
        /// Eagerly created single instance; the private constructor keeps other code from creating
        /// more.
        /// </summary>
        static readonly ImplantFactory _instance = new ImplantFactory();

        /// <summary>
        /// Starts empty and is filled only by UpdateCache, so GetFamily(Guid) throws and the other
        /// lookups find nothing before Init runs.
        /// </summary>
        readonly List<ImplantFamily> _families = new List<ImplantFamily>();

        #region Constructors

        ImplantFactory() { }

        #endregion

        #region Properties

        public static ImplantFactory Instance => _instance;

        /// <summary>
        /// Builds a new list on each call, leaving out deprecated families and keeping the sorted
        /// order.
        /// </summary>
        public IEnumerable<ImplantFamily> ActiveFamilies => _families.FindAll(family => !family.IsDeprecated);

        #endregion

        #region Methods

        #region Static Methods

        /// <summary>
        /// Returns null when the root element's local name is not ImplantLibrary, and callers skip
        /// such files. A missing or malformed Id makes the Guid constructor throw, and no caller
        /// catches it, so one bad file ends UpdateCache.
        /// </summary>
        static ImplantFamily ReadFamily(FileStream stream, string filename)
        {
            var xmlReader = new XmlTextReader(stream);
            // With no resolver, external DTDs and entities named in the file are not fetched.
            xmlReader.XmlResolver = null;
            var rootElement = XElement.Load(xmlReader);
            if (rootElement.Name.LocalName != "ImplantLibrary")
                return null;

            var name = (string)rootElement.Attribute("Name");
            // Presence alone marks the family deprecated, so Deprecated="false" still counts as
            // deprecated.
            var deprecated = rootElement.Attribute("Deprecated") != null;
            var dexisFamilyId = (string)rootElement.Attribute("DexisFamilyId");
            var version = (string)rootElement.Attribute("Version");
            var id = new Guid((string)rootElement.Attribute("Id"));

            // Families without a DexisFamilyId use the constructor overload that takes no such
            // value.
            if (dexisFamilyId == null)
                return new ImplantFamily(id, name, deprecated, version, filename);

            return new ImplantFamily(id, name, deprecated, dexisFamilyId, version, filename);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The shared source is the Implants subfolder of the configured data directory; panelGui
        /// receives progress text and is closed at the end of a full sync.
        /// </summary>
        public void Init(INotifyPanel panelGui)
        {
            UpdateCache(panelGui, Path.Combine(DEXISPreferences.Data.DataDirectory, ImplantFolder));
        }

        /// <summary>
        /// Linear search; an unknown id throws ApplicationException with the id in the message,
        /// unlike the string overload, which returns null.
        /// </summary>
        public ImplantFamily GetFamily(Guid familyId)
        {
            int index = _families.FindIndex(family => { return family.Id == familyId; });
            if (index < 0)
                throw new ApplicationException(String.Format(Resources.StringUnknownImplantFamily, familyId));

            return _families[index];
        }

        /// <summary>
        /// Returns the first match in name order, or null when nothing matches.
        /// </summary>
        public ImplantFamily GetFamily(string dexisFamilyId)
        {
            int index = _families.FindIndex(family => { return family.SydaviaFamilyId == dexisFamilyId; });

            return index < 0 ? null : _families[index];
        }

        /// <summary>
        /// Forwards to every loaded family, deprecated ones included.
        /// </summary>
        public void CollectGarbage()
        {
            foreach (ImplantFamily family in _families)
            {
                family.CollectGarbage();
            }
        }

        #endregion

        #region Private Methods

        void UpdateCache(INotifyPanel panelGui, string sourcePath)
        {
            try
            {
                // If the local cache folder cannot be created, a message is shown and the whole
                // update ends, leaving _families empty.
                if (!Directory.Exists(ImplantPath))
                    Directory.CreateDirectory(ImplantPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format(Properties.Resources.StringErrorOccurredAccessingLocalImplantCache, ex.Message));
                return;
            }

            // Subfolders are searched too, and each file with an ImplantLibrary root is appended.
            foreach (string filename in Directory.GetFiles(ImplantPath, "*.xml", SearchOption.AllDirectories))
            {
                using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var family = ReadFamily(stream, filename);
                    if (null != family)
                        _families.Add(family);
                }
            }
            _families.Sort(ImplantFamily.CompareByName);

            try
            {
                // A missing shared folder only shows a message and execution goes on; the marker
                // write then fails into debug output, and the sync block is skipped by its own
                // Directory.Exists check.
                if (!Directory.Exists(sourcePath))
                    MessageBox.Show(Properties.Resources.StringImplantRemotePathError);
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format(Properties.Resources.StringErrorOccuredAccessingRemoteImplantCache, ex.Message));
                return;
            }

            // Find UpdateCache.dat
            var updateCacheFile = Path.Combine(sourcePath, "UpdateCache.dat");
            // No marker yet: a fresh GUID is written to the shared folder and saved in
            // preferences, and the sync still runs; write errors are only logged to debug output.
            if (!File.Exists(updateCacheFile))
            {
                try
                {
                    var guid = Guid.NewGuid().ToString();
                    using (var sw = new StreamWriter(updateCacheFile, false))
                    {
                        sw.WriteLine(guid);
                    }
                    DEXISPreferences.DEXimplant.LastCacheUpdateGuid = guid;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }
            else
            {
                try
                {
                    string guid;
                    using (var sr = new StreamReader(updateCacheFile))
                    {
                        guid = sr.ReadLine();
                    }

                    // An unchanged GUID skips everything below, so _families keeps the list read
                    // from the local cache.
                    if (guid == DEXISPreferences.DEXimplant.LastCacheUpdateGuid)
                        return;

                    DEXISPreferences.DEXimplant.LastCacheUpdateGuid = guid;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }

            var sharedFamilies = new List<ImplantFamily>();
            if (Directory.Exists(sourcePath))
            {
                foreach (string filename in Directory.GetFiles(sourcePath, "*.xml", SearchOption.AllDirectories))
                {
                    using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read, 4096))
                    {
                        var family = ReadFamily(stream, filename);
                        if (null != family)
                            sharedFamilies.Add(family);
                    }
                }

                // removing the removed files
                foreach (ImplantFamily localFamily in _families)
                {
                    // The matching key is the path from the first "Implants" onward, e.g.
                    // ...\Implants\Brand\A.xml gives Implants\Brand\A.xml; a local file is deleted
                    // when no shared file name contains that key.
                    var path = localFamily.Filename.Substring(localFamily.Filename.IndexOf(ImplantFolder));
                    int index = sharedFamilies.FindIndex(shared => shared.Filename.IndexOf(path) >= 0);
                    if (index < 0)
                    {
                        panelGui.Show(String.Format(Resources.StringDeletingFile, localFamily.Filename));
                        // Only the file is deleted; its family stays in _families until the reload
                        // below.
                        File.Delete(localFamily.Filename);
                    }
                }

                // adding/updating new files
                foreach (ImplantFamily sharedFamily in sharedFamilies)
                {
                    var path = sharedFamily.Filename.Substring(sharedFamily.Filename.IndexOf(ImplantFolder));
                    int index = _families.FindIndex(shared => shared.Filename.IndexOf(path) >= 0);
                    // A shared file is copied when no local file name contains its key, or when
                    // the Version strings differ in any way, so a lower shared version is copied
                    // too.
                    if (index < 0 || sharedFamily.Version != _families[index].Version)
                    {
                        string localPath = ImplantPath;
                        // The destination keeps only the first folder level after "Implants":
                        // Implants\Brand\A.xml lands in ImplantPath\Brand\A.xml, and
                        // Implants\Brand\Sub\A.xml also lands in ImplantPath\Brand.
                        string localFile = sharedFamily.Filename.Substring(sharedFamily.Filename.LastIndexOf(ImplantFolder) + ImplantFolder.Length + 1);
                        int indexOf = localFile.IndexOf(Path.DirectorySeparatorChar);
                        if (indexOf >= 0)
                        {
                            var strb = new StringBuilder(localPath);
                            strb.Append(Path.DirectorySeparatorChar);
                            strb.Append(localFile.Substring(0, indexOf));
                            localPath = strb.ToString();
                        }
                        if (!Directory.Exists(localPath))
                        {
                            panelGui.Show(String.Format(Resources.StringCreatingFolder, sharedFamily.Filename));
                            Directory.CreateDirectory(localPath);
                        }
                        panelGui.Show(String.Format(Resources.StringCopyingFile, sharedFamily.Filename));
                        // The substring from the last separator keeps its leading separator, so
                        // appending it to localPath gives the full target; an existing file is
                        // overwritten.
                        File.Copy(sharedFamily.Filename, localPath + sharedFamily.Filename.Substring(sharedFamily.Filename.LastIndexOf(Path.DirectorySeparatorChar)), true);
                    }
                }
            }
            // Checked only in debug builds; it also fires when the shared folder was missing.
            Debug.Assert(sharedFamilies.Count > 0, "No implants found!");

            // The Show calls above run only when something was deleted, created or copied, and the
            // list is reloaded from disk only when the panel reports being shown.
            if (panelGui.IsShown())
            {
                _families.Clear();
                foreach (string filename in Directory.GetFiles(ImplantPath, "*.xml", SearchOption.AllDirectories))
                {
                    using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var family = ReadFamily(stream, filename);
                        if (null != family)
                            _families.Add(family);
                    }
                }
                _families.Sort(ImplantFamily.CompareByName);
            }

            panelGui.Close();
        }

        #endregion

        #endregion
    }
}
