using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Annotations;
using DentrixConverter.DataProvider.DataObject;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DentrixConverter.Conversion
{
    /// <summary>
    /// Converts stored annotation rows into serialized target annotations, telling arrows and
    /// circles apart by a marker character at the start of Text.
    /// </summary>
    internal static class AnnotationConverter
    {
        public static string Convert(Annotation[] annotations)
        {
            // 0x07 is used as delimiter to SYDAVIA annotations
            var annotationList = new List<string>();

            // A null array throws here; an empty array gives an empty string.
            foreach (Annotation dentrixAnnotation in annotations)
            {
                // Dentrix does not follow a standard where in the special annotations are saved, 
                // it is characters in the first position of Text property, while SYDAVIA reads from ControlFormat property
                // The ascii values are really small in value and do not overlap with valid alpha numeric chars
                if (!String.IsNullOrEmpty(dentrixAnnotation.Text) && dentrixAnnotation.Text[0] == (char)5)
                    annotationList.Add(ConvertArrow(dentrixAnnotation));
                else if (!String.IsNullOrEmpty(dentrixAnnotation.Text) && dentrixAnnotation.Text[0] == (char)6)
                    annotationList.Add(ConvertCircle(dentrixAnnotation));
                else
                    annotationList.Add(ConvertText(dentrixAnnotation));
            }

            return String.Join(((char)0x07).ToString(), annotationList.ToArray());
        }

        private static string ConvertText(Annotation annotation)
        {
            var alertAnnotation = new AlertAnnotation();
            // FromLTRB does not put the corners in order, so if the end lies left of or above the
            // origin, the width or height comes out negative.
            var bounds = RectangleF.FromLTRB(annotation.XOrigin, annotation.YOrigin, annotation.XEnd, annotation.YEnd);

            alertAnnotation.AddPoint(bounds.Location);
            alertAnnotation.AddPoint(new PointF(bounds.Right, bounds.Bottom));
            alertAnnotation.ForegroundColor = MapDentrixToSYDAVIAColor(annotation.Color);
            alertAnnotation.PenSize = MapDentrixFontSize(annotation.FontSize);
            alertAnnotation.Text = annotation.Text;
            return alertAnnotation.Serialize();
        }

        private static string ConvertArrow(Annotation annotation)
        {
            var polygonAnnotation = new PolygonAnnotation();
            var anchorPoint = new PointF(annotation.XOrigin, annotation.YOrigin);
            var movePoint = new PointF(annotation.XEnd, annotation.YEnd);
            PointF wingPointA, wingPointB;

            GetArrowHeadWingPoints(anchorPoint, movePoint, out wingPointA, out wingPointB);
            polygonAnnotation.AddPoint(wingPointA);
            // The path runs wing, tip, wing, back to the tip, then along the shaft to the anchor,
            // so one open polygon draws both the head and the shaft.
            polygonAnnotation.AddPoint(movePoint);
            polygonAnnotation.AddPoint(wingPointB);
            polygonAnnotation.AddPoint(movePoint);
            polygonAnnotation.AddPoint(anchorPoint);
            polygonAnnotation.ForegroundColor = MapDentrixToSYDAVIAColor(annotation.Color);
            polygonAnnotation.PenSize = MapDentrixFontSize(annotation.FontSize);
            return polygonAnnotation.Serialize();
        }

        private static string ConvertCircle(Annotation annotation)
        {
            var alertAnnotation = new AlertAnnotation();
            var anchorPoint = new PointF(annotation.XOrigin, annotation.YOrigin);
            var movePoint = new PointF(annotation.XEnd, annotation.YEnd);
            var bounds = GetCircleBoundingBox(anchorPoint, movePoint);

            alertAnnotation.AddPoint(bounds.Location);
            alertAnnotation.AddPoint(new PointF(bounds.Right, bounds.Bottom));
            alertAnnotation.ForegroundColor = MapDentrixToSYDAVIAColor(annotation.Color);
            alertAnnotation.PenSize = MapDentrixFontSize(annotation.FontSize);
            return alertAnnotation.Serialize();
        }

        /// <summary>
        /// Unknown values fall back to the smallest size, the same as 0.
        /// </summary>
        private static int MapDentrixFontSize(int fontSize)
        {
            //  Based on testing with annotations and font sizes in Sydavia, 
            //  looks like no clear mapping between Dentrix annotation values or font size
            //  Dentrix has label sizes of 0 to 3
            //  Default value for Tooltip font (menu->settings ->ImagingOptions ->Fonts) is 7.pt 

            switch(fontSize)
            {
                case 0:
                    return 3; //Very Small 
                case 1:
                    return 5; //Small
                case 2:
                    return 7; //Medium
                case 3:
                    return 9; //Large
                default:
                    return 3; //Very Small
            }
        }

        private static Rectangle GetCircleBoundingBox(PointF anchorPoint, PointF movePoint)
        {
            // Origin is the circle's centre and end is a point on its edge; origin (10,10) with
            // end (13,14) gives radius 5 and box (5,5)-(15,15).
            var distancePt = new PointF(anchorPoint.X - movePoint.X, anchorPoint.Y - movePoint.Y);
            // Radius = distance between anchor and move point, with Pythagorean Theorem
            var circleRadius = (int)Math.Sqrt(distancePt.X * distancePt.X + distancePt.Y * distancePt.Y);

            return Rectangle.FromLTRB((int)anchorPoint.X - circleRadius,
                                      (int)anchorPoint.Y - circleRadius,
                                      (int)anchorPoint.X + circleRadius,
                                      (int)anchorPoint.Y + circleRadius);
        }

        private static double GetAngle(PointF startPoint, PointF endPoint)
        {
            var x = startPoint.X - endPoint.X;
            // Y is flipped because screen Y grows downward, which makes the angle mathematical; it
            // points from the tip back toward the anchor, so the wings fold back along the shaft.
            var y = endPoint.Y - startPoint.Y; //origin is at the top
            return Math.Atan2(y, x);
        }

        // Normalize radian value between [-π, π]
        private static double GetNormalizeRadianValue(double rad)
        {
            var normalize = rad;
            while (normalize > Math.PI)
                normalize -= (2 * Math.PI);

            while (normalize < -Math.PI)
                normalize += (2 * Math.PI);

            return normalize;
        }

        /// <summary>
        /// Gives the point at the given radius and angle around the centre, using the quadrant to
        /// pick signs with a downward-growing Y. Offsets are truncated to whole pixels.
        /// </summary>
        private static PointF GetRectAnglePoint(PointF centerPoint, double rad, double radius)
        {
            int a = (int)(Math.Cos(rad) * radius);
            int b = (int)(Math.Sin(rad) * radius);
            var targetPoint = new PointF();

            if (rad >= 0 && rad < Math.PI / 2)
            {
                // 1 quadrant
                targetPoint.X = centerPoint.X + Math.Abs(a);
                targetPoint.Y = centerPoint.Y - Math.Abs(b);
            }
            else if (rad >= (Math.PI / 2) && rad <= Math.PI)
            {
                // 2 quadrant
                targetPoint.X = centerPoint.X - Math.Abs(a);
                targetPoint.Y = centerPoint.Y - Math.Abs(b);
            }
            else if (rad <= 0 && rad >= -(Math.PI / 2))
            {
                // 4 quadrant 
                targetPoint.X = centerPoint.X + Math.Abs(a);
                targetPoint.Y = centerPoint.Y + Math.Abs(b);
            }
            else
            {
                // 3 quadrant
                targetPoint.X = centerPoint.X - Math.Abs(a);
                targetPoint.Y = centerPoint.Y + Math.Abs(b);
            }

            return targetPoint;
        }

        private static void GetArrowHeadWingPoints(PointF anchorPoint, PointF movePoint, out PointF wingPointA, out PointF wingPointB)
        {
            var centerPoint = movePoint;
            var rad = GetAngle(anchorPoint, movePoint);
            // Each wing sits 30 degrees either side of the shaft direction.
            var angle = ((30 * Math.PI) / 180); // 30 degrees in radians

            // Add or subtract 30 from the angle
            var angleA = GetNormalizeRadianValue(rad - angle);
            var angleB = GetNormalizeRadianValue(rad + angle);

            // 45 distance means legs of 45px extending from movePoint
            wingPointA = GetRectAnglePoint(centerPoint, angleA, 45);
            wingPointB = GetRectAnglePoint(centerPoint, angleB, 45);
            return;
        }

        /// <summary>
        /// The palette indexes assume DIOViewer.SydaviaAnnotationColors has at least 20 entries;
        /// unknown codes become black.
        /// </summary>
        private static Color MapDentrixToSYDAVIAColor(int dentrixColor)
        {
            switch (dentrixColor)
            {
                case 0:
                    return DIOViewer.SydaviaAnnotationColors[12]; // Blue   
                case 1:
                    return DIOViewer.SydaviaAnnotationColors[19]; // Green
                case 2:
                    return DIOViewer.SydaviaAnnotationColors[18]; // Forest Green 
                case 3:
                    return DIOViewer.SydaviaAnnotationColors[0];  // Red 
                case 4:
                    return DIOViewer.SydaviaAnnotationColors[15]; // Orange
                case 5:
                    return DIOViewer.SydaviaAnnotationColors[7];  // Black
                case 6:
                    return DIOViewer.SydaviaAnnotationColors[14]; // Purple
                case 7:
                    return DIOViewer.SydaviaAnnotationColors[13]; // Brown
                case 8:
                    return DIOViewer.SydaviaAnnotationColors[11];  // White
                default:
                    return DIOViewer.SydaviaAnnotationColors[7]; // Black
            }
        }
    }
}
