using System;
using System.Windows.Forms;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Says which kind of element of the viewer was clicked, with the mouse event.
    /// </summary>
    public class ElementClickedEventArgs : EventArgs
    {
        public enum ElementTypes { Implant, Calibration, Annotation }

        public ElementClickedEventArgs(ElementTypes elementType, MouseEventArgs mouseArgs)
        {
            ElementType = elementType;
            MouseArgs = mouseArgs;
        }

        public ElementTypes ElementType { get; private set; }

        public MouseEventArgs MouseArgs { get; private set; }
    }
}
