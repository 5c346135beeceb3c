namespace RalraTra.Unified_Device_Interface
{
    /// <summary>
    /// A captured image: rows of Width * BitDepth / 8 bytes, top row first, no padding.
    /// Pixel sizes are in micrometres.
    /// </summary>
    public class ImageData
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int BitDepth { get; set; }

        public bool IsGray { get; set; }

        public byte[] Data { get; set; }

        public double PixelSizeX { get; set; }

        public double PixelSizeY { get; set; }
    }

    /// <summary>
    /// One 8-bit gray piece of a preview, Width * Height bytes, top row first.
    /// </summary>
    public class PreviewData
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public byte[] Data { get; set; }
    }
}
