namespace RalraTra.Unified_Core.Annotations
{
    /// <summary>
    /// A root canal traced by clicks from the crown to the apex ("R" record); its length is the
    /// length of the polyline.
    /// </summary>
    public class RootCanalMeasurementAnnotation : PointListAnnotation
    {
        protected override char Letter
        {
            get { return 'R'; }
        }

        public override AnnotationType AnnotationType
        {
            get { return AnnotationType.RootCanalMeasurement; }
        }

        protected override bool ShowPoints
        {
            get { return true; }
        }
    }
}
