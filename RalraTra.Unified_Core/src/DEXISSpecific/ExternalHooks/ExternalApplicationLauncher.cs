/*
 * Launches configured external programs and feeds them patient data. Each launch raises Details to
 * collect current patient and path values, and substitutes them into the command's argument
 * template. It can also export the active image into an "xprogs" folder before the process starts,
 * and hook the process exit so that output files are announced through FileImport. One preference
 * entry can run on a background thread at a fixed interval until StopTimedProgram is called.
 * Licensed entries check a component licence first and launch only if it is granted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.DexBusinessObjects.ImageEditing;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
using RalraTra.Logging_Core;
using ExternalCommand = RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections.ExternalApplicationSection.ExternalCommand;

namespace RalraTra.Unified_Core.DEXISSpecific.ExternalHooks
{
    public class ExternalApplicationLauncher
    {
        private readonly ILog _log = LogManager.GetLogger(typeof (ExternalApplicationLauncher));
        /// <summary>
        /// Loop flag read by the timed-program thread; clearing it ends the loop after the current
        /// sleep or run.
        /// </summary>
        private bool _dowork;
        /// <summary>
        /// Non-null from StartTimedProgram until StopTimedProgram, and it blocks a second start
        /// while set.
        /// </summary>
        private Thread _thread;

        /// <summary>
        /// Raised before each launch with empty args; subscribers fill them in. With no subscriber,
        /// patient tokens stay unreplaced and no export path exists.
        /// </summary>
        public event EventHandler<DetailsEventArgs> Details;
        /// <summary>
        /// Reports success or failure of the pre-launch image export; export is attempted only when
        /// this has a subscriber.
        /// </summary>
        public event EventHandler<FileExportedEventArgs> FileExport;
        /// <summary>
        /// Raised after a launched process exits, with the folder and file pattern named by the
        /// command's Output setting.
        /// </summary>
        public event EventHandler<FileImportEventArgs> FileImport;

        public bool HasExtraProgram
        {
            get
            {
                // Check for Xprog or Xray3Dprog values
                return (null != DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Xprog]);
            }
        }

        public bool Has3DProgram
        {
            get
            {
                // Check for Xprog or Xray3Dprog values
                return (null != DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Xray3Dprog]);
            }
        }


        /// <summary>
        /// Splits a command line into executable and arguments; both stay null for null or empty
        /// input. Example: C:\Program Files\app.exe -x /y gives file C:\Program Files\app.exe and
        /// arguments -x /y.
        /// </summary>
        public static void GetFileAndArguments(string cmdLine, out string file, out string arguments)
        {
            file = null;
            arguments = null;
            if (string.IsNullOrEmpty(cmdLine)) return;

            cmdLine = cmdLine.Trim();
            // A leading quote makes the split begin at the first whitespace after the closing
            // quote, so the quotes stay in the file part.
            if (cmdLine[0] == '"')
            {
                GetParts(cmdLine, out file, out arguments, 1, '"');
            }
            else
            {
                // Without quotes, the split begins at the first whitespace after the first '.',
                // which keeps spaces in folder names ahead of the extension.
                GetParts(cmdLine, out file, out arguments, 0, '.');
            }
        }

        /// <summary>
        /// Replaces each &lt;token&gt; found in the template, case-insensitively, and leaves
        /// unknown tokens as they are. Example: "&lt;ID&gt; &lt;Dir&gt;" with ExternalID 123 and
        /// images path D:\img gives "123 D:\img".
        /// </summary>
        public static string PopulateTemplate(string commandLineTemplate, DetailsEventArgs e)
        {
            if (string.IsNullOrEmpty(commandLineTemplate)) return string.Empty;

            var sb = new StringBuilder(commandLineTemplate);
            var index = 0;
            // The scan runs over the original template and the replacements go into the builder,
            // so inserted values that contain '<' are never rescanned. StringBuilder.Replace
            // changes every occurrence of a token at once.
            while ((index > -1) && ((index = commandLineTemplate.IndexOf('<', index)) > -1))
            {
                var end = commandLineTemplate.IndexOf('>', index);
                if (end > -1)
                {
                    var substitute = commandLineTemplate.Substring(index, end - index + 1);
                    // Patient tokens are substituted only when a patient is set, so without one
                    // they remain literally in the output.
                    if (e.Patient != null)
                    {
                        if (string.Compare(substitute, "<id>", true) == 0)
                        {
                            sb.Replace(substitute, e.Patient.ExternalID);
                        }
                        else if (string.Compare(substitute, "<dir>", true) == 0)
                        {
                            sb.Replace(substitute, e.PatientImagesPath);
                        }
                        else if (string.Compare(substitute, "<last>", true) == 0)
                        {
                            sb.Replace(substitute, e.Patient.LastName);
                        }
                        else if (string.Compare(substitute, "<first>", true) == 0)
                        {
                            sb.Replace(substitute, e.Patient.FirstName);
                        }
                        else if (string.Compare(substitute, "<middle>", true) == 0)
                        {
                            sb.Replace(substitute, e.Patient.MiddleName);
                        }
                        else if (string.Compare(substitute, "<dob>", true) == 0)
                        {
                            sb.Replace(substitute, e.Patient.DateOfBirth.HasValue ? e.Patient.DateOfBirth.Value.ToMmDdYyyyString() : string.Empty);
                        }
                    }

                    // These tokens come straight from the event args and do not depend on a
                    // patient.
                    if (string.Compare(substitute, "<data>", true) == 0)
                    {
                        sb.Replace(substitute, e.DexisDataPath);
                    }
                    else if (string.Compare(substitute, "<newid>", true) == 0)
                    {
                        sb.Replace(substitute, e.NewId);
                    }
                    else if (string.Compare(substitute, "<oldid>", true) == 0)
                    {
                        sb.Replace(substitute, e.OldId);
                    }
                }

                // Moves the search past the token; an unmatched '<' gives -1 here, which ends the
                // loop.
                index = end;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Does nothing while a thread already exists, so repeated calls start only one timer.
        /// </summary>
        public void StartTimedProgram()
        {
            if (_thread != null) return;

            _dowork = true;

            var command = DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Timedprog];
            if (command != null)
            {
                // A background thread keeps the application from hanging at shutdown if Stop is
                // never called.
                _thread = new Thread(TimedProgramProc) { IsBackground = true};
                _thread.Start(command);
            }
        }

        /// <summary>
        /// Clears the flag, then interrupts the thread to wake it from Sleep, and joins so that no
        /// launch overlaps the caller. Nulling the thread lets a later Start run again.
        /// </summary>
        public void StopTimedProgram()
        {
            _dowork = false;

            if (_thread != null)
            {
                _thread.Interrupt();
                _thread.Join();
                _thread = null;
            }
        }

        public void Prelude()
        {
            var command = DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Preludeprog];
            // Any failure is only logged inside ProcessCommand; the result is discarded.
            ProcessCommand(command);
        }

        public void Postlude()
        {
            var command = DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Postludeprog];
            ProcessCommand(command);
        }

        /// <summary>
        /// Returns false when the licence is refused or the launch fails, and true once the program
        /// started, or finished if the command waits.
        /// </summary>
        public bool ExtraProgram()
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            var component = new LicensedComponent();
            component.Id = DEXISPreferences.DEXIS.Xprog;
            component.Title = "Extra program feature";

            var securityCommand = new ComponentLicensingSecurityCommand(component, new ComponentLicensingService(), null, null, null);
            if (securityCommand.Enforce())
            {
                var command = DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Xprog];
                return ProcessCommand(command);
            }
            return false;
        }

        public bool Xray3DProgam()
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            var component = new LicensedComponent();
            component.Id = DEXISPreferences.DEXIS.Xray3Dprog;
            component.Title = "External 3D program feature";

            var securityCommand = new ComponentLicensingSecurityCommand(component, new ComponentLicensingService(), null, null, null);
            if (securityCommand.Enforce())
            {
                var command = DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Xray3Dprog];
                return ProcessCommand(command);
            }
            return false;
        }

        /// <summary>
        /// Looks up the command by the plugin name passed in; ExtraOral does the same lookup.
        /// </summary>
        public bool IntralOral(string pluginName)
        {
            var command = DEXISPreferences.ExternalProgram[pluginName];
            return ProcessCommand(command);
        }

        public bool ExtraOral(string pluginName)
        {
            var command = DEXISPreferences.ExternalProgram[pluginName];
            return ProcessCommand(command);
        }

        /// <summary>
        /// Handles an image whose SourceSystem reads "&gt;&gt;plugin file". Returns false when it
        /// is not such a request, no command is configured or no file follows, null when the
        /// licence is refused or the launch throws, and true once started. Unlike ProcessCommand,
        /// it prepares no export or import.
        /// </summary>
        public bool? ExternalViewer(DexImage image)
        {
            var request = image.SourceSystem;
            if (!string.IsNullOrEmpty(request) && request.StartsWith(">>") && request.Length > 2)
            {
                var index = request.IndexOf(' ');
                if (index > 0)
                {
                    // Example: ">>Viewer #scan.dcm" gives plugin "Viewer" and file "#scan.dcm".
                    var pluginName = request.Substring(2, index - 2);
                    var command = DEXISPreferences.ExternalProgram[pluginName];
                    if ((null == command) || String.IsNullOrEmpty(command.Command)) return false;

                    // ReSharper disable once UseObjectOrCollectionInitializer
                    var component = new LicensedComponent();
                    component.Id = pluginName;
                    component.Title = "External 3D program feature";

                    var securityCommand = new ComponentLicensingSecurityCommand(component, new ComponentLicensingService(), null, null, null);
                    if (!securityCommand.Enforce()) return null;

                    if (request.Length > index + 1)
                    {
                        var e = new DetailsEventArgs();
                        // Raised first, so the patient image folder is known before a '#' path is
                        // resolved.
                        if (Details != null)
                        {
                            Details(this, e);
                        }

                        var file = request.Substring(index + 1);
                        // A leading '#' means the path is relative to the patient image folder, so
                        // "#scan.dcm" becomes "<images>\scan.dcm" in quotes. Without a folder,
                        // nothing is appended and the bare command runs.
                        if (file.StartsWith("#"))
                        {
                            // ReSharper disable once InvertIf
                            if (!string.IsNullOrEmpty(e.PatientImagesPath))
                            {
                                command.Command += " \"" + Path.Combine(e.PatientImagesPath, file.Substring(1)) +
                                                   "\"";
                            }
                        }
                        else
                        {
                            // The appended file goes into the argument part, so PrepareProcess
                            // runs it through template substitution.
                            command.Command = command.Command + " \"" + file + "\"";
                        }

                        _log.Info(string.Format("Attempting to run external viewer: {0}", command.Command));
                        try
                        {
                            var p = PrepareProcess(command, e);
                            p.Start();
                            if (command.Wait) p.WaitForExit();
                        }
                        catch (Exception ex)
                        {
                            _log.Error("Failed to launch external viewer", ex);
                            return null;
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        public void PreMoveProgram()
        {
            var command = DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Premoveprog];
            ProcessCommand(command);
        }

        public void PostMoveProgram()
        {
            var command = DEXISPreferences.ExternalProgram[DEXISPreferences.DEXIS.Postmoveprog];
            ProcessCommand(command);
        }

        #region Private methods

        /// <summary>
        /// The delimiter is searched from startIndex and the split is made at the first whitespace
        /// after it. Without a delimiter the search starts at 0. Without whitespace the whole line
        /// is the file and arguments stay null.
        /// </summary>
        private static void GetParts(string cmdLine, out string file, out string arguments, int startIndex, char executableDelimiter)
        {
            arguments = null;

            var gt = cmdLine.IndexOf(executableDelimiter, startIndex);
            if (gt < 0) gt = 0;

            var index = Array.FindIndex(cmdLine.ToCharArray(), gt, c => Char.IsWhiteSpace(c));
            if (index > 0)
            {
                file = cmdLine.Substring(0, index);
                if (cmdLine.Length > index + 1)
                {
                    arguments = cmdLine.Substring(index + 1, cmdLine.Length - (index + 1));
                }
            }
            else
            {
                file = cmdLine;
            }

            // Empty results become null and the others are trimmed, so callers check only for
            // null.
            file = string.IsNullOrEmpty(file) ? null : file.Trim();
            arguments = string.IsNullOrEmpty(arguments) ? null : arguments.Trim();
        }

        /// <summary>
        /// Builds the process without starting it; only the arguments are templated, never the
        /// executable path.
        /// </summary>
        private static Process PrepareProcess(ExternalCommand command, DetailsEventArgs e)
        {
            string file, arguments;

            GetFileAndArguments(command.Command, out file, out arguments);

            var p = new Process
            {
                StartInfo =
                {
                    FileName = file,

                    Arguments = PopulateTemplate(arguments, e),
                    WindowStyle = command.Show
                }
            };

            return p;
        }

        /// <summary>
        /// Exports only when someone listens for FileExport and the command names a file. The
        /// xprogs folder is created even when no image is active. Path.Combine is outside the try,
        /// so a null images path throws into ProcessCommand and the program is not started.
        /// </summary>
        private void PrepareExportFile(ExternalCommand command, DetailsEventArgs e)
        {
            if (FileExport == null || string.IsNullOrEmpty(command.File)) return;

            var xprogsDir = Path.Combine(e.PatientImagesPath, "xprogs");
            if (!Directory.Exists(xprogsDir))
            {
                Directory.CreateDirectory(xprogsDir);
            }

            if (e.ActiveImage == null)
            {
                return;
            }

            try
            {
                var writer = new ExportImageWriter(Path.Combine(xprogsDir, command.File));
                var format = FileExtensions.GetFormat(command.File);
                // An extension the format table does not know stops the export silently, with no
                // FileExport event.
                if (format == FileFormat.Unknown) return;
                var values = e.ActiveImage.UpdateImageValues();
                using (var img = e.ActiveImage.LoadImage())
                    WriteImage(writer, img, format, values);
                FileExport(this, new FileExportedEventArgs(command.File, true));
            }
            catch(Exception)
            {
                // Any failure while writing is reported as an unsuccessful export rather than
                // rethrown, so the launch still proceeds.
                FileExport(this, new FileExportedEventArgs(command.File, false));
            }
        }

        /// <summary>
        /// Apart from PrepareExportFile so that the imaging (WPF) types are loaded only when a file
        /// is exported, not on every launch.
        /// </summary>
        private static void WriteImage(ExportImageWriter writer, DexBitmapBase img, FileFormat format, TwoDImageValues values)
        {
            ImageBo.WriteImage(writer, img.ToBitmapSource(), format, values);
        }

        /// <summary>
        /// Must run before Start so the Exited handler is attached before the process can end.
        /// EnableRaisingEvents is required for Exited to fire.
        /// </summary>
        private void PrepareImportFile(Process p, ExternalCommand command)
        {
            if (string.IsNullOrEmpty(command.Output)) return;

            p.EnableRaisingEvents = true;
            // Exited can fire on a different thread than the one that launched, so FileImport
            // handlers may run there.
            p.Exited += (sender, args) => ImportOutputFiles(command);
        }

        /// <summary>
        /// Splits Output into a folder and a file pattern. C:\out has no extension, so it becomes
        /// C:\out\ with pattern *.*; C:\out\*.jpg gives folder C:\out and pattern *.jpg.
        /// </summary>
        private void ImportOutputFiles(ExternalCommand command)
        {
            if (FileImport == null) return;

            var source = command.Output;

            if (string.IsNullOrEmpty(Path.GetExtension(source)) && !source.EndsWith("\\"))
            {
                source += @"\";
            }
            var pattern = Path.GetFileName(source);
            if (string.IsNullOrEmpty(pattern))
            {
                pattern = "*.*";
            }

            var directory = Path.GetDirectoryName(source);

            FileImport(this, new FileImportEventArgs(command, directory, pattern));
        }

        /// <summary>
        /// Runs the command once per Interval seconds, with the first run one interval after start.
        /// A missing command or an Interval of zero or less ends the thread at once, yet _thread
        /// stays set until StopTimedProgram.
        /// </summary>
        private void TimedProgramProc(object start)
        {
            var command = start as ExternalCommand;
            if (command == null || command.Interval <= 0) return;

            try
            {
                while (_dowork)
                {
                    // Interval is in seconds, so 30 sleeps 30000 ms.
                    Thread.Sleep(command.Interval*1000);
                    ProcessCommand(command);
                }
            }
            catch (ThreadInterruptedException x)
            {
                // StopTimedProgram's Interrupt lands here during Sleep and ends the thread
                // normally.
                Console.WriteLine(x);
            }
        }

        /// <summary>
        /// Returns false for a missing or empty command and for any exception, which is logged;
        /// otherwise returns true once the process has started.
        /// </summary>
        private bool ProcessCommand(ExternalCommand command)
        {
            if (command == null || string.IsNullOrEmpty(command.Command)) return false;

            Process process = null;
            try
            {
                var e = new DetailsEventArgs();
                // Raised on every call so that each run, including timed ones, sees the current
                // patient.
                if (Details != null) Details(this, e);

                process = PrepareProcess(command, e);

                // The export happens before Start so the file is already in place when the program
                // reads it.
                PrepareExportFile(command, e);
                PrepareImportFile(process, command);

                process.Start();
                // With Wait set, the calling thread blocks until the program exits.
                if (command.Wait) process.WaitForExit();
            }
            catch(Exception ex)
            {
                string file = null;
                string arguments = null;
                // The process is null if building it failed, so the log then shows empty file and
                // arguments.
                if (process != null)
                {
                    file = process.StartInfo.FileName;
                    arguments = process.StartInfo.Arguments;
                }

                _log.Error(string.Format("Error launching external application: {0} {1}", file, arguments), ex);

                return false;
            }
            return true;
        }

        #endregion

    }
}
