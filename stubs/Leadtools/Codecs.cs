// Stand-in for the imaging toolkit's codecs (Leadtools.Codecs, Leadtools.Internal): BMP, PNG, JPEG,
// TIFF and GIF are decoded through System.Drawing; any other file is offered to the codec plug-ins
// (classes deriving Leadtools.Internal.DefaultCodec in Leadtools.Codecs.*.dll next to this assembly)
// through their filter entry points and dispatch blocks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Leadtools.Internal;

namespace Leadtools.Codecs
{
    /// <summary>
    /// Info dispatch block: the caller fills Buffer/BufferSize with the file's bytes; a filter that
    /// knows the format fills in the size, depth and byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct _INFODISPATCH
    {
        public IntPtr Buffer;
        public int BufferSize;
        public int Width;
        public int Height;
        public int BitsPerPixel;
        public RasterByteOrder Order;
    }

    /// <summary>
    /// Load dispatch block: the file's bytes in, the pixels out into Bits (Stride bytes a row, top
    /// row first) of an image of the size the info call gave.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct _LOADDISPATCH
    {
        public IntPtr Buffer;
        public int BufferSize;
        public IntPtr Bits;
        public int Stride;
    }

    /// <summary>Save dispatch block: the pixels to write.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct _SAVEDISPATCH
    {
        public IntPtr Bits;
        public int Stride;
        public int Width;
        public int Height;
        public int BitsPerPixel;
    }

    public class RasterCodecs : IDisposable
    {
        private static List<DefaultCodec> _plugins;

        /// <summary>
        /// Loads the codec plug-ins found next to the toolkit assembly, once per process.
        /// </summary>
        public static void Startup()
        {
            if (_plugins != null) return;
            List<DefaultCodec> plugins = new List<DefaultCodec>();
            string folder = Path.GetDirectoryName(typeof(RasterCodecs).Assembly.Location);
            foreach (string file in Directory.GetFiles(folder, "Leadtools.Codecs.*.dll"))
                foreach (Type type in Assembly.LoadFrom(file).GetTypes())
                    if (type.IsSubclassOf(typeof(DefaultCodec)) && !type.IsAbstract)
                        plugins.Add((DefaultCodec)Activator.CreateInstance(type, true));
            _plugins = plugins;
        }

        public RasterImage Load(string fileName)
        {
            if (!File.Exists(fileName)) throw new RasterException(RasterExceptionCode.FileNotFound);
            byte[] data = File.ReadAllBytes(fileName);
            if (IsDrawingFormat(data))
            {
                try
                {
                    using (MemoryStream stream = new MemoryStream(data))
                    using (Image image = Image.FromStream(stream))
                        return new RasterImage(image);
                }
                catch (ArgumentException)
                {
                    throw new RasterException(RasterExceptionCode.FormatNotSupported);
                }
            }
            GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                foreach (DefaultCodec codec in _plugins ?? new List<DefaultCodec>())
                {
                    RasterImage image = LoadWith(codec, pin.AddrOfPinnedObject(), data.Length);
                    if (image != null) return image;
                }
            }
            finally
            {
                pin.Free();
            }
            throw new RasterException(RasterExceptionCode.InvalidFormat);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Null when the codec does not know the format; a filter error becomes a RasterException.
        /// </summary>
        private static unsafe RasterImage LoadWith(DefaultCodec codec, IntPtr buffer, int size)
        {
            _INFODISPATCH info = new _INFODISPATCH { Buffer = buffer, BufferSize = size };
            int code = codec.fltInfo(new IntPtr(&info));
            if (code == (int)RasterExceptionCode.InvalidFormat) return null;
            Check(code);
            RasterImage image = new RasterImage(info.Width, info.Height, info.BitsPerPixel, info.Order);
            fixed (byte* bits = image.Data)
            {
                _LOADDISPATCH load = new _LOADDISPATCH { Buffer = buffer, BufferSize = size, Bits = new IntPtr(bits), Stride = image.Stride };
                Check(codec.fltLoad(new IntPtr(&load)));
            }
            return image;
        }

        private static void Check(int code)
        {
            if (code < 0) throw new RasterException((RasterExceptionCode)code);
        }

        /// <summary>BMP, PNG, JPEG, TIFF and GIF by their leading bytes.</summary>
        private static bool IsDrawingFormat(byte[] data)
        {
            return StartsWith(data, 0x42, 0x4D) || StartsWith(data, 0x89, 0x50, 0x4E, 0x47)
                || StartsWith(data, 0xFF, 0xD8) || StartsWith(data, 0x49, 0x49, 0x2A, 0x00)
                || StartsWith(data, 0x4D, 0x4D, 0x00, 0x2A) || StartsWith(data, 0x47, 0x49, 0x46, 0x38);
        }

        private static bool StartsWith(byte[] data, params byte[] signature)
        {
            if (data.Length < signature.Length) return false;
            for (int i = 0; i < signature.Length; i++)
                if (data[i] != signature[i]) return false;
            return true;
        }
    }
}

namespace Leadtools.Internal
{
    /// <summary>
    /// Base of the codec plug-ins. Each entry point takes a pointer to its dispatch block and
    /// returns a RasterExceptionCode value; the base knows no format.
    /// </summary>
    public class DefaultCodec
    {
        public virtual int fltInfo(IntPtr dispatch)
        {
            return (int)RasterExceptionCode.InvalidFormat;
        }

        public virtual int fltLoad(IntPtr dispatch)
        {
            return (int)RasterExceptionCode.FormatNotSupported;
        }

        public virtual int fltSave(IntPtr dispatch)
        {
            return (int)RasterExceptionCode.FormatNotSupported;
        }
    }
}
