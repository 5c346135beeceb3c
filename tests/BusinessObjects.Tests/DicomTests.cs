/*
 * Builds an intraoral X-ray DICOM image module by module, including a 2 by 3 grid of 8-bit pixels,
 * and saves it with three private tags through CDataSet. It then reads the file back tag by tag.
 * Names go through PersonBo's DICOM conversion and dates through DateString in both directions, so
 * the round trip covers those helpers as well as the file. The teeth tag comes back as written,
 * while the annotations are expected absent and the pixel signature not to match.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.Dicom.Dcmtk;
using RalraTra.Dicom.Iod;
using RalraTra.Dicom.VR;

namespace BusinessObjects.Tests
{
    /// <summary>
    /// A data set built the way DicomImageEncoder builds an intraoral X-ray, saved through
    /// RalraTra.Dicom and read back the way DicomImageDecoder reads it. The encoder and decoder
    /// classes themselves take WPF bitmaps, which Mono lacks, so they are not loaded here.
    /// </summary>
    [TestClass]
    public class DicomTests
    {
        [TestMethod]
        public void AnIntraoralXrayDataSetComesBackAsImageValues()
        {
            string path = Path.Combine(Datastores.Root, "io.dcm");
            // ISO_IR 100 is the DICOM term for Latin-1, which covers the umlauts in the patient
            // name.
            var image = new CompositeIOImage { Common = { SopInstanceReference = { SopInstanceUid = CUidStrings.GenerateSopInstanceUid() }, SpecificCharacterSet = "ISO_IR 100" } }; // DicomImageEncoder.CharacterEncoding
            image.Common.SopInstanceReference.SopClassUid = CStdUids.DigitalIntraOralXRayImageStorageForPresentation;
            image.Patient.PatientsName = PersonBo.DicomName(new DBName { LastName = "Müller", FirstName = "Jörg" });
            image.Patient.PatientID = "4711";
            image.Patient.PatientsBirthDate = DateString.ToDicomString(new DateTime(1970, 5, 17));
            image.Study.StudyInstanceUid = CUidStrings.GenerateStudyUid();
            image.Series.SeriesInstanceUid = CUidStrings.GenerateSeriesUid();
            image.Series.Modality = "IO";
            image.Equipment.Manufacturer = "Stand-in Sensors";
            image.XRayAcquisitionDose.Kvp = "65";
            // DICOM date and time strings: 20240305 and 103000 are read back below as 5 March 2024
            // at 10:30:00.
            image.Image.AcquisitionDate = "20240305";
            image.Image.AcquisitionTime = "103000";
            var pixels = image.ImagePixel;
            pixels.SamplesPerPixel = "1"; pixels.PhotometricInterpretation = "MONOCHROME2";
            // Two rows by three columns, one sample of 8 bits each, gives 6 bytes, matching the
            // six pixel values.
            pixels.Rows = "2"; pixels.Columns = "3"; pixels.BitsAllocated = "8"; pixels.BitsStored = "8"; pixels.HighBit = "7"; pixels.PixelRepresentation = "0";
            pixels.PixelData = new byte[] { 0, 50, 100, 150, 200, 250 };

            var values = new TwoDImageValues { Description = "caries", Annotations = "arrow" };
            using (var dataset = new CDataSet())
            {
                // Copies the filled modules of the image into the data set.
                dataset.SetModuleElements(image);
                // The private tags as DicomImageEncoder writes them; the notes and the pixel
                // signature go through Xfile, which refuses its licence key here.
                dataset.Set((CTagID)"DX_Annotations", PrivateTags.SerializeAnnotations(values));
                // The signature is computed over the pixel bytes as written, for comparison when
                // the file is read.
                dataset.Set((CTagID)"DX_Signature", PrivateTags.ComputeCrcValue((byte[])pixels.PixelData, pixels.ComputePixelBytes()));
                dataset.Set((CTagID)"DX_Teeth", "11 21");
                dataset.SaveAs(path);
            }

            // Read back with the calls DicomImageDecoder makes.
            Assert.IsTrue(CDataSet.IsDicomFile(path));
            // The test assembly serves as a file that is not DICOM.
            Assert.IsFalse(CDataSet.IsDicomFile(typeof(DicomTests).Assembly.Location));
            using (var dataset = new CDataSet(path))
            {
                // The transfer syntax lives in the file meta header, so it is checked with
                // MetaTagExistsWithValue.
                Assert.IsTrue(dataset.ExistsWithValue(CStdTags.SOPClassUID) && dataset.MetaTagExistsWithValue(CStdTags.TransferSyntaxUID));
                Assert.AreEqual("4711", dataset.GetString(CStdTags.PatientID));
                var name = PersonBo.CreateNameFromDicom(dataset.GetString(CStdTags.PatientsName));
                Assert.AreEqual("Müller", name.LastName);
                Assert.AreEqual("Jörg", name.FirstName);
                Assert.AreEqual(new DateTime(2024, 3, 5, 10, 30, 0), DateString.FromDicomString(dataset.GetString(CStdTags.AcquisitionDate), dataset.GetStringOrNull(CStdTags.AcquisitionTime)));
                Assert.AreEqual("IO", dataset.GetString(CStdTags.Modality));
                // KVP is stored as a decimal string, so "65" is parsed before comparing.
                Assert.AreEqual(65, double.Parse(dataset.GetString(CStdTags.KVP)));
                Assert.AreEqual("11 21", dataset.GetString((CTagID)"DX_Teeth"));
                Assert.AreEqual(image.Common.SopInstanceReference.SopInstanceUid, dataset.GetString(CStdTags.SOPInstanceUID));
                // Fills a new ImagePixel module from the data set's tags, so the pixel bytes can
                // be compared with those written.
                var read = dataset.GetNewModule<ImagePixel>();
                Assert.AreEqual("MONOCHROME2", read.PhotometricInterpretation);
                CollectionAssert.AreEqual((byte[])pixels.PixelData, (byte[])read.PixelData);
                Assert.IsFalse(dataset.ExistsWithValue((CTagID)"DX_Annotations"), "no notes without the Xfile licence");
                Assert.IsFalse(PrivateTags.MatchesCrcValue((byte[])read.PixelData, read.ComputePixelBytes(), dataset.GetString((CTagID)"DX_Signature")),
                    "no original-image signature without the Xfile licence");
            }
        }
    }
}
