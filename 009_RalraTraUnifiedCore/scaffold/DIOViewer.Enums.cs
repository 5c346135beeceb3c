// Build scaffold, not part of the project's code: the four nested enums of DIOViewer (copied
// unchanged from src/DIOViewer.11.cs) that the INI sections of the preferences use, so that the
// preferences build before the viewer does. Delete this file when src/DIOViewer*.cs enter the
// build (the compiler then reports these enums as defined twice).
using System.Windows.Forms;

namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : UserControl
    {
        public enum BrushSizes { Size1 = 1, Size2, Size3, Size4, Size5, Size6, Size7, Size8, Size9, Size10 }
        public enum BrushTypes { Round, Diamond, HorizontalLine, VerticalLine }
        public enum CloneModes { None, CloneFromOriginal, CloneFromCurrent, Erase }
        public enum SelectionModes
        {
            None, RectangleSelection, RectangleAdjustment, PolygonSelection, CutSelection, UnCutSelection, 
            SplitHorizontalAdjustment, SplitVerticalAdjustment, WhitenAutoDetect
        }
    }
}
