using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.Annotations
{
    /// <summary>
    /// All Annotations will have these defined types.
    /// </summary>
    public enum AnnotationType {
        None,
        Polygon,
        Alert,
        Draw,
        DistanceMeasurement,
        AngleMeasurement,
        RootCanalMeasurement
    }

    /// <summary>
    /// Interface to be implemented by any annotation that can be drawn on the displayed image.
    /// </summary>
    /// <remarks>
    /// Note that all points are in the image's coordinate system.
    /// They are transformed to screen points for drawing, if necessary.
    /// </remarks>
    public interface IAnnotation
    {
        /// <summary>
        /// Raised when the annotation needs the view to repaint.
        /// </summary>
        event EventHandler RequestPaintEvent;

        /// <summary>
        /// Whether to keep the annotation; its meaning is up to the implementations.
        /// </summary>
        bool KeepAnnotation { get; set; }
        /// <summary>
        /// Gets the type of annotation
        /// </summary>
        AnnotationType AnnotationType { get; }

        Color ForegroundColor { get; set; }
        int PenSize { get; set; }
        string Text { get; set; }

        /// <summary>
        /// The set of points that consititue the annotation
        /// </summary>
        List<PointF> Points { get; }

        /// <summary>
        /// Mouse events receive the screen event and the same point already converted to image
        /// coordinates.
        /// </summary>
        void MouseDown(MouseEventArgs e, PointF imagePoint);
        void MouseUp(MouseEventArgs e, PointF imagePoint);
        void MouseMove(MouseEventArgs e, PointF imagePoint);
        void MouseLeave();

        /// <summary>
        /// Paints the annotation
        /// </summary>
        /// <param name="e"></param>
        /// <param name="transform">Transform made it from image space to destination</param>
        /// <param name="scaleRatio">size ratio from image to destination</param>
        void Paint(PaintEventArgs e, Matrix transform, float scaleRatio, bool editMode, bool selected);

        /// <summary>
        /// Performs a hit test to see if the image point is on the annotation
        /// </summary>
        /// <param name="imagePoint"></param>
        /// <param name="imageSize">Size of the image</param>
        /// <returns></returns>
        bool HitTest(PointF imagePoint, Size imageSize);

        /// <summary>
        /// Perform an undo operation
        /// </summary>
        void UndoLastAction();

        /// <summary>
        /// Serializes the annotation to a string
        /// </summary>
        /// <returns></returns>
        string Serialize();

        /// <summary>
        /// Attempts to de-serialize the specified definition
        /// </summary>
        /// <param name="definition">Serialized annotation definition</param>
        /// <returns>True if succeeded, else false</returns>
        bool DeSerialize(string definition);

        /// <summary>
        /// Gets a custom cursor for this annotation.
        /// </summary>
        /// <param name="imagePoint">Point on the image</param>
        /// <returns>Cursor for the point, or null for the default</returns>
        Cursor GetCursor(PointF imagePoint);

        /// <summary>
        /// Adds a point to the annotation.
        /// </summary>
        /// <param name="newPoint"></param>
        void AddPoint( PointF newPoint);
        /// <summary>
        /// Rotates the points 90-degrees with the center point of the image serving as the origin.
        /// </summary>
        void Rotate90( Point centerPoint);
        /// <summary>
        /// Mirrors all the points across the X plane with width as origin.
        /// </summary>
        void Mirror( int width);

        /// <summary>
        /// Clones the instance.
        /// </summary>
        /// <returns>
        /// A copy of the instance.
        /// </returns>
        IAnnotation Clone();
    }
}
