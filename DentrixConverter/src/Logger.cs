/*
 * Writes the converter's log entries to per-session text files through one shared singleton. The
 * first Log call starts a session: it creates a folder named after the current time under the
 * common application data folder and opens eight writers there. Log holds one lock, copies every
 * entry to the import log, and routes it to a per-type log while bumping the matching counter.
 * EndSession flushes and closes the writers, and the next Log opens a fresh folder.
 */
namespace DentrixConverter
{
    using System;
    using DentrixConverter.DataProvider;
    using System.IO;
    using System.Drawing;
    using System.Reflection;
    using System.Data.SqlClient;

    public class Logger : ILogger
    {
        #region Log file paths

        /// <summary>
        /// General import log filename
        /// </summary>
        public string ImportLogfilename
        {
            // Each filename property reads SessionFolder, so reading one before any session exists
            // starts a session and opens all log files as a side effect.
            get { return Path.Combine(SessionFolder, "import.log"); }
        }

        /// <summary>
        /// Erroros log filename
        /// </summary>
        public string ErrorsLogfilename
        {
            get { return Path.Combine(SessionFolder, "errors.log"); }
        }

        /// <summary>
        /// Success log filename
        /// </summary>
        public string SuccessLogfilename
        {
            get { return Path.Combine(SessionFolder, "success.log"); }
        }

        /// <summary>
        /// Warning log filename
        /// </summary>
        public string WarningLogfilename
        {
            get { return Path.Combine(SessionFolder, "warning.log"); }
        }

        /// <summary>
        /// Info log filename
        /// </summary>
        public string InfoLogfilename
        {
            get { return Path.Combine(SessionFolder, "info.log"); }
        }

        /// <summary>
        /// Missing images log filename
        /// </summary>
        public string MissingImageLogfilename
        {
            get { return Path.Combine(SessionFolder, "missingimages.log"); }
        }

        /// <summary>
        /// Image error log filename
        /// </summary>
        public string ImageErrorLogfilename
        {
            get { return Path.Combine(SessionFolder, "imagerrors.log"); }
        }

        /// <summary>
        /// Summary log filename
        /// </summary>
        public string SummaryLogfilename
        {
            get { return Path.Combine(SessionFolder, "summary.log"); }
        }

        #endregion

        /// <summary>
        /// Gets the number of errors in that session
        /// </summary>
        public int ErrorCount { get; private set; }

        /// <summary>
        /// Gets the number of warnings in that session
        /// </summary>
        public int WarningCount { get; private set; }

        /// <summary>
        /// Gets the number of image errors in that session
        /// </summary>
        public int ImageErrorCount { get; private set; }

        /// <summary>
        /// Gets the number of missing images in that session
        /// </summary>
        public int MissingImagesCount { get; private set; }

        /// <summary>
        /// Gets the number of missing patients in that session
        /// </summary>
        public int MissingPatientCount { get; private set; }

        /// <summary>
        /// Gets the number of images that failed to import in that session
        /// </summary>
        public int FailedImportImagesCount { get; private set; }

        private string SessionFolder
        {
            get
            {
                // Starts a session only when no folder has been chosen yet; EndSession keeps the
                // old folder name, so after it this returns the closed session's folder.
                this.EnsureSessionStarted();
                return _sessionFolder;
            }
        }

        private static readonly Logger TheInstance = new Logger();

        /// <summary>
        /// The current session filename
        /// </summary>
        private string _sessionFolder;

        /// <summary>
        /// Only Log takes this lock; EndSession and StartNewSession take none themselves, so Log's
        /// call to StartNewSession runs inside it.
        /// </summary>
        private readonly object _lockObject = new object();
        private Logger() { }

        public static Logger Instance
        {
            get { return TheInstance; }
        }

        #region ILogger

        private StreamWriter _errorLog;
        private StreamWriter _imageErrorLog;
        private StreamWriter _importLog;
        private StreamWriter _infoLog;
        private StreamWriter _missingImageLog;
        private StreamWriter _successLog;
        private StreamWriter _warningLog;
        private StreamWriter _summaryLog;

