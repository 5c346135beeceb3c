/*
 * Groups named integer constants and one string constant for use inside this assembly.
 */
namespace RalraTra.BusinessObjects
{
    internal class TiffPrivateTags
    {
        /// <summary>
        /// The values run 0x0703 to 0x0709, then 0x0711 to 0x0717, then 0x0719 to 0x071B, so each
        /// name has its own value.
        /// </summary>
        internal const int DateOfBirth = 0x0703;
        internal const int Sex = 0x0704;
        internal const int PatientID = 0x0705;
        internal const int PatientName = 0x0706;
        internal const int OtherID = 0x0707;
        internal const int OriginalID = 0x0708;
        internal const int OriginalName = 0x0709;
        internal const int TypeOfXray = 0x0711;
        internal const int ToothNumbers = 0x0712;
        internal const int ImagePositionBoundaries = 0x0713;
        internal const int AcquisitionDate = 0x0714;
        internal const int Annotations = 0x0715;
        internal const int ImageSettings = 0x0716;
        internal const int PracticeName = 0x0717;
        internal const int ImageParams = 0x0719;
        internal const int Signature = 0x071A;
        internal const int DentistName = 0x071B;
        /// <summary>
        /// The only string among these constants.
        /// </summary>
        internal const string TiffExtensionTag = "tiff";
        /// <summary>
        /// These two values are far smaller than the ones above and sit apart from that range.
        /// </summary>
        internal const int IntraOral = 0x0B;
        internal const int ExtraOral = 0x0C;
    }
}
