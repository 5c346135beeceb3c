namespace DentrixConverter.Conversion
{
    // So there appears to be Image Types within SYDAVIA 9000.  Unfortunately, there is not a direct way to translate between them

    public enum SydaviaImageType
    {
        /// <summary>
        /// The combined values are bitwise ORs of the single-bit ones: Intraoral 1 | Xray 4 = 5,
        /// and Extraoral 2 | Photo 8 = 10. PhotoId 0x10 is a bit of its own. Keep the single-bit
        /// values unchanged.
        /// </summary>
        Unknown = 0,
        Intraoral = 1,
        Extraoral = 2,
        Xray = 4,
        IntraoralXray = 5,
        ExtraoralXray = 6,
        PhotoId = 0x10,
        Photo = 8,
        IntraoralPhoto = 9,
        ExtraoralPhoto = 0xa
    }

    public enum SydaviaGenderType
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
