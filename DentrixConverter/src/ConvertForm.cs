/*
 * A Windows Forms dialog that prepares and runs a Dentrix image conversion and shows its progress.
 * On load it first checks that the Dentrix ID library can open PAT_DAT.DAT. It then builds a
 * patient data provider and a Converter on a background thread, fills in the count labels and
 * enables Start. The form receives IConvertStatusUpdate callbacks from the conversion thread and
 * passes them to the UI thread to drive two bars: one for the images of the current patient and
 * one for all patients. When the run completes, the form reports errors, shows the log, removes
 * the marker file unless the run was cancelled, and closes.
 */
using System;
using System.Windows.Forms;
using DentrixConverter.Conversion;
using DentrixConverter.DataProvider;
using DentrixConverter.Misc;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace DentrixConverter
{
	public class ConvertForm : Form, IConvertStatusUpdate
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The practice management system chosen by the caller; it is passed to the provider
		/// factory in Initialize.
		/// </summary>
		private readonly PracticeManagementSystemEnum _pms;
		private System.Windows.Forms.ProgressBar patientProgressBar;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label imagesLabel;
		private System.Windows.Forms.Label patientsLabel;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label statusPatientLabel;
		private System.Windows.Forms.ProgressBar summaryProgressBar;
		private System.Windows.Forms.Label statusSummaryLabel;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.Label taskLabel;
		private System.Windows.Forms.Label studiesLabel;
		private System.Windows.Forms.Label seriesLabel;
		private System.Windows.Forms.Label teethLabel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		/// <summary>
		/// This stays null until Initialize finishes on its background thread; FormClosing checks
		/// for null for this reason.
		/// </summary>
		private Converter _converter;

		public ConvertForm(PracticeManagementSystemEnum pms)
		{
			_pms = pms;
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConvertForm));
            this.patientProgressBar = new System.Windows.Forms.ProgressBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.patientsLabel = new System.Windows.Forms.Label();
            this.teethLabel = new System.Windows.Forms.Label();
            this.studiesLabel = new System.Windows.Forms.Label();
            this.imagesLabel = new System.Windows.Forms.Label();
            this.seriesLabel = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.taskLabel = new System.Windows.Forms.Label();
            this.statusSummaryLabel = new System.Windows.Forms.Label();
            this.summaryProgressBar = new System.Windows.Forms.ProgressBar();
            this.statusPatientLabel = new System.Windows.Forms.Label();
            this.startButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // patientProgressBar
            // 
            resources.ApplyResources(this.patientProgressBar, "patientProgressBar");
            this.patientProgressBar.Name = "patientProgressBar";
            this.patientProgressBar.Step = 1;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.patientsLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.teethLabel, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.studiesLabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.imagesLabel, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.seriesLabel, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // patientsLabel
            // 
            resources.ApplyResources(this.patientsLabel, "patientsLabel");
            this.patientsLabel.Name = "patientsLabel";
            // 
            // teethLabel
            // 
            resources.ApplyResources(this.teethLabel, "teethLabel");
            this.teethLabel.Name = "teethLabel";
            // 
            // studiesLabel
            // 
            resources.ApplyResources(this.studiesLabel, "studiesLabel");
            this.studiesLabel.Name = "studiesLabel";
            // 
            // imagesLabel
            // 
            resources.ApplyResources(this.imagesLabel, "imagesLabel");
            this.imagesLabel.Name = "imagesLabel";
            // 
            // seriesLabel
            // 
            resources.ApplyResources(this.seriesLabel, "seriesLabel");
            this.seriesLabel.Name = "seriesLabel";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.taskLabel);
            this.groupBox2.Controls.Add(this.statusSummaryLabel);
            this.groupBox2.Controls.Add(this.summaryProgressBar);
            this.groupBox2.Controls.Add(this.statusPatientLabel);
            this.groupBox2.Controls.Add(this.patientProgressBar);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // taskLabel
            // 
            resources.ApplyResources(this.taskLabel, "taskLabel");
            this.taskLabel.Name = "taskLabel";
            // 
            // statusSummaryLabel
            // 
            resources.ApplyResources(this.statusSummaryLabel, "statusSummaryLabel");
            this.statusSummaryLabel.Name = "statusSummaryLabel";
            // 
            // summaryProgressBar
            // 
            resources.ApplyResources(this.summaryProgressBar, "summaryProgressBar");
            this.summaryProgressBar.Name = "summaryProgressBar";
            this.summaryProgressBar.Step = 1;
            // 
            // statusPatientLabel
            // 
            resources.ApplyResources(this.statusPatientLabel, "statusPatientLabel");
            this.statusPatientLabel.Name = "statusPatientLabel";
            // 
            // startButton
            // 
            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.Name = "startButton";
            this.startButton.Click += new System.EventHandler(this.StartButtonClick);
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Name = "closeButton";
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // ConvertForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ConvertForm";
            this.Load += new System.EventHandler(this.ConvertFormLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConvertFormFormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConvertFormHelpRequested);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Each status callback follows this pattern: from another thread it posts itself to the UI
        /// thread with BeginInvoke, so the caller never waits, and then runs again there.
        /// </summary>
        public void FatalError(string value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(FatalError), value);
            }
            else
            {
                // The handle is gone once the form is closed, so callbacks that arrive late are
                // dropped instead of touching disposed controls.
                if (IsHandleCreated)
                {
                    MessageBox.Show(value);
                    taskLabel.Text = Properties.Resources.StringImportCanceled;
                }
            }
        }

        /// <summary>
        /// Resets the per-patient bar to the range 0..value; ProcessedPatientImage adds one per
        /// image, so a value of 5 fills the bar after five calls.
        /// </summary>
        public void PatientImageCount(int value)
        {
            if (patientProgressBar.InvokeRequired)
            {
                BeginInvoke(new Action<int>(PatientImageCount), value);
            }
            else
            {
                if (patientProgressBar.IsHandleCreated)
                {
                    patientProgressBar.Maximum = value;
                    patientProgressBar.Minimum = 0;
                    patientProgressBar.Value = 0;
                    patientProgressBar.Refresh();
                }
            }
        }

        /// <summary>
        /// Days appear only when non-zero. For example, 1 day 2 h 3 m 4 s shows "1 Days 02:03:04",
        /// while 5 m 9 s shows "00:05:09".
        /// </summary>
        public void ProgressUpdate(TimeSpan elasped, TimeSpan remaining)
        {
            if (taskLabel.InvokeRequired)
            {
                BeginInvoke(new Action<TimeSpan, TimeSpan>(ProgressUpdate), elasped, remaining);
            }
            else
            {
                if (taskLabel.IsHandleCreated)
                {
                    taskLabel.Text =
                        String.Format(
                            "Time Elasped: {0}{1:d2}:{2:d2}:{3:d2}    Estimated Time Remaining: {4}{5:d2}:{6:d2}:{7:d2}"
                            , (elasped.Days == 0 ? String.Empty : elasped.Days + " Days ")
                            , elasped.Hours
                            , elasped.Minutes
                            , elasped.Seconds
                            , (remaining.Days == 0 ? String.Empty : remaining.Days + " Days ")
                            , remaining.Hours
                            , remaining.Minutes
                            , remaining.Seconds);
                }
            }
        }

		public void ProcessingPatientImage(string fileName)
		{
			if (patientProgressBar.InvokeRequired)
			{
				BeginInvoke(new Action<string>(ProcessingPatientImage), fileName);
			}
			else
			{
				if (statusPatientLabel.IsHandleCreated)
				{
					statusPatientLabel.Text = fileName;
					statusPatientLabel.Refresh();
				}
			}
		}

        /// <summary>
        /// Advances the per-patient bar by one image within the range that PatientImageCount set.
        /// </summary>
        public void ProcessedPatientImage()
        {
            if (patientProgressBar.InvokeRequired)
            {
                BeginInvoke(new Action(ProcessedPatientImage));
            }
            else
            {
                if (patientProgressBar.IsHandleCreated)
                {
                    patientProgressBar.Increment(1);
                    patientProgressBar.Refresh();
                }
            }
        }

        /// <summary>
        /// Same as PatientImageCount, but for the overall bar, whose range is the number of
        /// patients.
        /// </summary>
        public void PatientCount(int value)
        {
            if (summaryProgressBar.InvokeRequired)
            {
                BeginInvoke(new Action<int>(PatientCount), value);
            }
            else
            {
                if (summaryProgressBar.IsHandleCreated)
                {
                    summaryProgressBar.Maximum = value;
                    summaryProgressBar.Minimum = 0;
                    summaryProgressBar.Value = 0;
                    summaryProgressBar.Refresh();
                }
            }
        }

        public void ProcessingPatient(string patientName)
        {
            if (summaryProgressBar.InvokeRequired)
            {
                BeginInvoke(new Action<string>(ProcessingPatient), patientName);
            }
            else
            {
                if (statusSummaryLabel.IsHandleCreated)
                {
                    statusSummaryLabel.Text = patientName;
                    statusSummaryLabel.Refresh();
                }
            }
        }

        /// <summary>
        /// Advances the overall bar by one patient; ProcessingPatient only updates the text.
        /// </summary>
        public void ProcessedPatient()
        {
            if (summaryProgressBar.InvokeRequired)
            {
                BeginInvoke(new Action(ProcessedPatient));
            }
            else
            {
                if (summaryProgressBar.IsHandleCreated)
                {
                    summaryProgressBar.Increment(1);
                    summaryProgressBar.Refresh();
                }
            }
        }

        /// <summary>
        /// Any non-zero error, missing or failed-import counter in the Logger produces a single
        /// warning box. The counters are read before EndSession is called. The marker file is
        /// removed only for a run that was not cancelled, and the form then closes itself.
        /// </summary>
        public void ConversionComplete(bool wasCancelled)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(ConversionComplete), wasCancelled);
            }
            else
            {
                if (Logger.Instance.ErrorCount > 0 || Logger.Instance.ImageErrorCount > 0 || Logger.Instance.MissingImagesCount > 0 || Logger.Instance.MissingPatientCount > 0 || Logger.Instance.FailedImportImagesCount > 0)
                {
                    MessageBox.Show(this, Properties.Resources.StringConversionCompleteWithErrors, Properties.Resources.StringErrorTitle);
                }

                Logger.Instance.EndSession();
                ViewLogEntries();

                if (!wasCancelled)
                {
                    DeleteConversionNeededFile();
                }

                Close();
            }
        }

        /// <summary>
        /// Displays a LogViewer and brings it to the front; the method does not wait for it.
        /// </summary>
        private static void ViewLogEntries()
        {
            var viewer = new LogViewer();
            viewer.Show();
            viewer.Activate();
        }

        /// <summary>
        /// Removes ConvertDxImage.dat from the DEXIS folder and clears the DentrixExists
        /// preference. Any exception is logged instead of thrown, so ConversionComplete still
        /// closes the form. If the delete throws, the preference is left unchanged.
        /// </summary>
        private static void DeleteConversionNeededFile()
        {
            try
            {
                string dataPath = System.IO.Path.Combine(Properties.Settings.Default.DEXISPath, "ConvertDxImage.dat");

                if (System.IO.File.Exists(dataPath))
                {
                    System.IO.File.Delete(dataPath);
                }

                DEXISPreferences.PatientAdministration.DentrixExists = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Both buttons are disabled once the run starts. Start can only be clicked after
        /// Initialize has assigned _converter.
        /// </summary>
        private void StartButtonClick(object sender, EventArgs e)
        {
            _converter.Start();
            startButton.Enabled = false;
            closeButton.Enabled = false;
        }

        /// <summary>
        /// Opens PAT_DAT.DAT through the Dentrix ID library only to test it. A non-zero handle is
        /// closed at once and sets Global.checkDentrixIDDLL to 1. A zero handle changes nothing and
        /// shows no message. An exception asks the user whether to continue with the flag at 0.
        /// </summary>
        private void DentrixIDDllCheck()
        {
            try
            {
                uint loadedId = 0;
                string datFilePath = System.IO.Path.Combine(Properties.Settings.Default.DentrixPath, "PAT_DAT.DAT");
                loadedId = DentrixIDClass.DentrixId_Open(new System.Text.StringBuilder(datFilePath));

                // Close the database connection:
                if (loadedId != 0)
                {
                    DentrixIDClass.DentrixId_Close(loadedId);
                    Global.checkDentrixIDDLL = 1;
                }
            }
            catch (System.Exception)
            {
                string message = "The Dentrix database could not be opened, or DentrixId.Dll is not loadable. "
                                 + "This may be caused by a wrong Dentrix data path or by installing Dentrix G5 after Dentrix Converter.\r\n\r\nPress 'OK' for continuing conversion with orphaned IDs 'O_...', or press 'Cancel'.";

                DialogResult result = MessageBox.Show(message, "Dentrix database problem...",
                                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                if (result == DialogResult.OK)
                {
                    Global.checkDentrixIDDLL = 0;
                }
                else
                {
                    //Stop the conversion process
                    Global.checkDentrixIDDLL = 0;
                    // Cancel also sets the flag to 0 and then closes the form.
                    Close();
                }
            }
        }

        private void ConvertFormHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			var helpLauncher = new HelpLauncher(this);
			helpLauncher.ShowHelp(Properties.Resources.StringHelpPath);
		}

		/// <summary>
		/// The DLL check runs first on the UI thread, so its dialog appears before initialization
		/// starts. The slow provider setup runs on a background thread so the form can paint.
		/// IsBackground lets the process exit without waiting for that thread.
		/// </summary>
		private void ConvertFormLoad(object sender, EventArgs e)
		{
		    DentrixIDDllCheck();
            //Run in seperate thread to ensure form loads
            var thread = new System.Threading.Thread(Initialize) {IsBackground = true};
			thread.Start();
		}

		/// <summary>
		/// Runs off the UI thread, so every control change goes through Invoke, which blocks until
		/// the UI thread applies it. Each count is read from the provider before its Invoke call,
		/// so the provider queries stay on this thread.
		/// </summary>
		private void Initialize()
		{
			try
			{
				Invoke(new Action(() =>
					                  {
					                      startButton.Enabled = false;
					                  }));

				Invoke(new Action(() =>
					                  {
					                      taskLabel.Text =
					                          Properties.Resources.StringInitializing;
					                  }));

				// Uses the same data file path as DentrixIDDllCheck.
				var dataPath = System.IO.Path.Combine(Properties.Settings.Default.DentrixPath, "PAT_DAT.DAT");

				var provider = new PatientDataProviderFactory().GetProvider(Properties.Settings.Default.ConnectionString, dataPath, _pms, Logger.Instance);
				var patientCount = provider.PatientCount;

				this.Invoke(new Action(() => { patientsLabel.Text = patientCount + Properties.Resources.StringPatients; }));
				var imageCount = provider.ImageCount;
				this.Invoke(new Action(() =>
					                   { imagesLabel.Text = imageCount + Properties.Resources.StringImages; }));
				var seriesCount = provider.SeriesCount;
				this.Invoke(new Action(() =>{ seriesLabel.Text = seriesCount + Properties.Resources.StringSeries; }));
				var studiesCount = provider.StudyCount;
				this.Invoke(new Action(() =>{ studiesLabel.Text = studiesCount + Properties.Resources.StringStudies; }));
				var teethCount = provider.ToothNumberCount;
				this.Invoke(new Action(() => { teethLabel.Text = teethCount + Properties.Resources.StringTeeth; }));

				// Starts a log session here; ConversionComplete ends it.
				Logger.Instance.StartNewSession();

				// Copies the saved paths, import date range and options into the converter's
				// settings. SydaviaDataPath receives the DEXIS path, the same folder
				// DeleteConversionNeededFile uses.
				var converterSettings = new ConverterSettings
				{
					DentrixImagePath = Properties.Settings.Default.ImagesPath,
					DentrixMoviePath = Properties.Settings.Default.MoviesPath,
                    DentrixAudioPath = Properties.Settings.Default.AudioPath,
                    DentrixNotePath = Properties.Settings.Default.NotesPath,
					SydaviaDataPath = Properties.Settings.Default.DEXISPath,
					ImportAllImages = Properties.Settings.Default.ImportAllImages,
					ImportFromDate = Properties.Settings.Default.ImportFromDate,
					ImportToDate = Properties.Settings.Default.ImportToDate,
					SkipPatientsWithNoImages = Properties.Settings.Default.SkipPatientsWithNoImages,
					DentrixUsesFlippedViewMode = Properties.Settings.Default.DentrixUsesFlippedViewMode,
				};

				_converter = new Converter(this, Logger.Instance, provider, converterSettings);

				// Start is enabled only after _converter is assigned, so StartButtonClick always
				// has a converter. If any step above throws, the button stays disabled.
				Invoke(new Action(() =>
					                  {
					                      startButton.Enabled = true;
					                  }));

				this.Invoke(new Action(() => { taskLabel.Text = String.Empty; }));
			}
			catch (Exception ex)
			{
				// The error is shown through BeginInvoke, and only while the handle exists,
				// because this code runs on the background thread and the form may already be
				// gone. The lambda captures ex.
				Action action = () => 
				{
					MessageBox.Show(this, Properties.Resources.StringInitializationError + ex.Message, Properties.Resources.StringErrorTitle);
					Close();
				};
				if (IsHandleCreated) BeginInvoke(action);
			}
		}

		/// <summary>
		/// While a run is active, the user is asked whether to cancel. Stop may not end the run at
		/// once, so the close is refused as long as IsRunning is true. ConversionComplete calls
		/// Close again once the run ends.
		/// </summary>
		private void ConvertFormFormClosing(object sender, FormClosingEventArgs e)
		{
			if (_converter != null && _converter.IsRunning)
			{
				if (MessageBox.Show(this, Properties.Resources.StringCancelConversionMessage, Properties.Resources.StringCancelConversionTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					_converter.Stop();
					taskLabel.Text = Properties.Resources.StringAbortingConversion;
				}

				if (_converter.IsRunning)
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Closes the global DEXIS database handle if it is open and resets it to IntPtr.Zero, so a
		/// second click does not close it twice. The button's DialogResult of Cancel closes the
		/// dialog when it is shown modally.
		/// </summary>
		private void closeButton_Click(object sender, EventArgs e)
		{
			if (IntPtr.Zero != Global._mDexisDb)
			{
				NativeMethods.XdbClose(Global._mDexisDb);
				Global._mDexisDb = IntPtr.Zero;
			}
		}
	}
}
