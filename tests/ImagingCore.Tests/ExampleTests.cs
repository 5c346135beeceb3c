/*
 * Drives the sample host window, Example.MainForm, as a user would. Pictures are written to the
 * temp folder with System.Drawing, opened with OpenImage, and menu items are clicked by name
 * through Click. The tests then check the DynamicImageObject behind the window, the DIOViewer's
 * state and the window title. Open gives a shown window with a gray gradient picture, Viewer finds
 * the single viewer control, and Measure places three points with the keyboard cursor. Together
 * they cover colour and palette loading, the grid on a picture without resolution, calibrated
 * measurement, rotation with undo and redo, and image tools with export.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Calibration;

namespace ImagingCore.Tests
{
    /// <summary>
    /// The host opens a picture file into a DynamicImageObject and drives the viewer from its menus.
    /// </summary>
    [TestClass]
    public class ExampleTests
    {
        /// <summary>
        /// unsafe is needed to read pixel bytes through image.Scan.
        /// </summary>
        [TestMethod]
        public unsafe void OpenImage_PngAndPaletteGif_BecomeTheShownDynamicImageObjectInTheirColours()
        {
            string file = Path.Combine(Path.GetTempPath(), "imagingcore-open.png");
            using (var bitmap = new Bitmap(5, 3, PixelFormat.Format24bppRgb))
            {
                // Only pixel (4, 0) is set; the others keep the new bitmap's initial value.
                bitmap.SetPixel(4, 0, Color.FromArgb(200, 10, 10));
                bitmap.Save(file, ImageFormat.Png);
            }
            using (var form = new Example.MainForm())
            {
                form.OpenImage(file);
                Assert.AreEqual(5, form.Image.ProcessedImage.Width);
                Assert.AreEqual(3, form.Image.OriginalImage.Height);
                Assert.IsFalse(form.Image.ProcessedImage.IsGray, "a colour picture stays colour");
                // The 24-bit colour picture is kept at 24 bits per pixel.
                Assert.AreEqual(24, form.Image.ProcessedImage.BitsPerPixel);

                // A palette picture comes in with its colours, not its palette indexes.
                string gif = Path.ChangeExtension(file, ".gif");
                using (var bitmap = new Bitmap(4, 2, PixelFormat.Format24bppRgb))
                {
                    bitmap.SetPixel(3, 1, Color.FromArgb(200, 16, 0));
                    // Saving as GIF stores the picture through a palette.
                    bitmap.Save(gif, ImageFormat.Gif);
                }
                form.OpenImage(gif);
                var image = form.Image.ProcessedImage;
                Assert.AreEqual(24, image.BitsPerPixel);
                // Row 1 starts at Scan + Stride, and column 3 at 3 pixels × 3 bytes = 9 bytes into
                // that row; black points at pixel (0, 0).
                byte* red = image.Scan + image.Stride + 3 * 3, black = image.Scan;
                // Bytes are stored blue, green, red, so 0, 16, 200 is the colour 200, 16, 0 set
                // above.
                CollectionAssert.AreEqual(new byte[] { 0, 16, 200, 0, 0, 0 }, new[] { red[0], red[1], red[2], black[0], black[1], black[2] });
            }
        }

        /// <summary>
        /// A BMP has no resolution under libgdiplus: 96 dpi, and the grid draws its dots.
        /// </summary>
        [TestMethod]
        public void Grid_BmpWithoutResolution_HasAFinitePixelSize()
        {
            using (var form = Open(100, 100, ImageFormat.Bmp))
            {
                DIOViewer viewer = Viewer(form);
                // 25400 micrometres an inch divided by 96 dpi gives about 264.583 per pixel, a
                // finite size.
                Assert.AreEqual(25400 / 96.0, viewer.DexImage.PixelSizeX, 0.001);
                Click(form, "Grid");
                // The painted view is scanned pixel by pixel for the grid's yellow.
                using (var view = (Bitmap)viewer.PaintToImage())
                    Assert.IsTrue(Enumerable.Range(0, view.Width * view.Height).Any(i => view.GetPixel(i % view.Width, i / view.Width).ToArgb() == Color.Yellow.ToArgb()));
            }
        }

        /// <summary>
        /// The title shows a measured length through the calibration (0.2 mm a pixel) and an angle
        /// at its middle point.
        /// </summary>
        [TestMethod]
        public void Measurements_ShowLengthInMmAndAngle()
        {
            using (var form = Open(200, 150, ImageFormat.Png))
            {
                DIOViewer viewer = Viewer(form);
                // A 50-pixel line at 0.2 mm a pixel sets the calibration.
                viewer.DIO.AddOverlay(new CalibrationLine(new LineF(new PointF(0, 140), new PointF(50, 140)), 0.2f));
                Click(form, "Measuredistance");
                // The points lie 50 and 100 pixels to the right of the start, so the distance is
                // 100 × 0.2 = 20.0 mm.
                Measure(viewer, Keys.Right, Keys.Right);
                StringAssert.EndsWith(form.Text, string.Format("{0:F1} mm", 20.0));
                Click(form, "Measurerootcanal");
                // Down 50 then right 50 gives a path of 100 pixels, so the root canal also
                // measures 20.0 mm.
                Measure(viewer, Keys.Down, Keys.Right);
                StringAssert.EndsWith(form.Text, string.Format("{0:F1} mm", 20.0), "two segments of 50 pixels");
                Click(form, "Measureangle");
                // Arms going left and then up from the middle point meet at 90 degrees.
                Measure(viewer, Keys.Left, Keys.Up);
                StringAssert.EndsWith(form.Text, string.Format("{0:F1} degrees", 90.0));
            }
        }

        /// <summary>
        /// Drawings turn with the picture, and go back and forth with it on undo, redo and restore.
        /// </summary>
        [TestMethod]
        public void Rotate_UndoRedoRestore_KeepDrawingsOnThePicture()
        {
            using (var form = Open(200, 150, ImageFormat.Png))
            {
                DIOViewer viewer = Viewer(form);
                viewer.LoadAnnotations("M4 4 1 M10 20 L100 20\r\n", SydaviaOrientation.OK_Left);
                // Turning 90 degrees in a 200 × 150 picture maps (x, y) to (150 − y, x), so (10,
                // 20) becomes (130, 10) and (100, 20) becomes (130, 100).
                PointF[] line = { new PointF(10, 20), new PointF(100, 20) }, turned = { new PointF(130, 10), new PointF(130, 100) };
                // The steps run in order: each one's expected points follow from the state the
                // previous step left.
                foreach (var step in new[] { Tuple.Create("Rotate90", turned), Tuple.Create("Undo", line), Tuple.Create("Redo", turned), Tuple.Create("Restore", line) })
                {
                    Click(form, step.Item1);
                    // Points are rounded to whole pixels before they are compared.
                    CollectionAssert.AreEqual(step.Item2, viewer.Annotations[0].Points.Select(p => (PointF)Point.Round(p)).ToArray(), step.Item1);
                }
                // After Restore the picture is back to 200 wide; a turned picture would be 150
                // wide.
                Assert.AreEqual(200, viewer.DIO.ProcessedImage.Width);
            }
        }

        /// <summary>
        /// The image tools from the View menu; export from the File menu writes the file or shows
        /// why not (under Mono its encoder needs WPF), and the program goes on.
        /// </summary>
        [TestMethod]
        public void ImageToolsAndExport_FromTheMenus()
        {
            Images.FreshSettings();
            using (var form = Open(200, 150, ImageFormat.Png))
            {
                Click(form, "ClearVu");
                // The corner pixel's gray value is (2·199 + 149) / 3 = 182; the stretch lifts it
                // to 255.
                Assert.AreEqual(255, Images.At(form.Image.ProcessedImage, 199, 149), "stretched to white");
                Click(form, "Storedtools,Color");
                Assert.AreEqual(24, form.Image.ProcessedImage.BitsPerPixel, "colorized");

                string file = Path.Combine(Path.GetTempPath(), "imagingcore-export.png"), shown = null;
                // Deleting any earlier export makes File.Exists below reflect only this run.
                File.Delete(file);
                EventHandler idle = null;
                // The handler removes itself as soon as it finds a visible window other than the
                // main one, so only the first box is recorded and closed.
                idle = (s, e) =>
                {
                    Form message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                    if (message == null) return;
                    Application.Idle -= idle;
                    shown = message.Text;
                    message.Close();
                };
                Application.Idle += idle;
                // Export may open a modal box, whose own message loop raises Idle and lets the
                // handler close it.
                form.ExportFile(file, FileFormat.Png);
                // Removes the handler in case no box appeared.
                Application.Idle -= idle;
                Assert.IsTrue(File.Exists(file) || shown == "Export", "exported, or the failure shown");
                Assert.IsFalse(form.IsDisposed);
            }
        }

        /// <summary>
        /// The example's window with a shown gray picture (value (2x + y) / 3) of the given size.
        /// </summary>
        private static Example.MainForm Open(int width, int height, ImageFormat format)
        {
            string file = Path.Combine(Path.GetTempPath(), "imagingcore-picture." + format);
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bitmap.SetPixel(x, y, Color.FromArgb((2 * x + y) / 3, (2 * x + y) / 3, (2 * x + y) / 3));
                bitmap.Save(file, format);
            }
            var form = new Example.MainForm();
            form.Show();
            form.OpenImage(file);
            return form;
        }

        private static DIOViewer Viewer(Form form)
        {
            return form.Controls.OfType<DIOViewer>().Single();
        }

        private static void Click(Form form, string item)
        {
            // Looks only one level into each top menu's drop-down; Single throws if the name is
            // missing or appears twice.
            form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Name == item).PerformClick();
        }

        /// <summary>
        /// Three points: at the keyboard cursor, five 10-pixel steps on, and five more.
        /// </summary>
        private static void Measure(DIOViewer viewer, Keys first, Keys second)
        {
            foreach (Keys key in new[] { Keys.None, first, second })
            {
                // Keys.None marks the first point, which is placed without moving; Shift makes
                // each of the five arrow moves a 10-pixel step.
                for (int i = 0; key != Keys.None && i < 5; i++) viewer.MoveKeyboardCursor(key | Keys.Shift);
                viewer.AddMeasurementPoint();
            }
        }
    }
}
