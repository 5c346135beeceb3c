using System;
using System.IO;
using RalraTra.Logging_Core;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Uses FileWatcher to watch the patient notification directory for new patient files
    /// If a new file is found the file name will be passed thru the PatientChanged event
    /// The PatientChanged event handler is expected to update the current Cur.ID variable
    /// to be used by the client applications.
    /// A patient change notification is a file with a file name that consists of the patient's id
    /// and a user id of the user generating the notification:
    /// PatientID.UserId.chg
    /// </summary>
    public class PatientChangeWatcher : IDisposable
    {
        private readonly PatChangeFileManager _patChgManager;
        private FileSystemWatcher _fileSysWatcher;
        private bool _disposed;
        private static readonly ILog Log = LogManager.GetLogger(typeof(PatientChangeWatcher));

        /// <summary>
        /// Action handler that will get called when a new patient change is detected.
        /// The patient id associated with the change will be supplied as an invoke parameter
        /// </summary>
        public event Action<string> PatientChanged;

        /// <summary>
        /// PatientChangeWatcher constructor
        /// </summary>
        /// <param name="dataDirectory">Data Directory contains the patient notification directory under the Data Directory</param>
        public PatientChangeWatcher(string dataDirectory)
        {
            _patChgManager = new PatChangeFileManager(dataDirectory);
        }

        /// <summary>
        /// PatientChangeWatcher destructor
        /// </summary>
        ~PatientChangeWatcher()
        {
            // When called from the finalizer, the watcher is left alone because it may already
            // have been finalized.
            Dispose(false);
        }

        /// <summary>
        /// Start the File System watcher for the patient notification directory
        /// </summary>
        public void Start()
        {
            //Patient notification directory is a child directory under the data directory
            var watchPath = _patChgManager.NotificationPath;

            //If the path does not end in a slash, append one
            if (watchPath[watchPath.Length-1] != Path.DirectorySeparatorChar)
            {
                watchPath += Path.DirectorySeparatorChar;    
            }

            // The FileSystemWatcher constructor throws if the notification directory does not
            // exist.
            _fileSysWatcher = new FileSystemWatcher(watchPath);

            //Event handlers
            _fileSysWatcher.Changed += OnCreated;
            // Changed is routed to the same handler as Created, so rewriting an existing
            // notification file also announces that patient. A single write can raise several
            // events, so listeners may receive the same id more than once.
            _fileSysWatcher.Created += OnCreated;
            _fileSysWatcher.Error += OnError;
            
            //We're done setting up, let the watching begin
            _fileSysWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Stop watching the patient notification directory
        /// </summary>
        public void Stop()
        {
            // Stop can be called before Start or more than once.
            if (_fileSysWatcher != null)
            {
                _fileSysWatcher.Dispose();
                _fileSysWatcher = null;
            }
        }
        
        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// File Create event handler
        /// </summary>
        /// <param name="source">event source object</param>
        /// <param name="e">event arguments</param>
        private void OnCreated(object source, FileSystemEventArgs e)
        {
            // FileSystemWatcher raises its events on a thread pool thread, so Windows Forms
            // listeners must marshal to the UI thread themselves.
            if (PatientChanged != null)
            {
                PatientChanged(PatChangeFileManager.GetPatientID(e.FullPath));
            }
        }

        /// <summary>
        /// File Watcher error event handler
        /// </summary>
        /// <param name="source">event source object</param>
        /// <param name="e">event arguments</param>
        private void OnError(object source, ErrorEventArgs e)
        {
            // Stopping disposes the watcher, so no further notifications arrive until Start is
            // called again.
            Stop();
            Log.Error("An error occurred watching " + _patChgManager.NotificationPath, e.GetException());
        }

        /// <summary>
        /// Dispose of resources
        /// </summary>
        /// <param name="disposing">True if called from Dispose, False if called from the destructor</param>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Stop();
                }
                // This is set on both paths, so any later Dispose call does nothing.
                _disposed = true;
            }
        }
    }
}
