namespace DentrixConverter.Conversion
{
    /// <summary>
    /// The numbers match the Windows BITMAPINFOHEADER biCompression constants, BI_RGB through
    /// BI_PNG, so they must not be renumbered.
    /// </summary>
    public enum BitmapCompression
    {
        // Enum Summary:
        //     No compression.
        BiRgb = 0,
        // Enum Summary:
        //     Run length encoding for 8 bpp bitmaps.
        BiRle8 = 1,
        // Enum Summary:
        //     Run length encoding for 4 bpp bitmaps.
        BiRle4 = 2,
        // Enum Summary:
        //     RGB encoding with bit fields.
        BiBitfields = 3,
        // Enum Summary:
        //     Reserved.
        BiJpeg = 4,
        // Enum Summary:
        //     Reserved.
        BiPng = 5
    }

}
