// Build scaffold, not part of the project's code: the annotation colour table of DIOViewer
// (copied unchanged from src/DIOViewer.11.cs and src/DIOViewer.8.cs) that the annotations use, so
// that the imaging core builds before the viewer does. Delete this file when src/DIOViewer*.cs
// enter the build (the compiler then reports these members as defined twice).
using System.Drawing;
using System.Windows.Forms;

namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : UserControl
    {
        public static readonly Color[] SydaviaAnnotationColors = new Color[]
        {
            Color.FromArgb(0, 0, 0),
		    Color.FromArgb(0, 0, 191),
		    Color.FromArgb(0, 191, 0),
		    Color.FromArgb(0, 191, 191),
		    Color.FromArgb(191, 0, 0),
		    Color.FromArgb(191, 0, 191),
		    Color.FromArgb(191, 191, 0),
		    Color.FromArgb(192, 192, 192),
		    Color.FromArgb(128, 128, 128),
		    Color.FromArgb(164, 200, 240),
		    Color.FromArgb(192, 220, 192),
		    Color.FromArgb(0, 255, 255),
		    Color.FromArgb(255, 0, 0),
		    Color.FromArgb(255, 0, 255),
		    Color.FromArgb(255, 255, 0),
		    Color.FromArgb(255, 255, 255),
		    Color.FromArgb(160, 160, 164),
		    Color.FromArgb(255, 251, 240),
		    Color.FromArgb(0, 0, 255),
		    Color.FromArgb(0, 255, 0)
        };

        /// <summary> Returns the index of the matching color in SydaviaAnnotationColors, or -1 if there is none.</summary>
        public static int GetSydaviaAnnotationColorIndex(Color color)
        {
            var index = -1;
            for (var j = 0; j < SydaviaAnnotationColors.Length; j++)
                if (SydaviaAnnotationColors[j].B == color.B && SydaviaAnnotationColors[j].G == color.G && SydaviaAnnotationColors[j].R == color.R)
                {
                    index = j;
                    break;
                }
            return index;
        }
    }
}
