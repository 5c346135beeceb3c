/*
 * Drives DentrixConverter over a prepared practice folder, both as a separate process and
 * in-process. StartProgram runs DentrixConverter.exe under mono and finds its main window through
 * xdotool, which the window and F1 tests use to look for buttons and send keys, killing the
 * process in a finally. The form tests create MainForm, ConfigurationForm and LogViewer directly
 * and use the PracticeFixture helpers Find and Answering to reach controls and collect what each
 * action showed. The conversion test runs a Converter to completion, follows it through the Status
 * class and checks the text of the logs it wrote. Settings.Default is shared state, so the tests
 * that change it save or reload it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DentrixConverter.Conversion;
using DentrixConverter.DataProvider;
using DentrixConverter.Misc;
using DentrixConverter.Properties;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DentrixConverter.Tests.PracticeFixture;

namespace DentrixConverter.Tests
{
    /// <summary>
    /// DentrixConverter over the practice data of stubs/PracticeData.
    /// </summary>
    [TestClass]
    public class ConverterJobTests
    {
        /// <summary>
        /// The main window's title, matched exactly by the xdotool searches.
        /// </summary>
        const string Title = "DenTrix to DEX Image Converter";

        /// <summary>Starts DentrixConverter.exe in the start folder; returns it and its main window.</summary>
        static Process StartProgram(out string window)
        {
            // The exe path is quoted so it stays one argument to mono; the working folder is
            // StartFolder, the same folder later used for the DEXIS path and the help file.
            var program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "DentrixConverter.exe") + "\"")
            { UseShellExecute = false, WorkingDirectory = StartFolder });
            // --sync waits until the window exists, and the ^ and $ anchors make the pattern match
            // the whole title only; if no window appears the output is empty, which the first test
            // asserts against.
            window = Xdotool("search --sync --onlyvisible --name \"^" + Title + "$\"");
            return program;
        }

        static string Xdotool(string arguments)
        {
            // timeout 30 caps each xdotool call at 30 seconds so a --sync search for a window that
            // never shows cannot hang the test; the result is the trimmed standard output, such as
            // window IDs.
            using (var xdotool = Process.Start(new ProcessStartInfo("timeout", "30 xdotool " + arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = xdotool.StandardOutput.ReadToEnd().Trim();
                xdotool.WaitForExit();
                return output;
            }
        }

        [TestMethod]
        public void MainWindowOpensWithItsChoices()
        {
            string window;
            using (Process program = StartProgram(out window))
            {
                try
                {
                    Assert.AreNotEqual("", window);
                    // Each button text is searched as a visible window of that exact name; an
                    // empty result fails with the button's name as the message.
                    foreach (string button in new[] { "Settings", "Convert", "View Log", "Help", "Exit" })
                        Assert.AreNotEqual("", Xdotool("search --onlyvisible --name \"^" + button + "$\""), button);
                }
                finally
                {
                    // Killed in finally so the program does not stay open when an assertion fails.
                    program.Kill();
                }
            }

            using (var form = new MainForm())
            {
                // Answering collects what was shown during the action, as the later comparisons
                // with "Error: ..." strings show; opening the form must show nothing.
                Assert.AreEqual(0, Answering(form.Show).Count);
                var choice = Find<ComboBox>(form, "practiceComboBox");
                // The combo box must list every PracticeManagementSystemEnum value in the order
                // Enum.GetValues gives, compared element by element.
                CollectionAssert.AreEqual(Enum.GetValues(typeof(PracticeManagementSystemEnum)), choice.Items);
                // Convert waits for the imaging database that accepted settings open; the SDK
                // stand-in refuses the access key, so it never opens here.
                List<string> shown = Answering(() => Find<Button>(form, "convertButton").PerformClick());
                CollectionAssert.AreEqual(new[] { "Error: " + Resources.StringNoPath }, shown);
            }
        }

        [TestMethod]
        public void SettingsListDatabasesCheckFoldersAndStopAtTheAccessKey()
        {
            string images = Path.Combine(Data, "Images");
            using (var form = new ConfigurationForm(PracticeManagementSystemEnum.Dentrix))
            {
                // Loading finds the SDK library in the start folder and gives it the access key.
                Assert.AreEqual(0, Answering(form.Show).Count);
                // The server name is the first part of ConnectionString with its "Data Source="
                // prefix cut off, e.g. "Data Source=srv;Initial Catalog=x" gives "srv".
                Find<ComboBox>(form, "serverComboBox").Text = ConnectionString.Split(';')[0].Substring("Data Source=".Length);
                var databases = Find<ComboBox>(form, "databaseComboBox");
                // Focusing the database box fills it from the server without showing any message;
                // ViperData must be among the names found.
                Assert.AreEqual(0, Answering(() => databases.Focus()).Count);
                CollectionAssert.Contains(databases.Items, "ViperData");
                databases.Text = "ViperData";

                Find<TextBox>(form, "imagesPathTextBox").Text = images;
                Find<TextBox>(form, "audioPathTextBox").Text = Path.Combine(Data, "Audio");
                // The notes path is empty, the data path points at a missing folder and from is
                // set equal to to, so Test reports three problems in one message.
                Find<TextBox>(form, "notesPathTextBox").Text = "";
                Find<TextBox>(form, "dentrixDataPathTextBox").Text = Path.Combine(Data, "missing");
                Find<RadioButton>(form, "RadioButtonDateRangeImages").Checked = true;
                var from = Find<DateTimePicker>(form, "DatePickerFrom");
                DateTime to = Find<DateTimePicker>(form, "DatePickerTo").Value;
                from.Value = to;
                var test = Find<Button>(form, "testButton");
                List<string> shown = Answering(test.PerformClick);
                Assert.AreEqual(1, shown.Count, string.Join("|", shown));
                // The single message joins the invalid-path text, one line per bad path (the empty
                // notes path, then the missing data path) and the date rule; equal dates count as
                // not earlier.
                Assert.AreEqual("Error: " + Resources.StringInvalidDataPaths + Environment.NewLine + "Notes " + Environment.NewLine + "Data " + Path.Combine(Data, "missing") + Environment.NewLine + "The \"from\" date must be earlier than the \"to\" date.", shown[0]);

                Find<TextBox>(form, "notesPathTextBox").Text = Path.Combine(Data, "Notes");
                Find<TextBox>(form, "dentrixDataPathTextBox").Text = Data;
                // With valid folders and from a day before to, Test shows only the verified
                // message.
                from.Value = to.AddDays(-1);
                CollectionAssert.AreEqual(new[] { "Message: " + Resources.StringSettingsVerifiedMessage }, Answering(test.PerformClick));

                // Accepting asks the database SDK first; it refuses the access key.
                string connection = Settings.Default.ConnectionString;
                CollectionAssert.AreEqual(new[] { "DENTRIXtoDEX: Failed to open Dexis data base" }, Answering(Find<Button>(form, "okButton").PerformClick));
                // The refused OK leaves the dialog open, the saved connection string unchanged and
                // the database handle at zero.
                Assert.AreEqual(DialogResult.None, form.DialogResult);
                Assert.AreEqual(connection, Settings.Default.ConnectionString);
                Assert.AreEqual(IntPtr.Zero, Global._mDexisDb);
            }

            // What the form's fields wrote into the settings is kept across a save.
            Assert.AreEqual(images, Settings.Default.ImagesPath);
            Settings.Default.Save();
            Settings.Default.ImagesPath = "";
            Settings.Default.Reload();
            Assert.AreEqual(images, Settings.Default.ImagesPath);
            Assert.AreEqual("ViperData", Settings.Default.LatestDBName);
        }

        [TestMethod]
        public void SettingsShowTheSavedImportChoices()
        {
            // Set in memory before the form opens, so what the form shows must come from
            // Settings.Default.
            Settings.Default.ImportAllImages = false;
            Settings.Default.ImportFromDate = new DateTime(2020, 1, 2);
            Settings.Default.ImportToDate = new DateTime(2021, 3, 4);
            Settings.Default.SkipPatientsWithNoImages = true;
            Settings.Default.DentrixUsesFlippedViewMode = true;
            try
            {
                using (var form = new ConfigurationForm(PracticeManagementSystemEnum.Dentrix))
                {
                    Assert.AreEqual(0, Answering(form.Show).Count);
                    Assert.IsTrue(Find<RadioButton>(form, "RadioButtonDateRangeImages").Checked);
                    Assert.AreEqual(new DateTime(2020, 1, 2), Find<DateTimePicker>(form, "DatePickerFrom").Value);
                    Assert.AreEqual(new DateTime(2021, 3, 4), Find<DateTimePicker>(form, "DatePickerTo").Value);
                    Assert.IsTrue(Find<CheckBox>(form, "CheckBoxSkipPatientsWithNoImages").Checked);
                    Assert.IsTrue(Find<RadioButton>(form, "radioButtonDentrixUsesFlippedViewMode").Checked);
                }
            }
            finally
            {
                // Reload drops the unsaved values set above, so later tests see the saved settings
                // again.
                Settings.Default.Reload();
            }
        }

        /// <summary>
        /// Receives the converter's progress calls: keeps the counts the test checks, fails the
        /// test on a fatal error and sets Done on completion, which the test waits on.
        /// </summary>
        class Status : IConvertStatusUpdate
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            /// <summary>
            /// Null until ConversionComplete runs, so false afterwards means it ran and was not
            /// cancelled.
            /// </summary>
            public bool? Cancelled;
            /// <summary>
            /// Patients is set from PatientCount, Processed counts ProcessedPatient calls and
            /// Estimates counts ProgressUpdate calls.
            /// </summary>
            public int Patients, Processed, Estimates;

            public void ConversionComplete(bool wasCancelled) { Cancelled = wasCancelled; Done.Set(); }
            public void FatalError(string s) { Assert.Fail(s); }
            public void ProcessingPatient(string patientName) { }
            public void ProcessedPatient() { Processed++; }
            public void PatientCount(int count) { Patients = count; }
            public void ProcessingPatientImage(string fileName) { }
            public void ProcessedPatientImage() { }
            public void PatientImageCount(int images) { }
            public void ProgressUpdate(TimeSpan elasped, TimeSpan remaining) { Estimates++; }
        }

        /// <summary>
        /// Reads a whole log file as text for the Contains checks.
        /// </summary>
        static string Log(string fileName)
        {
            return File.ReadAllText(fileName);
        }

        [TestMethod]
        public void ConversionReadsThePracticeDataAndLogsEachPatient()
        {
            // Begun behind the licence gate: the imaging database stays closed (Global._mDexisDb is
            // zero), so every write into it fails at the SDK stand-in and is logged.
            IPatientDataProvider provider = new PatientDataProviderFactory().GetProvider(ConnectionString, Path.Combine(Data, "PAT_DAT.DAT"), PracticeManagementSystemEnum.Dentrix, Logger.Instance);
            // StartNewSession comes before the run and EndSession after Done, so the log files
            // read below are this session's.
            Logger.Instance.StartNewSession();
            var status = new Status();
            // ImportAllImages takes every image whatever its date; SydaviaDataPath is the start
            // folder, which the summary reports as the DEXIS path.
            var converter = new Converter(status, Logger.Instance, provider, new ConverterSettings
            {
                DentrixImagePath = Path.Combine(Data, "Images"),
                DentrixAudioPath = Path.Combine(Data, "Audio"),
                DentrixNotePath = Path.Combine(Data, "Notes"),
                SydaviaDataPath = StartFolder,
                ImportAllImages = true
            });
            converter.Start();
            // Waits up to 60 seconds for ConversionComplete to set Done.
            Assert.IsTrue(status.Done.WaitOne(60000), "the conversion did not end");
            Logger.Instance.EndSession();

            Assert.AreEqual(false, status.Cancelled);
            Assert.AreEqual(5, status.Patients);
            Assert.AreEqual(5, status.Processed);
            Assert.AreEqual(1, status.Estimates, "the time estimate comes every fifth patient");
            string summary = Log(Logger.Instance.SummaryLogfilename);
            // Each expected line is checked as a substring of the summary; the double spaces after
            // the colons are part of the expected text.
            foreach (string line in new[] { "Patient count:  5", "Study count:  4", "Series count:  6", "Image count:  9", "Teeth count:  3", "Tooth numbering scheme:  UnitedStates", "DEXIS Path:  " + StartFolder, "Result:  Completed", "Patients added:  5" })
                StringAssert.Contains(summary, line);

            // The long practice id has no id library to resolve it, so the patient is orphaned.
            string errors = Log(Logger.Instance.ErrorsLogfilename);
            // All five patients appear as not added, matching the 5 counted and processed above.
            foreach (string id in new[] { "O_1", "102", "103", "104", "105" })
                StringAssert.Contains(errors, id + " not added.");
            StringAssert.Contains(Log(Logger.Instance.InfoLogfilename), "Provider not transferred");

            // Every picture is looked for under each extension in turn; only the absent one is
            // missing under all three. (Under Mono the step after loading, the business-object
            // bitmap, needs WPF, so no image gets further and each is logged as an image error.)
            string missing = Log(Logger.Instance.MissingImageLogfilename);
            foreach (string image in new[] { "IMG00001.VNS", "IMG00004.VNS", "IMG00008.org" })
                Assert.IsFalse(missing.Contains(image), image);
            // IMG00006 is the one listed as missing, and it is also logged as not converted.
            StringAssert.Contains(missing, "IMG00006.r16 not found.");
            StringAssert.Contains(Log(Logger.Instance.ImageErrorLogfilename), "Image IMG00006 not converted.");
            // The movie is reported in the warning log rather than the error log.
            StringAssert.Contains(Log(Logger.Instance.WarningLogfilename), "MOV00007 of type(Movie) not converted.");
        }

        [TestMethod]
        public void LogViewerShowsTheRunsLogs()
        {
            // A session's folder is named to the second; the run gets one of its own.
            Thread.Sleep(1100);
            Logger.Instance.StartNewSession();
            // One line each goes to the summary and error logs, to be found in the viewer's tabs.
            Logger.Instance.Log(LogType.Summary, "Patient count:  5");
            Logger.Instance.Log(LogType.Error, "105 not added.");
            Logger.Instance.EndSession();

            using (var viewer = new LogViewer())
            {
                viewer.Show();
                Assert.AreEqual(Resources.StringLogViewerTitle, viewer.Text);
                var tabs = Find<TabControl>(viewer, "logTabControl");
                // The viewer shows one tab per log, eight in all, with the summary first and
                // errors third.
                Assert.AreEqual(8, tabs.TabPages.Count);
                Assert.AreEqual("summary.log", tabs.TabPages[0].Text);
                Assert.AreEqual("Patient count:  5", tabs.TabPages[0].Controls[0].Text.Trim());
                Assert.AreEqual("errors.log", tabs.TabPages[2].Text);
                // Only the end of the error line is compared, since the logged line carries text
                // before the message ending in ": ".
                StringAssert.EndsWith(tabs.TabPages[2].Controls[0].Text.Trim(), ": 105 not added.");
            }
        }

        [TestMethod]
        public void F1AsksTheSystemToOpenTheHelpFile()
        {
            // The help file here is a script, which the system opens by running it.
            string help = Path.Combine(StartFolder, Resources.StringHelpPath);
            // The script writes the path it was run as ($0) into opened.txt, so the file's content
            // shows which file the system opened.
            string opened = Path.Combine(Root, "opened.txt");
            File.WriteAllText(help, "#!/bin/sh\necho \"$0\" > \"" + opened + "\"\n");
            // Made executable through Run, since the system opens this help file by running it.
            Run("chmod", "+x \"" + help + "\"");
            string window;
            using (Process program = StartProgram(out window))
            {
                try
                {
                    Xdotool("key --window " + window + " F1");
                    // Polls up to 40 times at 250 ms, about 10 seconds, for the script to have
                    // written its file.
                    for (int i = 0; i < 40 && !File.Exists(opened); i++) Thread.Sleep(250);
                }
                finally
                {
                    program.Kill();
                }
            }
            // The recorded path must be the help file itself, joined from StartFolder and
            // StringHelpPath.
            Assert.AreEqual(help, File.ReadAllText(opened).Trim());
        }
    }
}
