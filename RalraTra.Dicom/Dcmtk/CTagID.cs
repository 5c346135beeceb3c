/*
 * Represents a DICOM tag as a group and element pair. It packs them into a 32-bit Value used as
 * the dictionary key, converts keywords to tags, writes the "gggg,eeee" bridge text and compares
 * by value. CStdTags names standard tags for callers. At type initialization, DicomDictionary
 * parses one table into two lookups: tag to VR, and keyword to tag. The explicit string cast goes
 * through the keyword lookup, and CDataSet.Set uses GetVR to create an element that is not yet
 * present.
 */
using System;
using System.Collections.Generic;

namespace RalraTra.Dicom.Dcmtk
{
    /// <summary>
    /// A data element tag (group, element).
    /// </summary>
    public sealed class CTagID : IEquatable<CTagID>
    {
        /// <summary>
        /// Any pair of ushort values is accepted; nothing checks the tag against the dictionary.
        /// </summary>
        public CTagID(ushort group, ushort element)
        {
            Group = group;
            Element = element;
        }

        public ushort Group { get; private set; }
        public ushort Element { get; private set; }

        /// <summary>
        /// The group goes into the high 16 bits: (0x0020, 0x000D) gives 0x0020000D, the same form
        /// as the hex keys in the dictionary table.
        /// </summary>
        internal uint Value => ((uint)Group << 16) | Element;

        /// <summary>
        /// The tag of a dictionary keyword, e.g. "PatientID" or the private "DX_Teeth".
        /// </summary>
        /// <exception cref="DicomException">The keyword is not in the dictionary.</exception>
        public static explicit operator CTagID(string keyword)
        {
            uint tag;
            // A null keyword throws the same DicomException as an unknown one, and the lookup is
            // case-sensitive, so "patientid" fails where "PatientID" succeeds.
            if (keyword == null || !DicomDictionary.TryGetTag(keyword, out tag))
                throw new DicomException("Unknown DICOM keyword: " + keyword);
            // Unpacks the tag: 0x00100020 gives group 0x0010 from the shift, and element 0x0020
            // because the cast keeps the low 16 bits.
            return new CTagID((ushort)(tag >> 16), (ushort)tag);
        }

        /// <summary>
        /// The tag as written in bridge and worklist files: "gggg,eeee". The commit does not say
        /// which case the hex digits take; upper case, as in the standard's tables, is chosen
        /// here (so Study Instance UID is "0020,000D").
        /// </summary>
        public static string ToBridgeTag(CTagID tag)
        {
            // Gives the same text as the instance method.
            return tag.ToBridgeTag();
        }

        public string ToBridgeTag()
        {
            // X4 pads each part to four upper-case hex digits, so (0x0008, 0x0016) becomes
            // "0008,0016".
            return string.Format("{0:X4},{1:X4}", Group, Element);
        }

        public override string ToString()
        {
            // Wraps the bridge form in parentheses, as in "(0010,0020)", which is the form
            // CDataSet's exception messages show.
            return "(" + ToBridgeTag() + ")";
        }

        public bool Equals(CTagID other)
        {
            // Only the packed value is compared, so two instances with the same group and element
            // are equal; null is never equal.
            return other != null && other.Value == Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CTagID);
        }

