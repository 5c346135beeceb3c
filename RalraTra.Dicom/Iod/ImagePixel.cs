using System;
using System.Globalization;

namespace RalraTra.Dicom.Iod
{
    /// <summary>
    /// Image Pixel module (PS3.3 C.7.6.3). The numbers are kept as decimal text; PixelData
    /// holds the native (uncompressed) pixel bytes, little endian.
    /// </summary>
    public class ImagePixel
    {
        [Tag(0x0028, 0x0002, Required = true)] public string SamplesPerPixel { get; set; }
        [Tag(0x0028, 0x0004, Required = true)] public string PhotometricInterpretation { get; set; }
        [Tag(0x0028, 0x0010, Required = true)] public string Rows { get; set; }
        [Tag(0x0028, 0x0011, Required = true)] public string Columns { get; set; }
        [Tag(0x0028, 0x0100, Required = true)] public string BitsAllocated { get; set; }
        [Tag(0x0028, 0x0101, Required = true)] public string BitsStored { get; set; }
        [Tag(0x0028, 0x0102, Required = true)] public string HighBit { get; set; }
        [Tag(0x0028, 0x0103, Required = true)] public string PixelRepresentation { get; set; }
        [Tag(0x0028, 0x0006)] public string PlanarConfiguration { get; set; }
        [Tag(0x7FE0, 0x0010)] public object PixelData { get; set; }

        internal int BitsAllocatedValue => Number(BitsAllocated, 8);

        /// <summary>
        /// The number of bytes the pixels take: rows x columns x samples x bytes per sample.
        /// </summary>
        public int ComputePixelBytes()
        {
            long bits = (long)Number(Rows, 0) * Number(Columns, 0) * Number(SamplesPerPixel, 1) * BitsAllocatedValue;
            return (int)((bits + 7) / 8);
        }

        /// <summary>
        /// 8-bit three-sample pixels as interleaved B, G, R bytes, from RGB (either planar
        /// configuration), YBR_FULL, YBR_FULL_422 or YBR_PARTIAL_422.
        /// </summary>
        public byte[] GetPixelDataAsBgr()
        {
            if (Number(SamplesPerPixel, 1) != 3 || BitsAllocatedValue != 8)
                throw new DicomException("Pixels are not 8-bit three-sample data");
            var data = Bytes();
            int count = Number(Rows, 0) * Number(Columns, 0);
            bool planar = Number(PlanarConfiguration, 0) == 1;
            var bgr = new byte[count * 3];
            var interpretation = (PhotometricInterpretation ?? string.Empty).Trim();
            bool is422 = interpretation == "YBR_FULL_422" || interpretation == "YBR_PARTIAL_422";
            if (data.Length < (is422 ? count * 2 : count * 3))
                throw new DicomException("Pixel data is shorter than the image");
            for (int i = 0; i < count; i++)
            {
                int a, b, c;
                if (is422)
                {
                    // Two pixels share one pair of chroma samples: Y1 Y2 Cb Cr.
                    int pair = (i / 2) * 4;
                    a = data[pair + i % 2];
                    b = data[pair + 2];
                    c = data[pair + 3];
                }
                else if (planar)
                {
                    a = data[i];
                    b = data[count + i];
                    c = data[2 * count + i];
                }
                else
                {
                    a = data[3 * i];
                    b = data[3 * i + 1];
                    c = data[3 * i + 2];
                }
                switch (interpretation)
                {
                    case "RGB":
                        break;
                    case "YBR_FULL":
                    case "YBR_FULL_422":
                        YbrToRgb(a, b, c, 1.0, 0, 1.0, out a, out b, out c);
                        break;
                    case "YBR_PARTIAL_422":
                        YbrToRgb(a, b, c, 255.0 / 219.0, 16, 255.0 / 224.0, out a, out b, out c);
                        break;
                    default:
                        throw new DicomException("Unsupported photometric interpretation " + interpretation);
                }
                bgr[3 * i] = (byte)c;
                bgr[3 * i + 1] = (byte)b;
                bgr[3 * i + 2] = (byte)a;
            }
            return bgr;
        }

        /// <summary>
        /// One-sample pixels of more than 8 bits as 16-bit little-endian values spread over the
        /// whole 0..65535 range: the stored bits are taken from below HighBit, signed values are
        /// shifted to start at 0, and MONOCHROME1 is inverted so that white is the highest value.
        /// </summary>
        public byte[] GetPixelDataAsStretched16Bits()
        {
            if (Number(SamplesPerPixel, 1) != 1 || BitsAllocatedValue != 16)
                throw new DicomException("Pixels are not 16-bit one-sample data");
            var data = Bytes();
            int count = Number(Rows, 0) * Number(Columns, 0);
            if (data.Length < count * 2)
                throw new DicomException("Pixel data is shorter than the image");
            int stored = Math.Min(Math.Max(Number(BitsStored, 16), 1), 16);
            int shift = Math.Max(Number(HighBit, stored - 1) + 1 - stored, 0);
            int max = (1 << stored) - 1;
            bool signed = Number(PixelRepresentation, 0) == 1;
            bool invert = (PhotometricInterpretation ?? string.Empty).Trim() == "MONOCHROME1";
            var result = new byte[count * 2];
            for (int i = 0; i < count; i++)
            {
                int value = (BitConverter.ToUInt16(data, 2 * i) >> shift) & max;
                if (signed)
                    value ^= 1 << (stored - 1);
                long stretched = (long)value * 65535 / max;
                if (invert)
                    stretched = 65535 - stretched;
                result[2 * i] = (byte)stretched;
                result[2 * i + 1] = (byte)(stretched >> 8);
            }
            return result;
        }

        /// <summary>
        /// Sets the pixels from interleaved B, G, R bytes (stored as R, G, B).
        /// </summary>
        public void SetPixelDataAsBgr(byte[] bgr)
        {
            SetFromWindowsOrder(bgr, 3);
        }

        /// <summary>
        /// Sets the pixels from interleaved B, G, R, A bytes; the alpha byte is dropped.
        /// </summary>
        public void SetPixelDataAsBgra(byte[] bgra)
        {
            SetFromWindowsOrder(bgra, 4);
        }

        private void SetFromWindowsOrder(byte[] source, int bytesPerPixel)
        {
            int count = source.Length / bytesPerPixel;
            var rgb = new byte[count * 3];
            for (int i = 0; i < count; i++)
            {
                rgb[3 * i] = source[bytesPerPixel * i + 2];
                rgb[3 * i + 1] = source[bytesPerPixel * i + 1];
                rgb[3 * i + 2] = source[bytesPerPixel * i];
            }
            PixelData = rgb;
        }

        private byte[] Bytes()
        {
            var bytes = PixelData as byte[];
            if (bytes != null)
                return bytes;
            var array = PixelData as Array;
            if (array == null)
                throw new DicomException("No pixel data");
            bytes = new byte[Buffer.ByteLength(array)];
            Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private static void YbrToRgb(int y, int cb, int cr, double yScale, int yOffset, double cScale, out int r, out int g, out int b)
        {
            double l = (y - yOffset) * yScale, u = (cb - 128) * cScale, v = (cr - 128) * cScale;
            r = Clamp(l + 1.402 * v);
            g = Clamp(l - 0.344136 * u - 0.714136 * v);
            b = Clamp(l + 1.772 * u);
        }

        private static int Clamp(double value)
        {
            return (int)Math.Max(0, Math.Min(255, Math.Round(value)));
        }

        private static int Number(string text, int fallback)
        {
            int value;
            return text != null && int.TryParse(text.Split('\\')[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }
    }
}
