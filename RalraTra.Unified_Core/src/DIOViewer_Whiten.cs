/*
 * Drives the whiten tool. InitializeWhitenMask derives an automatic tolerance from the selected
 * area, and assigning WhitenAutoDetectTolerance rebuilds the whiten mask and path from the
 * processed image. WhitenMode selects which whiten value slot WhitenAmount reads and writes, and
 * switching to any mode other than None first forces CosmeticMode to Whiten. Each WhitenAmount
 * write recomputes the object from its unwhitened original, so the changes do not compound.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.CosmeticObjects;
using Leadtools;
using Leadtools.Codecs;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using Leadtools.ImageProcessing.Core;
using DIALOGRESULT = System.Windows.Forms.DialogResult;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MBUTTONS = System.Windows.Forms.MessageBoxButtons;
using MICON = System.Windows.Forms.MessageBoxIcon;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MessageBox = System.Windows.Forms.MessageBox;
using Cursors = System.Windows.Forms.Cursors;
using Pen = System.Drawing.Pen;
using UserControl = System.Windows.Forms.UserControl;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using DialogResult = System.Windows.Forms.DialogResult;

namespace RalraTra.Unified_Core {
    public partial class DIOViewer {
        #region Event and Delegate declarations
        #region Delegates and events
        /// <summary>
        /// Backed by the _whitenModeChanged delegate, which is raised only when the whiten mode actually changes.
        /// </summary>
        public event EventHandler WhitenModeChanged {
            add { _whitenModeChanged += value; }
            remove { _whitenModeChanged -= value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Prepares the selection mask first and clones it as the starting whiten mask; the
        /// tolerance assignment at the end then rebuilds the mask and path through the
        /// WhitenAutoDetectTolerance setter.
        /// </summary>
        private void InitializeWhitenMask() {
            using (new Utility.BusyCursor()) {
                // A plain rectangle selection is moved to adjustment mode by setting the field
                // directly, so the SelectionMode setter does not run.
                if (SelectionMode == SelectionModes.RectangleSelection)
                    _selectionMode = SelectionModes.RectangleAdjustment;
                PrepareDrawEraseMask();
                _whitenMask = (Bitmap)_selectionMask.Clone();
                // With nothing selected there is nothing to detect; CosmeticMode then refuses
                // Whiten with its message.
                if (Rectangle.Round(_selectionPath.GetBounds()) == Rectangle.Empty)
                    return;

                double tolerance = 0;
                // The tolerance is measured on a GDI+ copy of the processed image within the
                // selection's rounded bounds, and the copy is disposed right after.
                using (Bitmap gdiBitmap = _dio.ProcessedImage.CreateGdiPlusBitmap()) {
                    Rectangle bounds = Rectangle.Round(_selectionPath.GetBounds());
                    tolerance = RasterOperations.AutomaticWhitenTolerance(gdiBitmap, _selectionMask, bounds);
                }
                WhitenAutoDetectTolerance = tolerance;
            }
        }
        #endregion
        #endregion

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public WhitenModes WhitenMode {
            get { return _whitenMode; }
            set {
                // Reassigning the current mode does nothing and raises no event.
                if (value != _whitenMode) {
                    // Any real whiten mode forces cosmetic mode to Whiten; when that is refused
                    // (no selection) the mode stays. Setting None leaves cosmetic mode alone.
                    if (value != WhitenModes.None) {
                        if (CosmeticMode != CosmeticModes.Whiten)
                            CosmeticMode = CosmeticModes.Whiten;
                        if (CosmeticMode != CosmeticModes.Whiten)
                            return;

                        // The pointer goes back to the default cursor whenever a mode other than
                        // None takes effect.
                        Cursor = Cursors.Default;
                    }
                    _whitenMode = value;
                    // The event is raised after the field is set, so handlers read the new mode.
                    if (_whitenModeChanged != null)
                        _whitenModeChanged(this, EventArgs.Empty);
                }
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double WhitenAutoDetectTolerance {
            get { return _whitenAutoDetectTolerance; }
            set {
                // Every assignment rebuilds the mask and path, even when the value is unchanged.
                _whitenAutoDetectTolerance = value;

                using (Graphics g = Graphics.FromImage(_whitenMask)) {
                    // The whiten mask is cleared to black first, so only pixels detected at the
                    // new tolerance end up in it.
                    g.FillRectangle(Brushes.Black, 0, 0, _whitenMask.Width, _whitenMask.Height);
                }

                using (Bitmap gdiBitmap = _dio.ProcessedImage.CreateGdiPlusBitmap()) {
                    Rectangle bounds = Rectangle.Round(_selectionPath.GetBounds());
                    // Detection is limited to the selection mask within the selection's rounded
                    // bounds.
                    RasterOperations.AutomaticWhitenMask(gdiBitmap, _whitenMask, _selectionMask, bounds, _whitenAutoDetectTolerance);
                }

                // The path is regenerated from the new mask; only the selection bounds are
                // invalidated, and Update repaints them at once.
                RasterOperations.MaskToPath(_whitenMask, _whitenPath);
                InvalidateImageRectangle(_selectionPath.GetBounds());
                Update();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int WhitenAmount {
            get {
                // WhitenModes.None and any unlisted mode read as 0.
                switch (_whitenMode) {
                    case WhitenModes.White:
                        return _whitenValues.WhiteValue;
                    case WhitenModes.WhitePlusBlue:
                        return _whitenValues.WhitePlusBlueValue;
                    case WhitenModes.WhitePluseBlueMinusRed:
                        return _whitenValues.WhitePluseBlueMinusRedValue;
                    case WhitenModes.Yellow:
                        return _whitenValues.YellowValue;
                    case WhitenModes.Red:
                        return _whitenValues.RedValue;
                    case WhitenModes.Blue:
                        return _whitenValues.BlueValue;
                }
                return 0;
            }
            set {
                // With None selected no slot changes, but the object is still re-rendered below.
                switch (_whitenMode) {
                    case WhitenModes.White:
                        _whitenValues.WhiteValue = value;
                        break;
                    case WhitenModes.WhitePlusBlue:
                        _whitenValues.WhitePlusBlueValue = value;
                        break;
                    case WhitenModes.WhitePluseBlueMinusRed:
                        _whitenValues.WhitePluseBlueMinusRedValue = value;
                        break;
                    case WhitenModes.Yellow:
                        _whitenValues.YellowValue = value;
                        break;
                    case WhitenModes.Red:
                        _whitenValues.RedValue = value;
                        break;
                    case WhitenModes.Blue:
                        _whitenValues.BlueValue = value;
                        break;
                }
                // The object is rebuilt from _objectOriginal every time. Example: setting 20 after
                // 30 gives the result for 20, not for 30 plus 20. MaskToAlpha then applies
                // _objectMask to the new bitmap.
                RasterOperations.Whiten(_objectOriginal, _objectBitmap, _whitenValues);
                RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);
                InvalidateObjectRectangle();
                Update();
            }
        }
        #endregion
    }

}