        public void Log(LogType type, string logEntry)
        {
            lock (_lockObject)
            {
                // A null import log means no session has started or the last one was ended; all
                // eight writers open and close together, so this one check covers them all.
                if (this._importLog == null) this.StartNewSession();

                // Summary lines go to the summary log before the type and timestamp are added;
                // they still reach the import log below, but no counter changes.
                if (type == LogType.Summary) this._summaryLog.WriteLine(logEntry);
                // Produces, for example, "Error - <local time in current culture format>: text",
                // since Concat calls ToString on the enum and the DateTime.
                logEntry = string.Concat(type, " - ", DateTime.Now, ": ", logEntry);
                this._importLog.WriteLine(logEntry);
                // A type with no case here, such as Summary, stops after the import log write;
                // Success and Info write their own files but count nothing.
                switch (type)
                {
                    case LogType.Error:
                        this.ErrorCount++;
                        this._errorLog.WriteLine(logEntry);
                        break;
                    case LogType.Success:
                        this._successLog.WriteLine(logEntry);
                        break;
                    case LogType.Info:
                        this._infoLog.WriteLine(logEntry);
                        break;
                    case LogType.Warning:
                        this.WarningCount++;
                        this._warningLog.WriteLine(logEntry);
                        break;
                    case LogType.MissingImage:
                        this.MissingImagesCount++;
                        this._missingImageLog.WriteLine(logEntry);
                        break;
                    case LogType.ImageError:
                        this.ImageErrorCount++;
                        this._imageErrorLog.WriteLine(logEntry);
                        break;
                }
            }
        }

        /// <summary>
        /// Nulls each field after closing it, so Log's null check reopens a session; counters and
        /// the folder name stay, so the counts still describe the ended session.
        /// </summary>
        public void EndSession()
        {
            CloseStream(this._errorLog);
            this._errorLog = null;
            CloseStream(this._imageErrorLog);
            this._imageErrorLog = null;
            CloseStream(this._importLog);
            this._importLog = null;
            CloseStream(this._infoLog);
            this._infoLog = null;
            CloseStream(this._missingImageLog);
            this._missingImageLog = null;
            CloseStream(this._missingImageLog);
            this._missingImageLog = null;
            CloseStream(this._successLog);
            this._successLog = null;
            CloseStream(this._warningLog);
            this._warningLog = null;
            CloseStream(this._summaryLog);
            this._summaryLog = null;
        }

        public void StartNewSession()
        {
            // Closes any open writers first, so a call in mid-session moves to a new folder
            // without leaving files open.
            this.EndSession();
            // Only these four counters restart at zero; MissingPatientCount and
            // FailedImportImagesCount keep their values.
            this.ErrorCount = this.ImageErrorCount = this.MissingImagesCount = this.WarningCount = 0;

            // Names resolve to the second, so two sessions started within the same second share
            // one folder.
            var date = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            // Must be set before OpenLogFiles: the filename properties read SessionFolder, and
            // with this still empty they would call StartNewSession again and recurse.
            this._sessionFolder = CreateSessionFolder(sessionFolder: date);

            this.OpenLogFiles();
        }

        private static StreamWriter OpenFileForWriting(string filename)
        {
            // OpenOrCreate keeps an existing file's bytes and writing starts at offset zero, so a
            // reused folder is overwritten in place; FileShare.ReadWrite lets other readers open
            // the file meanwhile.
            var fs = File.Open(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            return new StreamWriter(fs);
        }

        private static void CloseStream(StreamWriter stream)
        {
            // Null writers are skipped, so EndSession can run before any session or twice in a
            // row.
            if (stream != null)
            {
                stream.Flush();
                stream.Close();
            }
        }

        #endregion

        /// <summary>
        /// Creates a new session folder with the given name
        /// </summary>
        /// <param name="sessionFolder"></param>
        /// <returns></returns>
        private static string CreateSessionFolder(string sessionFolder)
        {
            // Create makes any missing parent folders and does nothing if the folder already
            // exists.
            var providerName = "RalraTra\\Dentrix Conversion Logs";
            var logFolder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), providerName));

            var sessionFolderPath = new DirectoryInfo(Path.Combine(logFolder.FullName, sessionFolder));
            sessionFolderPath.Create();

            return sessionFolderPath.FullName;
        }

        /// <summary>
        /// Open all log files for logging.. 
        /// </summary>
        private void OpenLogFiles()
        {
            // Instance is this same singleton; each filename resolves against the _sessionFolder
            // that StartNewSession has just set.
            this._errorLog = OpenFileForWriting(Instance.ErrorsLogfilename);
            this._imageErrorLog = OpenFileForWriting(Instance.ImageErrorLogfilename);
            this._importLog = OpenFileForWriting(Instance.ImportLogfilename);
            this._infoLog = OpenFileForWriting(Instance.InfoLogfilename);
            this._missingImageLog = OpenFileForWriting(Instance.MissingImageLogfilename);
            this._successLog = OpenFileForWriting(Instance.SuccessLogfilename);
            this._warningLog = OpenFileForWriting(Instance.WarningLogfilename);
            this._summaryLog = OpenFileForWriting(Instance.SummaryLogfilename);
        }

        private void EnsureSessionStarted()
        {
            if (string.IsNullOrEmpty(this._sessionFolder)) this.StartNewSession();
        }
    }
}
