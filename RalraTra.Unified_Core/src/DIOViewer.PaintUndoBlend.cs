using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Leadtools;


namespace RalraTra.Unified_Core
{
	/// <summary>
	/// Class defines a viewer for a DynamicImageObject.
	/// </summary>
	public partial class DIOViewer : System.Windows.Forms.UserControl
	{
		#region Control members
		/// <summary>
		/// Paints nothing until an image object is attached; every later step reads _dio.
		/// </summary>
		private void DIOViewer_Paint(object sender, PaintEventArgs e)
		{
			if (_dio == null) return;

			// Transform is a property, so it is copied into a local to pass by ref. The image
			// Paint call may change it, and the new value is written back so hit tests and
			// ClientPointToImage use the matrix that was actually drawn.
			Matrix transform = Transform;
			_dio.ProcessedImage.Paint(e.Graphics, ClientRectangle, _useHighQualityPaint, ref transform);
			Transform = transform;
			if (GridMode) GridPaintFunction(e);

			// do stuff specific to cosmetic control
			if (CosmeticMode != CosmeticModes.None)
			{
				// Only one overlay branch runs: cosmetic painting when a cosmetic mode is active,
				// otherwise the special tools.
				if (AllowCosmeticPaint) CosmeticPaintFunction(e);
			}
			// do stuff specific to special tool:  if not done within cosmetic control, do it here in case it's needed
			else SpecialToolsPaintFunction(e);
		}
		void DIO_ImageReferenceChanged(object sender, EventArgs e)
		{
			// By the loading of a new file, or creating a new image, it plows out the
			// Image-Reference, which triggers this code...
			Invalidate();
			// clear spotlight data
			if (SpecialToolMode == SpecialToolModes.Spotlight)
			{
				// Removes from the front and stops at one, so the last spot survives. That last
				// entry is the working spot that undo snapshots replace with a fresh Spot.
				while (_spotlightSpots.Count > 1)
				{
					Utility.SafeDispose(_spotlightSpots[0]);
					_spotlightSpots.RemoveAt(0);
				}
				// Undo and redo snapshots hold cloned spots. They are disposed here because they
				// belong to the old image.
				foreach (Spot[] ss in _spotlightUndo)
				{
					Spot[] ssx = ss;
					foreach (Spot sx in ssx) Utility.SafeDispose(sx);
				}
				_spotlightUndo.Clear();
				foreach (Spot[] ss in _spotlightRedo)
				{
					Spot[] ssx = ss;
					foreach (Spot sx in ssx) Utility.SafeDispose(sx);
				}
				_spotlightRedo.Clear();
				// Assigning the property to itself re-runs its setter, which resets the cursor.
				SpotlightRegionMode = SpotlightRegionMode;	// sets cursor
			}
		}
		/// <summary>
		/// Reverses the latest step in whichever tool is active. Cosmetic modes take precedence
		/// over special tools, and Selection is left out of cosmetic undo.
		/// </summary>
		private void DIO_Undo(object sender, EventArgs e)
		{
			if ((CosmeticMode != CosmeticModes.None) && (CosmeticMode != CosmeticModes.Selection))
			{
				// The current state is pushed onto redo before the undo snapshot overwrites it, so
				// redo can return to it.
				_cosmeticRedo.Add(new CosmeticSnapshot(_xform, _whitenValues, _objectClipMask, _objectMask, _objectBitmap));
				_cosmeticUndo[_cosmeticUndo.Count - 1].CopyTo(ref _xform, ref _whitenValues, ref _objectClipMask, ref _objectMask, ref _objectBitmap);
				// Invalidates where the object sits now. The second call further down covers its
				// restored position, so both old and new areas get repainted.
				InvalidateObjectRectangle();

				// Disposed only after CopyTo has read from it.
				_cosmeticUndo[_cosmeticUndo.Count - 1].Dispose();
				_cosmeticUndo.RemoveAt(_cosmeticUndo.Count - 1);

				// get center of object and rotate at it so that it shows up correctly when invalidated
				_objectTransform.Reset();
				// The order matters: translate and scale first, then find the object's client
				// rectangle under that matrix, then append a rotation about its centre. For
				// example, a 100x50 rect at offset (10,20) with scale 1 rotates about (60,45).
				_objectTransform.Translate(_xform.Offset.Width, _xform.Offset.Height);
				_objectTransform.Scale(_xform.Scale.Width, _xform.Scale.Height);
				RectangleF objectRectClient = Utility.PointsToRectangle(new PointF(_objectRect.Left, _objectRect.Top), new PointF(_objectRect.Right, _objectRect.Bottom), _objectTransform);
				_objectTransform.RotateAt(_xform.Rotation, new PointF(objectRectClient.X + objectRectClient.Width / 2f, objectRectClient.Y + objectRectClient.Height / 2f), MatrixOrder.Append);

				InvalidateObjectRectangle();
				this.Update();		// redraw immediately
			}
			else if (SpecialToolMode == SpecialToolModes.PseudoColor)
			{
				// set last state and save current in case we call redo
				switch (_pseudoColorMode)
				{
					// The value pushed onto redo belongs to the current mode. The undo list is
					// shared across modes, so it is read back into that same mode's threshold.
					case PseudoColorModes.RedGreen:
						_pseudoColorRedo.Add(_redGreenThreshold);
						RedGreenThreshold = _pseudoColorUndo[_pseudoColorUndo.Count - 1];
						break;
					case PseudoColorModes.GreenRed:
						_pseudoColorRedo.Add(_greenRedThreshold);
						GreenRedThreshold = _pseudoColorUndo[_pseudoColorUndo.Count - 1];
						break;
					case PseudoColorModes.ColorWheel:
						_pseudoColorRedo.Add(_colorWheelThreshold);
						ColorWheelThreshold = _pseudoColorUndo[_pseudoColorUndo.Count - 1];
						break;
				}
				// reset everything
				_pseudoColorUndo.RemoveAt(_pseudoColorUndo.Count - 1);
			}
			else if (SpecialToolMode == SpecialToolModes.Spotlight)
			{
				// copy spots
				Spot[] ss = new Spot[_spotlightSpots.Count];
				// Clones every spot except the last. The last slot gets a fresh Spot, so the
				// working spot is never copied into history. With 3 spots, ss holds 2 clones and 1
				// new Spot.
				for (int i = 0; i < _spotlightSpots.Count - 1; i++) ss[i] = (Spot)_spotlightSpots[i].Clone();
				ss[_spotlightSpots.Count - 1] = new Spot();
				_spotlightRedo.Add(ss);
				// set new spots
				_spotlightSpots.Clear();
				// The snapshot's Spot objects are moved into the live list as they are, not
				// cloned. Removing the entry hands them over to _spotlightSpots.
				_spotlightSpots.AddRange(_spotlightUndo[_spotlightUndo.Count - 1]);
				_spotlightUndo.RemoveAt(_spotlightUndo.Count - 1);
				// and update everything
				Invalidate();
			}
		}
		/// <summary>
		/// Mirror of DIO_Undo: the current state goes onto undo, and the newest redo entry becomes
		/// current.
		/// </summary>
		private void DIO_Redo(object sender, EventArgs e)
		{
			if ((CosmeticMode != CosmeticModes.None) && (CosmeticMode != CosmeticModes.Selection))
			{
				// Same ordering as undo: snapshot first, then overwrite from redo, then dispose
				// the consumed redo entry.
				_cosmeticUndo.Add(new CosmeticSnapshot(_xform, _whitenValues, _objectClipMask, _objectMask, _objectBitmap));
				_cosmeticRedo[_cosmeticRedo.Count - 1].CopyTo(ref _xform, ref _whitenValues, ref _objectClipMask, ref _objectMask, ref _objectBitmap);
				InvalidateObjectRectangle();

				_cosmeticRedo[_cosmeticRedo.Count - 1].Dispose();
				_cosmeticRedo.RemoveAt(_cosmeticRedo.Count - 1);

				// get center of object and rotate at it so that it shows up correctly when invalidated
				_objectTransform.Reset();
				_objectTransform.Translate(_xform.Offset.Width, _xform.Offset.Height);
				_objectTransform.Scale(_xform.Scale.Width, _xform.Scale.Height);
				RectangleF objectRectClient = Utility.PointsToRectangle(new PointF(_objectRect.Left, _objectRect.Top), new PointF(_objectRect.Right, _objectRect.Bottom), _objectTransform);
				_objectTransform.RotateAt(_xform.Rotation, new PointF(objectRectClient.X + objectRectClient.Width / 2f, objectRectClient.Y + objectRectClient.Height / 2f), MatrixOrder.Append);

				InvalidateObjectRectangle();
				this.Update();		// redraw immediately
			}
			else if (SpecialToolMode == SpecialToolModes.PseudoColor)
			{
				// set last state and save current in case we call redo
				switch (_pseudoColorMode)
				{
					case PseudoColorModes.RedGreen:
						_pseudoColorUndo.Add(_redGreenThreshold);
						RedGreenThreshold = _pseudoColorRedo[_pseudoColorRedo.Count - 1];
						break;
					case PseudoColorModes.GreenRed:
						_pseudoColorUndo.Add(_greenRedThreshold);
						GreenRedThreshold = _pseudoColorRedo[_pseudoColorRedo.Count - 1];
						break;
					case PseudoColorModes.ColorWheel:
						_pseudoColorUndo.Add(_colorWheelThreshold);
						ColorWheelThreshold = _pseudoColorRedo[_pseudoColorRedo.Count - 1];
						break;
				}
				// reset everything
				_pseudoColorRedo.RemoveAt(_pseudoColorRedo.Count - 1);
			}
			else if (SpecialToolMode == SpecialToolModes.Spotlight)
			{
				// copy spots
				Spot[] ss = new Spot[_spotlightSpots.Count];
				for (int i = 0; i < _spotlightSpots.Count - 1; i++) ss[i] = (Spot)_spotlightSpots[i].Clone();
				ss[_spotlightSpots.Count - 1] = new Spot();
				_spotlightUndo.Add(ss);
				// set new spots
				_spotlightSpots.Clear();
				_spotlightSpots.AddRange(_spotlightRedo[_spotlightRedo.Count - 1]);
				_spotlightRedo.RemoveAt(_spotlightRedo.Count - 1);
				// and update everything
				Invalidate();
			}
		}
		/// <summary>
		/// Returns to the state before the first recorded edit and empties both histories.
		/// </summary>
		private void DIO_Restore(object sender, EventArgs e)
		{
			if ((CosmeticMode != CosmeticModes.None) && (CosmeticMode != CosmeticModes.Selection))
			{
				// Index 0 is the oldest snapshot, taken before any edit. With no history the
				// current state is kept.
				if (_cosmeticUndo.Count > 0) _cosmeticUndo[0].CopyTo(ref _xform, ref _whitenValues, ref _objectClipMask, ref _objectMask, ref _objectBitmap);
				// Each snapshot is disposed after the copy, because entry 0 was read above.
				foreach (CosmeticSnapshot css in _cosmeticUndo) Utility.SafeDispose(css);
				_cosmeticUndo.Clear();
				foreach (CosmeticSnapshot css in _cosmeticRedo) Utility.SafeDispose(css);
				_cosmeticRedo.Clear();

				// get center of object and rotate at it so that it shows up correctly when invalidated
				_objectTransform.Reset();
				_objectTransform.Translate(_xform.Offset.Width, _xform.Offset.Height);
				_objectTransform.Scale(_xform.Scale.Width, _xform.Scale.Height);
				RectangleF objectRectClient = Utility.PointsToRectangle(new PointF(_objectRect.Left, _objectRect.Top), new PointF(_objectRect.Right, _objectRect.Bottom), _objectTransform);
				_objectTransform.RotateAt(_xform.Rotation, new PointF(objectRectClient.X + objectRectClient.Width / 2f, objectRectClient.Y + objectRectClient.Height / 2f), MatrixOrder.Append);

				InvalidateObjectRectangle();
				this.Update();		// redraw immediately
			}
			else if (SpecialToolMode == SpecialToolModes.PseudoColor)
			{
				// set last state
				if (_pseudoColorUndo.Count > 0)
				{
					switch (_pseudoColorMode)
					{
						case PseudoColorModes.RedGreen:
							RedGreenThreshold = _pseudoColorUndo[0];
							break;
						case PseudoColorModes.GreenRed:
							GreenRedThreshold = _pseudoColorUndo[0];
							break;
						case PseudoColorModes.ColorWheel:
							ColorWheelThreshold = _pseudoColorUndo[0];
							break;
					}
				}
				// reset everything
				_pseudoColorUndo.Clear();
				_pseudoColorRedo.Clear();
			}
			else if (SpecialToolMode == SpecialToolModes.Spotlight)
			{
				// The list goes back to a single empty working spot, the same shape undo snapshots
				// produce.
				_spotlightSpots.Clear();
				_spotlightSpots.Add(new Spot());
				foreach (Spot[] ss in _spotlightUndo)
				{
					Spot[] ssx = ss;
					foreach (Spot sx in ssx) Utility.SafeDispose(sx);
				}
				_spotlightUndo.Clear();
				foreach (Spot[] ss in _spotlightRedo)
				{
					Spot[] ssx = ss;
					foreach (Spot sx in ssx) Utility.SafeDispose(sx);
				}
				_spotlightRedo.Clear();
				Invalidate();
			}
		}

