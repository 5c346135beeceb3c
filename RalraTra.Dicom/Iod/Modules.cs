using System.Collections.Generic;

namespace RalraTra.Dicom.Iod
{
    /// <summary>
    /// Items of a sequence element.
    /// </summary>
    public class Sequence<T> : List<T>
    {
    }

    /// <summary>
    /// SOP Common module (PS3.3 C.12.1).
    /// </summary>
    public class SopCommon
    {
        [Tag(0x0008, 0x0005)] public string SpecificCharacterSet { get; set; }
        public SopInstanceReference SopInstanceReference { get; } = new SopInstanceReference();
    }

    /// <summary>
    /// The SOP class and instance of a data set.
    /// </summary>
    public class SopInstanceReference
    {
        [Tag(0x0008, 0x0016, Required = true)] public string SopClassUid { get; set; }
        [Tag(0x0008, 0x0018, Required = true)] public string SopInstanceUid { get; set; }
    }

    /// <summary>
    /// Patient module (C.7.1.1).
    /// </summary>
    public class Patient
    {
        [Tag(0x0010, 0x0010, Required = true)] public string PatientsName { get; set; }
        [Tag(0x0010, 0x0020, Required = true)] public string PatientID { get; set; }
        [Tag(0x0010, 0x0030, Required = true)] public string PatientsBirthDate { get; set; }
        [Tag(0x0010, 0x0040, Required = true)] public string PatientsSex { get; set; }
        [Tag(0x0010, 0x1000)] public string OtherPatientIDs { get; set; }
    }

    /// <summary>
    /// Patient Study module (C.7.2.2); the callers set none of its (type 3) elements.
    /// </summary>
    public class PatientStudy
    {
    }

    /// <summary>
    /// General Study module (C.7.2.1).
    /// </summary>
    public class GeneralStudy
    {
        [Tag(0x0020, 0x000D, Required = true)] public string StudyInstanceUid { get; set; }
        [Tag(0x0008, 0x0020, Required = true)] public string StudyDate { get; set; }
        [Tag(0x0008, 0x0030, Required = true)] public string StudyTime { get; set; }
        [Tag(0x0008, 0x0090, Required = true)] public string ReferringPhysiciansName { get; set; }
        [Tag(0x0020, 0x0010, Required = true)] public string StudyID { get; set; }
        [Tag(0x0008, 0x0050, Required = true)] public string AccessionNumber { get; set; }
        [Tag(0x0008, 0x1048)] public string PhysiciansOfRecord { get; set; }
    }

    /// <summary>
    /// General Series module (C.7.3.1).
    /// </summary>
    public class GeneralSeries
    {
        [Tag(0x0008, 0x0060, Required = true)] public string Modality { get; set; }
        [Tag(0x0020, 0x000E, Required = true)] public string SeriesInstanceUid { get; set; }
        [Tag(0x0020, 0x0011, Required = true)] public string SeriesNumber { get; set; }
        [Tag(0x0008, 0x0021)] public string SeriesDate { get; set; }
        [Tag(0x0008, 0x0031)] public string SeriesTime { get; set; }
        [Tag(0x0008, 0x1050)] public string PerformingPhysiciansName { get; set; }
    }

    /// <summary>
    /// DX Series module (C.8.11.1) with the General Series elements.
    /// </summary>
    public class DXSeries : GeneralSeries
    {
        [Tag(0x0008, 0x0068, Required = true)] public string PresentationIntentType { get; set; }
    }

    /// <summary>
    /// General Equipment module (C.7.5.1).
    /// </summary>
    public class GeneralEquipment
    {
        [Tag(0x0008, 0x0070, Required = true)] public string Manufacturer { get; set; }
        [Tag(0x0008, 0x0080)] public string InstitutionName { get; set; }
        [Tag(0x0008, 0x1010)] public string StationName { get; set; }
        [Tag(0x0008, 0x1090)] public string ManufacturersModelName { get; set; }
        [Tag(0x0018, 0x1000)] public string DeviceSerialNumber { get; set; }
        [Tag(0x0018, 0x1020)] public string SoftwareVersions { get; set; }
    }

    /// <summary>
    /// SC Equipment module (C.8.6.1) with the General Equipment elements.
    /// </summary>
    public class SCEquipment : GeneralEquipment
    {
        [Tag(0x0008, 0x0064, Required = true)] public string ConversionType { get; set; }
        [Tag(0x0018, 0x1010)] public string SecondaryCaptureDeviceID { get; set; }
        [Tag(0x0018, 0x1016)] public string SecondaryCaptureDeviceManufacturers { get; set; }
        [Tag(0x0018, 0x1018)] public string SecondaryCaptureDeviceManufacturersModelName { get; set; }
    }

