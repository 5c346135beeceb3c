// Stand-in for the native MPEG filter behind Leadtools.Codecs.Mpg's MpgCodec (compiled into Leadtools.Codecs.Mpg).
// It recognises an MPEG stream by its start code and reports the picture size of its sequence
// header; it has no decoder, so it refuses to load (or save) pixels.
namespace Leadtools.Codecs.Mpg
{
    internal static unsafe class Module1
    {
        public static int fltInfo(_INFODISPATCH* dispatch)
        {
            byte* b = (byte*)dispatch->Buffer.ToPointer();
            bool mpeg = dispatch->BufferSize >= 4 && b[0] == 0 && b[1] == 0 && b[2] == 1 && (b[3] == 0xBA || b[3] == 0xB3);
            if (!mpeg) return (int)RasterExceptionCode.InvalidFormat;
            for (int i = 0; i + 6 < dispatch->BufferSize; i++)
            {
                if (b[i] != 0 || b[i + 1] != 0 || b[i + 2] != 1 || b[i + 3] != 0xB3) continue;
                // Sequence header: 12 bits of width, 12 of height; pictures are 8 bits a sample,
                // which decode to 24 bpp BGR.
                dispatch->Width = b[i + 4] << 4 | b[i + 5] >> 4;
                dispatch->Height = (b[i + 5] & 0x0F) << 8 | b[i + 6];
                dispatch->BitsPerPixel = 24;
                dispatch->Order = RasterByteOrder.Bgr;
                return (int)RasterExceptionCode.Success;
            }
            return (int)RasterExceptionCode.FormatNotSupported;
        }

        public static int fltLoad(_LOADDISPATCH* dispatch)
        {
            return (int)RasterExceptionCode.FormatNotSupported;
        }

        public static int fltSave(_SAVEDISPATCH* dispatch)
        {
            return (int)RasterExceptionCode.FormatNotSupported;
        }
    }
}