		/// <summary>
		/// Intercepts arrow keys so that they don't go to scroll bars. 
		/// Responsible for throwing out critiria on filters
		/// </summary>
		/// <param name="key">Key being pressed</param>
		public bool ProcessArrowKey(Keys key)
		{
			// The image object gets the key first. Special tools and annotation editing come next,
			// then the external handler. Returning false lets the key go on to default handling,
			// such as scroll bars.
			if (null != _dio && _dio.ArrowKeyHandler(key)) return true;
			// having special critiria apply also
			else if ((SpecialToolMode != SpecialToolModes.None) || (AnnotationMode == AnnotationModes.Edit))
			{
				// The key counts as handled even when the cursor did not move. Only a real move
				// repaints.
				if (MoveKeyboardCursor(key)) Invalidate();
				return true;
			}
			else if (ArrowKeyPressed != null)
			{
				// ArrowKeyPressed subscribers get the arrow keys that nothing above consumed.
				ArrowKeyPressed(this, new ArrowKeyEventArgs() { Key = key });
				return true;
			}
			else return false;
		}
		private void DIO_KeyDown(object sender, KeyEventArgs e)
		{
			if (null == _dio) return;
			switch (e.KeyCode)
			{
				case Keys.Delete:
					// Because || short-circuits, one Delete press removes only one kind of item,
					// in this order: calibrations, then implants, then annotation or its last
					// point.
					if (_dio.DeleteSelectedCalibrations() || _dio.DeleteSelectedImplants() || DeleteAnnotationOrLastPoint())
						Invalidate();
					break;
				case Keys.Return:
				case Keys.Escape:
					// have handled problem in applications
					break;
				default:
					break;
			}
		}
		#endregion

