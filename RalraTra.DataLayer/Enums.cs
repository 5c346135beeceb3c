namespace RalraTra.DataLayer
{
    /// <summary>
    /// How a person record is opened: None reads it without taking a lock; every other value takes
    /// a lock of that kind for the caller.
    /// </summary>
    public enum PersonAccessType
    {
        None,
        ReadWrite,
        Acquire,
        IntraoralGrayscaleImageLaunch,
        ExtraoralGrayscaleImageLaunch,
        IntraoralColorImageLaunch,
        ExtraoralColorImageLaunch
    }

    /// <summary>
    /// Stored as an int in Visual.ImageCategory.
    /// </summary>
    public enum ImageCategory
    {
        Xray,
        ExtraoralXray,
        Photo,
        PhotoReferenceToracic,
        Video,
        Raw,
        UserDefined,
        Superimposition,
        Substraction,
        Bitewing,
        Extension,
        Dicom,
        Dcs
    }

    public enum FileFormat
    {
        Unknown,
        Dex,
        Dicom,
        Tif,
        Jpg,
        Png,
        Bmp
    }

    public enum SexEnum
    {
        Unspecified,
        Male,
        Female
    }

    public enum Relationship
    {
        Self,
        Spouse,
        Child,
        Other
    }

    /// <summary>
    /// Rotation and mirroring of a visual. OK_Left is the value of a visual with no orientation
    /// stored; OK_Right is the upright one. R0/R1/R2 turn 90, 180 and 270 degrees clockwise, the
    /// Rn variants mirror horizontally first, NOK_Right only mirrors.
    /// </summary>
    public enum SydaviaOrientation
    {
        OK_Left,
        OK_Right,
        R0_Left,
        R1_Left,
        R2_Left,
        NOK_Right,
        Rn0_Left,
        Rn1_Left,
        Rn2_Left
    }
}
