/*
 * Exercises a patient's image, movie and report end to end against a fresh datastore per test:
 * each is added, given files copied from small text files, read back and checked, then removed.
 * File writes the throwaway input files and AddPatient stores the patient every visual points at.
 * DexLayer.DefaultFactory is shared static state, so each test sets it to its own datastore before
 * its first Dex call. The second test shows that the per-patient list of all images still includes
 * removed ones.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;

namespace BusinessObjects.Tests
{
    /// <summary>Studies, series, images, movies and reports with their files.</summary>
    [TestClass]
    public class VisualTests
    {
        /// <summary>
        /// Writes text to a new file under Datastores.Root and returns its full path. Inside this
        /// class the name File means this method, which is why the framework type is written out as
        /// System.IO.File throughout.
        /// </summary>
        static string File(string name, string text)
        {
            string path = Path.Combine(Datastores.Root, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The ID the datastore assigned is read inside the using block, before the patient object
        /// is disposed.
        /// </summary>
        static int AddPatient()
        {
            using (var patient = new DexPatient { FirstName = "Max", LastName = "Planck" })
            {
                DexPatient.AddToDatastoreReadOnly(patient);
                return patient.ID;
            }
        }

        [TestMethod]
        public void ImagesMoviesAndReportsKeepTheirFilesUntilTheRecycleBinIsEmptied()
        {
            var factory = Datastores.Create("Visuals");
            // Set before the first Dex call; the raw SQL count near the end reaches the same
            // datastore through factory.ConnectStr.
            DexLayer.DefaultFactory = factory;
            int patientId = AddPatient();
            var taken = new DateTime(2024, 3, 5, 10, 30, 0);

            var image = new DexImage { PatientID = patientId, AcquisitionDate = taken, ImageCategory = ImageCategory.Xray, Description = "upper left", DexTeeth = 11, ExposurePeakKilovoltage = 60 };
            DexImage.AddToDatastore(image);
            string picture = File("xray.png", "pixels of an x-ray");
            Assert.IsTrue(image.CopyImageFromfile(picture));
            Assert.IsTrue(image.ImageFileExists);
            // SecurityHash is the SHA-1 of the copied bytes as lowercase hex without separators,
            // e.g. bytes 0xAB 0xCD give "AB-CD" from BitConverter and "abcd" after Replace and
            // ToLowerInvariant.
            using (var sha1 = SHA1.Create())
                Assert.AreEqual(BitConverter.ToString(sha1.ComputeHash(System.IO.File.ReadAllBytes(picture))).Replace("-", "").ToLowerInvariant(), image.SecurityHash);
            Assert.IsTrue(image.IsVerified);
            // The thumbnail is set through a separately fetched ImageBo for the same ID, so its
            // existence is checked later on the copy re-read from the datastore rather than on
            // image.
            Assert.IsTrue(ImageBo.GetImageById(image.ID, DexLayer.DefaultFactory).CopyThumbnailImageFromUri(new Uri(picture)));
            Assert.IsTrue(image.CopyAudioFile(File("note.wav", "a spoken note")));

            var movie = new DexMovie { PatientID = patientId, AcquisitionDate = taken, Description = "intraoral video" };
            DexMovie.AddToDatastore(movie);
            Assert.IsTrue(movie.CopyMovie(File("clip.avi", "frames")));
            // Reading the stream back as "frames" shows the movie file holds the source file's
            // content.
            using (var reader = new StreamReader(movie.ReadMovie())) Assert.AreEqual("frames", reader.ReadToEnd());

            var report = new DexReport(patientId, "pdf");
            DexReport.AddToDatastore(report);
            Assert.IsTrue(report.CopyFromFile(File("letter.pdf", "dear colleague")));

            // Each visual got its own series, both in the one study of that day.
            var series = DexSeries.GetAllSeriesForPatient(patientId).ToArray();
            // AreEquivalent ignores order, so the two series may come back in either order.
            CollectionAssert.AreEquivalent(new[] { image.SeriesID, movie.SeriesID }, series.Select(s => s.ID).ToArray());
            Assert.AreEqual(series[0].StudyRecordId, series[1].StudyRecordId);
            var study = DexStudy.GetAllStudiesForPatient(patientId).Single();
            // SetDicomTag changes the loaded study; Update saves it, and GetStudyById below reads
            // it back from the datastore.
            study.SetDicomTag("AccessionNumber", "A-17");
            study.Update();

            var stored = DexImage.GetImageByID(image.ID);
            Assert.AreEqual(taken, stored.AcquisitionDate);
            Assert.AreEqual("upper left", stored.Description);
            Assert.AreEqual(11, stored.DexTeeth);
            Assert.AreEqual(60, stored.ExposurePeakKilovoltage);
            Assert.IsTrue(stored.ThumbnailImageFileExists && stored.AudioFileExists);
            Assert.AreEqual(patientId, stored.PatientID);
            Assert.AreEqual("A-17", DexStudy.GetStudyById(study.ID).GetDicomTag("AccessionNumber"));
            Assert.AreEqual(1, DexImage.CountForPatientInCategory(patientId, ImageCategory.Xray));
            Assert.AreEqual("dear colleague", System.IO.File.ReadAllText(DexReport.GetAllReportsForPatient(patientId).Single().FileName));

            // A changed file no longer matches its SHA-1.
            System.IO.File.AppendAllText(stored.ImageFilename, "retouched");
            Assert.AreEqual(SecurityStatus.Compromised, stored.VerifyImage());

            // Removed visuals wait in the recycle bin until it is emptied.
            stored.Remove();
            // After Remove the image is listed among removed images and drops out of the patient's
            // non-removed list; Restore then takes it out of the bin again.
            Assert.AreEqual(image.ID, DexImage.GetAllRemovedImages().Single().ID);
            Assert.IsFalse(DexImage.GetNonRemovedImagesForPatient(patientId).Any());
            stored.Restore();
            Assert.IsFalse(DexImage.GetAllRemovedImages().Any());
            // The paths are captured while both visuals still exist, so the files can be looked
            // for after the bin is emptied.
            string imageFile = stored.ImageFilename, movieFile = movie.MovieFilename;
            stored.Remove();
            DexMovie.GetMovieById(movie.ID).Remove();
            // The checks after this show the removed image and movie gone along with their rows,
            // files, series and the study, while the patient stays.
            DexVisual.EmptyRecycleBin();
            Assert.IsFalse(DexImage.GetAllImages().Any());
            Assert.IsFalse(DexMovie.GetAllMovies().Any());
            using (var connection = new SqlConnection(factory.ConnectStr))
            {
                connection.Open();
                // One scalar sums the row counts of Capture, Image and Movie, so a leftover row in
                // any of them makes it non-zero.
                Assert.AreEqual(0, Convert.ToInt32(new SqlCommand("select (select count(*) from Capture) + (select count(*) from Image) + (select count(*) from Movie)", connection).ExecuteScalar()),
                    "no capture, image or movie row outlives its visual");
            }
            Assert.IsFalse(System.IO.File.Exists(imageFile) || System.IO.File.Exists(movieFile));
            Assert.IsFalse(DexSeries.GetAllSeries().Any());
            Assert.IsFalse(DexStudy.GetAllStudies().Any());
            Assert.IsNotNull(DexPatient.GetPatientByID(patientId, PersonAccessType.None), "a patient who was not removed stays");

            // The report is not put through the recycle bin; it is deleted directly by ID.
            DexReport.Delete(report.ID);
            Assert.IsFalse(DexReport.GetAllReports().Any());
        }

        [TestMethod]
        public void AllImagesOfAPatientIncludeTheRemovedOnes()
        {
            // A datastore of its own, so this image is the only one the patient has.
            DexLayer.DefaultFactory = Datastores.Create("RemovedImages");
            int patientId = AddPatient();
            var image = new DexImage { PatientID = patientId, AcquisitionDate = DateTime.Now, ImageCategory = ImageCategory.Xray };
            DexImage.AddToDatastore(image);
            DexImage.GetImageByID(image.ID).Remove();
            // Single shows the removed image is still returned by GetAllImagesForPatient, unlike
            // GetNonRemovedImagesForPatient.
            Assert.AreEqual(image.ID, DexImage.GetAllImagesForPatient(patientId).Single().ID);
        }
    }
}
