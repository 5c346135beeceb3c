/*
 * Exercises the SYDAVIATools entry points and the DynamicImageObject history on small 8-bit gray
 * pictures from Images.Gray. The pixel values of these pictures are known in advance, so each
 * assertion can check one pixel after a turn, mirror, level inversion or stretch. Each test builds
 * its own source and DynamicImageObject in using blocks. Every assertion reads ProcessedImage, and
 * OriginalImage is checked once to show it keeps the loaded size.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace ImagingCore.Tests
{
    /// <summary>
    /// Image tools (SYDAVIATools) and the DynamicImageObject operations they rest on.
    /// </summary>
    [TestClass]
    public class ImageToolsTests
    {
        [TestMethod]
        public void ApplyToolsToImage_OrientsLevelsAndColorizes_UndoReturnsToTheLevelledGray()
        {
            using (var source = Images.Gray(3, 2))
            using (var dio = new DynamicImageObject(source))
            {
                // Stored settings: turned 90 degrees, levels falling from white to black (inverted).
                var dexImage = new DexImage { Orientation = SydaviaOrientation.R0_Left, DexisLx = 0, DexisLy = 255, DexisUx = 255, DexisUy = 0 };
                // Applies the orientation and levels stored on dexImage and then the Color filter.
                // The asserts below expect a 24-bit colour result with its size swapped, so 3 x 2
                // becomes 2 wide and 3 high.
                SYDAVIATools.ApplyToolsToImage(dexImage, dio, SYDAVIATools.SYDAVIAFilter.Color);

                Assert.AreEqual(24, dio.ProcessedImage.BitsPerPixel);
                Assert.IsFalse(dio.ProcessedImage.IsGray);
                Assert.AreEqual(2, dio.ProcessedImage.Width);
                Assert.AreEqual(3, dio.ProcessedImage.Height);

                // One undo step takes away only the colouring. The image is gray again but still
                // turned and inverted.
                dio.UndoTool();
                Assert.IsTrue(dio.ProcessedImage.IsGray);
                // Pixel (x=2, y=0) of the source (value 40) lands at (1, 2) after a clockwise turn, inverted.
                Assert.AreEqual(255 - 40, Images.At(dio.ProcessedImage, 1, 2), 1);
                Assert.AreEqual(3, dio.OriginalImage.Width, "the original stays as loaded");
            }
        }

        [TestMethod]
        public void PerformClearVu_ComputesAndStoresBlackAndWhite_StretchesToFullRange()
        {
            // Gives this test its own settings files, so switching on classic ClearVu mode below
            // writes into a fresh folder.
            Images.FreshSettings();
            DEXISPreferences.XrayAcquisition.UseClassicClearVuMode = true;
            using (var source = Images.Gray(8, 2))
            using (var dio = new DynamicImageObject(source))
            {
                var dexImage = new DexImage();
                // Gray(8, 2) spans 20 to 190 (row 0 is 20..90, row 1 is 120..190), so the black
                // and white computed and stored back on dexImage must lie inside that range.
                SYDAVIATools.PerformClearVu(dexImage, dio);

                Assert.IsTrue(dexImage.DexisCvBlack >= 20 && dexImage.DexisCvWhite <= 190 && dexImage.DexisCvBlack < dexImage.DexisCvWhite);
                // After the stretch, the darkest source pixel 20 at (0, 0) maps to 0 and the
                // brightest 190 at (7, 1) maps to 255.
                Assert.AreEqual(0, Images.At(dio.ProcessedImage, 0, 0));
                Assert.AreEqual(255, Images.At(dio.ProcessedImage, 7, 1));
            }
        }

        [TestMethod]
        public void PerformAutoRotate_NoCrownFound_LeavesImageAndOrientation()
        {
            using (var source = Images.Gray(4, 3))
            using (var dio = new DynamicImageObject(source))
            {
                var dexImage = new DexImage { Orientation = SydaviaOrientation.R1_Left, DexTeeth = 11 };
                // A plain ramp has no crown to find, so the call must leave the stored orientation
                // and the pixels alone; (1, 0) keeps its source value 10 * 1 + 20 = 30.
                SYDAVIATools.PerformAutoRotate(dexImage, dio);

                Assert.AreEqual(SydaviaOrientation.R1_Left, dexImage.Orientation);
                Assert.AreEqual(4, dio.ProcessedImage.Width);
                Assert.AreEqual(30, Images.At(dio.ProcessedImage, 1, 0));
            }
        }

        [TestMethod]
        public void TryFindCrownPosition_SixteenBitImage_IsReducedOnACopyAndFindsNothing()
        {
            using (var image = new RasterImage(4, 4, 16, true))
            {
                string position;
                int black, white;
                // The 16-bit image is reduced on a copy before the search, so the outs come back
                // empty and the caller's image keeps 16 bits per pixel.
                Assert.IsFalse(SYDAVIATools.TryFindCrownPosition(image, out position, out black, out white));
                Assert.AreEqual(string.Empty, position);
                Assert.AreEqual(16, image.BitsPerPixel);
            }
        }

        [TestMethod]
        public void RotateAndMirror_WalkTheOrientationCycles()
        {
            var dexImage = new DexImage { Orientation = SydaviaOrientation.OK_Left };
            var seen = new List<SydaviaOrientation>();
            // Four quarter turns from OK_Left walk through R0, R1 and R2 and then land on
            // OK_Right, not back on OK_Left.
            for (int i = 0; i < 4; i++)
            {
                SYDAVIATools.PerformRotate90(dexImage);
                seen.Add(dexImage.Orientation);
            }
            CollectionAssert.AreEqual(new[] { SydaviaOrientation.R0_Left, SydaviaOrientation.R1_Left, SydaviaOrientation.R2_Left, SydaviaOrientation.OK_Right }, seen);

            using (var source = Images.Gray(3, 2))
            using (var dio = new DynamicImageObject(source))
            {
                dexImage.Orientation = SydaviaOrientation.R0_Left;
                // Mirroring R0_Left gives Rn2_Left and also flips the pixels: row 0 of Gray(3, 2)
                // is 20, 30, 40, so (0, 0) now holds 40.
                SYDAVIATools.PerformMirror(dexImage, dio);
                Assert.AreEqual(SydaviaOrientation.Rn2_Left, dexImage.Orientation);
                Assert.AreEqual(40, Images.At(dio.ProcessedImage, 0, 0), "the pixels are mirrored with the orientation");
            }
        }

        [TestMethod]
        public void History_UndoRedoRestore_RaiseTheirEvents()
        {
            using (var source = Images.Gray(3, 2))
            using (var dio = new DynamicImageObject(source))
            {
                var events = new List<string>();
                dio.Undo += (s, e) => events.Add("undo");
                dio.Redo += (s, e) => events.Add("redo");
                dio.Restore += (s, e) => events.Add("restore");

                // Records the unturned state so the next UndoTool has a step to go back to.
                dio.AddUndo();
                // Rotate180 moves the bottom-right value 140 to (0, 0); undo brings back 20 and
                // redo brings 140 back again.
                dio.Rotate180(false);
                dio.UndoTool();
                Assert.AreEqual(20, Images.At(dio.ProcessedImage, 0, 0));
                dio.RedoTool();
                Assert.AreEqual(140, Images.At(dio.ProcessedImage, 0, 0));
                dio.RestoreImage();
                // RestoreImage returns to the original (20 at (0, 0)) and leaves no undo step, so
                // this UndoTool raises no event and changes nothing.
                dio.UndoTool();
                Assert.AreEqual(20, Images.At(dio.ProcessedImage, 0, 0));
                CollectionAssert.AreEqual(new[] { "undo", "redo", "restore" }, events, "no undo is left after a restore");
            }
        }

        [TestMethod]
        public void NormalizeImageForDEXIS_GrayPictureInColourBecomesEightBitGray()
        {
            using (var color = new RasterImage(2, 1, 24, false))
            using (var dio = new DynamicImageObject(color))
            {
                dio.NormalizeImageForDEXIS();
                Assert.AreEqual(8, dio.ProcessedImage.BitsPerPixel);
                Assert.IsTrue(dio.ProcessedImage.IsGray);
            }
        }
    }
}
