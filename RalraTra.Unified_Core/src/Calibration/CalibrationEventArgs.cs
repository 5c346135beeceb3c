using System;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.Calibration
{
    /// <summary>
    /// CalibrationEventArgs extends the EventArgs class so we can send additional information to the handler.
    /// </summary>
    public class CalibrationEventArgs : EventArgs
    {
        #region Event Types

        /// <summary>
        /// The Events
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// Paint Request
            /// </summary>
            PaintRequest,
            /// <summary>
            /// Mouse Clicked
            /// </summary>
            Clicked,
            /// <summary>
            /// Scale Changed
            /// </summary>
            ScaleChanged
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// CalibrationEventArgs Constructor
        /// </summary>
        /// <param name="type">Calibration event's type.</param>
        public CalibrationEventArgs(EventType type)
        {
            // This constructor leaves MouseArgs null, so handlers should read MouseArgs only for
            // events built with the mouse overload.
            Type = type;
        }

        /// <summary>
        /// CalibrationEventArgs Constructor
        /// </summary>
        /// <param name="type">Calibration event's type.</param>
        /// <param name="mouseArgs">Mouse event arguments for the mouse event.</param>
        public CalibrationEventArgs(EventType type, MouseEventArgs mouseArgs)
        {
            // Used for events such as Clicked that need the cursor position and buttons. The mouse
            // arguments are stored exactly as passed.
            Type = type;
            MouseArgs = mouseArgs;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the CalibrationEvent type.
        /// </summary>
        /// <value>The type of event to do.</value>
        public EventType Type { get; protected set; }

        /// <summary>
        /// Mouse event arguments.
        /// </summary>
        public MouseEventArgs MouseArgs { get; protected set; }

        #endregion
    }
}
