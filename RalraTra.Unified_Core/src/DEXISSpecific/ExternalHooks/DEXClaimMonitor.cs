/*
 * Watches the "claims" folder under a given data path and reports whether any claim INI file is
 * marked ready. Any create, delete, change or rename of a matching file, or a call to CheckNow,
 * rescans every INI file in that folder. The scan reads the "claim" key of the "DEXIS" section in
 * each file and stops at the first value equal to "ready", ignoring case. Each scan raises
 * ClaimModified with the result, whether or not it changed.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using RalraTra.Logging_Core;
using RalraTra.Unified_Core.WinAPI;
using Text = System.Text;

namespace RalraTra.Unified_Core.DEXISSpecific.ExternalHooks
{
    public class DEXClaimMonitor
    {
        #region Private Members

        private readonly FileSystemWatcher _watcher;
        private readonly ILog _log = LogManager.GetLogger(typeof(DEXClaimMonitor));

        #endregion Private Members

        /// <summary>
        /// Errors during setup are logged, not thrown, so a monitor can exist that never raises
        /// watcher events.
        /// </summary>
        public DEXClaimMonitor(string dexisDataPath)
        {
            try
            {
                _watcher = new FileSystemWatcher()
                {
                    Path = Path.Combine(dexisDataPath, "claims"),
                    Filter = "*.ini"
                };

                _watcher.NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName;
                _watcher.Created += OnActivity;
                _watcher.Deleted += OnActivity;
                _watcher.Changed += OnActivity;
                _watcher.Renamed += OnRenamed;

                _watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                _log.Error("Failed to initialize DEXClaimMonitor.", ex);
            }
        }

        #region Public Events

        public event EventHandler<DEXClaimMonitorEvent> ClaimModified;

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Runs the same full scan the watcher triggers, for callers that need the state before any
        /// file activity.
        /// </summary>
        public void CheckNow()
        {
            OnHasClaim();
        }

        #endregion Public Methods

        #region Event Handlers

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            OnHasClaim();
        }

        private void OnActivity(object sender, FileSystemEventArgs e)
        {
            OnHasClaim();
        }

        #endregion Event Handlers

        /// <summary>
        /// When _watcher is null, the folder is not read and the event still fires with false.
        /// </summary>
        private void OnHasClaim()
        {
            bool claimReady = false;

            if (_watcher != null)
            {
                var iniPaths = Directory.GetFiles(_watcher.Path, "*.ini");

                foreach (string path in iniPaths)
                {
                    var sb = new Text.StringBuilder(256);
                    // A missing key returns the null default as an empty string, which never
                    // matches; values past 256 characters are cut.
                    Kernel32.GetPrivateProfileString("DEXIS", "claim", null, sb, (uint)sb.Capacity, path);

                    if (String.Compare("ready", sb.ToString(), true) == 0)
                    {
                        claimReady = true;
                        break;
                    }
                }
            }

            // Without subscribers, the scan result is discarded.
            if (ClaimModified != null)
            {
                ClaimModified(this, new DEXClaimMonitorEvent(claimReady));
            }
        }
    }

    public class DEXClaimMonitorEvent : EventArgs
    {
        public DEXClaimMonitorEvent(bool hasClaims)
        {
            this.HasClaims = hasClaims;
        }

        public bool HasClaims { get; private set; }
    }
}
