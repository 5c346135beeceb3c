/*
 * Carries which implant change happened (added, deleted or replaced), set by the constructor; the
 * setter is protected, so only subclasses can change it later.
 */
using System;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;
using System.Drawing.Imaging;


namespace RalraTra.Unified_Core.Implants
{
    public class ImplantsEventArgs : EventArgs
    {
        public enum EventType { Added, Deleted, Replaced };

        private EventType m_type;

        public ImplantsEventArgs(EventType type)
        {
            this.Type = type;
        }

        public EventType Type
        {
            get { return m_type; }
            protected set { m_type = value; }
        }
    }
}
