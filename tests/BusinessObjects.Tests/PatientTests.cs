/*
 * Drives patients through DexPatient and DexNarrowPatient on a fresh datastore. It covers locked
 * adding, external id assignment and normalization, counts with and without hidden patients,
 * paging and index lookups, edit and update, remove and restore, and a delete that also takes the
 * patient's report file. A last test checks that editing the settings of a PatientBo added to the
 * main datastore sets Changed.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;

namespace BusinessObjects.Tests
{
    /// <summary>Patients through RalraTra.DexBusinessObjects's facade over the SQL stand-in.</summary>
    [TestClass]
    public class PatientTests
    {
        [TestMethod]
        public void PatientsAreKeptListedLockedRemovedAndDeleted()
        {
            var factory = Datastores.Create("Patients");
            DexLayer.DefaultFactory = factory;

            int adaId;
            using (var ada = new DexPatient { FirstName = "Ada", LastName = "Lovelace", DateOfBirth = new DBDate(1815, 12, 10), Sex = SexEnum.Female })
            {
                // The new patient keeps a ReadWrite lock until it is disposed, so Delete fails
                // inside this block and the lock list is empty after it.
                DexPatient.AddToDatastore(ada);
                adaId = ada.ID;
                // With no external id given, the first patient in an empty datastore gets 1.
                Assert.AreEqual("1", ada.ExternalID, "the next external id of an empty datastore");
                Assert.IsTrue(ada.OwnsLockFor(PersonAccessType.ReadWrite));
                Assert.AreEqual(adaId, DexPatient.GetAllLockedPatients().Single().Id);
                // The harmless mistake: a locked patient is not deleted.
                Assert.ThrowsException<Exception>(() => DexPatient.Delete(adaId));
            }
            Assert.IsFalse(DexPatient.GetAllLockedPatients().Any(), "disposing releases the lock");

            using (var bob = new DexPatient { FirstName = "Bob", LastName = "Babbage", ExternalID = " 00042 " })
                DexPatient.AddToDatastore(bob);
            using (var eve = new DexPatient { FirstName = "Eve", LastName = "Adams", Hidden = true })
                DexPatient.AddToDatastoreReadOnly(eve);
            // Eve was added without an id and took 43, one past Bob's 42, so the next free id is
            // 44.
            Assert.AreEqual("44", PatientBo.GetNextExternalID(factory));
            // The hidden patient counts only when hidden patients are included: 2 without, 3 with.
            Assert.AreEqual(2, DexPatient.GetPatientCount(false));
            Assert.AreEqual(3, DexPatient.GetPatientCount(true));

            // With the hidden patient, last names sort as Adams, Babbage, Lovelace; starting at
            // zero-based index 1 and taking 2 gives the last two.
            var page = DexNarrowPatient.GetPatientsInRange(true, 1, 2).Select(p => p.LastName).ToArray();
            CollectionAssert.AreEqual(new[] { "Babbage", "Lovelace" }, page);
            Assert.AreEqual(1, DexNarrowPatient.GetPatientIndexByExternalId(true, "42"));
            // Without the hidden patient, Babbage comes first, at index 0.
            Assert.AreEqual(0, DexNarrowPatient.GetPatientIndexByFullName(false, "babbageb"));

            // "042" finds the patient stored as 42, so lookups normalize the id too.
            using (var bob = DexPatient.GetPatientByExternalId("042", PersonAccessType.ReadWrite))
            {
                Assert.AreEqual("Bob", bob.FirstName);
                bob.Comments = "allergic";
                bob.Update();
            }
            using (var ada = DexPatient.GetPatientByID(adaId, PersonAccessType.ReadWrite))
            {
                Assert.AreEqual(new DBDate(1815, 12, 10), ada.DateOfBirth);
                Assert.AreEqual(SexEnum.Female, ada.Sex);
                // Remove keeps the record: it is still read by id below, marked Removed, with a
                // new external id.
                ada.Remove();
            }
            Assert.AreEqual("allergic", DexPatient.GetPatientByExternalId("42", PersonAccessType.None).Comments);
            Assert.AreEqual(1, DexPatient.GetPatientCount(false));
            Assert.IsFalse(DexPatient.GetNonRemovedPatients().Any(p => p.ID == adaId));
            using (var ada = DexPatient.GetPatientByID(adaId, PersonAccessType.None))
            {
                Assert.IsTrue(ada.Removed);
                Assert.AreNotEqual("1", ada.ExternalID, "a removed patient frees its external id");
                ada.Restore();
            }
            // Restore brings the visible count back to 2.
            Assert.AreEqual(2, DexPatient.GetPatientCount(false));

            var report = new DexReport(adaId, "pdf");
            DexReport.AddToDatastore(report);
            string letter = Path.Combine(Datastores.Root, "ada.pdf");
            File.WriteAllText(letter, "dear colleague");
            Assert.IsTrue(report.CopyFromFile(letter));

            // No lock is held any more, so this delete goes through.
            DexPatient.Delete(adaId);
            Assert.IsNull(DexPatient.GetPatientByID(adaId, PersonAccessType.None));
            Assert.IsFalse(DexReport.GetAllReports().Any() || File.Exists(report.FileName), "the patient's reports go with the patient");
            // Bob and the hidden Eve remain.
            Assert.AreEqual(2, DexPatient.GetAllPatients().Count());
        }

        [TestMethod]
        public void ExternalIdsAreNormalizedBeforeTheyAreStoredOrLookedUp()
        {
            Assert.AreEqual("42", DexPatient.GetNormalizedExternalId(" 00042 "));
            Assert.AreEqual("0", DexPatient.GetNormalizedExternalId("000"));
            Assert.AreEqual("000123", DexPatient.GetNormalizedExternalId("000123"));
            Assert.AreEqual("AB_C_D", DexPatient.GetNormalizedExternalId("ab.c d"));
            // Null comes back as an empty string, not as null.
            Assert.AreEqual(string.Empty, DexPatient.GetNormalizedExternalId(null));
        }

        [TestMethod]
        public void EditsInsideNewSettingsMarkThePatientChanged()
        {
            // The patient starts with new, empty DBSettings.
            var patient = new PatientBo { Settings = new DBSettings() };
            PatientBo.AddToDatastoreReadOnly(Datastores.Main, patient);
            // A change made inside the settings object is expected to mark the owning patient
            // changed.
            patient.Settings.SetInt("LastLaunchMode", 2);
            Assert.IsTrue(patient.Changed);
        }
    }
}
