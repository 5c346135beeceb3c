// Build scaffold, not part of the project's code: the annotation colour table, WhitenValues and
// Rotate3DModes of DIOViewer (copied unchanged from src/DIOViewer.11.cs and src/DIOViewer.8.cs)
// that the annotations and RasterOperations use, so that the imaging core builds before the
// viewer does. Delete this file when src/DIOViewer*.cs
// enter the build (the compiler then reports these members as defined twice).
using System.Drawing;
using System.Windows.Forms;

namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : UserControl
    {
        public enum Rotate3DModes { None, Rotate3DN, Rotate3DS, Rotate3DE, Rotate3DW, Rotate3DCenter}
        /// <summary>
        /// A field added here must also be added to Copy and Reset, or undo snapshots and resets
        /// will miss it.
        /// </summary>
        public class WhitenValues
        {
            public int WhiteValue = 0;
            public int WhitePlusBlueValue = 0;
            public int WhitePluseBlueMinusRedValue = 0;
            public int YellowValue = 0;
            public int RedValue = 0;
            public int BlueValue = 0;

            public WhitenValues Copy()
            {
                WhitenValues copy = new WhitenValues();
                copy.WhiteValue = WhiteValue;
                copy.WhitePlusBlueValue = WhitePlusBlueValue;
                copy.WhitePluseBlueMinusRedValue = WhitePluseBlueMinusRedValue;
                copy.YellowValue = YellowValue;
                copy.RedValue = RedValue;
                copy.BlueValue = BlueValue;
                return copy;
            }
            public void Reset()
            {
                WhiteValue = 0;
                WhitePlusBlueValue = 0;
                WhitePluseBlueMinusRedValue = 0;
                YellowValue = 0;
                RedValue = 0;
                BlueValue = 0;
            }
        }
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