        public override int GetHashCode()
        {
            // This matches Equals because both use Value. In the default unchecked context, the
            // cast turns groups of 0x8000 and above into negative numbers, which hashing allows.
            return (int)Value;
        }
    }

    /// <summary>
    /// Standard tags by name.
    /// </summary>
    public static class CStdTags
    {
        /// <summary>
        /// Shared static instances; the private setters stop callers from changing them.
        /// </summary>
        public static readonly CTagID TransferSyntaxUID = new CTagID(0x0002, 0x0010);
        public static readonly CTagID SOPClassUID = new CTagID(0x0008, 0x0016);
        public static readonly CTagID SOPInstanceUID = new CTagID(0x0008, 0x0018);
        public static readonly CTagID InstanceCreationDate = new CTagID(0x0008, 0x0012);
        public static readonly CTagID InstanceCreationTime = new CTagID(0x0008, 0x0013);
        public static readonly CTagID StudyDate = new CTagID(0x0008, 0x0020);
        public static readonly CTagID SeriesDate = new CTagID(0x0008, 0x0021);
        public static readonly CTagID AcquisitionDate = new CTagID(0x0008, 0x0022);
        public static readonly CTagID ContentDate = new CTagID(0x0008, 0x0023);
        public static readonly CTagID StudyTime = new CTagID(0x0008, 0x0030);
        public static readonly CTagID SeriesTime = new CTagID(0x0008, 0x0031);
        public static readonly CTagID AcquisitionTime = new CTagID(0x0008, 0x0032);
        public static readonly CTagID ContentTime = new CTagID(0x0008, 0x0033);
        public static readonly CTagID AccessionNumber = new CTagID(0x0008, 0x0050);
        public static readonly CTagID Modality = new CTagID(0x0008, 0x0060);
        public static readonly CTagID Manufacturer = new CTagID(0x0008, 0x0070);
        public static readonly CTagID InstitutionName = new CTagID(0x0008, 0x0080);
        /// <summary>
        /// Several field names here differ from the dictionary keywords (ReferringPhysiciansName
        /// against ReferringPhysicianName, PatientsName against PatientName), so casting the field
        /// name as a keyword throws; the fields still hold the same tags.
        /// </summary>
        public static readonly CTagID ReferringPhysiciansName = new CTagID(0x0008, 0x0090);
        public static readonly CTagID StationName = new CTagID(0x0008, 0x1010);
        public static readonly CTagID PerformingPhysiciansName = new CTagID(0x0008, 0x1050);
        public static readonly CTagID ManufacturersModelName = new CTagID(0x0008, 0x1090);
        public static readonly CTagID PrimaryAnatomicStructureSequence = new CTagID(0x0008, 0x2228);
        public static readonly CTagID PatientsName = new CTagID(0x0010, 0x0010);
        public static readonly CTagID PatientID = new CTagID(0x0010, 0x0020);
        public static readonly CTagID PatientsBirthDate = new CTagID(0x0010, 0x0030);
        public static readonly CTagID OtherPatientIDs = new CTagID(0x0010, 0x1000);
        public static readonly CTagID KVP = new CTagID(0x0018, 0x0060);
        public static readonly CTagID DeviceSerialNumber = new CTagID(0x0018, 0x1000);
        public static readonly CTagID ExposureTime = new CTagID(0x0018, 0x1150);
        public static readonly CTagID XRayTubeCurrent = new CTagID(0x0018, 0x1151);
        public static readonly CTagID ImageAndFluoroscopyAreaDoseProduct = new CTagID(0x0018, 0x115E);
        public static readonly CTagID ImagerPixelSpacing = new CTagID(0x0018, 0x1164);
        public static readonly CTagID DetectorType = new CTagID(0x0018, 0x7004);
        public static readonly CTagID StudyInstanceUID = new CTagID(0x0020, 0x000D);
        public static readonly CTagID SeriesInstanceUID = new CTagID(0x0020, 0x000E);
        public static readonly CTagID StudyID = new CTagID(0x0020, 0x0010);
        public static readonly CTagID SeriesNumber = new CTagID(0x0020, 0x0011);
        public static readonly CTagID InstanceNumber = new CTagID(0x0020, 0x0013);
        public static readonly CTagID PhotometricInterpretation = new CTagID(0x0028, 0x0004);
        public static readonly CTagID RequestingPhysician = new CTagID(0x0032, 0x1032);
        public static readonly CTagID NamesOfIntendedRecipientsOfResults = new CTagID(0x0040, 0x1010);
    }

    /// <summary>
    /// The value representation and keyword of every tag this library writes, and of the tags
    /// its callers read; other tags read from a file keep the VR written there ("UN" in an
    /// implicit-VR file).
    /// </summary>
    internal static class DicomDictionary
    {
        /// <summary>
        /// The private block of the DX_ keywords. The numbers come from the region headers of
        /// PrivateTags.cs (6005_1001 notes, _1002 OriLux settings, _1003 X-ray parameters,
        /// _1004 teeth, _1005 pixel signature); DX_PrivateRes is taken to be the private creator
        /// element that reserves block 10xx, and the VRs are chosen here (UT for the free-text
        /// values, LO for the creator and the signature).
        /// </summary>
        private static readonly string[] Entries =
        {
            "00020000 UL FileMetaInformationGroupLength", "00020001 OB FileMetaInformationVersion",
            "00020002 UI MediaStorageSOPClassUID", "00020003 UI MediaStorageSOPInstanceUID",
            "00020010 UI TransferSyntaxUID", "00020012 UI ImplementationClassUID", "00020013 SH ImplementationVersionName",
            "00080005 CS SpecificCharacterSet", "00080008 CS ImageType", "00080012 DA InstanceCreationDate",
            "00080013 TM InstanceCreationTime", "00080016 UI SOPClassUID", "00080018 UI SOPInstanceUID",
            "00080020 DA StudyDate", "00080021 DA SeriesDate", "00080022 DA AcquisitionDate", "00080023 DA ContentDate",
            "00080030 TM StudyTime", "00080031 TM SeriesTime", "00080032 TM AcquisitionTime", "00080033 TM ContentTime",
            "00080050 SH AccessionNumber", "00080060 CS Modality", "00080064 CS ConversionType",
            "00080068 CS PresentationIntentType", "00080070 LO Manufacturer", "00080080 LO InstitutionName",
            "00080090 PN ReferringPhysicianName", "00080100 SH CodeValue", "00080102 SH CodingSchemeDesignator",
            "00080103 SH CodingSchemeVersion", "00080104 LO CodeMeaning", "00081010 SH StationName",
            "00081048 PN PhysiciansOfRecord", "00081050 PN PerformingPhysicianName", "00081090 LO ManufacturerModelName",
            "00082218 SQ AnatomicRegionSequence", "00082228 SQ PrimaryAnatomicStructureSequence",
            "00100010 PN PatientName", "00100020 LO PatientID", "00100030 DA PatientBirthDate", "00100040 CS PatientSex",
            "00101000 LO OtherPatientIDs", "00180060 DS KVP", "00181000 LO DeviceSerialNumber",
            "00181010 LO SecondaryCaptureDeviceID", "00181012 DA DateOfSecondaryCapture", "00181014 TM TimeOfSecondaryCapture",
            "00181016 LO SecondaryCaptureDeviceManufacturer", "00181018 LO SecondaryCaptureDeviceManufacturerModelName",
            "00181020 LO SoftwareVersions", "00181150 IS ExposureTime", "00181151 IS XRayTubeCurrent",
            "0018115E DS ImageAndFluoroscopyAreaDoseProduct", "00181164 DS ImagerPixelSpacing", "00181508 CS PositionerType",
            "00187004 CS DetectorType", "0020000D UI StudyInstanceUID", "0020000E UI SeriesInstanceUID",
            "00200010 SH StudyID", "00200011 IS SeriesNumber", "00200013 IS InstanceNumber",
            "00200020 CS PatientOrientation", "00200062 CS ImageLaterality", "00280002 US SamplesPerPixel",
            "00280004 CS PhotometricInterpretation", "00280006 US PlanarConfiguration", "00280010 US Rows",
            "00280011 US Columns", "00280100 US BitsAllocated", "00280101 US BitsStored", "00280102 US HighBit",
            "00280103 US PixelRepresentation", "00280301 CS BurnedInAnnotation", "00281040 CS PixelIntensityRelationship",
            "00281041 SS PixelIntensityRelationshipSign", "00281050 DS WindowCenter", "00281051 DS WindowWidth",
            "00281052 DS RescaleIntercept", "00281053 DS RescaleSlope", "00281054 LO RescaleType",
            "00282110 CS LossyImageCompression", "00321032 PN RequestingPhysician",
            "00401010 PN NamesOfIntendedRecipientsOfResults", "20500020 CS PresentationLUTShape", "7FE00010 OW PixelData",
            "60050010 LO DX_PrivateRes", "60051001 UT DX_Annotations", "60051002 UT DX_Parameter3",
            "60051003 UT DX_Parameter1", "60051004 UT DX_Teeth", "60051005 LO DX_Signature",
        };

        /// <summary>
        /// VRs is keyed by the packed tag; Keywords uses the default case-sensitive string
        /// comparer.
        /// </summary>
        private static readonly Dictionary<uint, string> VRs = new Dictionary<uint, string>();
        private static readonly Dictionary<string, uint> Keywords = new Dictionary<string, uint>();

        static DicomDictionary()
        {
            // Each entry is "tag VR keyword" separated by single spaces: "00100020 LO PatientID"
            // gives tag 0x00100020, VR "LO" and keyword "PatientID".
            foreach (var entry in Entries)
            {
                var parts = entry.Split(' ');
                // The tag text is parsed as hexadecimal; a malformed entry throws here, which
                // surfaces as a TypeInitializationException on the first use of the class.
                var tag = Convert.ToUInt32(parts[0], 16);
                // Indexer assignment lets a repeated tag or keyword keep its last entry instead of
                // throwing as Add would.
                VRs[tag] = parts[1];
                Keywords[parts[2]] = tag;
            }
        }

        public static string GetVR(uint tag)
        {
            string vr;
            // Unknown tags give null; CDataSet.Set then refuses to create the element, as it also
            // does for "SQ".
            return VRs.TryGetValue(tag, out vr) ? vr : null;
        }

        public static bool TryGetTag(string keyword, out uint tag)
        {
            // TryGetValue sets tag to 0 when the keyword is not found and returns false.
            return Keywords.TryGetValue(keyword, out tag);
        }
    }
}
