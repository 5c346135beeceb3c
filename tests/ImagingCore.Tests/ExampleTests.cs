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
        public void OpenImage_PngFile_BecomesTheShownDynamicImageObject()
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
            }
        }
    }
}
