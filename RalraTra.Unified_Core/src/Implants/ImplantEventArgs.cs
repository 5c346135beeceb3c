/*
 * Event data for implant interactions: a kind of event and, for mouse-driven events, the mouse
 * arguments that caused it.
 */
using System;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.Implants
{
    public class ImplantEventArgs : EventArgs
    {
        #region Public Enum Definitions
        public enum EventType
        {
            PaintRequest,
            Clicked,
            Hovering,
            ActivePointChanged
        }
        #endregion

        #region Class Variables
        private EventType eventType;
        private MouseEventArgs mouseArgs;
        #endregion

        #region Constructors
        /// <summary>
        /// MouseArgs stays null with this constructor, so handlers must check it before use.
        /// </summary>
        public ImplantEventArgs(EventType type)
        {
            this.Type = type;
        }

        public ImplantEventArgs(EventType type, MouseEventArgs mouseArgs)
        {
            this.Type = type;
            this.MouseArgs = mouseArgs;
        }

        #endregion

        #region Class Properties
        public EventType Type
        {
            get
            {
                return eventType;
            }
            // Only this class and its subclasses can change the event type after construction.
            protected set
            {
                eventType = value;
            }
        }

        public MouseEventArgs MouseArgs
        {
            get
            {
                return mouseArgs;
            }
            protected set
            {
                mouseArgs = value;
            }
        }
        #endregion
    }


}
