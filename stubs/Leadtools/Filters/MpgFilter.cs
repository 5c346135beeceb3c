// Stand-in for the native MPEG filter behind 008's MpgCodec (compiled into Leadtools.Codecs.Mpg).
// It recognises an MPEG stream by its start code and reports that it cannot decode it; it never
// produces pixels.
namespace Leadtools.Codecs.Mpg
{
    internal static unsafe class Module1
    {
        public static int fltInfo(_INFODISPATCH* dispatch)
        {
            byte* b = (byte*)dispatch->Buffer.ToPointer();
            bool mpeg = dispatch->BufferSize >= 4 && b[0] == 0 && b[1] == 0 && b[2] == 1 && (b[3] == 0xBA || b[3] == 0xB3);
            return (int)(mpeg ? RasterExceptionCode.FormatNotSupported : RasterExceptionCode.InvalidFormat);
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
