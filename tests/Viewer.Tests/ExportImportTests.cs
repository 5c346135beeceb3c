using System.Drawing;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using Tests.Shared;

namespace Viewer.Tests
{
    /// <summary>
    /// ImageExporter, ImportImage and the image encoders and decoders hold WPF bitmaps, which
    /// Mono lacks, so they cannot be loaded here; the steps they take through the viewer and the
    /// data store are run the way they take them.
    /// </summary>
    [TestClass]
    public class ExportImportTests
    {
        static string _root;

        /// <summary>
        /// The SQL stand-in with a datastore from RalraTra.SQLDataAccess's schema script, connected through
        /// data.config in the data folder as the program does.
        /// </summary>
        [ClassInitialize]
        public static void Start(TestContext context)
        {
            _root = TestViewer.FreshSettings();
            SqlStandIn.Start(Path.Combine(_root, "sql"));
            SqlStandIn.CreateDatastore("Viewer", Path.Combine(_root, "Data"));
            DexLayer.DefaultFactory = new DatastoreFactory().Create();
        }

        [ClassCleanup]
        public static void Stop()
        {
            SqlStandIn.Stop();
        }

        /// <summary>
        /// ImageExporter's ApplyToolsToImage and ApplyDrawingsToImage: the turn undone, the
        /// annotations loaded in the stored orientation and written for the unturned picture, then
        /// drawn into its pixels.
        /// </summary>
        [TestMethod]
        public void Export_UndoesTheTurnAndBurnsInTheAnnotations()
        {
            // A red line stored for the picture shown turned clockwise.
            var dexImage = new DexImage { Orientation = SydaviaOrientation.R0_Left, Annotations = "L12 3 M10 10 L30 10\r\n" };
            string exported;
            using (var dio = new DynamicImageObject(TestViewer.Gray()))
            using (var viewer = new DIOViewer { DIO = dio })
            {
                dio.Rotate90(true);
                viewer.LoadAnnotations(dexImage.Annotations, dexImage.Orientation);
                dio.LevelsTwoPoint(dexImage.DexisLx, dexImage.DexisLy, dexImage.DexisUx, dexImage.DexisUy);
                exported = viewer.SerializeAnnotations(SydaviaOrientation.OK_Left, false);
                Assert.AreEqual(TestViewer.Value(10, 30), Pixel(dio.ProcessedImage, 49, 10).R, "turned clockwise");
            }
            Assert.AreEqual("L12 3 M70 10 L70 30\r\n", exported);

            using (var dio = new DynamicImageObject(TestViewer.Gray()))
            using (var viewer = new DIOViewer { DexImage = dexImage, DIO = dio })
            using (Bitmap burnt = viewer.DrawAnnotationsAndImplants())
            {
                Assert.AreEqual(Color.FromArgb(255, 0, 0), burnt.GetPixel(70, 20));
                Assert.AreEqual(TestViewer.Value(20, 20), burnt.GetPixel(20, 20).R);
            }
        }

        private static Color Pixel(RasterImage image, int x, int y)
        {
            using (Bitmap bitmap = image.CreateGdiPlusBitmap())
                return bitmap.GetPixel(x, y);
        }

        /// <summary>
        /// ImportImage's ImportNewImage: a record for the file's tag values in the patient's
        /// series of the same UID (else a new one), and the file copied into it.
        /// </summary>
        [TestMethod]
        public void Import_AddsTheImageToThePatientAndCopiesItsFile()
        {
            int patientId;
            using (var patient = new DexPatient { FirstName = "Ada", LastName = "Lovelace" })
            {
                DexPatient.AddToDatastoreReadOnly(patient);
                patientId = patient.ID;
            }
            string file = Path.Combine(_root, "import.png");
            using (var bitmap = new Bitmap(4, 4)) bitmap.Save(file);

            var values = TwoDImageValues.CreateAll();
            values.Description = "imported";
            values.ImageCategory = ImageCategory.Photo;
            string uid = DicomBo.AddImageToDataStore(values, AcquisitionType.FileImport, patientId);
            DexImage first = DexImage.GetImageByUID(uid);
            Assert.AreEqual(patientId, first.PatientID);
            Assert.AreEqual("imported", first.Description);
            Assert.AreEqual(AcquisitionType.FileImport, first.AcquisitionType);
            Assert.IsTrue(first.CopyImageFromfile(file));
            Assert.IsTrue(File.Exists(first.ImageFilename));

            // A second image of the same series joins it; one for a missing patient is refused.
            var second = TwoDImageValues.CreateAll();
            second.SeriesInstanceUID = DexSeries.GetSeriesByID(first.SeriesID).UID;
            Assert.AreEqual(first.SeriesID, DexImage.GetImageByUID(DicomBo.AddImageToDataStore(second, AcquisitionType.FileImport, patientId)).SeriesID);
            Assert.AreEqual(string.Empty, DicomBo.AddImageToDataStore(TwoDImageValues.CreateAll(), AcquisitionType.FileImport, patientId + 100));
        }
    }
}
