/*
 * Checks what the viewer paints as the image object turns, mirrors, undoes and restores its image,
 * and as the grid, pseudo colour, spotlight, density and region tools are applied. The picture is
 * the 8-bit Gray, where value(x, y) = 2x + y + 20, so the red channel of a painted pixel tells
 * which image pixel landed there. For example, value(10, 30) = 70. Each test starts from fresh
 * settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Annotations;

namespace Viewer.Tests
{
    /// <summary>
    /// The viewer shows the image as the image object turns, mirrors, undoes and restores it,
    /// and draws the grid and the special tools over it.
    /// </summary>
    [TestClass]
    public class ViewingTests
    {
        [TestInitialize]
        public void Settings() { TestViewer.FreshSettings(); }

        [TestMethod]
        public void ShowsTurnsMirrorsUndoesRestoresAndDrawsTheGrid()
        {
            // The pixel size is 100 in both directions, which sets the grid spacing checked below.
            using (var viewer = new TestViewer(TestViewer.Gray(), new DexImage { PixelSizeX = 100, PixelSizeY = 100 }))
            {
                Assert.AreEqual(TestViewer.Value(10, 30), viewer.Shown(10, 30).R);
                // Clockwise, (10, 30) moves to (79 - 30, 10), which is (49, 10).
                viewer.DIO.Rotate90(true);
                // Clockwise: what was at (x, y) is now at (79 - y, x).
                Assert.AreEqual(TestViewer.Value(10, 30), viewer.Shown(49, 10).R);
                // The mirror is left to right here: (49, 10) goes to (79 - 49, 10), which is (30,
                // 10).
                viewer.DIO.Mirror(true);
                Assert.AreEqual(TestViewer.Value(10, 30), viewer.Shown(30, 10).R);
                // Undo removes only the mirror and keeps the turn. RestoreImage then removes the
                // turn as well.
                viewer.DIO.UndoTool();
                Assert.AreEqual(TestViewer.Value(10, 30), viewer.Shown(49, 10).R);
                viewer.DIO.RestoreImage();
                Assert.AreEqual(TestViewer.Value(10, 30), viewer.Shown(10, 30).R);

                // 100 micrometres a pixel: a yellow dot every 10 image pixels.
                viewer.GridMode = true;
                using (Bitmap view = viewer.Paint())
                {
                    int yellow = 0;
                    // Every client pixel is counted. A total of 49 means each grid dot covers
                    // exactly one client pixel.
                    for (int y = 0; y < 160; y++)
                        for (int x = 0; x < 160; x++)
                            if (view.GetPixel(x, y).ToArgb() == Color.Yellow.ToArgb()) yellow++;
                    Assert.AreEqual(49, yellow, "8 mm across: 7 x 7 dots inside");
                }
            }
        }
    
        [TestMethod]
        public void PseudoColourSpotlightDensityProfileAndAverageDensity()
        {
            using (var viewer = new TestViewer(TestViewer.Gray(), null))
            {
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.PseudoColor;
                viewer.PseudoColorMode = DIOViewer.PseudoColorModes.ColorWheel;
                // The undo step is taken before the threshold changes, so UndoTool puts the
                // threshold back to 0.
                viewer.AddPseudoColorUndo();
                viewer.ColorWheelThreshold = 2;
                // Wheel 2 shows the value in red only.
                Assert.AreEqual(Color.FromArgb(TestViewer.Value(10, 30), 0, 0), viewer.Shown(10, 30));
                viewer.DIO.UndoTool();
                Assert.AreEqual(0, viewer.ColorWheelThreshold);
                Assert.AreEqual(Color.FromArgb(0, 0, TestViewer.Value(10, 30)), viewer.Shown(10, 30));

                // An inverting spot follows the mouse and stays where clicked; undo takes it away.
                viewer.SpotlightRegionMode = DIOViewer.SpotlightRegionModes.Invert;
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.Spotlight;
                viewer.Move(40, 40);
                // With no button held, the spot inverts the pixel at the mouse: 255 - 140 = 115,
                // within 2. (5, 5) is far from the spot and keeps its value of 35.
                Assert.AreEqual(255 - TestViewer.Value(40, 40), viewer.Shown(40, 40).R, 2);
                Assert.AreEqual(TestViewer.Value(5, 5), viewer.Shown(5, 5).R);
                viewer.Click(40, 40);
                viewer.Move(70, 10);
                Assert.AreEqual(255 - TestViewer.Value(40, 40), viewer.Shown(40, 40).R, 2, "the clicked spot stays");
                viewer.DIO.UndoTool();
                Assert.AreEqual(TestViewer.Value(40, 40), viewer.Shown(40, 40).R, "undone");

                // The density profile along a line, in its dialog.
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.LineDensityGraph;
                Point current = Point.Empty;
                string done = null;
                // The answer is registered before the clicks, so it closes the density dialog as
                // soon as the dialog appears. It captures the dialog's current point and the text
                // of its Done button.
                TestViewer.Answer<LineDensityGraphDialog>(d => { current = d.CurrentPoint; done = d.Controls.Find("buttonDone", true)[0].Text; d.Close(); });
                viewer.Click(10, 20);
                viewer.Move(30, 20);
                viewer.Click(30, 20);
                // The current point is the line's first click, (10, 20), not its end.
                Assert.AreEqual(new Point(10, 20), current);
                Assert.AreEqual("Done", done);

                // The mean of the rectangle from (20, 20) to (40, 30), in percent of white.
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.RectangleDensityGraph;
                MeasurementEventArgs measured = null;
                viewer.DensityMeasurementComplete += (s, e) => measured = e;
                viewer.Down(20, 20);
                viewer.Move(40, 30, MouseButtons.Left);
                viewer.Up(40, 30);
                Assert.IsNotNull(measured);
                Assert.AreEqual(MeasurementEventArgs.EventType.DensityMeasurementComplete, measured.Type);
                // The mean covers x 20..39 and y 20..29, leaving out the far edges. That gives 2 ×
                // 29.5 + 24.5 + 20 = 103.5, or about 40.59 % of 255.
                Assert.AreEqual((2 * 29.5 + 24.5 + 20) * 100 / 255, viewer.AverageDensity, 0.01);
            }
        }

        [TestMethod]
        public void Region_RightClickBeforeAnyCorner_IsIgnored()
        {
            using (var viewer = new TestViewer(TestViewer.Gray(), null))
            {
                viewer.SpotlightRegionMode = DIOViewer.SpotlightRegionModes.PseudoColor;
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.Region;
                // A right click before any corner has been placed must neither close nor alter a
                // region.
                viewer.Down(40, 40, MouseButtons.Right);
                // Corners at (10, 10), (70, 10) and (70, 70); the right click closes the region.
                viewer.Down(10, 10);
                viewer.Down(70, 10);
                viewer.Down(70, 70, MouseButtons.Right);
                // The closed triangle has corners at (10, 10), (70, 10) and (70, 70). (60, 20)
                // lies inside it and is pseudo-coloured, while (20, 60) lies outside and keeps its
                // gray value.
                Assert.AreNotEqual(TestViewer.Value(60, 20), viewer.Shown(60, 20).R, "inside the region");
                Assert.AreEqual(TestViewer.Value(20, 60), viewer.Shown(20, 60).R, "outside it");
            }
        }
    }
}
