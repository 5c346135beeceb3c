/*
 * Drives a test viewer with simulated clicks, moves and keys to calibrate, measure, annotate and
 * place an implant on a gray image, then checks the DexImage's Annotations string and what a
 * second viewer loads from it. An implant library XML is written into the data folder's Implants
 * directory and ImplantFactory is initialised with NoPanel before the implant is looked up by
 * family and implant ID. Each dialog the tools open is answered through TestViewer.Answer,
 * registered before the clicks that open it. The stored string is split on the bell character into
 * entries whose first letters are checked in order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.Implants;
using RalraTra.Unified_Core.Interfaces;

namespace Viewer.Tests
{
    /// <summary>
    /// Annotations and measurements drawn with the mouse, calibrations through their dialogs
    /// and an implant placed, dragged and deleted; all saved into the image's annotations when the
    /// viewer lets the image go, and loaded back by the next viewer.
    /// </summary>
    [TestClass]
    public class AnnotatingTests
    {
        [TestMethod]
        public void DrawMeasureCalibratePlaceImplant_SaveAndLoadBack()
        {
            string folder = TestViewer.FreshSettings();
            Guid familyId = Guid.NewGuid(), implantId = Guid.NewGuid();
            string xml = string.Format("<ImplantLibrary Name=\"Family\" Id=\"{0}\" Version=\"1\"><Implant Id=\"{1}\" Name=\"Short\" ProductCode=\"S1\" Width=\"3.5\" Height=\"8\"/></ImplantLibrary>", familyId, implantId);
            // The shared library in the data folder, which Init copies into its local cache.
            string dir = Path.Combine(folder, "Data", "Implants");
            Directory.CreateDirectory(dir);
            // The file name uses the family Guid in "N" format: 32 hex digits, no hyphens.
            File.WriteAllText(Path.Combine(dir, "family-" + familyId.ToString("N") + ".xml"), xml);
            ImplantFactory.Instance.Init(new NoPanel());

            var dexImage = new DexImage { Orientation = SydaviaOrientation.OK_Left };
            using (var viewer = new TestViewer(TestViewer.Gray(), dexImage))
            {
                // A line of 40 pixels is 10 mm long.
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.LineCalibration;
                TestViewer.Answer<CalibrationLineInputDialog>(d => { d.UM = 10000; d.DialogResult = DialogResult.OK; });
                viewer.Click(10, 60);
                viewer.Move(50, 60);
                viewer.Click(50, 60);
                float scaleX, scaleY;
                Assert.IsTrue(viewer.DIO.FindScales(out scaleX, out scaleY, new PointF(30, 60)));
                // FindScales at the line's midpoint (30, 60) gives 0.25: 10 mm over the 40 pixels
                // from x 10 to x 50.
                Assert.AreEqual(0.25f, scaleX, 0.001f);
                // A ball 20 pixels wide is 5 mm.
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.BallCalibration;
                TestViewer.Answer<CalibrationBallInputDialog>(d => { d.UM = 5000; d.DialogResult = DialogResult.OK; });
                viewer.Click(20, 10);
                viewer.Move(40, 10);
                viewer.Click(40, 10);

                // A distance measured with two clicks.
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.DistanceMeasurement;
                MeasurementEventArgs measured = null;
                // measured stays null if the event is never raised, and the next assert then
                // throws on .Type.
                viewer.MeasurementEvent += (s, e) => measured = e;
                viewer.Click(10, 20);
                viewer.Click(40, 60);
                Assert.AreEqual(MeasurementEventArgs.EventType.DistanceMeasurementComplete, measured.Type);
                Assert.AreEqual(2, measured.Points.Count);
                // A polygon drawn in red.
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.Annotation;
                viewer.AnnotationTypeForEdit = AnnotationType.Polygon;
                viewer.AnnotationForegroundColor = Color.FromArgb(255, 0, 0);
                viewer.AnnotationPenSize = 2;
                viewer.Click(60, 10);
                viewer.Click(70, 20);
                viewer.Click(60, 30);
                // The point (65, 15) lies inside the triangle (60,10), (70,20), (60,30); R minus G
                // within 40 of 255 means a red pixel where the image was gray.
                Assert.AreEqual(255, viewer.Shown(65, 15).R - viewer.Shown(65, 15).G, 40, "red on the gray image");

                // The implant is 14 x 32 pixels at 0.25 mm a pixel: placed, dragged, deleted.
                viewer.SelectedImplant = ImplantFactory.Instance.GetFamily(familyId).GetImplant(implantId);
                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.Implant;
                viewer.Click(40, 40);
                // The first click places the implant at (40, 40); the drag to (50, 45) moves it by
                // (10, 5).
                viewer.Down(40, 40);
                viewer.Move(50, 45, MouseButtons.Left);
                viewer.Up(50, 45);
                // A hit at (50, 60), 15 pixels below the new position, and a miss at the old (40,
                // 40) show the drag moved it.
                Assert.IsTrue(viewer.DIO.ImplantHitTest(new PointF(50, 60)));
                Assert.IsFalse(viewer.DIO.ImplantHitTest(new PointF(40, 40)), "moved away");
                StringAssert.EndsWith(viewer.DIO.SerializeImplants(), " 50 45 0");
                viewer.Click(50, 45);
                // Delete removes the implant selected by the click at its position, leaving
                // nothing serialized.
                viewer.Key(Keys.Delete);
                Assert.AreEqual(string.Empty, viewer.DIO.SerializeImplants());
                viewer.Click(35, 30);
                // A fresh click places the implant again, serialized as "I", family ID, implant
                // ID, x, y and 0.
                Assert.AreEqual(string.Format("I {0} {1} 35 30 0", familyId, implantId), viewer.DIO.SerializeImplants());

                viewer.SpecialToolMode = DIOViewer.SpecialToolModes.None;
                viewer.DIO = null;
            }

            // Five entries in order; the third carries the line calibration's endpoints (10, 60)
            // and (50, 60).
            string[] saved = dexImage.Annotations.Split('\a');
            CollectionAssert.AreEqual(new[] { 'M', 'L', 'S', 'B', 'I' }, saved.Select(s => s[0]).ToArray(), dexImage.Annotations);
            Assert.AreEqual("S 10 60 50 60 1000", saved[2]);
            using (var viewer = new TestViewer(TestViewer.Gray(), dexImage))
            {
                // Only the distance measurement and the polygon come back as annotations; the
                // implant is restored separately, as the hit test at (35, 30) checks.
                Assert.AreEqual(2, viewer.Annotations.Length);
                CollectionAssert.AreEqual(new[] { new PointF(10, 20), new PointF(40, 60) }, viewer.Annotations[0].Points);
                Assert.AreEqual(AnnotationType.Polygon, viewer.Annotations[1].AnnotationType);
                Assert.AreEqual(Color.FromArgb(255, 0, 0).ToArgb(), viewer.Annotations[1].ForegroundColor.ToArgb());
                Assert.IsTrue(viewer.DIO.ImplantHitTest(new PointF(35, 30)));
            }
        }

        /// <summary>
        /// INotifyPanel with no effect that always reports itself shown, so ImplantFactory.Init can
        /// run without a window.
        /// </summary>
        private class NoPanel : INotifyPanel
        {
            public void Show(string msg) { }
            public bool IsShown() { return true; }
            public void Close() { }
        }
    }
}
