/*
 * Checks three rules the conversion depends on: tooth numbers converted to two-digit quadrant
 * form, which patients a run limited by dates and SkipPatientsWithNoImages keeps, and how WaveFile
 * joins sound notes. The two Converter tests start a job, block on the Done event that Status sets
 * in ConversionComplete, then read the info and summary files the Logger wrote for that session.
 * The doctorless-series test adds a row through Sql and deletes it in a finally block, so the row
 * does not outlive the test. The wave test compares the merged file's header fields and sample
 * bytes with those of its two inputs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using DentrixConverter.Conversion;
using DentrixConverter.DataProvider;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DentrixConverter.Tests.PracticeFixture;

namespace DentrixConverter.Tests
{
    /// <summary>
    /// The rules the conversion rests on: tooth numbers, the date range and the sound-note merge.
    /// </summary>
    [TestClass]
    public class ConverterRuleTests
    {
        [TestMethod]
        public void ToothNumbersFollowTheDatabaseScheme()
        {
            // US numbers and primary-tooth letters become two-digit quadrant numbers.
            Assert.AreEqual(18, new Tooth("1", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            // US teeth 1 to 8 map to 18 down to 11, and 9 to 16 map to 21 to 28, so 9 becomes 21.
            Assert.AreEqual(21, new Tooth("9", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            Assert.AreEqual(48, new Tooth("32", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            // Primary-tooth letters run from A to T; A becomes 55, the first primary tooth of
            // quadrant 5.
            Assert.AreEqual(55, new Tooth("A", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            // The lowercase t still becomes 85, so letters are read without regard to case.
            Assert.AreEqual(85, new Tooth("t", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            // The US scheme stops at 32, so 33 gives -1 and not a quadrant number.
            Assert.AreEqual(-1, new Tooth("33", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            // Under the International scheme the number is kept as it is.
            Assert.AreEqual(21, new Tooth("21", ToothNumberingSchemeEnum.International).ToothNumber);
        }

        /// <summary>
        /// Records only completion; every other callback is ignored.
        /// </summary>
        class Status : IConvertStatusUpdate
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            /// <summary>
            /// Done is set whether or not the run was cancelled, so a waiting test cannot tell the
            /// two apart.
            /// </summary>
            public void ConversionComplete(bool wasCancelled) { Done.Set(); }
            public void FatalError(string s) { }
            public void ProcessingPatient(string patientName) { }
            public void ProcessedPatient() { }
            public void PatientCount(int count) { }
            public void ProcessingPatientImage(string fileName) { }
            public void ProcessedPatientImage() { }
            public void PatientImageCount(int images) { }
            public void ProgressUpdate(TimeSpan elasped, TimeSpan remaining) { }
        }

        [TestMethod]
        public void DateRangeSkipsPatientsWithoutImagesInIt()
        {
            Thread.Sleep(1100);
            Logger.Instance.StartNewSession();
            var status = new Status();
            // With PracticeManagementSystemEnum.None and an empty second argument, the provider
            // reads only the SQL database. The bounds carry the times 23:00 and 01:00 to show that
            // the time of day is dropped on both ends.
            new Converter(status, Logger.Instance, new PatientDataProviderFactory().GetProvider(ConnectionString, "", PracticeManagementSystemEnum.None, Logger.Instance), new ConverterSettings
            {
                DentrixImagePath = Path.Combine(Data, "Images"),
                DentrixAudioPath = Path.Combine(Data, "Audio"),
                DentrixNotePath = Path.Combine(Data, "Notes"),
                ImportFromDate = new DateTime(2022, 7, 8, 23, 0, 0),
                ImportToDate = new DateTime(2023, 1, 20, 1, 0, 0),
                SkipPatientsWithNoImages = true
            }).Start();
            // Blocks until ConversionComplete signals; if that takes more than 60 seconds, WaitOne
            // returns false and the test fails.
            Assert.IsTrue(status.Done.WaitOne(60000));
            Logger.Instance.EndSession();

            // Both ends of the range count whole days: Mary Doe's 2022-07-08 and Eve Green's
            // 2023-01-20 images are in it, the other patients' images are not.
            string info = File.ReadAllText(Logger.Instance.InfoLogfilename);
            StringAssert.Contains(info, "Add patient skipped:  FirstName: John LastName:Smith");
            StringAssert.Contains(info, "Add patient skipped:  FirstName: Bob LastName:Brown");
            // Splitting on the phrase gives one more piece than it has occurrences, so exactly
            // three patients are skipped: John Smith, Bob Brown and one more.
            Assert.AreEqual(3, info.Split(new[] { "Add patient skipped" }, StringSplitOptions.None).Length - 1);
            // IMG00009 falls inside the range and is imported; IMG00001 falls outside it and is
            // not.
            StringAssert.Contains(info, "Importing Image IMG00009");
            Assert.IsFalse(info.Contains("Importing Image IMG00001"));
            // The two kept patients are Mary Doe and Eve Green.
            StringAssert.Contains(File.ReadAllText(Logger.Instance.SummaryLogfilename), "Patients added:  2");
        }

        [TestMethod]
        public void ASeriesWithoutADoctorIsConverted()
        {
            // Eve Green gets a second series that no doctor performed.
            Sql("insert into series values (7, 4, null, 1, null, 3)");
            // The try starts after the insert, so the finally block deletes only a row that was
            // actually added.
            try
            {
                Thread.Sleep(1100);
                Logger.Instance.StartNewSession();
                var status = new Status();
                // No date range is set and ImportAllImages is on, so the doctorless series is
                // within the run. No audio or note paths are given.
                new Converter(status, Logger.Instance, new PatientDataProviderFactory().GetProvider(ConnectionString, "", PracticeManagementSystemEnum.None, Logger.Instance), new ConverterSettings
                {
                    DentrixImagePath = Path.Combine(Data, "Images"),
                    ImportAllImages = true
                }).Start();
                Assert.IsTrue(status.Done.WaitOne(60000));
                Logger.Instance.EndSession();
                // Completing, rather than failing, is what shows that a series with a null doctor
                // is handled.
                StringAssert.Contains(File.ReadAllText(Logger.Instance.SummaryLogfilename), "Result:  Completed");
            }
            finally
            {
                // Runs even when an assertion fails, so series 7 never reaches later tests.
                Sql("delete from series where SeriesID = 7");
            }
        }

        /// <summary>
        /// Opens a new connection for each statement with the fixture's connection string and
        /// discards any result.
        /// </summary>
        static void Sql(string text)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(text, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        [TestMethod]
        public void SoundNotesAreMergedOnlyWhenTheirFormatsMatch()
        {
            string first = Path.Combine(Data, "Audio", "AUD00001.wav"), second = Path.Combine(Data, "Audio", "AUD00002.wav");
            string target = Path.Combine(Root, "merged.wav");
            new WaveFile().Merge(new List<string> { first, second }, target);
            byte[] merged = File.ReadAllBytes(target), a = File.ReadAllBytes(first), b = File.ReadAllBytes(second);
            // 44-byte headers: the merged data chunk holds both notes' sound, in order.
            Assert.AreEqual(44 + (a.Length - 44) + (b.Length - 44), merged.Length);
            // In the canonical 44-byte layout, bytes 12 to 35 hold the fmt chunk: channels, sample
            // rate, byte rate, block align and bits. The merged file keeps the first note's
            // format.
            CollectionAssert.AreEqual(a.Skip(12).Take(24).ToArray(), merged.Skip(12).Take(24).ToArray(), "format");
            // The RIFF size at offset 4 counts everything after its own eight bytes.
            Assert.AreEqual(merged.Length - 8, BitConverter.ToInt32(merged, 4));
            // The data chunk size at offset 40 counts only the sound bytes after the 44-byte
            // header.
            Assert.AreEqual(merged.Length - 44, BitConverter.ToInt32(merged, 40));
            // The sound bytes are the first note's followed by the second's, with no gap or
            // reordering.
            CollectionAssert.AreEqual(a.Skip(44).Concat(b.Skip(44)).ToArray(), merged.Skip(44).ToArray());

            // A note recorded at another rate is refused and nothing is written.
            File.Delete(target);
            // A copy of the first note that differs from it only in its sample rate.
            byte[] other = (byte[])a.Clone();
            // Offset 24 is the fmt chunk's sample-rate field; writing 11025 there makes the two
            // formats differ.
            BitConverter.GetBytes(11025).CopyTo(other, 24);
            string odd = Path.Combine(Root, "odd.wav");
            File.WriteAllBytes(odd, other);
            Assert.ThrowsException<InvalidDataException>(() => new WaveFile().Merge(new List<string> { first, odd }, target));
            // The target was deleted above, so its absence shows that Merge wrote nothing before
            // throwing.
            Assert.IsFalse(File.Exists(target));
        }
    }
}
