/*
 * Starts companion executables and a few related programs as separate processes. Each method
 * builds a Process, logs its arguments, starts it and hands the Process back to the caller, who
 * owns it. Most launchers take the executable and working directory from WorkingDirectory, but the
 * bridge-file and patient administration launchers use the application startup folder. Some
 * launchers check that the executable exists and otherwise return the Process unstarted, while
 * others start it unconditionally. Only the two DEXIS launchers attach an exit handler, and only
 * when one is passed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using RalraTra.Logging_Core;
using RalraTra.Unified_Core.InterProcessCommunication;
using RalraTra.Unified_Core;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    public class ProcessLauncher {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProcessLauncher));

        private const string QuoteSymbol = "\"";
        private string _workingDirectory;
        
        public string WorkingDirectory {
            // An unset or null value falls back to the startup folder, so assigning null restores
            // the default.
            get { return _workingDirectory ?? Application.StartupPath; }
            set { _workingDirectory = value; }
        }

        /// <summary>
        /// The mode is formatted by its enum name, followed by a space and the callback id; neither
        /// value is quoted, so a mode X with id abc gives the arguments X abc.
        /// </summary>
        public Process LaunchDexVideo(DexisIpcServer.Message mode, String callbackInstanceId)
        {
            var dexvideoProcess = new Process
            {
                StartInfo =
                {
                    FileName = Path.Combine(WorkingDirectory, "DEXvideo.exe"),
                    Arguments = string.Format("{0} {1}", mode, callbackInstanceId),
                    WorkingDirectory = WorkingDirectory,
                }
            };
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + dexvideoProcess.StartInfo.Arguments);
            dexvideoProcess.Start();
            return dexvideoProcess;
        }

        /// <summary>
        /// A null patient id formats as an empty string, so the arguments become a leading space
        /// plus the launch mode; id 42 gives 42 followed by the mode name.
        /// </summary>
        public Process LaunchDexis(int? dataStorePatientId, SYDAVIALaunchMode launchMode, EventHandler exitHandler) {
            var process = new Process {
				StartInfo = 
				{
                    FileName = Path.Combine(WorkingDirectory, "DEXIS.exe"),
					Arguments = string.Format("{0} {1}", dataStorePatientId, launchMode),
					WorkingDirectory = WorkingDirectory,
				}
			};
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            // Exited is only raised when EnableRaisingEvents is true, so both are set before Start
            // for the handler to fire.
            if (exitHandler != null) {
				process.EnableRaisingEvents = true;
				process.Exited += exitHandler;
			}

			process.Start();

			return process;
		}

		/// <summary>
		/// The bridge path is prefixed with @ and wrapped in quotes, so C:\b.txt gives @"C:\b.txt"
		/// followed by the mode. Unlike LaunchDexis, the working directory is the startup folder
		/// rather than WorkingDirectory.
		/// </summary>
		public Process LaunchDexisWithBridgeFile(string bridgeFilePath, SYDAVIALaunchMode launchMode, EventHandler exitHandler) {
			var process = new Process {
				StartInfo = 
				{
                    FileName = Path.Combine(WorkingDirectory, "DEXIS.exe"),
					Arguments = string.Format("@" + QuoteSymbol + "{0}" + QuoteSymbol + " {1}", bridgeFilePath, launchMode),
					WorkingDirectory = Application.StartupPath
				}
			};
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            if (exitHandler != null) {
				process.EnableRaisingEvents = true;
				process.Exited += exitHandler;
			}

			process.Start();
			return process;
		}

        public Process LaunchDexCos(string filename, String callbackInstanceId) {
            var process = new Process {
                StartInfo =
                {
                    FileName = Path.Combine(WorkingDirectory, "DEXcos.exe"),
                    Arguments = string.Format("{0} {1}", filename, callbackInstanceId),
                    WorkingDirectory = WorkingDirectory,
                }
            };
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            process.Start();
            return process;
        }

        public Process LaunchDexScreen()
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = Path.Combine(WorkingDirectory, "DXscreen.exe"),
                    WorkingDirectory = WorkingDirectory
                }
            };
            // No arguments are set here, so the logged text after the method name is empty.
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            process.Start();
            return process;
        }

        public Process LaunchDexWrite(string patientId, string imageFilePath) {

            string patientIdOperand = "-P " + patientId;
            string exportCommandLine = string.Empty;

            // A path already wrapped in quotes is used as is, and any other path is quoted.
            // Patient 7 with C:\a b.jpg gives -P 7 -O "C:\a b.jpg". A null path drops the -O part,
            // leaving -P 7 and a trailing space.
            if (null != imageFilePath)
            {
                if (imageFilePath.StartsWith(QuoteSymbol) && imageFilePath.EndsWith(QuoteSymbol))
                    exportCommandLine = "-O " + imageFilePath;
                else
                    exportCommandLine = "-O " + QuoteSymbol + imageFilePath + QuoteSymbol;
            }

            var process = new Process
            {
                StartInfo =
                {
                    FileName = Path.Combine(WorkingDirectory, "dexwrt.exe"),
                    Arguments = string.Format("{0} {1}", patientIdOperand, exportCommandLine),
                    UseShellExecute = false,
                    WorkingDirectory = WorkingDirectory
                }
            };
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);

            // When the executable is missing, the Process is returned without being started, so
            // callers must not read members that need a running process, such as Id, which throw
            // in that case.
            if (File.Exists(process.StartInfo.FileName))
                process.Start();
            return process;
        }

        /// <summary>
        /// Builds the same -P and -O arguments as LaunchDexWrite, with the same quoting and null
        /// rules, but starts dexclaim.exe.
        /// </summary>
        public Process LaunchDexClaim(string patientId, string imageFilePath) {
            string patientIdOperand = "-P " + patientId;
            string exportCommandLine = string.Empty;

            if (null != imageFilePath)
            {
                if (imageFilePath.StartsWith(QuoteSymbol) && imageFilePath.EndsWith(QuoteSymbol))
                    exportCommandLine = "-O " + imageFilePath;
                else
                    exportCommandLine = "-O " + QuoteSymbol + imageFilePath + QuoteSymbol;
            }

            var process = new Process
            {
                StartInfo =
                {
                    FileName = Path.Combine(WorkingDirectory, "dexclaim.exe"),
                    Arguments = string.Format("{0} {1}", patientIdOperand, exportCommandLine),
                    UseShellExecute = false,
                    WorkingDirectory = WorkingDirectory
                }
            };
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);

            if (File.Exists(process.StartInfo.FileName))
                process.Start();
            return process;
        }
        /// <summary>
        /// Overload that starts dexclaim.exe with no arguments, under the same existence check.
        /// </summary>
        public Process LaunchDexClaim()
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = Path.Combine(WorkingDirectory, "dexclaim.exe"),
                    UseShellExecute = false,
                    WorkingDirectory = WorkingDirectory
                }
            };
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            if (File.Exists(process.StartInfo.FileName))
                process.Start();
            return process;
        }

        public Process LaunchDexSafe() {
            var process = new Process {
				StartInfo = {
					FileName = Path.Combine(WorkingDirectory, "dexsafe.exe"),
					UseShellExecute = false,
					WorkingDirectory = WorkingDirectory
				}
			};
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            if (File.Exists(process.StartInfo.FileName))
                process.Start();
            return process;
		}

		//  Arguments
		//      The source image filename, coordinates of the rectangle.
		public Process LaunchDexBone(string imageFilePath, int ulX, int ulY, int lrX, int lrY) {
			// The path is always wrapped in quotes here, even if it is already quoted. Path p with
			// corners 10,20 and 110,220 gives "p" 10 20 110 220.
			string fullPath = "\"" + imageFilePath + "\"";
			var process = new Process {
				StartInfo = 
				{
					FileName = Path.Combine(WorkingDirectory, "dexbone.exe"),
					Arguments = string.Format("{0} {1} {2} {3} {4}", fullPath, ulX, ulY, lrX, lrY),
					UseShellExecute = false,
					WorkingDirectory = WorkingDirectory
				}
			};
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
			process.Start();

			return process;
		}

		/// <summary>
		/// Opens the given file with its Print verb in a hidden window; no working directory is
		/// set.
		/// </summary>
		public Process LaunchPrintFileJob(string filePath) {
			var process = new Process {
				StartInfo = 
				{
					FileName = filePath,
					Verb = "Print",
					WindowStyle = ProcessWindowStyle.Hidden,
				}
			};
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            process.Start();
			return process;
		}

        /// <summary>
        /// The file and working directory both come from the startup folder, so WorkingDirectory
        /// has no effect here.
        /// </summary>
        public Process LaunchPatientAdmin() {
			var process = new Process {
				StartInfo = 
				{
					FileName = Path.Combine(Application.StartupPath, "Patient Administration.exe"),
					WorkingDirectory = Application.StartupPath
				}
			};
            Log.Info(MethodInfo.GetCurrentMethod().Name + ": " + process.StartInfo.Arguments);
            process.Start();
			return process;
		}
    }
}
