/*
 * Gives the on-screen rectangle where the displayed image is actually visible: the image's view
 * rectangle is cut down to the control's client area and then converted to screen coordinates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Resources;

using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.CosmeticObjects;
using Leadtools;
using Leadtools.Codecs;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using Leadtools.ImageProcessing.Core;
using DIALOGRESULT = System.Windows.Forms.DialogResult;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MBUTTONS = System.Windows.Forms.MessageBoxButtons;
using MICON = System.Windows.Forms.MessageBoxIcon;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MessageBox = System.Windows.Forms.MessageBox;
using Pen = System.Drawing.Pen;
using UserControl = System.Windows.Forms.UserControl;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using DialogResult = System.Windows.Forms.DialogResult;

namespace RalraTra.Unified_Core {
    public partial class DIOViewer : UserControl {

        #region Properties
        private Rectangle ImageClipRect {
            get {
                // If the view rectangle and the client area do not overlap, Intersect yields an
                // empty rectangle, and the conversion then gives a zero-size rectangle at the
                // screen position of the client origin.
                Rectangle rect = PhysicalViewRectangle;
                rect.Intersect(ClientRectangle);
                return RectangleToScreen(rect);
            }
        }
        #endregion

    }
}
