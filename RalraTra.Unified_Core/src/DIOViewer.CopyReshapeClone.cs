/*
 * Handles mouse input and painting for a viewer control's copy-reshape and clone editing, acting
 * on one floating object made of a colour bitmap, an editable mask and a clip mask, placed on the
 * image by _objectTransform and by the offset and scale in _xform. A left press records start
 * points, takes a cosmetic undo snapshot and confines the cursor to the image. Moves then draw on
 * the mask, transform the object or only update the cursor, and release clears the cursor clip and
 * ends the drag. The paint routine layers the overlay, the object bitmap and the mode's frame and
 * handles, and reset and load set up or clear the shared object state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Leadtools;

namespace RalraTra.Unified_Core {
	partial class DIOViewer : UserControl {

		#region Copy Reshape Functions

		/// <summary>
		/// Routes a press by the active copy-reshape mode; each branch sets the state that
		/// CopyReshapeMouseMoveFunction reads on the next drag and that CopyReshapeMouseUpFunction
		/// later clears.
		/// </summary>
		private void CopyReshapeMouseDownFunction(MouseEventArgs e) {

			switch( CopyReshapeMode ) {
				case CopyReshapeModes.CutObject:
				case CopyReshapeModes.UnCutObject:

					if( e.Button == MouseButtons.Left ) {
						// Maps the click into the object's own pixel grid. The inverse object
						// transform removes the placement, and the shift by the rect origin makes
						// the point relative to the mask, so an inverse point of (15, 20) with the
						// rect at (10, 0) becomes (5, 20).
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								ClientPointToImage( e.Location )
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( -_objectRect.X, -_objectRect.Y );
							tempobjecttransform.TransformPoints( points );
							_drawStartPoint = points[ 0 ];
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						// Brush pens, cursor clip and undo snapshot are set before the first
						// stroke segment is drawn.
						CreateMaskPens();
						Cursor.Clip = ImageClipRect;
						AddCosmeticUndo();
						// Forwards the press to the mouse-move handler. _drawStartPoint has just
						// been set from this same location, so the first segment drawn runs from
						// the start point to itself.
						DIOViewer_MouseMove( this, e );
					} else if( e.Button == MouseButtons.Right ) {
						// A right click toggles between cutting and restoring without starting a
						// stroke.
						CopyReshapeMode = ( CopyReshapeMode == CopyReshapeModes.CutObject ? CopyReshapeModes.UnCutObject : CopyReshapeModes.CutObject );
					}
					break;
				case CopyReshapeModes.FlipMirror:

					if( e.Button == MouseButtons.Left ) {
						// The cursor goes back through the inverse of the full object transform
						// and forward again through only the _xform offset and scale. Any further
						// part of _objectTransform is therefore removed, and the hit test runs
						// against an axis-aligned rect built from the object's corners under that
						// same offset and scale.
						PointF point = ClientPointToImage( e.Location );
						RectangleF rect = _objectRect;
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								point
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
							tempobjecttransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
							tempobjecttransform.TransformPoints( points );
							point = (PointF)ImagePointToClient( points[ 0 ] );
							points = new PointF[] {
								new PointF( rect.Left, rect.Top ),
								new PointF( rect.Right, rect.Bottom )
							};
							tempobjecttransform.TransformPoints( points );
							rect = Utility.PointsToRectangle( points[ 0 ], points[ 1 ], Transform );
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						// The third argument to HitTestPoint is true, and only the four Out
						// results act: north or south flips top to bottom, east or west mirrors
						// left to right.
						HitTestResult hit = HitTestPoint( point, rect, true );
						if(
							hit == HitTestResult.OutNorth ||
							hit == HitTestResult.OutSouth
						) {
							AddCosmeticUndo();
							// Rotate180FlipX has the same effect as a vertical flip. All three
							// bitmaps are flipped together so the mask and clip mask stay aligned
							// with the colour pixels.
							_objectBitmap.RotateFlip( RotateFlipType.Rotate180FlipX );
							_objectMask.RotateFlip( RotateFlipType.Rotate180FlipX );
							_objectClipMask.RotateFlip( RotateFlipType.Rotate180FlipX );
							// Marks the selection overlay as shown, so the paint routine stops
							// painting it again for this object.
							_selectionOverlayShown = true;
						} else if(
							hit == HitTestResult.OutEast ||
							hit == HitTestResult.OutWest
						) {
							AddCosmeticUndo();
							_objectBitmap.RotateFlip( RotateFlipType.RotateNoneFlipX );
							_objectMask.RotateFlip( RotateFlipType.RotateNoneFlipX );
							_objectClipMask.RotateFlip( RotateFlipType.RotateNoneFlipX );
							_selectionOverlayShown = true;
						}
						// Invalidation runs even when the press hit no handle, so it repaints
						// without any change.
						InvalidateObjectRectangle();
						this.Update();
					}
					break;
				case CopyReshapeModes.MoveSizeRotate:

					if( e.Button == MouseButtons.Left ) {
						PointF point = ClientPointToImage( e.Location );
						RectangleF rect = _objectRect;
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								point
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
							tempobjecttransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
							tempobjecttransform.TransformPoints( points );
							point = (PointF)ImagePointToClient( points[ 0 ] );
							points = new PointF[] {
								new PointF( rect.Left, rect.Top ),
								new PointF( rect.Right, rect.Bottom )
							};
							tempobjecttransform.TransformPoints( points );
							rect = Utility.PointsToRectangle( points[ 0 ], points[ 1 ], Transform );
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						HitTestResult hit = HitTestPoint( point, rect, true );
						// The handle under the cursor fixes what the drag will do; None means the
						// press missed the object and its handles, and the drag is ignored.
						_moveSizeRotateMode = GetMoveSizeRotateModeFromHitTest( hit );
						if( _moveSizeRotateMode != MoveSizeRotateModes.None ) {
							if( _moveSizeRotateMode == MoveSizeRotateModes.Move ) {
								PointF point2 = ClientPointToImage( e.Location );
								// Stores where inside the object it was grabbed, in image units
								// without the object offset. A press at (150, 120) with offset
								// (100, 80) and the rect at (0, 0) gives (50, 40), which keeps
								// that spot under the cursor while moving.
								_moveObjectOffset = new SizeF( point2.X - _xform.Offset.Width - _objectRect.X, point2.Y - _xform.Offset.Height - _objectRect.Y );
							}
							Cursor.Clip = ImageClipRect;
							AddCosmeticUndo();
							_selectionOverlayShown = true;
							// With the option on, the object is drawn at half alpha during the
							// drag; the release handler restores full alpha.
							if( _halfAlphaOnCopyReshape ) {
								RasterOperations.HalfAlpha( _objectBitmap );
								InvalidateObjectRectangle();
								this.Update();
							}
						}
					}
					break;
				case CopyReshapeModes.Rotate3D:

					if( e.Button == MouseButtons.Left ) {
						PointF point = ClientPointToImage( e.Location );
						RectangleF rect = _objectRect;
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								point
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
							tempobjecttransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
							tempobjecttransform.TransformPoints( points );
							point = (PointF)ImagePointToClient( points[ 0 ] );
							points = new PointF[] {
								new PointF( rect.Left, rect.Top ),
								new PointF( rect.Right, rect.Bottom )
							};
							tempobjecttransform.TransformPoints( points );
							rect = Utility.PointsToRectangle( points[ 0 ], points[ 1 ], Transform );
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						HitTestResult hit = HitTestPoint( point, rect, true );
						_rotate3DMode = GetRotate3DModeFromHitTest( hit );
						if( _rotate3DMode != Rotate3DModes.None ) {
							// The drag start point is kept in the offset-and-scale frame, the same
							// frame used for the hit test, for Rotate3DObject to measure against.
							_rotate3DStartPoint = ClientPointToImage( e.Location );
							tempobjecttransform = _objectTransform.Clone();
							try {
								PointF[] points = new PointF[] {
									_rotate3DStartPoint
								};
								tempobjecttransform.Invert();
								tempobjecttransform.TransformPoints( points );
								tempobjecttransform.Reset();
								tempobjecttransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
								tempobjecttransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
								tempobjecttransform.TransformPoints( points );
								_rotate3DStartPoint = points[ 0 ];
							} finally {
								if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
							}
							// The source copies are only replaced when a different rotation mode
							// is grabbed than on the last drag. Grabbing the same handle again
							// keeps the earlier snapshot, and a new mode disposes the old copies
							// before cloning the current bitmaps.
							if( !(_rotate3DLastMode == _rotate3DMode) ) {
								Utility.SafeDispose( _rotate3DObjectSource );
								Utility.SafeDispose( _rotate3DMaskSource );
								Utility.SafeDispose( _rotate3DClipMaskSource );
								_rotate3DObjectSource = (Bitmap)_objectBitmap.Clone();
								_rotate3DMaskSource = (Bitmap)_objectMask.Clone();
								_rotate3DClipMaskSource = (Bitmap)_objectClipMask.Clone();
								_rotate3DLastMode = _rotate3DMode;
							}
							Cursor.Clip = ImageClipRect;
							AddCosmeticUndo();
							_selectionOverlayShown = true;
						}
					}
					break;
			} // switch
		} // CopyReshapeMouseDownFunction

		/// <summary>
		/// With no button down, the move only updates the cursor for the mode. With the left button
		/// down, it performs the edit that the press prepared.
		/// </summary>
		private void CopyReshapeMouseMoveFunction(MouseEventArgs e) {

			switch( CopyReshapeMode ) {
				case CopyReshapeModes.CutObject:
					if( e.Button == MouseButtons.None ) {
						this.Cursor = GetPenCursor( _brushType, _brushSize );
					} else if( e.Button == MouseButtons.Left ) {
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								ClientPointToImage( e.Location )
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( -_objectRect.X, -_objectRect.Y );
							tempobjecttransform.TransformPoints( points );
							// Same object-local mapping as on press, so start and end points share
							// the mask's pixel grid.
							_drawEndPoint = points[ 0 ];
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						// Cutting erases the mask along the segment. The mask is then limited to
						// the clip mask and copied into the bitmap's alpha, so the cut shows as
						// transparent pixels.
						DrawOnImage( _objectMask, _brushType, _maskErasePen, _drawStartPoint, _drawEndPoint );
						RasterOperations.IntersectMask( _objectMask, _objectClipMask );
						RasterOperations.MaskToAlpha( _objectMask, _objectBitmap );
						InvalidateObjectRectangle();
						this.Update();
						// Chains segments: each move starts where the previous one ended, giving a
						// continuous stroke.
						_drawStartPoint = _drawEndPoint;
					}
					break;
				case CopyReshapeModes.UnCutObject:
					if( e.Button == MouseButtons.None ) {
						this.Cursor = GetPenCursor( _brushType, _brushSize );
					} else if( e.Button == MouseButtons.Left ) {
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								ClientPointToImage( e.Location )
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( -_objectRect.X, -_objectRect.Y );
							tempobjecttransform.TransformPoints( points );
							_drawEndPoint = points[ 0 ];
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						// Restoring paints the mask back with the draw pen. Intersecting with
						// _objectClipMask keeps restored areas within the clip mask, whatever the
						// brush covers.
						DrawOnImage( _objectMask, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint );
						RasterOperations.IntersectMask( _objectMask, _objectClipMask );
						RasterOperations.MaskToAlpha( _objectMask, _objectBitmap );
						InvalidateObjectRectangle();
						this.Update();
						_drawStartPoint = _drawEndPoint;
					}
					break;
				// Only the cursor is updated here, whatever button is down; flipping happens on
				// press.
				case CopyReshapeModes.FlipMirror:
					
					{
						PointF point = ClientPointToImage( e.Location );
						RectangleF rect = _objectRect;
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								point
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
							tempobjecttransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
							tempobjecttransform.TransformPoints( points );
							point = (PointF)ImagePointToClient( points[ 0 ] );
							points = new PointF[] {
								new PointF( rect.Left, rect.Top ),
								new PointF( rect.Right, rect.Bottom )
							};
							tempobjecttransform.TransformPoints( points );
							rect = Utility.PointsToRectangle( points[ 0 ], points[ 1 ], Transform );
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						HitTestResult hit = HitTestPoint( point, rect, true );
						this.Cursor = GetFlipMirrorCursorFromHitTest( hit );
					}
					break;
				case CopyReshapeModes.MoveSizeRotate:
					if( e.Button == MouseButtons.None ) {
						PointF point = ClientPointToImage( e.Location );
						RectangleF rect = _objectRect;
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								point
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
							tempobjecttransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
							tempobjecttransform.TransformPoints( points );
							point = (PointF)ImagePointToClient( points[ 0 ] );
							points = new PointF[] {
								new PointF( rect.Left, rect.Top ),
								new PointF( rect.Right, rect.Bottom )
							};
							tempobjecttransform.TransformPoints( points );
							rect = Utility.PointsToRectangle( points[ 0 ], points[ 1 ], Transform );
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						HitTestResult hit = HitTestPoint( point, rect, true );
						this.Cursor = GetMoveSizeRotateCursorFromHitTest( hit );
					} else if( e.Button == MouseButtons.Left ) {
						// Dragging hands the raw image point to MoveSizeRotateObject, which works
						// from the mode and offset chosen on press.
						MoveSizeRotateObject( ClientPointToImage( e.Location ) );
					}
					break;
				case CopyReshapeModes.Rotate3D:
					if( e.Button == MouseButtons.None ) {
						PointF point = ClientPointToImage( e.Location );
						RectangleF rect = _objectRect;
						Matrix tempobjecttransform = _objectTransform.Clone();
						try {
							PointF[] points = new PointF[] {
								point
							};
							tempobjecttransform.Invert();
							tempobjecttransform.TransformPoints( points );
							tempobjecttransform.Reset();
							tempobjecttransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
							tempobjecttransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
							tempobjecttransform.TransformPoints( points );
							point = (PointF)ImagePointToClient( points[ 0 ] );
							points = new PointF[] {
								new PointF( rect.Left, rect.Top ),
								new PointF( rect.Right, rect.Bottom )
							};
							tempobjecttransform.TransformPoints( points );
							rect = Utility.PointsToRectangle( points[ 0 ], points[ 1 ], Transform );
						} finally {
							if( tempobjecttransform != null ) ((IDisposable)tempobjecttransform).Dispose();
						}
						HitTestResult hit = HitTestPoint( point, rect, true );
						this.Cursor = GetRotate3DCursorFromHitTest( hit );
					} else if( e.Button == MouseButtons.Left ) {
						// Rotate3DObject gets the current image point; the start point and source
						// copies come from the press.
						Rotate3DObject( ClientPointToImage( e.Location ) );
					}
					break;
			} // switch
		} // CopyReshapeMouseMoveFunction

		/// <summary>
		/// Ends a drag. The cursor clip is released in every branch, and for the transform modes
		/// the drag mode returns to None so the frame and handles paint at full strength again.
		/// </summary>
		private void CopyReshapeMouseUpFunction() {

			switch( CopyReshapeMode ) {
				case CopyReshapeModes.CutObject:
				case CopyReshapeModes.UnCutObject:
					Cursor.Clip = Rectangle.Empty;
					break;
				case CopyReshapeModes.MoveSizeRotate:
					if( _moveSizeRotateMode != MoveSizeRotateModes.None ) {
						_moveSizeRotateMode = MoveSizeRotateModes.None;
						Cursor.Clip = Rectangle.Empty;
						// Undoes the half-alpha preview applied on press.
						if( _halfAlphaOnCopyReshape ) RasterOperations.FullAlpha( _objectBitmap );
						InvalidateObjectRectangle();
						this.Update();
					}
					break;
				case CopyReshapeModes.Rotate3D:
					if( _rotate3DMode != Rotate3DModes.None ) {
						_rotate3DMode = Rotate3DModes.None;
						Cursor.Clip = Rectangle.Empty;
						InvalidateObjectRectangle();
						this.Update();
					}
					break;
			} // switch
		} // CopyReshapeMouseUpFunction

		/// <summary>
		/// Paints the current mode's layers in order: the gray overlay, or else the viewport
		/// overlay when a selection path exists; then the selection overlay if still pending, the
		/// object bitmap and finally the frame and handles. Modes not listed, such as None, paint
		/// nothing here.
		/// </summary>
		private void CopyReshapePaintFunction(PaintEventArgs e, Rectangle physicalviewRect) {

			Region oldclip;
			switch( _copyReshapeMode ) {
				case CopyReshapeModes.CutObject:
				case CopyReshapeModes.UnCutObject:
				// Colour and sharpness adjustment paints the same way as cutting, with no frame or
				// handles.
				case CopyReshapeModes.AdjustColorSharpness:
					if( _showGrayOverlay ) {
						e.Graphics.FillRectangle( _overlayEditBrush, physicalviewRect );
					} else if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						PaintViewportOverlay( e );
					}
					PaintObjectBitmap( e );
					if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						oldclip = e.Graphics.Clip;
						// Graphics.Clip returns a copy of the region. The copy is made infinite
						// and assigned back, which removes any clip left by the viewport painting
						// so later frame and handle drawing is not cut off.
						oldclip.MakeInfinite();
						e.Graphics.Clip = oldclip;
					}
					break;
				case CopyReshapeModes.FlipMirror:
					if( _showGrayOverlay ) {
						e.Graphics.FillRectangle( _overlayEditBrush, physicalviewRect );
					} else if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						PaintViewportOverlay( e );
					}
					// The selection overlay is only drawn until an edit has set
					// _selectionOverlayShown.
					if(
						(_showSelectionOverlay == true) &&
						!_selectionOverlayShown
					) PaintSelectionOverlay( e );
					PaintObjectBitmap( e );
					if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						oldclip = e.Graphics.Clip;
						oldclip.MakeInfinite();
						e.Graphics.Clip = oldclip;
					}
					PaintFrameAroundObject( e, _framePen );
					PaintSideHandlesAroundObject( e, _framePen );
					break;
				case CopyReshapeModes.MoveSizeRotate:
					if( _showGrayOverlay ) {
						e.Graphics.FillRectangle( _overlayEditBrush, physicalviewRect );
					} else if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						PaintViewportOverlay( e );
					}
					if(
						(_showSelectionOverlay == true) &&
						!_selectionOverlayShown
					) PaintSelectionOverlay( e );
					PaintObjectBitmap( e );
					if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						oldclip = e.Graphics.Clip;
						oldclip.MakeInfinite();
						e.Graphics.Clip = oldclip;
					}
					// While a drag is active, the frame and corner handles use the dim pen; the
					// normal pen returns after release.
					if( _moveSizeRotateMode == MoveSizeRotateModes.None ) {
						PaintFrameAroundObject( e, _framePen );
						PaintCornerHandlesAroundObject( e, _framePen );
					} else {
						PaintFrameAroundObject( e, _dimFramePen );
						PaintCornerHandlesAroundObject( e, _dimFramePen );
					}
					break;
				case CopyReshapeModes.Rotate3D:
					if( _showGrayOverlay ) {
						e.Graphics.FillRectangle( _overlayEditBrush, physicalviewRect );
					} else if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						PaintViewportOverlay( e );
					}
					if(
						(_showSelectionOverlay == true) &&
						!_selectionOverlayShown
					) PaintSelectionOverlay( e );
					PaintObjectBitmap( e );
					if( (_viewportSelection == true) && (_selectionPath.PointCount > 0) ) {
						oldclip = e.Graphics.Clip;
						oldclip.MakeInfinite();
						e.Graphics.Clip = oldclip;
					}
					if( _rotate3DMode == Rotate3DModes.None ) {
						PaintFrameAroundObject( e, _framePen );
						PaintSideHandlesAroundObject( e, _framePen );
						PaintEllipseOnObject( e, _framePen );
					} else {
						PaintFrameAroundObject( e, _dimFramePen );
						PaintSideHandlesAroundObject( e, _dimFramePen );
						PaintEllipseOnObject( e, _dimFramePen );
					}
					break;
			} // switch
		} // CopyReshapePaintFunction

		/// <summary>
		/// Marks the object's centre. The rect centre passes through the object transform into
		/// image space and then through the viewer Transform to the screen, and a 12-pixel circle
		/// (±6) is drawn around it.
		/// </summary>
		private void PaintEllipseOnObject(PaintEventArgs e, Pen p) {

			PointF[] points = new PointF[] {
				new PointF( _objectRect.Left + _objectRect.Width / 2f, _objectRect.Top + _objectRect.Height / 2f )
			};
			_objectTransform.TransformPoints( points );
			Transform.TransformPoints( points );
			points = new PointF[] {
				new PointF( points[ 0 ].X - 6f, points[ 0 ].Y - 6f ),
				new PointF( points[ 0 ].X + 6f, points[ 0 ].Y + 6f )
			};
			e.Graphics.DrawEllipse( p, RectangleF.FromLTRB( points[ 0 ].X, points[ 0 ].Y, points[ 1 ].X, points[ 1 ].Y ) );
		}

		/// <summary>
		/// Clears all copy-reshape state. The rotation source bitmaps are disposed and then nulled,
		/// so a later press in 3D mode clones fresh copies and nothing refers to disposed bitmaps.
		/// </summary>
		private void ResetCopyReshape() {
			_copyReshapeMode = CopyReshapeModes.None;
			_moveSizeRotateMode = MoveSizeRotateModes.None;
			_rotate3DMode = Rotate3DModes.None;
			Utility.SafeDispose( _rotate3DClipMaskSource );
			Utility.SafeDispose( _rotate3DMaskSource );
			Utility.SafeDispose( _rotate3DObjectSource );
			_rotate3DClipMaskSource = null;
			_rotate3DMaskSource = null;
			_rotate3DObjectSource = null;
			_objectTransform.Reset();
			_xform.Reset();
			_drawStartPoint = PointF.Empty;
			_drawEndPoint = PointF.Empty;
			_rotate3DStartPoint = PointF.Empty;
			_moveObjectOffset = new SizeF( 0, 0 );
			// Resetting the last mode to None makes the next 3D press take new source copies even
			// for the same handle.
			_rotate3DLastMode = Rotate3DModes.None;
		} // ResetCopyReshape
		#endregion

		#region Smile Draw Functions
		/// <summary>
		/// Loads an object image and fits it into the current selection path's bounds, inflated by
		/// SmileObjectViewportInflation, keeping its aspect ratio and centring it, then switches to
		/// move-size-rotate mode.
		/// </summary>
		public void LoadCosmeticObjectWithViewport( string filename ) {
			_objectBitmap = Utility.LoadBitmapFromFile( filename );
			_objectRect = new RectangleF( 0, 0, _objectBitmap.Width, _objectBitmap.Height );
			_objectMask = new Bitmap( (int)_objectRect.Width, (int)_objectRect.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb );
			// The mask is built from the image's alpha, and the clip mask starts as a copy of it.
			// Later restore strokes can never reach past the loaded shape.
			RasterOperations.AlphaToMask( _objectBitmap, _objectMask );
			_objectClipMask = (Bitmap)_objectMask.Clone();

			RectangleF viewportrect = _selectionPath.GetBounds();
			RectangleF drawrect = viewportrect;
			drawrect.Width *= SmileObjectViewportInflation;
			drawrect.Height *= SmileObjectViewportInflation;
			float scaleX = drawrect.Width / _objectRect.Width;
			float scaleY = drawrect.Height / _objectRect.Height;
			float ratioYX = _objectRect.Height / _objectRect.Width;
			// The smaller scale wins, so the object fits on both axes. For a 200x100 box and a
			// 100x100 object, scaleX is 2 and scaleY is 1, so the width becomes 100 / 1 = 100 and
			// the draw box is 100x100.
			if( scaleX < scaleY ) {
				drawrect.Height = drawrect.Width * ratioYX;
			} else {
				drawrect.Width = drawrect.Height / ratioYX;
			}
			// Centres the fitted box on the viewport. In the example above X moves by (200 - 100)
			// / 2 = 50; with inflation above 1 the shift can be negative, so the box grows around
			// the viewport's centre.
			drawrect.X += ( viewportrect.Width - drawrect.Width ) / 2f;
			drawrect.Y += ( viewportrect.Height - drawrect.Height ) / 2f;
			_xform.Offset.Width = drawrect.X;
			_xform.Offset.Height = drawrect.Y;
			_xform.Scale.Width = drawrect.Width / _objectRect.Width;
			_xform.Scale.Height = drawrect.Height / _objectRect.Height;
			// _objectTransform is rebuilt from the new _xform, so the two agree, and the hit tests
			// that rebuild offset and scale from _xform match the drawn object.
			_objectTransform.Reset();
			_objectTransform.Translate( _xform.Offset.Width, _xform.Offset.Height );
			_objectTransform.Scale( _xform.Scale.Width, _xform.Scale.Height );
			_cosmeticMode = CosmeticModes.CopyReshape;
			_copyReshapeMode = CopyReshapeModes.MoveSizeRotate;
			this.Cursor = Cursors.Default;
			// Listeners are told about the mode change before the full repaint.
			if( _cosmeticModeChanged != null ) _cosmeticModeChanged( this, EventArgs.Empty );
			this.Refresh();
		} // LoadCosmeticObjectWithViewport
		#endregion

		#region Cosmetic Object event handlers

		/// <summary>
		/// Copies the adjustment dialog's current image into the object bitmap while keeping its
		/// alpha, so colour changes never undo cuts.
		/// </summary>
		private void AdjustCosmeticObject_ImageChanged( object sender, EventArgs e ) {
			CosmeticObjects.AdjustCosmeticObjectDialog adjust = sender as CosmeticObjects.AdjustCosmeticObjectDialog;
			RasterOperations.CopyImagePreservingAlpha( adjust.Image, _objectBitmap );
			InvalidateObjectRectangle();
			this.Update();
		}
		#endregion

		#region Clone Events
		/// <summary>
		/// Backing delegate for CloneModeChanged; the public event only adds and removes handlers
		/// on it.
		/// </summary>
		private event EventHandler cloneModeChanged;

		public event EventHandler CloneModeChanged {
			add {
				cloneModeChanged += value;
			}
			remove {
				cloneModeChanged -= value;
			}
		}
		#endregion

		#region Clone Properties

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public CloneModes CloneMode {
			get {
				return _cloneMode;
			}
			// Setting the current value does nothing and raises no event. Any value other than
			// None also switches the cosmetic mode to Clone and shows the brush cursor; setting
			// None leaves the cosmetic mode as it is.
			set {
				if( value == _cloneMode ) return;

				if( value != CloneModes.None ) {
					if( CosmeticMode != CosmeticModes.Clone ) {
						CosmeticMode = CosmeticModes.Clone;
					}
					this.Cursor = GetPenCursor( _brushType, _brushSize );
				}
				_cloneMode = value;
				// Raised after the field is updated, so handlers read the new mode.
				if( cloneModeChanged != null ) cloneModeChanged( this, EventArgs.Empty );
			}
		}
		#endregion

		#region Clone Functions

		/// <summary>
		/// PointF.Empty and SizeF.Empty are used as "not set" markers for the source point and for
		/// the source-to-brush offset.
		/// </summary>
		private void CloneMouseDownFunction(MouseEventArgs e) {

			if( _cloneMode == CloneModes.None ) return;

			if( e.Button == MouseButtons.Left ) {
				// With no source chosen, the first left press uses itself as the source. The
				// offset becomes a tiny non-empty value, which marks it as fixed and keeps the
				// source just behind the brush.
				if( _cloneStartPoint == PointF.Empty ) {
					UpdateCloneStartPoint( ClientPointToImage( e.Location ) );
					UpdateCloneCurrentPoint( _cloneStartPoint );
					_cloneStartOffset = new SizeF( 0.01f, 0.01f );
				}
				CreateMaskPens();
				Cursor.Clip = ImageClipRect;
				_drawStartPoint = ClientPointToImage( e.Location );
				// An offset cleared by right-clicking is fixed on the next left press. With the
				// source at (40, 50) and the press at (140, 70), the offset is (100, 20) and stays
				// so for later strokes.
				if( _cloneStartOffset == SizeF.Empty ) {
					_cloneStartOffset = new SizeF( _drawStartPoint.X - _cloneStartPoint.X, _drawStartPoint.Y - _cloneStartPoint.Y );
				}
				AddCosmeticUndo();
				DIOViewer_MouseMove( this, e );
			} else if( e.Button == MouseButtons.Right ) {
				UpdateCloneStartPoint( ClientPointToImage( e.Location ) );
				UpdateCloneCurrentPoint( _cloneStartPoint );
				_cloneStartOffset = SizeF.Empty;
			}
		} // CloneMouseDownFunction

		/// <summary>
		/// Hovering moves the source crosshair along with the cursor at the fixed offset. Dragging
		/// paints one segment per move into both the object mask and a temporary per-segment stroke
		/// mask.
		/// </summary>
		private void CloneMouseMoveFunction(MouseEventArgs e) {

			if( CloneMode == CloneModes.None ) return;

			if( e.Button == MouseButtons.None ) {
				if( _cloneStartOffset != SizeF.Empty ) {
					PointF point = ClientPointToImage( e.Location );
					UpdateCloneCurrentPoint( new PointF( point.X - _cloneStartOffset.Width, point.Y - _cloneStartOffset.Height ) );
				}
				this.Cursor = GetPenCursor( _brushType, _brushSize );
			} else if( e.Button == MouseButtons.Left ) {
				_drawEndPoint = ClientPointToImage( e.Location );
				// The stroke mask has the object's size and starts black, so only pixels under
				// this segment are marked.
				using( Bitmap brushstroke = new Bitmap( (int)_objectRect.Width, (int)_objectRect.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb ) ) {
					using( Graphics g = Graphics.FromImage( brushstroke ) ) {
						g.Clear( Color.Black );
					}
					if( _cloneMode == CloneModes.Erase ) {
						// Erasing removes the segment from the object mask and copies pixels from
						// _objectOriginal back into the bitmap under the stroke, then updates
						// alpha from the mask.
						DrawOnImage( _objectMask, _brushType, _maskErasePen, _drawStartPoint, _drawEndPoint );
						DrawOnImage( brushstroke, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint );
						RasterOperations.CopyImageWithMask( _objectOriginal, _objectBitmap, brushstroke );
						RasterOperations.MaskToAlpha( _objectMask, _objectBitmap );
					} else {
						// Pixel shift from source to brush, rounded to whole pixels. With the
						// brush start at (140, 70) and the source at (40, 50), it is (100, 20).
						Size cloneoffset = Size.Round( new SizeF( _drawStartPoint.X - _cloneCurrentPoint.X, _drawStartPoint.Y - _cloneCurrentPoint.Y ) );
						DrawOnImage( _objectMask, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint );
						DrawOnImage( brushstroke, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint );
						if( _cloneMode == CloneModes.CloneFromCurrent ) {
							// Cloning from the current image reads from a snapshot, so pixels
							// written by this segment are not read back as source in the same
							// pass.
							using( Bitmap tempbitmap = (Bitmap)_objectBitmap.Clone() ) {
								RasterOperations.Clone( tempbitmap, _objectBitmap, brushstroke, cloneoffset );
							}
						} else RasterOperations.Clone( _objectOriginal, _objectBitmap, brushstroke, cloneoffset );
						RasterOperations.MaskToAlpha( _objectMask, _objectBitmap );
						// The source point moves with the brush end at the fixed offset, keeping
						// both in step for the next segment.
						UpdateCloneCurrentPoint( new PointF( _drawEndPoint.X - _cloneStartOffset.Width, _drawEndPoint.Y - _cloneStartOffset.Height ) );
					}
				}
				// Only the area under the brush segment is invalidated, and Update repaints it at
				// once, before the end point becomes the next start.
				InvalidateBrushStroke( _brushType, _brushSize, _drawStartPoint, _drawEndPoint );
				this.Update();
				_drawStartPoint = _drawEndPoint;
			}
		} // CloneMouseMoveFunction

		/// <summary>
		/// Draws the object bitmap plus two markers: a 12-pixel circle at the source start point
		/// and a 12-pixel crosshair at the current source point. The crosshair is drawn only when
		/// it falls inside the physical view rectangle.
		/// </summary>
		private void ClonePaintFunction(PaintEventArgs e) {

			switch( _cloneMode ) {
				case CloneModes.CloneFromOriginal:
				case CloneModes.CloneFromCurrent:
					PaintObjectBitmap( e );
					if( _cloneStartPoint != PointF.Empty) {
						Point clonestartpoint = ImagePointToClient( _cloneStartPoint );
						PointF[] points = new PointF[] {
							new PointF( clonestartpoint.X - 6, clonestartpoint.Y - 6 ),
							new PointF( clonestartpoint.X + 6, clonestartpoint.Y + 6 )
						};
						e.Graphics.DrawEllipse( _framePen, RectangleF.FromLTRB( points[ 0 ].X, points[ 0 ].Y, points[ 1 ].X, points[ 1 ].Y ) );
					}
					if( _cloneCurrentPoint != PointF.Empty ) {
						Point clonecurrentpoint = ImagePointToClient( _cloneCurrentPoint );
						if( PhysicalViewRectangle.Contains( clonecurrentpoint ) ) {
							e.Graphics.DrawLine( _framePen, clonecurrentpoint.X - 6, clonecurrentpoint.Y, clonecurrentpoint.X + 6, clonecurrentpoint.Y );
							e.Graphics.DrawLine( _framePen, clonecurrentpoint.X, clonecurrentpoint.Y - 6, clonecurrentpoint.X, clonecurrentpoint.Y + 6 );
						}
					}
					break;
				case CloneModes.Erase:
					PaintObjectBitmap( e );
					break;
			} // switch
		} // ClonePaintFunction

		/// <summary>
		/// Moves the source marker and repaints both the old and the new spot. Each is inflated by
		/// 6 for the circle radius and 2 more as a margin, 8 pixels on every side, and Update shows
		/// the change at once.
		/// </summary>
		private void UpdateCloneStartPoint(PointF newPoint) {

			RectangleF invalidaterect = RectangleF.Empty;
			if( _cloneStartPoint != PointF.Empty ) {
				invalidaterect = new RectangleF( ImagePointToClient( _cloneStartPoint ), SizeF.Empty );
				invalidaterect.Inflate( 6, 6 );
				invalidaterect.Inflate( 2, 2 );
				this.Invalidate( Rectangle.Ceiling( invalidaterect ) );
			}
			_cloneStartPoint = newPoint;
			if( _cloneStartPoint != PointF.Empty ) {
				invalidaterect = new RectangleF( ImagePointToClient( _cloneStartPoint ), SizeF.Empty );
				invalidaterect.Inflate( 6, 6 );
				invalidaterect.Inflate( 2, 2 );
				this.Invalidate( Rectangle.Ceiling( invalidaterect ) );
			}
			this.Update();
		}

		#endregion
	}
}
