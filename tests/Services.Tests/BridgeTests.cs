/*
 * Tests that run the patient bridge end to end. Each test either writes a bridge file, whose path
 * is passed as an "@" argument, or builds command-line switches, then hands them with a conflict
 * dialog to Example.Host.StartBridge. Each then checks the returned session and the stored
 * patient. Patients are first seeded by external id through PeopleTests.AddPatient, so a bridge's
 * PN line matches an existing record. Tests that open a session close it at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.PatientBridge;
using RalraTra.Unified_Core.Properties;

namespace Services.Tests
{
    /// <summary>
    /// The patient bridge as the host runs it (Example.Host): bridge file → conflicts with the
    /// datastore → conflict dialog → patient updated → session.
    /// </summary>
    [TestClass]
    public class BridgeTests
    {
        static string BridgeFile(params string[] lines)
        {
            // A fresh Guid name under Host.Root keeps repeated or concurrent runs from sharing a
            // bridge file; the first test asserts that the session deletes it.
            string file = Path.Combine(Host.Root, Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(file, lines);
            return file;
        }

        [TestMethod]
        public void BridgeFile_ConflictingPatient_ResolvedInDialog_PatientUpdated()
        {
            int id = PeopleTests.AddPatient("Ivo", "Jansen", "BR-7");
            using (var service = new UpdatePatientService(id, false))
            {
                // Storing an SSN first makes the stored value differ from the bridge's SS, so the
                // later check shows that a differing stored value survives when the user does not
                // pick it in the dialog.
                service.Patient.SSN = "111223333";
                Assert.AreEqual(EditablePatientServiceResult.Success, service.CommitChanges());
            }
            // The first line has no key, and the test reads it back as the window title. LN equals
            // the stored last name, so it raises no conflict. That is why the expected list at the
            // end holds five titles: first name, birth date, social, gender and dentist.
            string file = BridgeFile("Practice window", "PN=BR-7", "FN=Yvo", "LN=Jansen", "BD=19800215", "SS=999-88-7777", "SX=M", "DT=DR9");

            string[] shown = null;
            PatientBridgeSession session = null;
            using (var dialog = new PatientBridgeConflictDialog())
            {
                // The scripted steps record the listed conflict titles and pick only the
                // first-name row before pressing buttonResolved; the last argument starts the
                // bridge with this same dialog instance.
                Ui.WhenShown(f => f == dialog, f =>
                {
                    var list = Ui.Find<ListView>(f, "conflictList");
                    shown = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    // The user takes the bridge's first name: double click on its row.
                    var firstName = list.Items.Cast<ListViewItem>().Single(i => i.Text == PatientBridgeResources.StringConflictFirstNameTitle);
                    firstName.Selected = true;
                    Ui.Raise(list, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                    Ui.Find<Button>(f, "buttonResolved").PerformClick();
                }, () => session = Example.Host.StartBridge(new[] { "Example.exe", "@" + file, "ExtraoralGray" }, dialog));
            }

            // AreEquivalent ignores order, so this checks which conflicts were listed, not how the
            // dialog sorts them.
            CollectionAssert.AreEquivalent(new[] { PatientBridgeResources.StringConflictFirstNameTitle, PatientBridgeResources.StringConflictDateOfBirthTitle,
                PatientBridgeResources.StringConflictSocialTitle, PatientBridgeResources.StringConflictGenderTitle, PatientBridgeResources.StringConflictDentistTitle }, shown);
            Assert.AreEqual("Practice window", session.Parameters.WindowTitle);
            Assert.IsFalse(File.Exists(file), "the session removes the bridge file");
            using (var patient = DexPatient.GetPatientByID(id, PersonAccessType.None))
            {
                Assert.AreEqual("Yvo", patient.FirstName, "chosen in the dialog");
                Assert.AreEqual("111223333", patient.SSN, "a different stored value wins unless chosen");
                Assert.IsTrue(patient.DateOfBirth.Value == new DBDate(1980, 2, 15), "an empty stored value takes the bridge's");
                Assert.AreEqual(SexEnum.Male, patient.Sex);
                Assert.AreEqual(session.Provider.ID, patient.ProviderID);
                Assert.AreEqual("DR9", session.Provider.ExternalID, "the unknown dentist is created from its id");
            }
            session.Close();
        }

        [TestMethod]
        public void CommandLine_UnknownPatient_IsCreatedFromTheBridge()
        {
            // "NEW 5" is looked up afterwards as "NEW-5". -A4 yields AcquireTeeth 4 and -XT the
            // Tooth x-ray screen, as the asserts check.
            var session = Example.Host.StartBridge(new[] { "Example.exe", "-P", "NEW 5", "-F", "Lia", "-L", "Moss", "-A4", "-XT" }, new PatientBridgeConflictDialog());
            Assert.AreEqual(4, session.Parameters.AcquireTeeth);
            Assert.AreEqual(PatientBridgeCommands.XRayScreenEnum.Tooth, session.Parameters.XRayScreen);
            using (var patient = DexPatient.GetPatientByExternalId("NEW-5"))
            {
                Assert.AreEqual("Moss", patient.LastName);
                Assert.AreEqual(session.Patient.ID, patient.ID);
            }
            session.Close();
        }

        [TestMethod]
        public void CommandLine_WithoutPatientId_IsRefused()
        {
            // Without -P, Parse reports the parameters invalid, and StartBridge refuses the same
            // arguments with ArgumentException; a bare "debug" argument is valid without any id.
            var parameters = PatientBridgeCommands.Parse(new[] { "Example.exe", "-F", "Lia" }, new SimpleFileLoader());
            Assert.IsFalse(parameters.IsValid);
            Assert.ThrowsException<ArgumentException>(() => Example.Host.StartBridge(new[] { "Example.exe", "-F", "Lia" }, new PatientBridgeConflictDialog()));
            Assert.IsTrue(PatientBridgeCommands.Parse(new[] { "Example.exe", "debug" }, new SimpleFileLoader()).IsValid, "a debug launch needs no id");
        }

        [TestMethod]
        public void Conflicts_ThatAllAllowIt_AreResolvedWithoutTheDialog()
        {
            int id = PeopleTests.AddPatient("Noa", "Pike", "BR-8");
            string file = BridgeFile("PN=BR-8", "FN=Noa", "LN=Pike", "MI=Q");
            // The dialog is never scripted here, so reaching the asserts shows that the
            // middle-name conflict was settled without user input.
            var session = Example.Host.StartBridge(new[] { "Example.exe", "@" + file }, new PatientBridgeConflictDialog());
            Assert.AreEqual("Q", session.Patient.MiddleName);
            using (var patient = DexPatient.GetPatientByID(id, PersonAccessType.None))
                Assert.AreEqual("Q", patient.MiddleName);
            session.Close();
        }

        [TestMethod]
        public void OverviewSession_StayingInOverview_KeepsItsPatient()
        {
            PeopleTests.AddPatient("Ola", "Rask", "BR-9");
            var session = Example.Host.StartBridge(new[] { "Example.exe", "@" + BridgeFile("PN=BR-9"), "Overview" }, new PatientBridgeConflictDialog());
            var patient = session.Patient;
            // Reapplying Overview mode must keep the very same patient instance, which AreSame
            // checks, not just an equal one.
            session.UpdatePatientAccess(SYDAVIALaunchMode.Overview);
            Assert.AreSame(patient, session.Patient);
            session.Close();
        }
    }
}
