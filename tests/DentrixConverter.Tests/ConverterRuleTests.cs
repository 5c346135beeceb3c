using System;
using System.Collections.Generic;
using System.IO;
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
            Assert.AreEqual(21, new Tooth("9", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            Assert.AreEqual(48, new Tooth("32", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            Assert.AreEqual(55, new Tooth("A", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            Assert.AreEqual(85, new Tooth("t", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            Assert.AreEqual(-1, new Tooth("33", ToothNumberingSchemeEnum.UnitedStates).ToothNumber);
            Assert.AreEqual(21, new Tooth("21", ToothNumberingSchemeEnum.International).ToothNumber);
        }

        class Status : IConvertStatusUpdate
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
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
            new Converter(status, Logger.Instance, new PatientDataProviderFactory().GetProvider(ConnectionString, "", PracticeManagementSystemEnum.None, Logger.Instance), new ConverterSettings
            {
                DentrixImagePath = Path.Combine(Data, "Images"),
                DentrixAudioPath = Path.Combine(Data, "Audio"),
                DentrixNotePath = Path.Combine(Data, "Notes"),
                ImportFromDate = new DateTime(2022, 7, 8, 23, 0, 0),
                ImportToDate = new DateTime(2023, 1, 20, 1, 0, 0),
                SkipPatientsWithNoImages = true
            }).Start();
            Assert.IsTrue(status.Done.WaitOne(60000));
            Logger.Instance.EndSession();

            // Both ends of the range count whole days: Mary Doe's 2022-07-08 and Eve Green's
            // 2023-01-20 images are in it, the other patients' images are not.
            string info = File.ReadAllText(Logger.Instance.InfoLogfilename);
            StringAssert.Contains(info, "Add patient skipped:  FirstName: John LastName:Smith");
            StringAssert.Contains(info, "Add patient skipped:  FirstName: Bob LastName:Brown");
            Assert.AreEqual(3, info.Split(new[] { "Add patient skipped" }, StringSplitOptions.None).Length - 1);
            string summary = File.ReadAllText(Logger.Instance.SummaryLogfilename);
            StringAssert.Contains(summary, "Patients added:  2");
            StringAssert.Contains(summary, "Images added:  2");
        }

        static string Tone(string name, int rate)
        {
            string path = Path.Combine(Root, name);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + 100);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(rate);
                writer.Write(rate);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(100);
                writer.Write(new byte[100]);
            }
            return path;
        }

        [TestMethod]
        public void SoundNotesOfAnotherFormatAreNotMerged()
        {
            string target = Path.Combine(Root, "merged.wav");
            Assert.ThrowsException<InvalidDataException>(() => new WaveFile().Merge(new List<string> { Tone("a.wav", 8000), Tone("b.wav", 11025) }, target));
            Assert.IsFalse(File.Exists(target));
        }
    }
}