    /// <summary>
    /// DX Anatomy Imaged module (C.8.11.2).
    /// </summary>
    public class DXAnatomyImaged
    {
        [Tag(0x0020, 0x0062, Required = true)] public string ImageLaterality { get; set; }
        [Tag(0x0008, 0x2218, Required = true)] public Sequence<AnatomicRegion> AnatomicRegionSequence { get; set; }
        [Tag(0x0008, 0x2228)] public Sequence<PrimaryAnatomicStructure> PrimaryAnatomicStructureSequence { get; set; }

        public static Sequence<AnatomicRegion> NewAnatomicRegionSequence()
        {
            return new Sequence<AnatomicRegion>();
        }

        public static Sequence<PrimaryAnatomicStructure> NewPrimaryAnatomicStructureSequence()
        {
            return new Sequence<PrimaryAnatomicStructure>();
        }
    }

    /// <summary>
    /// DX Positioning module (C.8.11.5).
    /// </summary>
    public class DXPositioning
    {
        [Tag(0x0018, 0x1508)] public string PositionerType { get; set; }
    }

    /// <summary>
    /// DX Detector module (C.8.11.4).
    /// </summary>
    public class DXDetector
    {
        [Tag(0x0018, 0x7004, Required = true)] public string DetectorType { get; set; }
        [Tag(0x0018, 0x1164)] public string ImagerPixelSpacing { get; set; }
    }

    /// <summary>
    /// X-Ray Acquisition Dose module (C.8.7.8).
    /// </summary>
    public class XRayAcquisitionDose
    {
        [Tag(0x0018, 0x0060)] public string Kvp { get; set; }
        [Tag(0x0018, 0x1151)] public string XRayTubeCurrent { get; set; }
        [Tag(0x0018, 0x1150)] public string ExposureTime { get; set; }
        [Tag(0x0018, 0x115E)] public string ImageAndFluoroscopyAreaDoseProduct { get; set; }
    }

    /// <summary>
    /// General Image module (C.7.6.1), the base of the image modules below.
    /// </summary>
    public class GeneralImage
    {
        [Tag(0x0020, 0x0013, Required = true)] public string InstanceNumber { get; set; }
        [Tag(0x0020, 0x0020, Required = true)] public string PatientOrientation { get; set; }
        [Tag(0x0008, 0x0023, Required = true)] public string ContentDate { get; set; }
        [Tag(0x0008, 0x0033, Required = true)] public string ContentTime { get; set; }
        [Tag(0x0008, 0x0008)] public string ImageType { get; set; }
        [Tag(0x0008, 0x0022)] public string AcquisitionDate { get; set; }
        [Tag(0x0008, 0x0032)] public string AcquisitionTime { get; set; }
        [Tag(0x0028, 0x0301)] public string BurnedInAnnotation { get; set; }
        [Tag(0x0028, 0x2110)] public string LossyImageCompression { get; set; }
        [Tag(0x2050, 0x0020)] public string PresentationLutShape { get; set; }
    }

    /// <summary>
    /// DX Image module (C.8.11.3).
    /// </summary>
    public class DXImage : GeneralImage
    {
        [Tag(0x0028, 0x1040)] public string PixelIntensityRelationship { get; set; }
        [Tag(0x0028, 0x1041)] public string PixelIntensityRelationshipSign { get; set; }
        [Tag(0x0028, 0x1052)] public string RescaleIntercept { get; set; }
        [Tag(0x0028, 0x1053)] public string RescaleSlope { get; set; }
        [Tag(0x0028, 0x1054)] public string RescaleType { get; set; }
    }

    /// <summary>
    /// VL Image module (C.8.12.1).
    /// </summary>
    public class VLImage : GeneralImage
    {
    }

    /// <summary>
    /// SC Image module (C.8.6.2).
    /// </summary>
    public class SCImage : GeneralImage
    {
        [Tag(0x0018, 0x1012)] public string DateOfSecondaryCapture { get; set; }
        [Tag(0x0018, 0x1014)] public string TimeOfSecondaryCapture { get; set; }
    }

    /// <summary>
    /// VOI LUT module (C.11.2), window values only.
    /// </summary>
    public class Voi
    {
        [Tag(0x0028, 0x1050)] public string WindowCenter { get; set; }
        [Tag(0x0028, 0x1051)] public string WindowWidth { get; set; }
    }

    /// <summary>
    /// A coded entry (Code Sequence Macro, PS3.3 8.8).
    /// </summary>
    public class Code
    {
        [Tag(0x0008, 0x0100, Required = true)] public string CodeValue { get; set; }
        [Tag(0x0008, 0x0102, Required = true)] public string CodingSchemeDesignator { get; set; }
        [Tag(0x0008, 0x0103)] public string CodingSchemeVersion { get; set; }
        [Tag(0x0008, 0x0104, Required = true)] public string CodeMeaning { get; set; }
    }

    public class AnatomicRegion : Code
    {
    }

    public class PrimaryAnatomicStructure : Code
    {
    }
}
