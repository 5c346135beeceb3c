/*
 * Gathers fixed values shared across the converter: printer page widths, file names, titles and a
 * set of numbered enums. PrinterOrientation gives the characters-per-line limit that TextDocument
 * wraps text to: 80 for portrait and 130 for landscape. Several enums carry explicit numbers
 * because they must line up with other types or a native header, so their values, not just their
 * names, are part of the contract. eGender and eImagerotation mirror SydaviaGenderType and
 * SydaviaOrientation member for member, so a value can be cast from one to the other.
 */
namespace DentrixConverter
{
    public struct PrinterOrientation
    {
        public const int Portrait = 80; 
        public const int Landscape = 130;
    }
}

namespace DentrixConverter.Misc
{
    using global::DentrixConverter.Conversion;

    public static class Constants
    {
        //// Constants and Enums
        public const string StrPatients = "Patients";
        public const string StrImages = "Images";
        public const string StrLogFileName = "DentrixtoDEX.log";
        public const int MaxArrayLength = 600;
        public const string Strdexxdb = "dexxdb.dll";
        /// <summary>
        /// Holds the same file name as NativeMethodsBang.StrDllName, which keeps its own separate
        /// literal, so changing one does not change the other.
        /// </summary>
        public const string StrBANGLib = "BANGLib.dll";
        public const string StrSydaviaIni = "Sydavia.ini";
        /// <summary>
        /// These are two spellings of one date, with and without leading zeros, so a plain text
        /// comparison needs both to catch either form.
        /// </summary>
        public const string StrInvalidDob = "1/1/1900";
        public const string StrInvalidDob1 = "01/01/1900";
        public const string StrDefaultHead = "X";
        public const string StrTitle = "DENTRIXtoDEX";
        public const int nPatientPerPage = 1000;
        public const string Strhyphen = "-";

        /// <summary>
        /// Has one member for each of the two library file names above, Strdexxdb and StrBANGLib.
        /// </summary>
        public enum eDllType
        {
            Dexxdb = 0,
            BangLib = 1
        }

        /// <summary>
        /// The numbering matches SydaviaGenderType member for member.
        /// </summary>
        public enum eGender
        {
            Unknown = 0,
            Male = 1,
            Female =2
        }

        public enum eIdSel
        {
            KeepSame = 0,
            Automatic = 1,
            Manually = 2
        }

        /// <summary>
        /// The values are not contiguous: -1 marks no choice and 3 and 4 are skipped, so an int of
        /// 3 or 4 cast to this type gives an unnamed member.
        /// </summary>
        public enum eImageCompression
        {
            CompUndefined = -1,
            CompTiff = 0,
            CompSydaviaBest = 1,
            CompSydaviaBetter = 2,
            CompHalfTiff = 5,
            CompDicom = 6
        }

        /// <summary>
        /// The numbering matches SydaviaOrientation member for member.
        /// </summary>
        public enum eImagerotation
        {
            RotDetect = 0,
            RotNone = 1,
            Rot90 = 2,
            Rot180 = 3,
            Rot270 = 4,
            RotFlip = 5,
            RotFlip90 = 6,
            RotFlip180 = 7,
            RotFlip270 = 8
        }

        /// <summary>
        /// Numbered 0 through 31 with no gaps, so each member is a fixed ordinal, and reordering or
        /// inserting members shifts every later number.
        /// </summary>
        public enum eImages
        {
            OrdID = 0,
            PatientOrdID = 1,
            Source = 2,
            MountOrdID = 3,
            FilmType = 4,
            Archived = 5,
            VolumeLabel = 6,
            Created = 7,
            AnatomicalRegion = 8,
            Contrast = 9,
            Brightness = 10,
            WindowMin = 11,
            WindowMax = 12,
            Gamma = 13,
            Sharpness = 14,
            Saturation = 15,
            Hue = 16,
            FlipLeftRight = 17,
            FlipTopBottom = 18,
            RotationAngle = 19,
            Locked = 20,
            DynamicRange = 21,
            Exposure = 22,
            XraySize = 23,
            DeviceManufacturer = 24,
            DeviceModelName = 25,
            DeviceSerialNumber = 26,
            CalibrationFactor = 27,
            MountDescription = 28,
            PatientPhoto = 29,
            Encounter = 30,
            OriginalCreated = 31
        }

        /// <summary>
        /// The numbers come from the native header named below and must keep these exact values.
        /// </summary>
        public enum eMode
        {
            // BANG.h
            XdbWrite = 1, // Open read/write, create if doesn't exist
            XdbRead = 2, // Open read only
            XdbUpdate = 3 // Open read/write
        }

        public enum eMountImages
        {
            l = 0,
            t = 1,
            w = 2,
            ar = 3,
            ImageOrdID = 4,
            MountImageOrdID = 5,
            OrdID = 6
        }

        public enum ePatOpen
        {
            PatientExistMatch = 0,
            PatientExistNoMatch = 1,
            PatientAdded = 2
        }

        /// <summary>
        /// Like eImages, this is numbered 0 through 18 with no gaps.
        /// </summary>
        public enum ePatients
        {
            ordID = 0,
            FirstName = 1,
            LastName = 2,
            PMSID = 3,
            SocialID = 4,
            InsuredID = 5,
            DateOfBirth = 6,
            Gender = 7,
            StreetAddress = 8,
            City = 9,
            State = 10,
            PostalCode = 11,
            HomePhone = 12,
            WorkPhone = 13,
            Email = 14,
            ProviderOrdID = 15,
            PetName = 16,
            Species = 17,
            Breed = 18
        }

        /// <summary>
        /// Numbered 0 through 17 in alphabetical member order, so a member added in its
        /// alphabetical place renumbers every member after it.
        /// </summary>
        public enum eTvdata
        {
            Archive = 0,
            Breed = 1,
            Filters = 2,
            Holes = 3,
            Images = 4,
            ImagesKeywordsProcedures = 5,
            KeywordsProcedures = 6,
            MountImages = 7,
            Mounts = 8,
            Passwords = 9,
            Patients = 10,
            Practice = 11,
            Providers = 12,
            RemoteStorage = 13,
            ReportObjects = 14,
            Reports = 15,
            SecurityProfile = 16,
            Species = 17
        }
    }
}
