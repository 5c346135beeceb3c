/*
 * Fills a source datastore through the Dex facade with a patient linked to a provider and a
 * referrer, holding an image, a movie and a report file. ConvertDB then copies it into a second,
 * empty datastore, and the copy is read back through the target's business-object classes. The
 * checks compare values and links rather than ids, because the filler patient, added and later
 * deleted in the source, shifts the source ids away from the target's. The source still holds its
 * one patient afterwards.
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
    /// <summary>ConvertDB copies a whole datastore into another.</summary>
    [TestClass]
    public class ConvertDBTests
    {
        [TestMethod]
        public void ConvertAllCopiesEveryRecordWithItsLinks()
        {
            var from = Datastores.Create("ConvertFrom");
            var to = Datastores.Create("ConvertTo");
            // The Dex calls below use DefaultFactory, so they all write into the source.
            DexLayer.DefaultFactory = from;
            // Filler records so that the ids in the two datastores differ.
            using (var filler = new DexPatient { LastName = "Filler" }) DexPatient.AddToDatastoreReadOnly(filler);
            using (var provider = new DexProvider { LastName = "Hopper", PracticeName = "Harbour" }) DexProvider.AddToDatastore(provider);
            using (var referrer = new DexReferrer { LastName = "Turing" }) DexReferrer.AddToDatastore(referrer);
            // Single holds because both datastores were created empty.
            int providerId = DexProvider.GetAllProviders().Single().ID, referrerId = DexReferrer.GetAllReferrers().Single().ID;
            int patientId;
            using (var patient = new DexPatient { FirstName = "Lise", LastName = "Meitner", ExternalID = "77", ProviderID = providerId, ReferrerID = referrerId })
            {
                DexPatient.AddToDatastoreReadOnly(patient);
                patientId = patient.ID;
            }
            var taken = new DateTime(2023, 1, 2, 9, 0, 0);
            DexImage.AddToDatastore(new DexImage { PatientID = patientId, AcquisitionDate = taken, ImageCategory = ImageCategory.Photo, Description = "smile" });
            DexMovie.AddToDatastore(new DexMovie { PatientID = patientId, AcquisitionDate = taken, Description = "clip" });
            var report = new DexReport(patientId, "pdf");
            DexReport.AddToDatastore(report);
            // The report's content comes from a file written under the test root.
            string letter = Path.Combine(Datastores.Root, "referral.pdf");
            File.WriteAllText(letter, "referral");
            Assert.IsTrue(report.CopyFromFile(letter));
            DexPatient.Delete(DexPatient.GetPatientByExternalId("1", PersonAccessType.None).ID);

            // Copies from the first factory into the second.
            new ConvertDB(from, to).ConvertAll();

            var copied = PatientBo.GetAllPatients(to).Single();
            Assert.AreEqual("77", copied.ExternalId);
            Assert.AreEqual("Hopper", ProviderBo.GetProviderById(copied.DefaultProviderId.Value, to, PersonAccessType.None).Names[DBName.NameType.PUBLIC].LastName);
            Assert.AreEqual("Turing", ReferrerBo.GetAllReferrers(to).Single(r => r.Id == copied.DefaultReferrerId).Names[DBName.NameType.PUBLIC].LastName);
            var study = StudyBo.GetAllStudiesForPatient(copied.Id, to).Single();
            var series = SeriesBo.GetAllSeriesForStudy(study.Id, to).ToArray();
            // One study with two series is expected, and the image belongs to one of them.
            Assert.AreEqual(2, series.Length);
            var image = ImageBo.GetAllImagesForPatient(copied.Id, to).Single();
            Assert.AreEqual("smile", image.Description);
            Assert.IsTrue(series.Any(s => s.Id == image.SeriesId));
            Assert.AreEqual("clip", MovieBo.GetAllMoviesForPatient(to, copied.Id).Single().Description);
            // The copied report's URI leads to a file holding the same text.
            Assert.AreEqual("referral", File.ReadAllText(ReportBo.GetAllReportsForPatient(copied.Id, to).Single().Uri.LocalPath));
            Assert.AreEqual(1, PatientBo.GetAllPatients(from).Count(), "the source stays as it was");
        }
    }
}
