using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DexBusinessObjects;
using RalraTra.Dicom.Pacs;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.DEXISSpecific.ExternalHooks;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels;
using RalraTra.Unified_Core.Properties;

namespace Services.Tests
{
    /// <summary>
    /// Sibling programs, external application hooks, the claims monitor, DICOM server
    /// settings with their verification, and the PDF help. (Printing: PrintingTests. The
    /// system-info export needs WMI, which Mono lacks: not run here.)
    /// </summary>
    [TestClass]
    public class HooksTests
    {
        /// <summary>
        /// A stand-in program: a script that writes its arguments to its output file.
        /// </summary>
        static string StandIn(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" > \"" + path + ".out\"\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        [TestMethod]
        public void LaunchDexWrite_StartsTheSiblingWithPatientAndFile()
        {
            string folder = Path.Combine(Host.Root, "programs");
            string program = StandIn(folder, "dexwrt.exe");
            var process = new ProcessLauncher { WorkingDirectory = folder }.LaunchDexWrite("42", "/tmp/x ray.png");
            Assert.IsTrue(process.WaitForExit(20000));
            Assert.AreEqual("-P 42 -O /tmp/x ray.png", File.ReadAllText(program + ".out").Trim());
        }

        [TestMethod]
        public void PreludeHook_FillsIdAndDirTemplate()
        {
            string program = StandIn(Path.Combine(Host.Root, "hooks"), "prelude.sh");
            DEXISPreferences.DEXIS.Preludeprog = "Prelude";
            DEXISPreferences.ExternalProgram["Prelude"] = new ExternalApplicationSection.ExternalCommand("Prelude") { Command = program + " <id> <dir>", Wait = true };
            int id = PeopleTests.AddPatient("Olga", "Quist", "HK-3");
            using (var patient = DexPatient.GetPatientByID(id, RalraTra.DataLayer.PersonAccessType.None))
            {
                var launcher = new ExternalApplicationLauncher();
                launcher.Details += (s, e) => { e.Patient = patient; e.PatientImagesPath = "/data/HK-3"; };
                launcher.Prelude();
            }
            Assert.AreEqual("HK-3 /data/HK-3", File.ReadAllText(program + ".out").Trim());
        }

        [TestMethod]
        public void ClaimsFile_MarkedReady_IsPickedUp()
        {
            string claims = Path.Combine(Host.DataDirectory, "claims");
            Directory.CreateDirectory(claims);
            var monitor = new DEXClaimMonitor(Host.DataDirectory);
            var ready = new ManualResetEvent(false);
            monitor.ClaimModified += (s, e) => { if (e.HasClaims) ready.Set(); };
            File.WriteAllText(Path.Combine(claims, "claim1.ini"), "[DEXIS]\nclaim=pending\n");
            monitor.CheckNow();
            Assert.IsFalse(ready.WaitOne(0), "a pending claim is not ready");
            File.WriteAllText(Path.Combine(claims, "claim1.ini"), "[DEXIS]\nclaim=Ready\n");
            Assert.IsTrue(ready.WaitOne(15000));
        }

        /// <summary>
        /// The DICOM/PACS page adds a server through its dialog: verified by the simulator with a
        /// long timeout (it fails, and the message tells the error) and a short one (it answers),
        /// then saved with the page.
        /// </summary>
        [TestMethod]
        public void DicomServer_AddedOnThePage_VerifiedBySimulator_AndSaved()
        {
            DEXISPreferences.DicomPacs.VerificationScuClass = typeof(VerificationSimulator).FullName;
            var answers = new List<string>();
            using (var form = new Form())
            using (var panel = new DicomPacsPanel())
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                form.Controls.Add(panel);
                form.Show();
                panel.LoadSettings();
                timer.Tick += (s, e) =>
                {
                    // The user fills in the server and verifies it, reads and closes each
                    // answer, then presses OK.
                    var dialog = Application.OpenForms.OfType<DicomServerDialog>().FirstOrDefault(f => f.Visible);
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f != form && f != dialog);
                    if (box != null) { answers.Add(Ui.MessageText(box)); box.Close(); return; }
                    if (dialog == null || !Ui.Find<Button>(dialog, "VerifyServer_button").Enabled) return;
                    if (answers.Count == 2) { timer.Stop(); Ui.Find<Button>(dialog, "OK_button").PerformClick(); return; }
                    dialog.FriendlyName = "Archive"; dialog.Peer = "localhost"; dialog.Port = "104"; dialog.AETitle = "ARCHIVE";
                    dialog.Timeout = answers.Count == 0 ? "11" : "10";
                    Ui.Find<Button>(dialog, "VerifyServer_button").PerformClick();
                };
                timer.Start();
                Ui.Find<Button>(panel, "AddServer_button").PerformClick();
                Ui.WhenShown(f => f != form, f => f.Close(), panel.SaveSettings);
            }
            StringAssert.Contains(answers[0], string.Format(Resources.StringDicomServerDialog_VerificationWorkerCompleted_Unknown_Exception, "Simulated failure of the verification"));
            StringAssert.Contains(answers[1], string.Format(Resources.StringDicomServerDialog_VerificationWorkerCompleted_Server_Answered, "Archive", "localhost", "104", "ARCHIVE"));
            var saved = DexisDicomServer.GetServerByName("Archive");
            Assert.AreEqual("localhost", saved.Peer);
            Assert.AreEqual(104, saved.Port);
        }

        /// <summary>
        /// F1 on a control looks its bookmark up in Bookmarks.xml beside the program and opens the
        /// manual at that page. Under Mono no desktop opener takes the manual's address, so the
        /// launch ends in the viewer-not-found message; without Bookmarks.xml it ends before that.
        /// </summary>
        [TestMethod]
        public void F1_ReadsTheBookmarksAndOpensTheManual()
        {
            string bookmarkFile = Path.Combine(Application.StartupPath, PDFHelpProvider.BookmarkFileName);
            try
            {
                using (var file = File.Create(bookmarkFile))
                    new BookmarkDictionary { { "EditReferrerDialog", 7 } }.Serialize(file);
                Assert.AreEqual(Resources.StringAcrobatReaderNotFound, PressF1());
                File.Delete(bookmarkFile);
                Assert.AreEqual(Resources.StringCantOpenBookmarkFile, PressF1());
            }
            finally
            {
                File.Delete(bookmarkFile);
            }
        }

        static string PressF1()
        {
            string message = null;
            using (var service = new NewReferrerService())
            using (var dialog = new EditReferrerDialog { ReferrerService = service })
                Ui.WhenShown(f => true, box => { message = Ui.MessageText(box).Split('\n')[1]; box.Close(); },
                    () => Ui.Raise(Ui.Find<TextBox>(dialog, "textBoxCity"), "OnHelpRequested", new HelpEventArgs(Point.Empty)));
            return message;
        }
    }
}