		#region blend methods & handlers
		/// <summary>
		/// Event for channging the blend mode external to the control
		/// </summary> 
		public event EventHandler BlendModeChanged
		{
			add
			{
				this._blendModeChanged += value;
			}
			remove
			{
				this._blendModeChanged -= value;
			}
		}

		/// <summary>
		/// Property for the currently selected blend mode
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BlendModes BlendMode
		{
			get { return _blendMode; }
			set 
			{
				// Setting the same mode does nothing, so the event fires only on a real change.
				if (value == _blendMode) return;	// ensure that we have a change
				if (value != BlendModes.None)	// we are changing to non-None mode
				{
					// Any non-None blend mode forces cosmetic Blend mode first, so painting is
					// routed to the blend handlers.
					if (CosmeticMode != CosmeticModes.Blend) CosmeticMode = CosmeticModes.Blend;
					Cursor = GetPenCursor(_brushType, _brushSize);
				}
				// The field is set before the event is raised, so subscribers read the new mode.
				_blendMode = value;
				if (_blendModeChanged != null) _blendModeChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Property for the current blend percentage
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float BlendPercent
		{
			get { return _blendPercent; }
			set { _blendPercent = value; }
		}
		/// <summary>
		/// Handler for mouse down for the blend mode
		/// </summary>
		/// <param name="e">Mouse down event arguments</param>
		private void BlendMouseDownFunction(MouseEventArgs e)
		{
			if (_blendMode == BlendModes.None) return;	// just in case
			if (e.Button == MouseButtons.Left)
			{
				CreateMaskPens();			// fill pens for later drawing
				// Confines the mouse to the image while painting, so stroke points stay inside it.
				Cursor.Clip = ImageClipRect;
				_drawStartPoint = ClientPointToImage(e.Location);
				// Recorded before the first dab, so undo returns to the state before this stroke.
				AddCosmeticUndo();			// register undo values
				// make calls to mouse down functions
				DIOViewer_MouseMove(this, e);
			}
			else if (e.Button == MouseButtons.Right)
			{
				// Right click toggles between Blend and Erase. The setter raises BlendModeChanged.
				BlendMode = _blendMode == BlendModes.Blend ? BlendModes.Erase : BlendModes.Blend;
			}
		}
		/// <summary>
		/// Handler for mouse move for the blend mode
		/// </summary>
		/// <param name="e">Mouse move event arguments</param>
		private void BlendMouseMoveFunction(MouseEventArgs e)
		{
			if (BlendMode == BlendModes.None) return;			// in case this is needed
			// With no button down, the pen cursor is re-set on every move, since the clipped
			// cursor may otherwise keep another shape.
			if (e.Button == MouseButtons.None) Cursor = GetPenCursor(_brushType, _brushSize);	// since we are clipped, make sure we get the cursor anyway
			else if (e.Button == MouseButtons.Left)
			{
				// do blending operation
				_drawEndPoint = ClientPointToImage(e.Location);
				// The temporary mask is the size of the object rect, truncated to whole pixels,
				// and cleared to black. Only the stroke drawn onto it marks pixels to change.
				using (Bitmap temp = new Bitmap((int)_objectRect.Width, (int)_objectRect.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
				{
					using (Graphics g = Graphics.FromImage(temp)) {g.Clear(Color.Black);}
					if (_blendMode == BlendModes.Erase)	
					{
						// Erase removes the stroke from the object mask and copies original pixels
						// back under the stroke, then rebuilds alpha from the mask.
						DrawOnImage(_objectMask, _brushType, _maskErasePen, _drawStartPoint, _drawEndPoint);
						DrawOnImage(temp, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint);
						RasterOperations.CopyImageWithMask(_objectOriginal, _objectBitmap, temp);
						RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);
					}
					else
					{
						DrawOnImage(_objectMask, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint);
						DrawOnImage(temp, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint);
						// Blend reads from a clone because it writes into _objectBitmap, so source
						// and destination stay separate objects.
						using (Bitmap temp2 = (Bitmap)_objectBitmap.Clone())
						{
							RasterOperations.Blend(temp2, _objectBitmap, temp, _blendPercent);
						}
						RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);
					}
				}
				InvalidateBrushStroke(_brushType, _brushSize, _drawStartPoint, _drawEndPoint);
				Update();
				// The end becomes the next start, so successive moves draw joined segments instead
				// of separate dots.
				_drawStartPoint = _drawEndPoint;
			}
		}
		#endregion

		#region selection main mode methods
		/// <summary>
		/// Event for changing the selection mode external to the control
		/// </summary> 
		public event EventHandler SelectionModeChanged
		{
			add
			{
				this._selectionModeChanged += value;
			}
			remove
			{
				this._selectionModeChanged -= value;
			}
		}
		/// <summary>
		/// Event for changing the selection mode via right-click before painting has started (to notify Highlights)
		/// </summary> 
		public event EventHandler SelectionModeChangedViaRightClick
		{
			add
			{
				this._selectionModeChangedViaRightClick += value;
			}
			remove
			{
				this._selectionModeChangedViaRightClick -= value;
			}
		}

		/// <summary>
		/// Property for the currently selected mode for the selection
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SelectionModes SelectionMode
		{
			get { return _selectionMode; }
			set 
			{
				// Setting the same mode does nothing, so masks and rectangles are not reset.
				if (value == _selectionMode) return;
				switch (value)
				{
					case SelectionModes.RectangleSelection:
						ResetSelection();
						_rectangleSelectionMode = RectangleSelectionModes.FullImageCross;
						Cursor = System.Windows.Forms.Cursors.Cross;
						break;
					case SelectionModes.RectangleAdjustment:
						_rectangleSelectionMode = RectangleSelectionModes.None;
						_rectangleAdjustmentMode = RectangleAdjustmentModes.None;
						Cursor = System.Windows.Forms.Cursors.Default;
						break;
					case SelectionModes.PolygonSelection:
						ResetSelection();
						Cursor = System.Windows.Forms.Cursors.Cross;
						break;
					case SelectionModes.CutSelection:
					case SelectionModes.UnCutSelection:
						// can only have this mode entered via whiten auto-detect mode
						if (_selectionMode == SelectionModes.WhitenAutoDetect)
						{
							_selectionMask = (Bitmap)_whitenMask.Clone();
							_selectionPath = (GraphicsPath)_whitenPath.Clone();
						}
						// Switching between Cut and UnCut keeps the mask being painted. It is
						// prepared only when coming from another mode and _dontResetSelectionMask
						// is not set.
						if ((_selectionMode != SelectionModes.CutSelection) && (_selectionMode != SelectionModes.UnCutSelection) && (!_dontResetSelectionMask))
							PrepareDrawEraseMask();
						Cursor = GetPenCursor(_brushType, _brushSize);
						break;
					case SelectionModes.SplitHorizontalAdjustment:
						// The initial split band covers the middle half. For a 1000x800 image it
						// is y=200 with height 400.
						_selectionRectangle = new RectangleF(0f, _dio.ProcessedImage.Height * 0.25f, _dio.ProcessedImage.Width, _dio.ProcessedImage.Height * 0.50f);
						_rectangleSelectionMode = RectangleSelectionModes.None;
						_rectangleAdjustmentMode = RectangleAdjustmentModes.None;
						Cursor = System.Windows.Forms.Cursors.Default;
						break;
					case SelectionModes.SplitVerticalAdjustment:
						_selectionRectangle = new RectangleF(_dio.ProcessedImage.Width * 0.25f, 0f, _dio.ProcessedImage.Width * 0.50f, _dio.ProcessedImage.Height);
						_rectangleSelectionMode = RectangleSelectionModes.None;
						_rectangleAdjustmentMode = RectangleAdjustmentModes.None;
						Cursor = System.Windows.Forms.Cursors.Default;
						break;
					case SelectionModes.WhitenAutoDetect:
						// this will get reset in the creation of the mask
						InitializeWhitenMask();
						Cursor = System.Windows.Forms.Cursors.Default;
						break;
				}
				// The event and the refresh run after the switch, so handlers see the new mode and
				// its prepared state.
				_selectionMode = value;
				if (_selectionModeChanged != null) _selectionModeChanged(this, EventArgs.Empty);
				if (_selectionMode != SelectionModes.None) Refresh();	// may need to draw selection area
			}
		}
		/// <summary>
		/// Property for the selection rectangle
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RectangleF SelectionRectangle
		{
			get { return _selectionRectangle; }
			set { _selectionRectangle = value; this.Refresh(); }
		}
		private RectangleAdjustmentModes GetAdjustRectangleModeFromHitTest(HitTestResult hitResult)
		{
			RectangleAdjustmentModes adjustMode = RectangleAdjustmentModes.None;
			switch (hitResult)
			{
				// Edges resize on one axis, corners on two, and anywhere inside moves the
				// rectangle.
				case HitTestResult.Outside:
					adjustMode = RectangleAdjustmentModes.None;
					break;
				case HitTestResult.Inside:
				case HitTestResult.Center:
					adjustMode = RectangleAdjustmentModes.Move;
					break;
				case HitTestResult.North:
					adjustMode = RectangleAdjustmentModes.SizeN;
					break;
				case HitTestResult.South:
					adjustMode = RectangleAdjustmentModes.SizeS;
					break;
				case HitTestResult.East:
					adjustMode = RectangleAdjustmentModes.SizeE;
					break;
				case HitTestResult.West:
					adjustMode = RectangleAdjustmentModes.SizeW;
					break;
				case HitTestResult.NorthWest:
					adjustMode = RectangleAdjustmentModes.SizeNW;
					break;
				case HitTestResult.SouthEast:
					adjustMode = RectangleAdjustmentModes.SizeSE;
					break;
				case HitTestResult.NorthEast:
					adjustMode = RectangleAdjustmentModes.SizeNE;
					break;
				case HitTestResult.SouthWest:
					adjustMode = RectangleAdjustmentModes.SizeSW;
					break;
			}
			return adjustMode;
		}
		private Cursor GetAdjustRectangleCursorFromHitTest(HitTestResult hitResult)
		{
			Cursor cursorType = System.Windows.Forms.Cursors.Default;
			switch (hitResult)
			{
				case HitTestResult.Outside:
					cursorType = System.Windows.Forms.Cursors.Default;
					break;
				case HitTestResult.Inside:
				case HitTestResult.Center:
					cursorType = System.Windows.Forms.Cursors.Hand;
					break;
				case HitTestResult.North:
				case HitTestResult.South:
					cursorType = System.Windows.Forms.Cursors.SizeNS;
					break;
				case HitTestResult.East:
				case HitTestResult.West:
					cursorType = System.Windows.Forms.Cursors.SizeWE;
					break;
				// All four corners share the SizeAll cursor, while edges get directional cursors.
				case HitTestResult.NorthEast:
				case HitTestResult.SouthEast:
				case HitTestResult.SouthWest:
				case HitTestResult.NorthWest:
					cursorType = System.Windows.Forms.Cursors.SizeAll;
					break;
			}
			return cursorType;
		}

		private void SelectionMouseDownFunction(MouseEventArgs e)
		{
			HitTestResult hitResult; PointF offset;
			switch (SelectionMode)
			{
				case SelectionModes.RectangleSelection:
					switch (_rectangleSelectionMode)
					{
						case RectangleSelectionModes.FullImageCross:
							if (e.Button == MouseButtons.Left)
							{
								_rubberbandStartPoint = ClientPointToImage(e.Location);
								_rubberbandEndPoint = _rubberbandStartPoint;
								_rectangleSelectionMode = RectangleSelectionModes.RubberbandRectangle;
								Cursor = System.Windows.Forms.Cursors.Cross;
								Cursor.Clip = ImageClipRect;
								// Point.Empty turns off the full-image cross lines once
								// rubberbanding starts.
								UpdateFullImageCrossCursor(Point.Empty);
								InvalidateImageRectangle(Utility.PointsToRectangle(_rubberbandStartPoint, _rubberbandEndPoint));
								Update();
							}
							else if (e.Button == MouseButtons.Right)
							{
								SelectionMode = SelectionModes.PolygonSelection;
								// _selectionModeChangedViaRightClick tells listeners that the mode changed by right click rather
								// than from outside.
								if (_selectionModeChangedViaRightClick != null) _selectionModeChangedViaRightClick(this, EventArgs.Empty);
							}
							break;
						case RectangleSelectionModes.RubberbandRectangle:
							if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
							{
								// A click on the start point is ignored, so a zero-size selection
								// is never made.
								if (ClientPointToImage(e.Location) == _rubberbandStartPoint) return;
								_selectionRectangle = Utility.PointsToRectangle(_rubberbandStartPoint, ClientPointToImage(e.Location));
								Cursor.Clip = Rectangle.Empty;
								// An inverse selection goes to whiten auto-detect rather than
								// adjustment.
								if (_inverseSelection) SelectionMode = SelectionModes.WhitenAutoDetect;
								else SelectionMode = SelectionModes.RectangleAdjustment;
							}
							break;
					}
					break;
				case SelectionModes.RectangleAdjustment:
					if (e.Button == MouseButtons.Left)
					{
						// The hit test compares client mouse coordinates, so the image-space
						// rectangle is mapped through Transform first.
						hitResult = HitTestPoint(new PointF(e.X, e.Y), Utility.PointsToRectangle(new PointF(_selectionRectangle.Left, _selectionRectangle.Top), new PointF(_selectionRectangle.Right, _selectionRectangle.Bottom), Transform), false);
						_rectangleAdjustmentMode = GetAdjustRectangleModeFromHitTest(hitResult);
						if (_rectangleAdjustmentMode == RectangleAdjustmentModes.Move)
						{
							offset = ClientPointToImage(e.Location);
							// Keeps the grab point's offset from the rectangle corner, so moving
							// does not snap the corner to the cursor.
							_moveObjectOffset = new SizeF(offset.X - _selectionRectangle.X, offset.Y - _selectionRectangle.Y);
						}
						if (_rectangleAdjustmentMode != RectangleAdjustmentModes.None) Cursor.Clip = ImageClipRect;
					}
					break;
				case SelectionModes.PolygonSelection:
					// left click and right click get points, but each looks for shortcut key to send point to last point
					if (e.Button == MouseButtons.Left)
					{
						//determine if we are starting the clip operation and Ok to set clip area
						if (_polygonSelectionPoints.Count == 0) Cursor.Clip = ImageClipRect;

						// this is the last line that we draw
						_rubberbandEndPoint = ClientPointToImage(e.Location);

						// Shift-click removes the last point instead of adding one, but never
						// below one point.
						if (((Control.ModifierKeys & Keys.Shift) == Keys.Shift) && (_polygonSelectionPoints.Count > 1)) _polygonSelectionPoints.RemoveAt(_polygonSelectionPoints.Count - 1);
						else _polygonSelectionPoints.Add(_rubberbandEndPoint);
					}
					else if (e.Button == MouseButtons.Right)
					{
						if (_polygonSelectionPoints.Count == 0)
						{
							SelectionMode = SelectionModes.RectangleSelection;
							if (_selectionModeChangedViaRightClick != null) _selectionModeChangedViaRightClick(this, EventArgs.Empty);
						}
						else if (_polygonSelectionPoints.Count == 1)
						{
							_rubberbandEndPoint = ClientPointToImage(e.Location);
							_polygonSelectionPoints.Add(_rubberbandEndPoint);
						}
						else
						{
							// this is the last line that we draw
							if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
							{
								_rubberbandEndPoint = ClientPointToImage(e.Location);
								_polygonSelectionPoints.RemoveAt(_polygonSelectionPoints.Count - 1);
							}
							else
							{
								// With only two points, the click point is added so the closed
								// shape has at least three vertices.
								if (_polygonSelectionPoints.Count == 2) _polygonSelectionPoints.Add(ClientPointToImage(e.Location));
								// Repeating the first point closes the polygon. The mouse clip is
								// released because selection is finished.
								_polygonSelectionPoints.Add(_polygonSelectionPoints[0]);			// close it up
								Cursor.Clip = Rectangle.Empty;
								if (_inverseSelection) SelectionMode = SelectionModes.WhitenAutoDetect;
								else SelectionMode = SelectionModes.UnCutSelection;
							}
						}
					}
					break;
				case SelectionModes.CutSelection:
				case SelectionModes.UnCutSelection:
					if (e.Button == MouseButtons.Left)
					{
						CreateMaskPens();			// fill pens for later drawing
						Cursor.Clip = ImageClipRect;
						_drawStartPoint = ClientPointToImage(e.Location);
						// make calls to mouse down functions
						DIOViewer_MouseMove(this, e);
					}
					else SelectionMode = SelectionMode == SelectionModes.CutSelection ? SelectionModes.UnCutSelection : SelectionModes.CutSelection;
					break;
				case SelectionModes.SplitHorizontalAdjustment:
				case SelectionModes.SplitVerticalAdjustment:
					if (e.Button == MouseButtons.Left)
					{
						hitResult = HitTestPoint(new PointF(e.X, e.Y), Utility.PointsToRectangle(new PointF(_selectionRectangle.Left, _selectionRectangle.Top), new PointF(_selectionRectangle.Right, _selectionRectangle.Bottom), Transform), false);
						_rectangleAdjustmentMode = GetAdjustRectangleModeFromHitTest(hitResult);
						if (_rectangleAdjustmentMode == RectangleAdjustmentModes.Move)
						{
							offset = ClientPointToImage(e.Location);
							_moveObjectOffset = new SizeF(offset.X - _selectionRectangle.X, offset.Y - _selectionRectangle.Y);
						}
						if (_rectangleAdjustmentMode != RectangleAdjustmentModes.None) Cursor.Clip = ImageClipRect;
					}
					break;
			}
		}
		#endregion

	}
}
