using RalraTra.Unified_Core.Interfaces;

namespace RalraTra.Unified_Core
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Scales points using the calibration found for a line's center and direction.
    /// </summary>
    public class Scaler
    {
        #region Fields
        private readonly PointF _center;
        private readonly ICalibrationProvider _calibrations;
        private float _direction;
        private bool _isValidAngle;
        private bool _isCalibrated;
        private float _scaleX;
        private float _scaleY;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Scaler"/> class.
        /// </summary>
        /// <param name="calibrations">
        /// The calibrations.
        /// </param>
        /// <param name="points">
        /// The points.
        /// </param>
        public Scaler(ICalibrationProvider calibrations, PointF[] points) {
            _calibrations = calibrations;
            var line = new LineF(points);
            _center = line.Center;
            if (line.SegmentCount >= 1) {
                // The angle is normalised against PI, so opposite directions along the same line
                // give the same lookup.
                _direction = Utility.Normalize(line.Angle, Math.PI);
                _isValidAngle = true;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Scaler"/> class.
        /// </summary>
        /// <param name="calibrations">
        /// The calibrations.
        /// </param>
        /// <param name="line">
        /// The line.
        /// </param>
        public Scaler(ICalibrationProvider calibrations, LineF line) {
            _calibrations = calibrations;
            _center = line.Center;
            if (line.SegmentCount >= 1) {
                _direction = Utility.Normalize(line.Angle, Math.PI);
                _isValidAngle = true;
            }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Sets the direction of the tangent line
        /// </summary>
        public float Angle {
            set {
                _direction = Utility.Normalize(value, Math.PI);
                _isValidAngle = true;
                _isCalibrated = false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this segment is calibrated.
        /// </summary>
        public bool IsCalibrated {
            get {
                FindScales();
                return _isCalibrated;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Scales the raw points.
        /// </summary>
        /// <param name="points">
        /// The points.
        /// </param>
        /// <returns>
        /// Boolean value indicating if the scaling was performed or not.
        /// </returns>
        public bool Scale( PointF[] points) {
            if (FindScales()) {
                for(var i=0;i<points.Length;i++) {
                    points[i].X *= _scaleX;
                    points[i].Y *= _scaleY;
                }
            }

            return _isCalibrated;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Looks up scales only until one lookup succeeds; a failed lookup is retried on every
        /// call. Without a valid angle only the centre is used.
        /// </summary>
        protected bool FindScales() {
            if (!_isCalibrated) {
                _isCalibrated = _isValidAngle
                                    ? _calibrations.FindScales(out _scaleX, out _scaleY, _center, _direction)
                                    : _calibrations.FindScales(out _scaleX, out _scaleY, _center);
            }

            return _isCalibrated;
        }
        #endregion
    }
}
