using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// Adds an image described by its tag values (as read from a DICOM or other image file) to the
    /// data store of DexLayer.
    /// </summary>
    public static class DicomBo
    {
        /// <summary>
        /// Adds an image record for the patient with the tag values: into the patient's series of
        /// the values' series UID when there is one, else into a new series of the patient's
        /// current study. Returns the image UID (the values' UID when given), or an empty string
        /// when the patient is not in the data store.
        /// </summary>
        public static string AddImageToDataStore(TwoDImageValues values, AcquisitionType acqType, int patientId)
        {
            var image = new DexImage { PatientID = patientId, AcquisitionType = acqType };
            image.TryAssignImageParameters(values);
            DexSeries series = string.IsNullOrEmpty(values.SeriesInstanceUID) ? null : DexSeries.GetSeriesByUID(values.SeriesInstanceUID);
            if (series != null && series.PatientID == patientId)
                image.SeriesID = series.ID;
            DexImage.AddToDatastore(image);
            return image.ID != 0 ? image.UID : string.Empty;
        }
    }
}
