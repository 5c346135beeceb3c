/*
 * Lets the user paint colour onto the cosmetic object bitmap, or erase it, by dragging with the
 * mouse. A left press stores the start point in image coordinates and records one undo step. Each
 * left-button move then draws one segment, from the last point to the current one, into the
 * persistent mask and the object bitmap. Only that segment's area is repainted, and the segment
 * end becomes the next start. _objectMask, _objectBitmap, _objectOriginal and _drawBrush are
 * shared between the stroke code and the brush builder, so the brush is rebuilt whenever its
 * colour or transparency changes once an object bitmap exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;


using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Annotations;

namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : System.Windows.Forms.UserControl
    {
        #region DrawingSupport
        /// <summary>
        /// Fires DrawModeChanged event
        /// </summary>
        [field:NonSerialized]
        public event EventHandler DrawModeChanged;

        /// <summary>
        /// Assigning the current value returns at once, so no event fires. Any mode other than None
        /// switches the cosmetic mode to Draw and shows the pen cursor. Setting None leaves both
        /// the cursor and the cosmetic mode as they are.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DrawModes DrawMode
        {
            get
            {
                return _drawMode;
            }
            set
            {
                if (value==_drawMode)
                    return;
                if (value!=DrawModes.None)
                {
                    if (CosmeticMode!=CosmeticModes.Draw)
                        CosmeticMode = CosmeticModes.Draw;
                    this.Cursor = GetPenCursor(
                        _brushType,
                        _brushSize);
                }
                _drawMode = value;
                // The field is stored before the event is raised, so handlers read the new mode.
                if (DrawModeChanged != null)
                    DrawModeChanged(
                        this,
                        EventArgs.Empty);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Color DrawColor
        {
            get { return _drawColor; }
            set 
            {
                _drawColor = value; 
                // The brush is built from a clone of _objectBitmap, so it can only be rebuilt once
                // that bitmap exists. Until then the colour is only stored.
                if (_objectBitmap != null)
                    CreateDrawBrush(); // recalc brush
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int DrawTransparency
        {
            get { return _drawTransparency; }
            set 
            { 
                // Clamped to the alpha range used by Color.FromArgb: 300 becomes 255 and -5
                // becomes 0.
                _drawTransparency = Math.Max(0, Math.Min(255, value)); 
                if (_objectBitmap!=null)
                    CreateDrawBrush(); // recalc brush
            }
        }

		/// <summary>
		/// Does nothing while DrawMode is None. A left press starts a stroke. A right press toggles
		/// between Draw and Erase, so it turns Erase into Draw and Draw into Erase.
		/// </summary>
		void DrawMouseDownFunction(MouseEventArgs e)
		{
            if (DrawMode == DrawModes.None)
                return;
			if (e.Button == MouseButtons.Left)
			{
				// The mask pens must exist before the first segment below uses _maskErasePen or
				// _maskDrawPen.
				CreateMaskPens();
				Cursor.Clip = ImageClipRect; // keep cursor inside active image area
				_drawStartPoint = ClientPointToImage(e.Location);
				// The undo step is recorded once per press, before any pixel changes, so a single
				// undo reverts the whole drag.
				AddCosmeticUndo(); 
				// Start and end are the same point here, so routing through the move handler
				// stamps a single dab at the press position.
				DIOViewer_MouseMove(this, e);
			}
			else if (e.Button == MouseButtons.Right)
				DrawMode = (DrawMode==DrawModes.Draw ? DrawModes.Erase : DrawModes.Draw);
		}

		/// <summary>
		/// With no button held it only refreshes the pen cursor. With the left button held it
		/// applies one segment in the current mode.
		/// </summary>
		void DrawMouseMoveFunction(MouseEventArgs e)
		{
            if (DrawMode == DrawModes.None)
                return;
            if (e.Button == MouseButtons.None)
                this.Cursor = GetPenCursor(_brushType, _brushSize);
            else if (e.Button == MouseButtons.Left)
			{
				_drawEndPoint = ClientPointToImage(e.Location);
				// A black 24-bit scratch mask the size of the object, rebuilt for every segment,
				// so that only the current segment's pixels end up non-black.
				using (Bitmap nullBitmap = 
						   new Bitmap(
							   (int)_objectRect.Width,
							   (int)_objectRect.Height,
							   PixelFormat.Format24bppRgb))
				{
					using (Graphics graphics = Graphics.FromImage(nullBitmap))
						graphics.Clear(Color.Black);
					// Erasing removes the segment from the persistent mask, marks it in the
					// scratch mask, and restores the original pixels under the scratch mask. It
					// then rebuilds alpha from the persistent mask.
					if (_drawMode == DrawModes.Erase)
					{
						DrawOnImage(
                            _objectMask,
							_brushType, 
							_maskErasePen, 
							_drawStartPoint, 
							_drawEndPoint);
						DrawOnImage(
							nullBitmap,
							_brushType, 
							_maskDrawPen, 
							_drawStartPoint, 
							_drawEndPoint);
						// Only the pixels drawn into the scratch mask are copied back from
						// _objectOriginal. The rest of the object bitmap keeps its paint.
						RasterOperations.CopyImageWithMask(
							_objectOriginal,
							_objectBitmap,
							nullBitmap); //<-- Drawn
						RasterOperations.MaskToAlpha(
							_objectMask,
							_objectBitmap);
					}
					else // DrawModes.Draw
					{
						// Drawing updates the mask and alpha first, then paints the colour texture
						// over the same segment.
						DrawOnImage(
                            _objectMask,
							_brushType, 
							_maskDrawPen, 
							_drawStartPoint, 
							_drawEndPoint);
						RasterOperations.MaskToAlpha(
							_objectMask,
							_objectBitmap);
						DrawOnImage(
							_objectBitmap, 
							_brushType, 
							_brushSize,
							_drawBrush, 
							_drawStartPoint, 
							_drawEndPoint);
					}
				}
				// Only the stroke's bounding area is invalidated, not the whole control.
				InvalidateBrushStroke(
					_brushType,
					_brushSize,
					_drawStartPoint,
					_drawEndPoint);
				this.Update(); // redraw synchronously to show the mouse draw movement
				// Chaining the end to the next start keeps consecutive moves one continuous line.
				_drawStartPoint = _drawEndPoint;
			}
		}

		/// <summary>
		/// Builds the texture brush as an opaque copy of the object bitmap overlaid with the draw
		/// colour at _drawTransparency alpha. At 255 the texture is the plain colour; at 128 it is
		/// roughly half colour and half underlying image.
		/// </summary>
		void CreateDrawBrush()
		{
			using (Bitmap transparentBitmap = (Bitmap)_objectBitmap.Clone())
			{
				RasterOperations.SetAlpha(transparentBitmap, 255);
				using (Graphics graphics = Graphics.FromImage(transparentBitmap))
				using (Brush brush = 
						   new SolidBrush(
							Color.FromArgb(
							_drawTransparency,
							_drawColor)))
					graphics.FillRectangle(
                        brush,
                        0, 0, 
                        transparentBitmap.Width,
                        transparentBitmap.Height);
				// The previous brush is disposed before it is replaced.
				Utility.SafeDispose(_drawBrush);
				_drawBrush = new TextureBrush(transparentBitmap);
			}
		}
        #endregion

        #region CopyAndReshape
        /// <summary>
        /// Fires the CopyReshapeModeChanged event
        /// </summary>
        [field:NonSerialized]
        public event EventHandler CopyReshapeModeChanged;
        #endregion
    }
}
