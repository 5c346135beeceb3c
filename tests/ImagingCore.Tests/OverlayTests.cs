/*
 * Checks that overlay objects survive a round trip through their text records and follow the image
 * geometry. Annotations are turned and mirrored, and calibration lines and ellipses are read
 * against a turned or identity transform and used for scales. Implants are loaded from a library
 * folder, then placed, moved and deleted on a DynamicImageObject. The numbers in the records are
 * chosen so that each expected point, scale and hit can be worked out by hand.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.Calibration;
using RalraTra.Unified_Core.Implants;
using RalraTra.Unified_Core.Interfaces;

namespace ImagingCore.Tests
{
    /// <summary>
    /// Annotations stored and read back with rotation and mirror, calibration scales,
    /// implants from the library folder on the image.
    /// </summary>
    [TestClass]
    public class OverlayTests
    {
        [TestMethod]
        public void AngleMeasurement_SerializesAsMRecord_LoadsBackAsAngle_TurnsAndMirrors()
        {
            var angle = new MeasurementAnnotation(AnnotationType.AngleMeasurement) { ForegroundColor = Color.FromArgb(191, 0, 0), PenSize = 2, Text = "x" };
            // The fourth point (99, 99) lies beyond the three an angle keeps, so the loaded copy
            // must not carry it.
            foreach (var p in new[] { new PointF(10, 20), new PointF(30, 20), new PointF(30, 50), new PointF(99, 99) })
                angle.AddPoint(p);
            string serial = angle.Serialize();
            StringAssert.StartsWith(serial, "M");

            // The viewer creates a distance measurement for every "M" record.
            IAnnotation loaded = new MeasurementAnnotation(AnnotationType.DistanceMeasurement);
            // Loading the angle's record into a distance measurement switches its type to
            // AngleMeasurement, so the record, not the constructor, decides the type.
            Assert.IsTrue(loaded.DeSerialize(serial));
            Assert.AreEqual(AnnotationType.AngleMeasurement, loaded.AnnotationType);
            Assert.AreEqual(Color.FromArgb(191, 0, 0).ToArgb(), loaded.ForegroundColor.ToArgb());
            Assert.AreEqual(3, loaded.Points.Count, "an angle keeps three points");

            // A 100 x 60 image turned clockwise about (30, 30), then mirrored in the 60-wide frame.
            loaded.Rotate90(new Point(30, 30));
            // A clockwise turn about (cx, cy) maps (x, y) to (cx - (y - cy), cy + (x - cx)): (10,
            // 20) becomes (30 + 10, 30 - 20) = (40, 10).
            Assert.AreEqual(new Point(40, 10), Point.Round(loaded.Points[0]));
            loaded.Mirror(60);
            // Mirror(60) maps x to 60 - x and keeps y, so (40, 10) becomes (20, 10).
            Assert.AreEqual(new Point(20, 10), Point.Round(loaded.Points[0]));
        }

        [TestMethod]
        public void DrawAndRootCanal_RoundTripWithTheirText()
        {
            foreach (IAnnotation annotation in new IAnnotation[] { new DrawAnnotation(), new RootCanalMeasurementAnnotation() })
            {
                annotation.ForegroundColor = Color.FromArgb(0, 0, 191);
                annotation.Text = "note";
                annotation.AddPoint(new PointF(1, 2));
                annotation.AddPoint(new PointF(3, 4));
                // Activator needs a public parameterless constructor on each annotation type; the
                // copy starts blank and takes everything from the record.
                IAnnotation copy = (IAnnotation)Activator.CreateInstance(annotation.GetType());
                Assert.IsTrue(copy.DeSerialize(annotation.Serialize()));
                Assert.AreEqual("note", copy.Text);
                // The copy serializes to the same text, so nothing is lost or changed in the round
                // trip.
                Assert.AreEqual(annotation.Serialize(), copy.Serialize());
                Assert.IsFalse(copy.DeSerialize("L0 1 M1 2\r\n"), "another annotation's record is refused");
            }
        }

        [TestMethod]
        public void CalibrationLine_OnTurnedImage_ScalesMeasurementsAndStoresUnturned()
        {
            using (var source = Images.Gray(200, 100))
            using (var dio = new DynamicImageObject(source))
            using (Matrix turned = dio.GetTransformation(90, false, true))
            {
                // 100 pixels measured as 10.00 (mm): 0.1 per pixel.
                var line = CalibrationLine.DeSerialize("S 10 20 110 20 1000", turned);
                dio.AddOverlay(line);
                // On the 200 x 100 image turned clockwise, (x, y) goes to (100 - y, x), so the
                // stored start (10, 20) is shown at (80, 10).
                Assert.AreEqual(new Point(80, 10), Point.Round(line.Startpoint), "shown on the image turned clockwise");
                // The calibrations are written back unturned, identical to the text read in, not
                // in the shown coordinates.
                Assert.AreEqual("S 10 20 110 20 1000", dio.SerializeCalibrations());

                var points = new[] { new PointF(0, 0), new PointF(30, 40) };
                var scaler = new Scaler(dio, points);
                // Scale rewrites the array in place: (0, 0) to (30, 40) is 50 pixels, and at 0.1
                // per pixel the distance becomes 5.
                Assert.IsTrue(scaler.Scale(points));
                Assert.AreEqual(5f, Utility.Distance(points), 0.001f);
            }
        }

        [TestMethod]
        public void CalibrationEllipse_ScaleDependsOnDirection_NoCalibrationGivesNone()
        {
            using (var source = Images.Gray(10, 10))
            using (var dio = new DynamicImageObject(source))
            {
                float scaleX, scaleY;
                // With no calibration overlay there is no scale to give, so the call returns
                // false.
                Assert.IsFalse(((ICalibrationProvider)dio).FindScales(out scaleX, out scaleY, PointF.Empty));

                // A ball of 5.00 shown 100 wide (major, along X) and 50 high.
                dio.AddOverlay(CalibrationEllipse.DeSerialize("B 100 100 50 25 9000 500", null));
                // The semi-axes 50 and 25 give a width of 100 and a height of 50, and 500 stands
                // for 5.00: 5 / 100 = 0.05 along X and 5 / 50 = 0.1 along Y.
                Assert.IsTrue(dio.FindScales(out scaleX, out scaleY, new PointF(100, 100)));
                Assert.AreEqual(0.05f, scaleX, 0.0001f);
                Assert.AreEqual(0.1f, scaleY, 0.0001f);
                // Asking along a direction a quarter turn away swaps the axes, so the X scale
                // becomes the short axis's 0.1.
                Assert.IsTrue(dio.FindScales(out scaleX, out scaleY, new PointF(100, 100), (float)(Math.PI / 2)));
                Assert.AreEqual(0.1f, scaleX, 0.0001f);
            }
        }

        [TestMethod]
        public void ImplantLibraryFromFolder_PlacesSerializesAndDeletesAnImplant()
        {
            // The fresh folder's Data directory is the data folder in which the shared implant
            // library is placed below.
            string folder = Images.FreshSettings();
            var familyId = Guid.NewGuid();
            var small = Guid.NewGuid();
            var large = Guid.NewGuid();
            string xml = string.Format(
                "<ImplantLibrary Name=\"Test family\" Id=\"{0}\" Version=\"1\">" +
                "<Implant Id=\"{1}\" Name=\"Long\" ProductCode=\"L1\" Width=\"4.0\" Height=\"13\"/>" +
                "<Implant Id=\"{2}\" Name=\"Short\" ProductCode=\"S1\" Width=\"3.5\" Height=\"8\"/>" +
                "</ImplantLibrary>", familyId, large, small);
            // The shared library in the data folder, one brand folder deep; Init copies it into
            // the local cache beside the common application data folder.
            string shared = Path.Combine(folder, "Data", "Implants", "Brand");
            Directory.CreateDirectory(shared);
            string name = "family-" + familyId.ToString("N") + ".xml";
            // The file name carries the family id in N format; the XML lists the Long implant
            // before the Short one.
            File.WriteAllText(Path.Combine(shared, name), xml);

            var panel = new Panel();
            // Init is handed the panel and must close it, which is what Panel.Closed records.
            ImplantFactory.Instance.Init(panel);
            Assert.IsTrue(panel.Closed);
            ImplantFamily family = ImplantFactory.Instance.GetFamily(familyId);
            Assert.IsTrue(Path.IsPathRooted(family.Filename) && File.Exists(family.Filename), family.Filename);
            StringAssert.EndsWith(family.Filename, Path.Combine("Implants", "Brand", name));
            Assert.IsFalse(family.Filename.StartsWith(folder), "the local copy");
            // Short (3.5 x 8) must come before Long (4.0 x 13) even though the XML lists Long
            // first.
            CollectionAssert.AreEqual(new[] { "Short", "Long" }, family.Implants.Select(i => i.Name).ToArray(), "sorted by size");

            using (var source = Images.Gray(300, 300))
            using (var dio = new DynamicImageObject(source))
            using (var identity = new Matrix())
            {
                // A 100-pixel line recorded as 10.00 gives 0.1 per pixel, which sizes the implant
                // placed next.
                dio.AddOverlay(CalibrationLine.DeSerialize("S 0 0 100 0 1000", identity));
                dio.AddOverlay(small, familyId, new PointF(150, 150), identity, false);
                Assert.IsTrue(dio.ImplantHitTest(new PointF(150, 185)), "3.5 x 8 at 0.1 per pixel is 35 x 80 pixels");
                // Centred at (150, 150), 80 pixels tall spans y 110 to 190: 185 is inside and 195
                // is outside.
                Assert.IsFalse(dio.ImplantHitTest(new PointF(150, 195)));
                string serial = dio.SerializeImplants();
                // The record holds the family id, the implant id, the centre x and y, and a final
                // 0.
                Assert.AreEqual(string.Format("I {0} {1} 150 150 0", familyId, small), serial);

                dio.ClearOverlays();
                dio.AddOverlay(ImplantInstance.DeSerialize(serial, dio, identity));
                dio.SelectImplantFromHitTest(new PointF(150, 150));
                // Once the implant is selected by hit test, the Right key moves it one pixel, so
                // the x field (index 3 after splitting on spaces) starts with 151.
                Assert.IsTrue(dio.ArrowKeyHandler(System.Windows.Forms.Keys.Right));
                StringAssert.StartsWith(dio.SerializeImplants().Split(' ')[3], "151");
                Assert.IsTrue(dio.DeleteSelectedImplants());
                Assert.AreEqual(string.Empty, dio.SerializeImplants());

                // A record naming a family the factory does not know throws with the
                // DeSerializationFailure cause.
                var error = Assert.ThrowsException<ImplantException>(() => ImplantInstance.DeSerialize(string.Format("I {0} {1} 1 1 0", Guid.NewGuid(), small), dio, identity));
                Assert.AreEqual(ImplantException.Causes.DeSerializationFailure, error.Cause);
            }
        }

        /// <summary>
        /// The host's notification panel.
        /// </summary>
        private class Panel : INotifyPanel
        {
            /// <summary>
            /// Set by Close, so the test can see that Init closed the panel.
            /// </summary>
            public bool Closed;
            public void Show(string msg) { }
            public bool IsShown() { return true; }
            public void Close() { Closed = true; }
        }
    }
}
