/*
 * Defines a progress callback contract for a conversion run. It reports per-patient and per-image
 * start and finish, totals, elapsed and remaining time, and completion or a fatal error, and the
 * file adds two enums. SydaviaOrientation's numbering matches Constants.eImagerotation member for
 * member.
 */
namespace DentrixConverter.Conversion
{
    internal interface IConvertStatusUpdate
    {
        void ConversionComplete(bool wasCancelled);
        void FatalError(string s);
        void ProcessingPatient(string patientName);
        void ProcessedPatient();
        void PatientCount(int count);
        void ProcessingPatientImage(string fileName);
        void ProcessedPatientImage();
        void PatientImageCount(int images);
        void ProgressUpdate(System.TimeSpan elasped, System.TimeSpan remaining);
    }
}

namespace DentrixConverter.Misc
{
    public enum SydaviaOrientation
    {
        Detect = 0,
        None = 1,
        Rot90 = 2,
        Rot180 = 3,
        Rot270 = 4,
        Flip = 5,
        FlipRot90 = 6,
        FlipRot180 = 7,
        FlipRot270 = 8
    }

    public enum ImageAuthenticity
    {
        Original = 0,
        Modified = 1,
        Composed = 2
    }
}
