using System;
using System.Drawing;
using System.Globalization;

namespace RalraTra.Unified_Core.Annotations
{
    /// <summary>
    /// A distance (a polyline) or an angle (three points, the vertex in the middle) measured by
    /// clicks. Stored as an "M" record whose first value is the annotation type, so one loader
    /// reads both kinds.
    /// </summary>
    public class MeasurementAnnotation : PointListAnnotation
    {
        private AnnotationType _type;

        public MeasurementAnnotation(AnnotationType type)
        {
            _type = type;
        }

        protected override char Letter
        {
            get { return 'M'; }
        }

        public override AnnotationType AnnotationType
        {
            get { return _type; }
        }

        protected override bool ShowPoints
        {
            get { return true; }
        }

        /// <summary>
        /// An angle has three points; further clicks are ignored.
        /// </summary>
        public override void AddPoint(PointF newPoint)
        {
            if (_type == AnnotationType.AngleMeasurement && Points.Count >= 3) return;
            base.AddPoint(newPoint);
        }

        public override string Serialize()
        {
            return "M" + ((int)_type).ToString(CultureInfo.InvariantCulture) + " " + base.Serialize().Substring(1);
        }

        public override bool DeSerialize(string definition)
        {
            try
            {
                string[] parts = definition.Substring(1).Split(new[] { ' ' }, 2);
                _type = (AnnotationType)int.Parse(parts[0], CultureInfo.InvariantCulture);
                return base.DeSerialize("M" + parts[1]);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
