using System;
using System.Collections.Generic;
using System.Drawing;

namespace RalraTra.Unified_Core.Annotations
{
    public class MeasurementEventArgs : EventArgs
    {
        public enum EventType {

            /// <summary>
            /// The distance measurement was completed
            /// </summary>
            DistanceMeasurementComplete,

            /// <summary>
            /// The density measurement was completed
            /// </summary>
            DensityMeasurementComplete,

            /// <summary>
            /// The angle measurement was completed
            /// </summary>
            AngleMeasurementComplete,

            /// <summary>
            /// The root canal measurement was completed
            /// </summary>
            RootCanalMeasurementComplete,

            /// <summary>
            /// The calibration was completed
            /// </summary>
            CalibrationComplete
        };

        /// <summary>
        /// Type has a protected setter, so only the constructors and subclasses can change it.
        /// </summary>
        private EventType _type;
        /// <summary>
        /// Public field; null when the one-argument constructor was used.
        /// </summary>
        public List<PointF> Points;

        public MeasurementEventArgs( EventType type)
        {
            Type = type;
        }

        public MeasurementEventArgs( EventType type, List<PointF> points)
        {
            Type = type;
            Points = points;
        }

        public EventType Type
        {
            get => _type;
            protected set => _type = value;
        }
    }
}
