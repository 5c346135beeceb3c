/*
 * Drives a TestViewer through its own mouse handlers to edit a tooth-coloured picture, then checks
 * the result either as painted or as committed into the image object's ProcessedImage. Two views
 * are read and they differ: Shown takes image coordinates and samples the painted client view,
 * while Pixel reads image pixels straight from a committed image. The picture's blue channel is
 * 100 + x, so a pixel's expected colour follows from its column alone. The cases cover selecting
 * and whitening, drawing, cloning, pulling, blending, loading and reshaping a smile object,
 * commit, clear and restore, and the smile library picker. Each test begins on a fresh settings
 * folder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.CosmeticObjects;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace Viewer.Tests
{
    /// <summary>
    /// Cosmetic editing on a colour picture through the viewer's mouse handlers, committed
    /// into the image and undone.
    /// </summary>
    [TestClass]
    public class CosmeticTests
    {
        /// <summary>
        /// Runs before every test, so each test gets a new temporary folder with its own ini files
        /// and Data directory and no preference carries over from an earlier test.
        /// </summary>
        [TestInitialize]
        public void Settings() { TestViewer.FreshSettings(); }

        /// <summary>
        /// Tooth coloured: (180, 150, 100 + x).
        /// </summary>
        private static RasterImage Teeth()
        {
            // Only blue changes, and only with x. For example, column 30 is (180, 150, 130) on
            // every row, which is the value the whitening test expects back after undo and clear.
            using (var bitmap = new Bitmap(80, 80, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < 80; y++)
                    for (int x = 0; x < 80; x++)
                        bitmap.SetPixel(x, y, Color.FromArgb(180, 150, 100 + x));
                // The RasterImage is built inside the using, while the bitmap is still alive.
                return new RasterImage(bitmap);
            }
        }

        /// <summary>
        /// Reads an image pixel, not a client pixel, from a GDI+ bitmap made from the RasterImage.
        /// The bitmap is disposed once the colour has been read.
        /// </summary>
        private static Color Pixel(RasterImage image, int x, int y)
        {
            using (Bitmap bitmap = image.CreateGdiPlusBitmap())
                return bitmap.GetPixel(x, y);
        }

        [TestMethod]
        public void SelectWhitenCommitAndUndo()
        {
            using (var viewer = new TestViewer(Teeth(), null))
            {
                viewer.CosmeticMode = DIOViewer.CosmeticModes.Selection;
                viewer.SelectionMode = DIOViewer.SelectionModes.RectangleSelection;
                // Pressing at (20, 20) and dragging with the left button held draws the rectangle.
                // The second press at its far corner finishes it and, as asserted below, switches
                // the viewer to RectangleAdjustment.
                viewer.Down(20, 20);
                viewer.Move(50, 40, MouseButtons.Left);
                viewer.Down(50, 40);
                Assert.AreEqual(DIOViewer.SelectionModes.RectangleAdjustment, viewer.SelectionMode);
                // With a selection in place, choosing the whiten detection and the White mode
                // moves the viewer into CosmeticModes.Whiten. Without a selection, the other test
                // shows a message instead.
                viewer.SelectionMode = DIOViewer.SelectionModes.WhitenAutoDetect;
                viewer.WhitenMode = DIOViewer.WhitenModes.White;
                Assert.AreEqual(DIOViewer.CosmeticModes.Whiten, viewer.CosmeticMode);
                // The undo step is taken before the amount changes, so UndoTool further down goes
                // back to the unwhitened state.
                viewer.AddCosmeticUndo();
                viewer.WhitenAmount = 60;
                // (30, 30) lies inside the rectangle from (20, 20) to (50, 40). Its original (180,
                // 150, 130) must rise above 160 green and 130 blue.
                Color whitened = viewer.Shown(30, 30);
                Assert.IsTrue(whitened.G > 160 && whitened.B > 130, whitened.ToString());
                // (10, 10) is outside the rectangle and keeps its original colour, with blue 100 +
                // 10.
                Assert.AreEqual(Color.FromArgb(180, 150, 110), viewer.Shown(10, 10), "outside the selection");
                viewer.DIO.UndoTool();
                // Blue is back to 130, within 2.
                Assert.AreEqual(130, viewer.Shown(30, 30).B, 2, "undone");
                // The amount is set again to 60 so that the commit produces the same colour that
                // was captured in whitened.
                viewer.WhitenAmount = 60;

                // The commit writes the whitening into ProcessedImage, so from here on the checks
                // read image pixels through Pixel rather than the painted view.
                viewer.CommitCosmetic();
                Assert.AreEqual(whitened, Pixel(viewer.DIO.ProcessedImage, 30, 30));
                Assert.AreEqual(Color.FromArgb(180, 150, 110), Pixel(viewer.DIO.ProcessedImage, 10, 10));
                // Clearing the commit gives back the unedited pixel at (30, 30).
                viewer.ClearCosmeticCommit();
                Assert.AreEqual(Color.FromArgb(180, 150, 130), Pixel(viewer.DIO.ProcessedImage, 30, 30));
            }
        }
    
        /// <summary>
        /// Draws a blue stroke along y = 10 from x = 10 to 30, then commits, clears, commits again
        /// and restores. The pixel at (20, 10), on the stroke, must still be blue after
        /// RestoreCosmeticCommit.
        /// </summary>
        [TestMethod]
        public void CommitClearCommit_ThenRestore_KeepsTheLastCommit()
        {
            using (var viewer = new TestViewer(Teeth(), null))
            {
                viewer.DrawColor = Color.Blue;
                viewer.DrawMode = DIOViewer.DrawModes.Draw;
                viewer.Down(10, 10);
                viewer.Move(30, 10, MouseButtons.Left);
                viewer.Up(30, 10);
                viewer.CommitCosmetic();
                viewer.ClearCosmeticCommit();
                viewer.CommitCosmetic();
                viewer.RestoreCosmeticCommit();
                Assert.AreEqual(Color.Blue.ToArgb(), Pixel(viewer.DIO.ProcessedImage, 20, 10).ToArgb());
            }
        }

        /// <summary>
        /// With nothing selected, whitening and colour adjustment each show a message and reset
        /// their mode. The idle handler closes every visible form whose type name is MessageBoxForm
        /// and counts them, so the asserts can tell exactly how many messages appeared.
        /// </summary>
        [TestMethod]
        public void WhitenAndAdjustColour_WithNothingSelected_EndAtTheViewersMessage()
        {
            int messages = 0;
            // Idle fires while the message box's own loop waits. ToArray takes a snapshot first,
            // because closing a box changes Application.OpenForms during the loop.
            EventHandler close = (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                {
                    messages++;
                    box.Close();
                }
            };
            // The handler is added before the viewer opens and removed at the end so that it does
            // not close forms in later tests.
            Application.Idle += close;
            using (var viewer = new TestViewer(Teeth(), null))
            {
                // Whiten as the example does it: right after opening, then after a rectangle
                // pressed, dragged and released (the rectangle is made by a second press).
                for (int i = 1; i <= 2; i++)
                {
                    // Round 1 whitens right after opening. Round 2 whitens after a rectangle that
                    // was pressed, dragged and released but never finished by a second press, so
                    // there is still no selection. Each round must add exactly one message.
                    viewer.SelectionMode = DIOViewer.SelectionModes.WhitenAutoDetect;
                    viewer.WhitenMode = DIOViewer.WhitenModes.White;
                    Assert.AreEqual(i, messages);
                    Assert.AreEqual(DIOViewer.WhitenModes.None, viewer.WhitenMode);
                    Assert.AreNotEqual(DIOViewer.CosmeticModes.Whiten, viewer.CosmeticMode);
                    viewer.CosmeticMode = DIOViewer.CosmeticModes.Selection;
                    viewer.SelectionMode = DIOViewer.SelectionModes.RectangleSelection;
                    viewer.Down(20, 20);
                    viewer.Move(50, 40, MouseButtons.Left);
                    viewer.Up(50, 40);
                }
                // Adjust colour with no object.
                viewer.CopyReshapeMode = DIOViewer.CopyReshapeModes.AdjustColorSharpness;
                // A third message, this time for adjusting colour with no object loaded.
                Assert.AreEqual(3, messages);
                Assert.AreEqual(DIOViewer.CopyReshapeModes.None, viewer.CopyReshapeMode);
            }
            Application.Idle -= close;
        }

        /// <summary>
        /// Writes a 20 x 10 smile to a fixed temporary file, red on the left half and blue on the
        /// right. It then loads the smile as an object, moves it, undoes and redoes the move, cuts
        /// it, commits and clears it, and finally turns it in 3-D.
        /// </summary>
        [TestMethod]
        public void SmileObject_MoveUndoCutRotate3DCommit()
        {
            // 20 x 10: red on the left, blue on the right.
            string file = Path.Combine(Path.GetTempPath(), "viewer-smile.png");
            using (var smile = new Bitmap(20, 10, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(smile))
                {
                    g.FillRectangle(Brushes.Red, 0, 0, 10, 10);
                    g.FillRectangle(Brushes.Blue, 10, 0, 10, 10);
                }
                // The object is loaded from a file, so the bitmap is saved as PNG first.
                smile.Save(file, ImageFormat.Png);
            }
            using (var viewer = new TestViewer(Teeth(), null))
            {
                // At most half the picture, centred: 40 x 20 at (20, 30).
                viewer.LoadCosmeticObject(file);
                // The object spans x 20..60 and y 30..50. So (30, 40) falls in the red half and
                // (50, 40) in the blue half.
                Assert.AreEqual(DIOViewer.CopyReshapeModes.MoveSizeRotate, viewer.CopyReshapeMode);
                Assert.AreEqual(Color.Red.ToArgb(), viewer.Shown(30, 40).ToArgb());
                Assert.AreEqual(Color.Blue.ToArgb(), viewer.Shown(50, 40).ToArgb());
                // Dragged by (10, 5).
                viewer.Down(40, 40);
                viewer.Move(50, 45, MouseButtons.Left);
                viewer.Up(50, 45);
                Assert.AreEqual(Color.Red.ToArgb(), viewer.Shown(35, 45).ToArgb());
                Assert.AreEqual(Color.Blue.ToArgb(), viewer.Shown(65, 45).ToArgb());
                Assert.AreEqual(Color.FromArgb(180, 150, 125), viewer.Shown(25, 40));
                // Undone and redone (the move's undo step is taken when the drag starts).
                viewer.DIO.UndoTool();
                Assert.AreEqual(Color.Red.ToArgb(), viewer.Shown(25, 40).ToArgb());
                viewer.DIO.RedoTool();
                Assert.AreEqual(Color.Blue.ToArgb(), viewer.Shown(65, 45).ToArgb());
                // (Mirroring by the side handles uses Bitmap.RotateFlip, which libgdiplus ignores
                // on a bitmap that has been drawn, so it is followed through the code, not run.)
                // A cut stroke lets the picture through.
                viewer.CopyReshapeMode = DIOViewer.CopyReshapeModes.CutObject;
                // A single click with CutObject at (35, 45) removes the object there, so the
                // picture's own colour, blue 135, shows through.
                viewer.Down(35, 45);
                viewer.Up(35, 45);
                Assert.AreEqual(Color.FromArgb(180, 150, 135), viewer.Shown(35, 45));

                // The commit keeps the cut. Blue from the object stays at (65, 45), and picture
                // shows at (35, 45).
                viewer.CommitCosmetic();
                Assert.AreEqual(Color.Blue.ToArgb(), Pixel(viewer.DIO.ProcessedImage, 65, 45).ToArgb());
                Assert.AreEqual(Color.FromArgb(180, 150, 135), Pixel(viewer.DIO.ProcessedImage, 35, 45));
                // After the clear, (65, 45) is plain picture again, with blue 100 + 65.
                viewer.ClearCosmeticCommit();
                Assert.AreEqual(Color.FromArgb(180, 150, 165), Pixel(viewer.DIO.ProcessedImage, 65, 45));

                // Turned in 3-D by its north handle: the top edge narrows.
                viewer.CopyReshapeMode = DIOViewer.CopyReshapeModes.Rotate3D;
                // Samples (31, 36), just inside the moved object's top-left corner at (30, 35),
                // before the turn.
                Color corner = viewer.Shown(31, 36);
                // Pressed at (50, 22), above the object's top edge, and dragged 10 pixels up.
                // Narrowing the top edge changes what is painted at the sampled corner.
                viewer.Down(50, 22);
                viewer.Move(50, 12, MouseButtons.Left);
                viewer.Up(50, 12);
                Assert.AreNotEqual(corner, viewer.Shown(31, 36));
            }
        }

        [TestMethod]
        public void DrawBlendCloneAndPull()
        {
            using (var viewer = new TestViewer(Teeth(), null))
            {
                // A blue stroke along y = 10 from x = 10 to 30. It is checked on screen, then
                // again after the commit, at (20, 10).
                viewer.DrawColor = Color.Blue;
                viewer.DrawMode = DIOViewer.DrawModes.Draw;
                viewer.Down(10, 10);
                viewer.Move(30, 10, MouseButtons.Left);
                viewer.Up(30, 10);
                Assert.AreEqual(Color.Blue.ToArgb(), viewer.Shown(20, 10).ToArgb());
                viewer.CommitCosmetic();
                Assert.AreEqual(Color.Blue.ToArgb(), Pixel(viewer.DIO.ProcessedImage, 20, 10).ToArgb());

                // Clone, pull and blend take colours from the object, which starts transparent;
                // libgdiplus keeps no colour in transparent pixels, so only where they paint is
                // compared here.
                viewer.CloneMode = DIOViewer.CloneModes.CloneFromCurrent;
                // Each brush mode is checked with AssertStrokeChanges: the pixel under the stroke
                // must change, and one 10 pixels away must not. For cloning, the right-button
                // press picks the source at (10, 60), and the left press and release paint at (50,
                // 60).
                AssertStrokeChanges(viewer, () =>
                {
                    // Source picked with the right button at x = 10, painted at x = 50.
                    viewer.Down(10, 60, MouseButtons.Right);
                    viewer.Down(50, 60);
                    viewer.Up(50, 60);
                }, new Point(50, 60), new Point(50, 70));
                // A pull stroke along y = 40 from x = 10 to 30. It is checked at its end and 10
                // pixels below the end.
                viewer.PullMode = DIOViewer.PullModes.Pull;
                AssertStrokeChanges(viewer, () =>
                {
                    viewer.Down(10, 40);
                    viewer.Move(30, 40, MouseButtons.Left);
                    viewer.Up(30, 40);
                }, new Point(30, 40), new Point(30, 50));
                // A blend stroke down x = 20 from y = 2 to 22. It is checked at (20, 15) and 10
                // pixels to the right.
                viewer.BlendMode = DIOViewer.BlendModes.Blend;
                AssertStrokeChanges(viewer, () =>
                {
                    viewer.Down(20, 2);
                    viewer.Move(20, 22, MouseButtons.Left);
                    viewer.Up(20, 22);
                }, new Point(20, 15), new Point(30, 15));
            }
        }
    
        /// <summary>
        /// A smile library whose one folder, "Set.1", holds a.png and b.png; the picker is shown.
        /// </summary>
        private static CosmeticObjectViewerDialog SmileLibraryPicker()
        {
            // The library lives in a fresh settings folder. Its folder name contains a dot, and it
            // holds two blank 20 x 10 PNGs.
            string library = Path.Combine(TestViewer.FreshSettings(), "Smiles");
            Directory.CreateDirectory(Path.Combine(library, "Set.1"));
            foreach (string name in new[] { "a.png", "b.png" })
                using (var smile = new Bitmap(20, 10))
                    smile.Save(Path.Combine(library, "Set.1", name), ImageFormat.Png);
            // The preference points the picker at this library before the dialog is created.
            DEXISPreferences.PatientAdministration.SmileLibraryFolder = library;
            var dialog = new CosmeticObjectViewerDialog();
            // The dialog is shown without a modal loop, so the caller can reach its controls. The
            // caller must dispose it.
            dialog.Show();
            return dialog;
        }

        [TestMethod]
        public void SmileLibrary_AFolderWithADotInItsNameListsItsObjects()
        {
            using (var dialog = SmileLibraryPicker())
            {
                // Find searches all child controls by name. Single fails the test unless exactly
                // one control matches.
                var tabs = (TabControl)dialog.Controls.Find("tabControl", true).Single();
                // Selecting tab 1 must show the "Set.1" folder and list both of its images.
                tabs.SelectedIndex = 1;
                Assert.AreEqual("Set.1", tabs.SelectedTab.Text);
                Assert.AreEqual(2, ((SmileObjectThumbnailViewer)dialog.Controls.Find("thumbnailViewer", true).Single()).Thumbnails.Length);
            }
        }

        /// <summary>
        /// Both thumbnails of "Set.1" must be given non-empty bounds.
        /// </summary>
        [TestMethod]
        public void SmileLibrary_EveryObjectHasItsPlace()
        {
            using (var dialog = SmileLibraryPicker())
            {
                ((TabControl)dialog.Controls.Find("tabControl", true).Single()).SelectedIndex = 1;
                var thumbnails = ((SmileObjectThumbnailViewer)dialog.Controls.Find("thumbnailViewer", true).Single()).Thumbnails;
                Assert.AreEqual(2, thumbnails.Length);
                Assert.IsFalse(thumbnails.Any(t => t.Bounds.IsEmpty));
            }
        }

        /// <summary>
        /// Both pixels are read before the stroke, because Shown repaints the view on every call.
        /// The pixel under the brush must change, and the pixel beside it must stay the same.
        /// </summary>
        private static void AssertStrokeChanges(TestViewer viewer, Action stroke, Point under, Point beside)
        {
            Color before = viewer.Shown(under.X, under.Y), besideBefore = viewer.Shown(beside.X, beside.Y);
            stroke();
            Assert.AreNotEqual(before, viewer.Shown(under.X, under.Y), "under the brush");
            Assert.AreEqual(besideBefore, viewer.Shown(beside.X, beside.Y), "beside the brush");
        }
    }
}
