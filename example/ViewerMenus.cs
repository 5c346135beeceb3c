/*
 * Builds the View, Annotate and Cosmetic menus; each item fetches the current viewer through a
 * delegate and does nothing while there is none, and most items just set a viewer mode. Quarter
 * turns and mirrors are kept in two static stacks tied to the DynamicImageObject shown, so that
 * undo, redo and restore can turn the viewer's annotations along with the picture. ShowResults
 * writes finished measurements into the owner's title, using Measured to give degrees or
 * millimetres. NotifyPanel gives the implant library a small window for its notices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.Implants;
using RalraTra.Unified_Core.Interfaces;

namespace Example
{
    /// <summary>
    /// The host's menus for the image viewer's tools (special tools, image tools, annotations,
    /// calibration, implants) and for cosmetic editing. Each acts on the viewer that shows the
    /// open image.
    /// </summary>
    public static class ViewerMenus
    {
        /// <summary>
        /// The viewer delegate is called at click time, so a viewer created after the menus were
        /// built is still reached.
        /// </summary>
        public static void AddMenus(MenuStrip menu, Func<DIOViewer> viewer)
        {
            // The item's Name is its text without '&', spaces and dots, e.g. "Re&store" becomes
            // "Restore" and "Load smile &object..." becomes "Loadsmileobject".
            Action<ToolStripMenuItem, string, Action<DIOViewer>> add = (parent, text, action) =>
                parent.DropDownItems.Add(new ToolStripMenuItem(text, null, (s, e) => { if (viewer() != null) action(viewer()); }) { Name = text.Replace("&", "").Replace(" ", "").Replace(".", "") });

            var view = new ToolStripMenuItem("&View");
            // Turns and mirrors go through Step rather than the image directly, so the history
            // stacks and the annotations follow them.
            add(view, "&Rotate 90", v => Step(v, true));
            add(view, "&Mirror", v => Step(v, false));
            add(view, "&Undo", v => Undo(v, false));
            add(view, "Re&do", v => Undo(v, true));
            // Restore first undoes the recorded turns and mirrors, then restores the picture.
            add(view, "Re&store", Restore);
            add(view, "&Grid", v => v.GridMode = !v.GridMode);
            add(view, "Pseudo colour red-green", v => PseudoColor(v, DIOViewer.PseudoColorModes.RedGreen));
            add(view, "Pseudo colour colour wheel", v => PseudoColor(v, DIOViewer.PseudoColorModes.ColorWheel));
            // The region mode is set before the tool is switched on.
            add(view, "Spotlight invert", v => Spotlight(v, DIOViewer.SpecialToolModes.Spotlight, DIOViewer.SpotlightRegionModes.Invert));
            add(view, "Spotlight magnify x2", v => Spotlight(v, DIOViewer.SpecialToolModes.Spotlight, DIOViewer.SpotlightRegionModes.Magnifyx2));
            add(view, "Spotlight optimize", v => Spotlight(v, DIOViewer.SpecialToolModes.Spotlight, DIOViewer.SpotlightRegionModes.Optimize));
            add(view, "Region pseudo colour", v => Spotlight(v, DIOViewer.SpecialToolModes.Region, DIOViewer.SpotlightRegionModes.PseudoColor));
            add(view, "Density profile", v => v.SpecialToolMode = DIOViewer.SpecialToolModes.LineDensityGraph);
            add(view, "Average density", v => v.SpecialToolMode = DIOViewer.SpecialToolModes.RectangleDensityGraph);
            add(view, "Tool &off", v => { v.SpecialToolMode = DIOViewer.SpecialToolModes.None; v.CosmeticMode = DIOViewer.CosmeticModes.None; });
            add(view, "ClearVu", v => { SYDAVIATools.PerformClearVu(v.DexImage, v.DIO); v.Invalidate(); });
            add(view, "Auto-rotate", v => { SYDAVIATools.PerformAutoRotate(v.DexImage, v.DIO); v.Invalidate(); });
            // One item per SYDAVIAFilter value; each closure keeps its own filter, and Restore
            // runs first so the stored tools apply to the picture as opened and not on top of
            // earlier edits.
            foreach (SYDAVIATools.SYDAVIAFilter filter in Enum.GetValues(typeof(SYDAVIATools.SYDAVIAFilter)))
                add(view, "Stored tools, " + filter, v => { Restore(v); SYDAVIATools.ApplyToolsToImage(v.DexImage, v.DIO, filter); v.Invalidate(); });
            menu.Items.Add(view);

            var annotate = new ToolStripMenuItem("A&nnotate");
            add(annotate, "Measure &distance", v => v.SpecialToolMode = DIOViewer.SpecialToolModes.DistanceMeasurement);
            add(annotate, "Measure &angle", v => v.SpecialToolMode = DIOViewer.SpecialToolModes.AngleMeasurement);
            add(annotate, "Measure root &canal", v => v.SpecialToolMode = DIOViewer.SpecialToolModes.RootCanalMeasurement);
            add(annotate, "&Polygon", v => Annotate(v, AnnotationType.Polygon));
            add(annotate, "A&lert", v => Annotate(v, AnnotationType.Alert));
            add(annotate, "&Free draw", v => Annotate(v, AnnotationType.Draw));
            add(annotate, "Calibrate &line", v => v.SpecialToolMode = DIOViewer.SpecialToolModes.LineCalibration);
            add(annotate, "Calibrate &ball", v => v.SpecialToolMode = DIOViewer.SpecialToolModes.BallCalibration);
            add(annotate, "&Implant", v =>
            {
                // The first implant of the library in the data folder.
                ImplantFactory.Instance.Init(new NotifyPanel());
                // Init runs on every click; when no active family has an active implant,
                // FirstOrDefault yields null as the selected implant.
                v.SelectedImplant = ImplantFactory.Instance.ActiveFamilies.SelectMany(f => f.ActiveImplants).FirstOrDefault();
                v.SpecialToolMode = DIOViewer.SpecialToolModes.Implant;
            });
            // The annotations are stored as text in the image record together with the current
            // orientation; loading reads that same property back.
            add(annotate, "&Save annotations", v => v.DexImage.Annotations = v.SerializeAnnotations(v.DexImage.Orientation, false));
            add(annotate, "L&oad annotations", v => { v.LoadAnnotations(v.DexImage.Annotations, v.DexImage.Orientation); v.Invalidate(); });
            menu.Items.Add(annotate);

            var cosmetic = new ToolStripMenuItem("&Cosmetic");
            add(cosmetic, "Select &rectangle", v => { v.CosmeticMode = DIOViewer.CosmeticModes.Selection; v.SelectionMode = DIOViewer.SelectionModes.RectangleSelection; });
            add(cosmetic, "Select &polygon", v => { v.CosmeticMode = DIOViewer.CosmeticModes.Selection; v.SelectionMode = DIOViewer.SelectionModes.PolygonSelection; });
            add(cosmetic, "&Whiten", v =>
            {
                // Whitening switches to automatic detection; the viewer then shows through
                // CosmeticMode whether it accepted.
                v.SelectionMode = DIOViewer.SelectionModes.WhitenAutoDetect;
                v.WhitenMode = DIOViewer.WhitenModes.White;
                if (v.CosmeticMode != DIOViewer.CosmeticModes.Whiten) return; // refused: nothing selected
                // The undo point is taken only after acceptance and before the amount is set, so
                // undo returns to the picture before whitening.
                v.AddCosmeticUndo();
                v.WhitenAmount = DIOViewer.WhitenInitialAmount;
                v.Invalidate();
            });
            add(cosmetic, "&Blend", v => v.BlendMode = DIOViewer.BlendModes.Blend);
            add(cosmetic, "&Clone", v => v.CloneMode = DIOViewer.CloneModes.CloneFromOriginal);
            add(cosmetic, "Cut object", v => v.CopyReshapeMode = DIOViewer.CopyReshapeModes.CutObject);
            add(cosmetic, "Flip / mirror object", v => v.CopyReshapeMode = DIOViewer.CopyReshapeModes.FlipMirror);
            add(cosmetic, "Move, size, rotate object", v => v.CopyReshapeMode = DIOViewer.CopyReshapeModes.MoveSizeRotate);
            add(cosmetic, "Rotate object in 3-D", v => v.CopyReshapeMode = DIOViewer.CopyReshapeModes.Rotate3D);
            add(cosmetic, "Adjust colour...", v => v.CopyReshapeMode = DIOViewer.CopyReshapeModes.AdjustColorSharpness);
            add(cosmetic, "&Draw", v => v.DrawMode = DIOViewer.DrawModes.Draw);
            add(cosmetic, "&Pull", v => v.PullMode = DIOViewer.PullModes.Pull);
            add(cosmetic, "Load smile &object...", v =>
            {
                // The dialog is owned by the viewer and offers PNG files only.
                using (var dialog = new OpenFileDialog { Filter = "Smile objects|*.png" })
                    if (dialog.ShowDialog(v) == DialogResult.OK)
                        v.LoadCosmeticObject(dialog.FileName);
            });
            add(cosmetic, "Co&mmit", v => v.CommitCosmetic());
            add(cosmetic, "Clear commit", v => v.ClearCosmeticCommit());
            menu.Items.Add(cosmetic);
        }

        /// <summary>
        /// Shows the viewer's measurements as they complete.
        /// </summary>
        public static void ShowResults(DIOViewer viewer, Form owner)
        {
            viewer.DensityMeasurementComplete += (s, e) =>
            {
                // Only the completed density measurement changes the title, showing the average
                // density to one decimal.
                if (e.Type == MeasurementEventArgs.EventType.DensityMeasurementComplete)
                    owner.Text = string.Format("Example - average density {0:F1} %", viewer.AverageDensity);
            };
            // Every measurement event rewrites the title, e.g. "Example -
            // AngleMeasurementComplete: 45.0 degrees".
            viewer.MeasurementEvent += (s, e) => owner.Text = string.Format("Example - {0}: {1}", e.Type, Measured(viewer, e));
        }

        /// <summary>
        /// An angle in degrees at its middle point; a distance or root canal in mm through the
        /// image's calibration, or without one through its pixel size (micrometres).
        /// </summary>
        private static string Measured(DIOViewer viewer, MeasurementEventArgs e)
        {
            // The points are copied to an array because Scale converts that array when the image
            // has a calibration.
            PointF[] points = e.Points.ToArray();
            // An angle needs three points; with fewer, only the count is shown, e.g. "2 points".
            if (e.Type == MeasurementEventArgs.EventType.AngleMeasurementComplete)
                return points.Length < 3 ? points.Length + " points" : string.Format("{0:F1} degrees", Utility.FindAngle(points[0], points[1], points[2]));
            // Without a calibration, pixels are converted through the pixel size: at 300 dpi that
            // size is 25400 / 300 = 84.67 micrometres, so a 100-pixel line gives 100 × 84.67 /
            // 1000 = 8.5 mm.
            if (!new Scaler(viewer.DIO, points).Scale(points))
                points = points.Select(p => new PointF(p.X * (float)viewer.DexImage.PixelSizeX / 1000, p.Y * (float)viewer.DexImage.PixelSizeY / 1000)).ToArray();
            return string.Format("{0:F1} mm", Utility.Distance(points));
        }

        /// <summary>
        /// The quarter turns (true) and mirrors (false) of the picture's undo history, and those
        /// undone, so that undo, redo and restore take the drawings along with the picture.
        /// </summary>
        private static readonly Stack<bool> Done = new Stack<bool>(), Undone = new Stack<bool>();
        /// <summary>
        /// The image whose steps the stacks hold; compared by reference.
        /// </summary>
        private static DynamicImageObject _stepsOf;

        private static Stack<bool> Steps(DIOViewer viewer)
        {
            // When another image is shown, its predecessor's history is dropped, so steps never
            // carry over between images.
            if (_stepsOf != viewer.DIO) { Done.Clear(); Undone.Clear(); _stepsOf = viewer.DIO; }
            return Done;
        }

        /// <summary>
        /// Turns or mirrors the picture as an undo step, the drawings first: RotateAnnotations90
        /// takes its centre from the unturned picture.
        /// </summary>
        private static void Step(DIOViewer viewer, bool turn)
        {
            Steps(viewer).Push(turn);
            // A new step makes the undone steps unreachable, so redo no longer offers them.
            Undone.Clear();
            Turn(viewer, turn, 1);
            if (turn) viewer.DIO.Rotate90(true); else viewer.DIO.Mirror(true);
            viewer.Invalidate();
        }

        /// <summary>
        /// Undoes (redoes) the picture's last step; a turn or mirror takes the drawings along while
        /// the unturned picture is shown (three quarter turns about its centre undo one). True when
        /// the picture changed.
        /// </summary>
        private static bool Undo(DIOViewer viewer, bool redo)
        {
            // Undo moves the top step from Done to Undone; redo moves it back.
            Stack<bool> from = redo ? Undone : Steps(viewer), to = redo ? Steps(viewer) : Undone;
            // The reference to the processed image before the call is kept so that the picture's
            // change can be detected afterwards.
            RasterImage shown = viewer.DIO.ProcessedImage;
            // Redo turns the drawings before the picture, as Step does.
            if (redo && from.Count > 0) Turn(viewer, from.Peek(), 1);
            if (redo) viewer.DIO.RedoTool(); else viewer.DIO.UndoTool();
            bool changed = viewer.DIO.ProcessedImage != shown;
            // An undo that changed the picture reverses the drawings with three quarter turns (or
            // three mirrors, which equal one); a redo that changed nothing gets three more after
            // its first one, four in total, returning the drawings to where they were.
            if (from.Count > 0 && redo != changed) Turn(viewer, from.Peek(), 3);
            // The step moves between stacks only when the picture actually changed.
            if (from.Count > 0 && changed) to.Push(from.Pop());
            viewer.Invalidate();
            return changed;
        }

        /// <summary>
        /// The picture as opened: the turns and mirrors are undone first, the drawings with them.
        /// </summary>
        private static void Restore(DIOViewer viewer)
        {
            // Stops when no steps are left or an undo changes nothing.
            while (Steps(viewer).Count > 0 && Undo(viewer, false)) { }
            viewer.DIO.RestoreImage();
            // Both stacks are emptied because the restored picture has no steps left to undo or
            // redo.
            Done.Clear();
            Undone.Clear();
            viewer.Invalidate();
        }

        /// <summary>
        /// Called with times 3 to reverse a single turn or mirror.
        /// </summary>
        private static void Turn(DIOViewer viewer, bool turn, int times)
        {
            for (int i = 0; i < times; i++)
                if (turn) viewer.RotateAnnotations90(); else viewer.MirrorAnnotations();
        }

        private static void PseudoColor(DIOViewer viewer, DIOViewer.PseudoColorModes mode)
        {
            // The pseudo colour tool is switched on first, then its mode is set.
            viewer.SpecialToolMode = DIOViewer.SpecialToolModes.PseudoColor;
            viewer.PseudoColorMode = mode;
        }

        private static void Spotlight(DIOViewer viewer, DIOViewer.SpecialToolModes tool, DIOViewer.SpotlightRegionModes mode)
        {
            viewer.SpotlightRegionMode = mode;
            viewer.SpecialToolMode = tool;
        }

        private static void Annotate(DIOViewer viewer, AnnotationType type)
        {
            viewer.SpecialToolMode = DIOViewer.SpecialToolModes.Annotation;
            // Annotations are drawn in yellow with a pen size of 2.
            viewer.AnnotationForegroundColor = Color.Yellow;
            viewer.AnnotationPenSize = 2;
            viewer.AnnotationTypeForEdit = type;
        }

        /// <summary>
        /// The host's notice while the implant library is brought up to date.
        /// </summary>
        private class NotifyPanel : INotifyPanel
        {
            private Form _form;
            /// <summary>
            /// Any previous notice is closed first, so at most one notice window is open at a time.
            /// </summary>
            public void Show(string msg) { Close(); _form = new Form { Text = msg, Width = 300, Height = 80 }; _form.Show(); }
            public bool IsShown() { return _form != null && _form.Visible; }
            /// <summary>
            /// Does nothing when no notice is open, and forgets the window after closing it.
            /// </summary>
            public void Close() { if (_form != null) _form.Close(); _form = null; }
        }
    }
}
