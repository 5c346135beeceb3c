using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace ImagingCore.Tests
{
    /// <summary>
    /// The host opens a picture file into a DynamicImageObject.
    /// </summary>
    [TestClass]
    public class ExampleTests
    {
        [TestMethod]
        public unsafe void OpenImage_PngAndPaletteGif_BecomeTheShownDynamicImageObjectInTheirColours()
        {
            string file = Path.Combine(Path.GetTempPath(), "imagingcore-open.png");
            using (var bitmap = new Bitmap(5, 3, PixelFormat.Format24bppRgb))
            {
                bitmap.SetPixel(4, 0, Color.FromArgb(200, 10, 10));
                bitmap.Save(file, ImageFormat.Png);
            }
            using (var form = new Example.MainForm())
            {
                form.OpenImage(file);
                Assert.AreEqual(5, form.Image.ProcessedImage.Width);
                Assert.AreEqual(3, form.Image.OriginalImage.Height);
                Assert.IsFalse(form.Image.ProcessedImage.IsGray, "a colour picture stays colour");
                Assert.AreEqual(24, form.Image.ProcessedImage.BitsPerPixel);

                // A palette picture comes in with its colours, not its palette indexes.
                string gif = Path.ChangeExtension(file, ".gif");
                using (var bitmap = new Bitmap(4, 2, PixelFormat.Format24bppRgb))
                {
                    bitmap.SetPixel(3, 1, Color.FromArgb(200, 16, 0));
                    bitmap.Save(gif, ImageFormat.Gif);
                }
                form.OpenImage(gif);
                var image = form.Image.ProcessedImage;
                Assert.AreEqual(24, image.BitsPerPixel);
                byte* red = image.Scan + image.Stride + 3 * 3, black = image.Scan;
                CollectionAssert.AreEqual(new byte[] { 0, 16, 200, 0, 0, 0 }, new[] { red[0], red[1], red[2], black[0], black[1], black[2] });
            }
        }
    }
}
