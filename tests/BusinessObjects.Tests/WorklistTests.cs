/*
 * Checks two ways patient data moves through the program. Worklist lines set with DicomWorklistBo
 * decide the study that new images of the matching patient are filed under, while a patient not on
 * the list gets the day's default study. A PatientChangeNotifier given the same data folder as two
 * PatientChangeWatcher instances queues changed IDs and sends them with NotifyChanges, and each
 * watcher must raise PatientChanged for both IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;

namespace BusinessObjects.Tests
{
    /// <summary>DICOM worklist lines become a study; patient changes reach every watcher.</summary>
    [TestClass]
    public class WorklistTests
    {
        [TestMethod]
        public void ImagesOfTheWorklistPatientGoIntoTheWorklistStudy()
        {
            DexLayer.DefaultFactory = Datastores.Create("Worklist");
            int listed, other;
            using (var patient = new DexPatient { LastName = "Curie", ExternalID = "W-100" }) { DexPatient.AddToDatastoreReadOnly(patient); listed = patient.ID; }
            using (var patient = new DexPatient { LastName = "Bohr" }) { DexPatient.AddToDatastoreReadOnly(patient); other = patient.ID; }
            try
            {
                // Tags are given as "group,element value". The listed ID w-100 differs in case
                // from the stored ExternalID W-100 and the patient still gets the worklist study;
                // the line that is not a tag does not make the call fail.
                DicomWorklistBo.SetWorklistItems(new[] { "0010,0020 w-100", "0020,000D 1.2.3.4.5", "0020,0010 ACC42", "0008,0050 A-9", "not a tag line" });
                var image = new DexImage { PatientID = listed, AcquisitionDate = DateTime.Now, ImageCategory = ImageCategory.Xray };
                DexImage.AddToDatastore(image);
                var image2 = new DexImage { PatientID = listed, AcquisitionDate = DateTime.Now, ImageCategory = ImageCategory.Xray };
                DexImage.AddToDatastore(image2);
                // This image is added while the worklist is still set, yet must not join the
                // worklist study.
                DexImage.AddToDatastore(new DexImage { PatientID = other, AcquisitionDate = DateTime.Now, ImageCategory = ImageCategory.Xray });
            }
            finally
            {
                // Cleared in finally so the worklist does not stay set for other tests if an add
                // throws.
                DicomWorklistBo.ClearWorklistItems();
            }

            var study = DexStudy.GetAllStudiesForPatient(listed).Single();
            Assert.AreEqual("1.2.3.4.5", study.UID);
            Assert.AreEqual("ACC42", study.StudyID);
            Assert.AreEqual("DICOM Work-list Study", study.Name);
            Assert.AreEqual("A-9", study.GetDicomTag("0008,0050"));
            // Both images of the listed patient share the one worklist study, in two series.
            Assert.AreEqual(2, DexSeries.GetAllSeriesForPatient(listed).Count());
            Assert.AreEqual("Default Study", DexStudy.GetAllStudiesForPatient(other).Single().Name, "a patient not on the worklist gets a study of the day");
        }

        [TestMethod]
        public void APatientChangeReachesBothWatchers()
        {
            string data = Path.Combine(Datastores.Root, "watched");
            var seen = new[] { new List<string>(), new List<string>() };
            var watchers = new[] { new PatientChangeWatcher(data), new PatientChangeWatcher(data) };
            try
            {
                for (int i = 0; i < 2; i++)
                {
                    var list = seen[i];
                    // Each handler gets its own list; the lock guards it because the polling loop
                    // below reads it while the watcher adds to it.
                    watchers[i].PatientChanged += id => { lock (list) list.Add(id); };
                    watchers[i].Start();
                }
                var notifier = new PatientChangeNotifier(data);
                // 17 is reported twice, so the checks compare distinct IDs and allow it to arrive
                // more than once.
                notifier.PatientChanged("17");
                notifier.PatientChanged("17");
                notifier.PatientChanged("23");
                notifier.NotifyChanges();

                // Polls up to 100 times at 100 ms, about 10 seconds, until every list holds two
                // distinct IDs; the assertions run whether or not the wait ran out.
                for (int wait = 0; wait < 100 && seen.Any(l => { lock (l) return l.Distinct().Count() < 2; }); wait++)
                    Thread.Sleep(100);
                foreach (var list in seen)
                    lock (list) CollectionAssert.AreEquivalent(new[] { "17", "23" }, list.Distinct().ToArray());
            }
            finally
            {
                // Disposed in finally so both watchers stop even when an assertion fails.
                foreach (var watcher in watchers) watcher.Dispose();
            }
        }
    }
}
