using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Threading;
using System.Diagnostics;
using System.IO;


namespace AutoUpdate
{
	/// <summary>
	/// Update form: fetches changed files for the configured application, writes them into
	/// AppDirectory, then launches the application unless in update-only mode. All work runs on the
	/// UI thread inside Load.
	/// </summary>
	public class Loader : System.Windows.Forms.Form
	{
        /// <summary>
        /// Compared case-sensitively with the first command-line argument; any other argument, or
        /// none, runs the full update and launch.
        /// </summary>
        private static string UPDATE_ONLY = "UpdateOnly";
        private bool _updateOnly = false;

        /// <summary>
        /// Cleared by any failed write or config update; read when deciding whether to save the new
        /// release ID.
        /// </summary>
        private bool successful = true;

        private string exeName = "";
        private string installPath = "";
        private string taskbarName = "";
        private string providerName = "";

        private System.Windows.Forms.Label infStatus;
        
        private System.Windows.Forms.ProgressBar pgb_Status;
        private System.Threading.Timer loopBar;

      

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Loader()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            _updateOnly = false;
		}

        public Loader(bool updateOnly)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Calling this overload always selects update-only mode; the argument's value is not
            // read.
            _updateOnly = true;
        }

        

		#region Windows Form Designer generated code
        private delegate void UpdatePbCallback();

        private void UpdateProgressBar()
        {
            // The timer callback runs on a thread-pool thread, so the call is marshalled onto the
            // UI thread before the bar is touched.
            if (this.InvokeRequired == true)
            {
                UpdatePbCallback d = new UpdatePbCallback(UpdateProgressBar);

                try
                {
                    // Because Loader_Load does its work on the UI thread, each queued call waits
                    // until that thread pumps messages. Errors are swallowed so a tick arriving
                    // while or after the form is disposed does not throw on the timer thread.
                    this.Invoke(d, null);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // The bar cycles rather than showing real progress: at 20 it drops to 1 and steps
                // to 2, so one sweep is 19 ticks, about 2.4 s at 125 ms per tick.
                if (pgb_Status.Value == 20)
                {
                    pgb_Status.Value = 1;
                }

                pgb_Status.PerformStep();
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Loader));
            this.infStatus = new System.Windows.Forms.Label();
            this.pgb_Status = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // infStatus
            // 
            this.infStatus.BackColor = System.Drawing.Color.White;
            this.infStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infStatus.Location = new System.Drawing.Point(16, 16);
            this.infStatus.Name = "infStatus";
            this.infStatus.Size = new System.Drawing.Size(328, 88);
            this.infStatus.TabIndex = 0;
            // 
            // pgb_Status
            // 
            this.pgb_Status.Location = new System.Drawing.Point(16, 112);
            this.pgb_Status.Name = "pgb_Status";
            this.pgb_Status.Size = new System.Drawing.Size(328, 23);
            this.pgb_Status.TabIndex = 24;
            this.pgb_Status.Visible = false;
            // 
            // Loader
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(360, 158);
            this.Controls.Add(this.pgb_Status);
            this.Controls.Add(this.infStatus);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Loader";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AutoUpdater";
            this.Load += new System.EventHandler(this.Loader_Load);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its dialogs and clipboard.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
            //check to see if the user is using it for just an update
            if (args != null && args.Length > 0 && args[0] == UPDATE_ONLY)
            {
                if (args[0] == UPDATE_ONLY)
                {
                    Application.Run(new Loader(true));
                    return;
                }
            }
            else
            {
                //otherwise, do all the standard auto update, launch the taskbar, provider and application bits
                Application.Run(new Loader());
            }
            
		}//end Main

        private void LoopProgressBar(object holder)
        {
            UpdateProgressBar();
        }


       

        private void Loader_Load(object sender, System.EventArgs e)
        {

            try
            {
                // Load runs before the form is first shown; showing it here keeps the status
                // window visible during the long update work below.
                base.Show();

                //see if we're already running this app
                if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                {
                    MessageBox.Show("Another Instance of this process is already running", "Multiple Instances Forbidden", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    Application.Exit();
                    return;
                }

                //set up the rad progress bar
                this.pgb_Status.Visible = true;
                // Minimum 1 and Maximum 20 match the wrap values in UpdateProgressBar.
                this.pgb_Status.Minimum = 1;
                this.pgb_Status.Maximum = 20;
                this.pgb_Status.Value = 1;
                this.pgb_Status.Step = 1;
                // Ticks start immediately and repeat every 125 ms; the field keeps the timer
                // referenced until it is disposed.
                this.loopBar = new System.Threading.Timer(new TimerCallback(LoopProgressBar), null, 0, 125);

                //no operation should occur before the paths are properly set
                //if we aren't able to get the paths right from the configuration
                //stop the continuation of this process
                try
                {
                    exeName = Configuration.ConfigurationControl.instance.AppName;
                    // Directory and name are joined with no separator, so AppDirectory must end
                    // with one; the same holds for writePath below.
                    installPath = Configuration.ConfigurationControl.instance.AppDirectory + exeName;
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to load config file. Please contact NORSAVIK");
                    Application.Exit();
                    return;
                }

                //grab the taskbar and provider names
                taskbarName = Configuration.ConfigurationControl.instance.TaskbarName;
                providerName = Configuration.ConfigurationControl.instance.ProviderName;

                //do the actual autoupdate
                runAutoUpdateNew();

                infStatus.Text = "Attempting to run FastAttach...";
                infStatus.Refresh();
                if (File.Exists(installPath) == false)
                {
                    infStatus.Text = "Attempting to run FastAttach...";
                    infStatus.Refresh();
                    String versionNum = Configuration.ConfigurationControl.instance.VersionNumber;
                    try
                    {
                        string[] pieces = versionNum.Split('.');
                    }
                    catch (Exception Ex)
                    {
                        infStatus.Refresh();
                        return;
                    }
                }

                //only execute if the state was successful
                if (successful == true)
                {
                    //clean up the progress bar
                    pgb_Status.Value = 20;
                    // Disposing the timer stops further ticks before control passes to the
                    // launched application.
                    loopBar.Dispose();

                    // Update-only mode exits here without starting the application.
                    if (!_updateOnly)
                    {
                        //attempt to run the application
                        runApplication(installPath, exeName);
                    }
                    else
                    {
                        Application.Exit();
                    }
                }
                else
                {
                    //quit
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                // The form stays open after a logged failure; nothing in this handler exits.
                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      ex);

                //clean up the progress bar
                pgb_Status.Value = 20;
                loopBar.Dispose();
            }


        }//end Load


        

        /**
         * Because of the method described in our process overview, the executables attempting to be updated
         * need to be non-running when an update is applied.
         **/
        private bool ClosedOpenedApplication(String fileName)
        {
            // The taskbar and provider executables are matched by exact, case-sensitive file name;
            // every other file is reported as writable with no process check.
            if (fileName == (taskbarName + ".exe"))
            {
                if (CloseTaskbar() == false)
                {
                    //if we couldn't close the taskbar for some reason,
                    //don't overwrite that file, it will get resolved the
                    //next time NORSAVIK is reloaded and an auto-update check
                    //is performed.
                    return false;
                }
            }
            else if (fileName == (providerName + ".exe"))
            {
                //check to see if we can successfully terminate the provider
                //if we can't, we can't overwrite those changes, because not
                //doing so would result in a major meltdown of the system
                if (CloseProvider() == false)
                {
                    //if we couldn't close the provider for some reason,
                    //don't overwrite that file, it will get resolved the
                    //next time NORSAVIK is reloaded and an auto-update check
                    //is performed.
                    return false;
                }
            }

            
            return true;            
        }

        /// <summary>
        /// Any failure is logged and recorded in successful instead of being thrown.
        /// </summary>
        private void WriteFile(String writePath, FileMode fileMode, byte[] file)
        {
            FileStream outFile = null;

            try
            {
                outFile = new FileStream(writePath, fileMode);
                outFile.Write(file, 0, file.Length);
                outFile.Flush();
                outFile.Close();
            }
            catch (Exception Ex)
            {
                // A failed write marks the run unsuccessful, which keeps the stored release ID
                // from advancing.
                successful = false;
                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);
            }
        }//end WriteFile

        /// <summary>
        /// Asks the update service which files to install; every failure shows a message and
        /// terminates the process.
        /// </summary>
        private wsAutoUpdate.ReleaseFileDomain[] GetUpdates(String path, long currentReleaseID)
        {
            wsAutoUpdate.ReleaseFileDomain[] updates = null;

            try
            {
                //install path, number of the local version
                HelperFunctions.Updater updater = new HelperFunctions.Updater(HelperFunctions.Updater.UpdateType.RELEASE, path);
                // The local file names and versions found under path are sent with the current
                // release ID; each returned entry carries a file name, its bytes and a release ID.
                updates = Configuration.WebMethodHelper.AutoUpdate.VersionedApplicationFiles(currentReleaseID, updater.Files, updater.Versions);
            }
            catch (System.IO.IOException Ex)
            {
                successful = false;
                // The bar is set full and the timer stopped before the message box, so no ticks
                // queue behind the dialog.
                pgb_Status.Value = 20;
                loopBar.Dispose();
                MessageBox.Show("IOException connecting to the auto-updater service." + System.Environment.NewLine + "The application will be terminated.");

                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                        AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                        this.Name,
                                        System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                        Ex);

                // Environment.Exit does not return, so callers never receive null from this path;
                // the exit code is 0 even though the update failed.
                System.Environment.Exit(0);
                return null;
            }
            catch (System.Data.OleDb.OleDbException Ex)
            {
                //db operation failed. terminate program.
                successful = false;
                pgb_Status.Value = 20;
                loopBar.Dispose();
                MessageBox.Show("OleDbException connecting to the auto-updater service." + System.Environment.NewLine + "The application will be terminated.");

                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);

                System.Environment.Exit(0);
                return null;
            }
            catch (System.Net.WebException Ex)
            {
                successful = false;
                pgb_Status.Value = 20;
                loopBar.Dispose();

                // The message depends on the WebException status: certificate trust failure,
                // timeout, or any other connection problem.
                if (Ex.Status == System.Net.WebExceptionStatus.TrustFailure)
                {
                    MessageBox.Show("The certificate used to create a secure connection with NORSAVIK is invalid." + System.Environment.NewLine + "The application will be terminated.");
                }
                else if (Ex.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    MessageBox.Show("Connection to the auto-updater service timed out." + System.Environment.NewLine + "The application will be terminated.");
                }
                else
                {
                    MessageBox.Show("Unable to establish a connection to the NORSAVIK server." + System.Environment.NewLine + "The application will be terminated.");
                }

                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);

                System.Environment.Exit(0);
                return null;
            }
            catch (Exception Ex)
            {
                successful = false;
                pgb_Status.Value = 20;
                loopBar.Dispose();
                MessageBox.Show("Exception encountered connecting to the autoupdater service." + System.Environment.NewLine + "The application will be terminated.");

                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);

                System.Environment.Exit(0);
                return null;
            }

            return updates;
        }

        /// <summary>
        /// Writes each returned file into AppDirectory, skipping executables whose running
        /// processes could not be stopped.
        /// </summary>
        private void runAutoUpdateNew()
        {
            wsAutoUpdate.ReleaseFileDomain[] updates = null;
            string path = Configuration.ConfigurationControl.instance.AppDirectory;
            long currentReleaseID = 0;
            string maxReleaseID = "";

            try
            {
                // A missing or non-numeric ReleaseID falls back to 0, so the request is made as if
                // nothing has been installed yet.
                currentReleaseID = Convert.ToInt64(Configuration.ConfigurationControl.instance.ReleaseID);
            }
            catch (Exception Ex)
            {
                currentReleaseID = 0;
            }

            infStatus.Text = "Getting latest version of " + exeName + " from NORSAVIK...";
            infStatus.Refresh();

            try
            {
                updates = GetUpdates(path, currentReleaseID);
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Error when trying to download updates.");
                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);
                // Anything escaping the handlers inside GetUpdates also ends the whole process.
                System.Environment.Exit(0);
            }

            //this will always return, even if the array has no rows.  Row count can actually be 0,
            //but we will always return an array of at least 0 records
            if (updates != null && updates.Length > 0)
            {
                // The release ID saved after the loop is taken from the first returned entry, so
                // the service's ordering decides which ID is recorded.
                maxReleaseID = updates[0].releaseID.ToString();
            }

            //put the results back together
            FileMode mode;
            string updateFileName = "";
            string writePath = "";

            foreach (wsAutoUpdate.ReleaseFileDomain update in updates)
            {
                // This default is always replaced below before any write, or the entry is skipped
                // by continue.
                mode = FileMode.CreateNew;
                updateFileName = update.fileName;

                //not all of these applications can always be pulled down, so we track what
                //is performed on a file by file basis instead of only provideing negative
                //update logs for the entire application 
                if (ClosedOpenedApplication(updateFileName) == true)
                {
                    infStatus.Text = infStatus.Text + "\nWriting executable bytestream to local file... ";
                    infStatus.Refresh();

                    writePath = Configuration.ConfigurationControl.instance.AppDirectory + updateFileName;

                    if (File.Exists(writePath) == true)
                    {
                        // The config file is merged through UpdateConfigFile instead of being
                        // overwritten; continue skips the generic write and the success text.
                        if (updateFileName == "NORSAVIKConfig.config")
                        {
                            UpdateConfigFile(writePath, update.imageFile);
                            continue;
                        }
                        else
                        {
                            // Truncate empties the existing file before writing, so a shorter new
                            // image leaves no trailing bytes from the old one.
                            mode = FileMode.Truncate;
                        }
                    }
                    else
                    {
                        mode = FileMode.Create;
                    }

                    WriteFile(writePath, mode, update.imageFile);

                    infStatus.Text = "File " + exeName + " transferred successfully to " + path + ".";
                    infStatus.Refresh();
                }
            }

            // The stored release ID advances only when the service returned at least one file and
            // every write and config update in this run succeeded; otherwise the same release is
            // requested again on the next start.
            if (maxReleaseID != "" && successful)
            {
                Configuration.ConfigurationControl.instance.ReleaseID = maxReleaseID;
            }

            // The flag is reset after the release ID decision, so a failed write only keeps the
            // stored release ID from advancing; Loader_Load still sees true afterwards and goes on
            // to launch.
            successful = true;
        }//end runAutoUpdate

        /// <summary>
        /// Simple method that will call another method to create a new directory
        /// for the server.  If the specified directory currently exists, no operation
        /// is performed.
        /// </summary>
        private void CreateNeededDirectories()
        {
            //create the data and inn directory paths
            string dataPath = Configuration.ConfigurationControl.instance.DataDirectory;
            string innPath = Configuration.ConfigurationControl.instance.InnDirectory;

            // Null or empty configured paths are skipped rather than passed to CreateDirectory.
            if (dataPath != null && dataPath.Length > 0)
            {
                CreateDirectory(dataPath);
            }

            if (innPath != null && innPath.Length > 0)
            {
                CreateDirectory(innPath);
            }
        }

        /// <summary>
        /// Takes the specified path, creating a new directory on the file system
        /// if the container path currently exists.  If the specific directory currently
        /// exists, no operation is performed.
        /// </summary>
        /// <param name="path"></param>
        private void CreateDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path) == false)
                {
                    // Directory.CreateDirectory also creates any missing parent directories.
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception Ex)
            {
                //no logging, because this very event would cause a second exception to trigger,
                //since the logging directory would also not exist
            }
        }

        /// <summary>
        /// Takes the name of the process being searched for, attempts to terminate those with
        /// the specified name, if any are even currently running.
        /// </summary>
        /// <param name="procName"></param>
        /// <returns></returns>
        private bool KillProcess(string procName)
        {
            try
            {
                if (procName == null || procName.Length == 0)
                {
                    //to be safe, no one wants them to lie around
                    //even if they are just a name
                    return true;
                }

                //look for any processes running under the given name
                //the array of found processes will have a length equal to the number of 
                //instances of that process that are running
                Process[] providers = Process.GetProcessesByName(procName);
                if (providers.Length == 0)
                {
                    //the process isn't currently running, no problem.  As far as
                    //updates go if the process isn't running, there's no reason for
                    //an update to not be applied
                    return true;
                }
                else
                {
                    //close/kill any instances that were found running
                    for (int i = 0; i < providers.Length; i++)
                    {
                        providers[i].Kill();
                    }

                    //let the closes finish up and force the exit of those processes
                    //so that we can proceed with the update
                    Application.DoEvents();
                    // Kill only requests termination; DoEvents and a one-second pause give the
                    // processes time to exit and release their executables before they are
                    // overwritten.
                    System.Threading.Thread.Sleep(1000);
                }
            }
            catch (Exception Ex)
            {
                // Any failure, such as being denied permission to kill, reports false so the
                // caller leaves that file for a later run.
                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);

                return false;//calling Environment.Exit(0) would be too harsh
            }

            //if we got here, it's a good thing, since it means we passed
            return true;
        }

        /// <summary>
        /// Is a thin method used to call the KillProcess method which terminates a process
        /// If no process is running under the passed name, no operation is performed.
        /// </summary>
        /// <returns></returns>
        private bool CloseProvider()
        {
            //if the name of the provider is coincidentally, null or zero length, just
            //set it to "NORSAVIKProvider.exe"
            if (providerName == null || providerName.Length == 0)
            {
                providerName = "NORSAVIKProvider.exe";
            }

            return KillProcess(providerName);
        }

        /// <summary>
        /// Writes the new config beside the current one with .tmp appended and has the
        /// configuration control apply settings from it.
        /// </summary>
        private void UpdateConfigFile(string currentPath, byte[] newConfigFile)
        {
            //write this file to the local filesystem in a temporary directory and try to do the update from that file
            string tempConfig = currentPath + ".tmp";

            try
            {
                // A stale temp file is removed first because CreateNew fails when the file already
                // exists.
                if (File.Exists(tempConfig))
                {
                    File.Delete(tempConfig);
                }

                FileMode fileMode = FileMode.CreateNew;
                FileStream outFile = new FileStream(tempConfig, fileMode);
                outFile.Write(newConfigFile, 0, newConfigFile.Length);
                outFile.Flush();
                outFile.Close();
            }
            catch (Exception Ex)
            {
                successful = false;
                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                     AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                     this.Name,
                     System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                     Ex);
            }

            // Runs even if writing the temp file failed; the temp file is deleted only when
            // updateAppSetting returns without throwing.
            try
            {
                AutoUpdate.Configuration.ConfigurationControl.instance.updateAppSetting(tempConfig);
                System.IO.File.Delete(tempConfig);
            }
            catch (Exception Ex)
            {
                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                           AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                           this.Name,
                                           System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                           Ex);
            }
        }
        
        /// <summary>
        /// Is a thin method used to call the KillProcess method which terminates a process
        /// If no process is running under the passed name, no operation is performed
        /// </summary>
        /// <returns></returns>
        private bool CloseTaskbar()
        {
            return KillProcess(taskbarName);
        }

        /// <summary>
        /// Starts up a new taskbar from the specified installation path and executable.
        /// </summary>
        /// <param name="taskbarFilePath"></param>
        private void LaunchTaskbar(string taskbarFilePath)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(taskbarFilePath);
                // With UseShellExecute off the path must name an executable file directly, and
                // CreateNoWindow takes effect.
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception Ex)
            {
                AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);
            }
        }

        /// <summary>
        /// Takes the given path and launches the executable from the file system.  No
        /// operations are performed if the file does not exist.
        /// </summary>
        /// <param name="applicationFilePath"></param>
        private void runApplication(string applicationFilePath, string processName)
        {
            //run this to ensure the directories exist for the EDM Provider
            CreateNeededDirectories();

            // When a process with this name is already running, no file check is made and the
            // taskbar is not launched before the application is started.
            if (Process.GetProcessesByName(processName).Length >= 1)
            {
                try
                {
                    Process application = null;
                    ProcessStartInfo info = new ProcessStartInfo(applicationFilePath);
                    info.UseShellExecute = false;
                    application = Process.Start(info);
                    // Close only frees this process's handle to the child; the started application
                    // keeps running after the updater exits.
                    application.Close();

                    //consume all of the memory in the process by exiting
                    Application.Exit();
                }
                catch (Exception Ex)
                {
                    AutoUpdate.Configuration.ErrorLog.AddToLocalErrorLog(
                                      AutoUpdate.Configuration.ConfigurationControl.instance.AppDirectory,
                                      this.Name,
                                      System.Reflection.MethodBase.GetCurrentMethod().ToString(),
                                      Ex);

                    MessageBox.Show("Another Instance of FastAttach is already running.", "Multiple Instances Forbidden", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    Application.Exit();
                }
            }
            else
            {
                //first, make sure we actually have the application
                if (File.Exists(applicationFilePath) == false)
                {
                    //if the exe is not there, take this first error status message
                    //off of the screen
                    infStatus.Text = "Attempting to run FastAttach...";
                    infStatus.Refresh();
                    return;
                }

                infStatus.Text = "Terminating auto-updater and running application " + applicationFilePath + "...";
                infStatus.Refresh();

                //launch a new Taskbar if necessary
                this.LaunchTaskbar(Configuration.ConfigurationControl.instance.AppDirectory + @"\" + Configuration.ConfigurationControl.instance.TaskbarName);
                Process application = null;
                ProcessStartInfo info = new ProcessStartInfo(applicationFilePath);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;

                application = Process.Start(info);
                application.Close();

                //consume all of the memory in the process by exiting
                Application.Exit();
            }

        }//end runApplication
           
	}
}
