/*
 * Checks the Leadtools raster codecs two ways. For an MPEG stream, RasterCodecs.Load must refuse
 * the file with FormatNotSupported and a missing file with FileNotFound; the MPG codec's info and
 * load entry points are then called directly with the same bytes pinned in memory, to see info
 * report the picture size while load refuses. For PNG, a 2 x 2 bitmap written with System.Drawing
 * is loaded and its rows read out as raw bytes. Each test calls RasterCodecs.Startup before making
 * any codec.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Leadtools;
using Leadtools.Codecs;
using Leadtools.Internal;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Codecs.Tests
{
    [TestClass]
    public class RasterCodecsTests
    {
        [TestMethod]
        public unsafe void LoadHandsAnMpegFileToTheMpgCodec_InfoReportsTheSize_LoadIsRefused()
        {
            RasterCodecs.Startup();
            // A pack header, then the sequence header of a 352 x 240 picture.
            byte[] stream = { 0, 0, 1, 0xBA, 0x44, 0, 4, 0, 4, 1, 0, 0x03, 0, 0, 1, 0xB3, 0x16, 0x00, 0xF0, 0x14 };
            // The bytes go to a temporary file, deleted in finally whether or not the assertions
            // pass.
            string mpeg = Path.GetTempFileName();
            File.WriteAllBytes(mpeg, stream);
            try
            {
                using (RasterCodecs codecs = new RasterCodecs())
                {
                    // Load fails with FormatNotSupported even though the codec's info step accepts
                    // these bytes, as the direct calls below show.
                    Assert.AreEqual(RasterExceptionCode.FormatNotSupported,
                        Assert.ThrowsException<RasterException>(() => codecs.Load(mpeg)).Code);
                    Assert.AreEqual(RasterExceptionCode.FileNotFound,
                        Assert.ThrowsException<RasterException>(() => codecs.Load(mpeg + ".missing")).Code);
                }
            }
            finally { File.Delete(mpeg); }

            // What Load asked Leadtools.Codecs.Mpg's codec: the info call reports the size, the load call refuses.
            DefaultCodec codec = (DefaultCodec)Activator.CreateInstance(Type.GetType("Leadtools.Codecs.Mpg.MpgCodec, Leadtools.Codecs.Mpg"), true);
            // fixed pins the array so the addresses put into the dispatch structs stay valid while
            // the codec reads them; the structs live on the stack and are passed by address.
            fixed (byte* data = stream)
            {
                _INFODISPATCH info = new _INFODISPATCH { Buffer = new IntPtr(data), BufferSize = stream.Length };
                // A positive return means info succeeded; the sizes are then read from the same
                // struct the codec filled in.
                Assert.IsTrue(codec.fltInfo(new IntPtr(&info)) > 0);
                Assert.AreEqual(352, info.Width);
                Assert.AreEqual(240, info.Height);
                Assert.AreEqual(24, info.BitsPerPixel);
                _LOADDISPATCH load = new _LOADDISPATCH { Buffer = new IntPtr(data), BufferSize = stream.Length };
                Assert.AreEqual((int)RasterExceptionCode.FormatNotSupported, codec.fltLoad(new IntPtr(&load)));
                // Without a sequence header the stream is refused at info.
                info = new _INFODISPATCH { Buffer = new IntPtr(data), BufferSize = 12 };
                // Only the first 12 of the 20 bytes are offered this time.
                Assert.AreEqual((int)RasterExceptionCode.FormatNotSupported, codec.fltInfo(new IntPtr(&info)));
            }
        }

        [TestMethod]
        public void LoadDecodesPngPixelsInBgrRows()
        {
            RasterCodecs.Startup();
            string png = Path.GetTempFileName();
            // Every pixel gets distinct channel values, so a swap of channels or rows shows up in
            // the bytes.
            using (Bitmap bitmap = new Bitmap(2, 2, PixelFormat.Format24bppRgb))
            {
                bitmap.SetPixel(0, 0, Color.FromArgb(255, 0, 0));
                bitmap.SetPixel(1, 0, Color.FromArgb(0, 255, 0));
                bitmap.SetPixel(0, 1, Color.FromArgb(0, 0, 255));
                bitmap.SetPixel(1, 1, Color.FromArgb(10, 20, 30));
                bitmap.Save(png, ImageFormat.Png);
            }
            try
            {
                using (RasterCodecs codecs = new RasterCodecs())
                using (RasterImage image = codecs.Load(png))
                {
                    Assert.AreEqual(2, image.Width);
                    Assert.AreEqual(2, image.Height);
                    Assert.AreEqual(24, image.BitsPerPixel);
                    Assert.AreEqual(RasterGrayscaleMode.None, image.GrayscaleMode);
                    // A 24-bit row of 2 pixels is 6 bytes, so two rows fill 12; GetRow copies one
                    // row into the unmanaged buffer and Marshal.Copy moves it to offset y * 6.
                    byte[] rows = new byte[12];
                    IntPtr buffer = Marshal.AllocHGlobal(6);
                    for (int y = 0; y < 2; y++)
                    {
                        image.GetRow(y, buffer, 6);
                        Marshal.Copy(buffer, rows, y * 6, 6);
                    }
                    Marshal.FreeHGlobal(buffer);
                    // Bytes come blue, green, red per pixel with the top row first: red (255,0,0)
                    // becomes 0,0,255 and (10,20,30) becomes 30,20,10.
                    CollectionAssert.AreEqual(new byte[] { 0, 0, 255, 0, 255, 0, 255, 0, 0, 30, 20, 10 }, rows);
                }
            }
            finally { File.Delete(png); }
        }
    }
}
