/*
 * Builds a false-colour copy of the processed image and handles mouse input for the Region and
 * Spotlight tools of this viewer. CreatePseudoColorBitmap replaces the shared _specialToolBitmap
 * with a 32-bit bitmap the same size as DIO.ProcessedImage. It fills a 256-entry colour table for
 * the chosen mode, then passes each source channel through that table. The Region handlers share
 * _polygonSelectionPoints, _selectionPath and _regionSelected: mouse-down clicks collect vertices
 * in image coordinates, mouse-move redraws a rubber-band outline, and a right click closes the
 * polygon into a selection. The Spotlight handler snapshots the spot list for undo and starts a
 * new spot once the current one is complete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using Leadtools.ImageProcessing.Core;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Provides a display control for the DynamicImageObject (DIO) class
    /// </summary>
    public partial class DIOViewer : UserControl
    {
        #region functions

        /// <summary>
        /// Creates the pseudo color bitmap.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="threshold">The threshold.</param>
        private unsafe void CreatePseudoColorBitmap(PseudoColorModes mode, int threshold)
        {
            // The previous pseudo-colour bitmap is released before its field is replaced, so
            // repeated calls (for example while the threshold changes) do not pile up GDI+
            // handles. Its size is taken from ProcessedImage, the same source as b below, which is
            // what lets one rectangle serve both LockBits calls.
            Utility.SafeDispose(_specialToolBitmap);
            _specialToolBitmap = new Bitmap(DIO.ProcessedImage.Width, DIO.ProcessedImage.Height, PixelFormat.Format32bppArgb);
            // The pixel loop further down writes only B, G and R and never A, so the opaque alpha
            // has to be set here, before the lock.
            RasterOperations.SetAlpha(_specialToolBitmap, 255);

            using (Bitmap b = DIO.ProcessedImage.CreateGdiPlusBitmap())
            {
                // Entries not assigned by a case keep the default Color, whose R, G and B are all
                // 0. A mode other than the three handled below, or a ColorWheel threshold outside
                // 0 to 5, therefore produces an all-black bitmap.
                Color[] colorTable = new Color[256];

                switch (mode)
                {
                    // RedGreen and GreenRed share one fixed table. GreenRed only differs by being
                    // mirrored after the threshold shift, so that both modes shift the same way
                    // before the flip.
                    case PseudoColorModes.RedGreen:
                    case PseudoColorModes.GreenRed:
                        colorTable[0] = Color.FromArgb(173, 74, 173);
                        colorTable[1] = Color.FromArgb(173, 74, 173);
                        colorTable[2] = Color.FromArgb(173, 74, 173);
                        colorTable[3] = Color.FromArgb(173, 66, 173);
                        colorTable[4] = Color.FromArgb(173, 66, 173);
                        colorTable[5] = Color.FromArgb(173, 66, 173);
                        colorTable[6] = Color.FromArgb(173, 66, 173);
                        colorTable[7] = Color.FromArgb(173, 57, 173);
                        colorTable[8] = Color.FromArgb(173, 57, 173);
                        colorTable[9] = Color.FromArgb(173, 57, 173);
                        colorTable[10] = Color.FromArgb(173, 57, 173);
                        colorTable[11] = Color.FromArgb(173, 49, 173);
                        colorTable[12] = Color.FromArgb(173, 49, 173);
                        colorTable[13] = Color.FromArgb(173, 49, 173);
                        colorTable[14] = Color.FromArgb(173, 49, 173);
                        colorTable[15] = Color.FromArgb(173, 41, 173);
                        colorTable[16] = Color.FromArgb(173, 41, 173);
                        colorTable[17] = Color.FromArgb(173, 41, 173);
                        colorTable[18] = Color.FromArgb(173, 41, 173);
                        colorTable[19] = Color.FromArgb(173, 33, 173);
                        colorTable[20] = Color.FromArgb(173, 33, 173);
                        colorTable[21] = Color.FromArgb(173, 33, 173);
                        colorTable[22] = Color.FromArgb(173, 33, 173);
                        colorTable[23] = Color.FromArgb(173, 24, 173);
                        colorTable[24] = Color.FromArgb(173, 24, 173);
                        colorTable[25] = Color.FromArgb(173, 24, 173);
                        colorTable[26] = Color.FromArgb(173, 24, 173);
                        colorTable[27] = Color.FromArgb(173, 16, 173);
                        colorTable[28] = Color.FromArgb(173, 16, 173);
                        colorTable[29] = Color.FromArgb(173, 16, 173);
                        colorTable[30] = Color.FromArgb(173, 16, 173);
                        colorTable[31] = Color.FromArgb(173, 16, 173);
                        colorTable[32] = Color.FromArgb(173, 8, 173);
                        colorTable[33] = Color.FromArgb(173, 8, 173);
                        colorTable[34] = Color.FromArgb(173, 8, 173);
                        colorTable[35] = Color.FromArgb(173, 8, 173);
                        colorTable[36] = Color.FromArgb(173, 0, 173);
                        colorTable[37] = Color.FromArgb(173, 0, 173);
                        colorTable[38] = Color.FromArgb(173, 0, 173);
                        colorTable[39] = Color.FromArgb(173, 0, 173);
                        colorTable[40] = Color.FromArgb(173, 0, 173);
                        colorTable[41] = Color.FromArgb(165, 0, 173);
                        colorTable[42] = Color.FromArgb(165, 0, 173);
                        colorTable[43] = Color.FromArgb(156, 0, 173);
                        colorTable[44] = Color.FromArgb(156, 0, 173);
                        colorTable[45] = Color.FromArgb(148, 0, 173);
                        colorTable[46] = Color.FromArgb(148, 0, 173);
                        colorTable[47] = Color.FromArgb(140, 0, 173);
                        colorTable[48] = Color.FromArgb(140, 0, 173);
                        colorTable[49] = Color.FromArgb(132, 0, 173);
                        colorTable[50] = Color.FromArgb(132, 0, 173);
                        colorTable[51] = Color.FromArgb(123, 0, 173);
                        colorTable[52] = Color.FromArgb(123, 0, 173);
                        colorTable[53] = Color.FromArgb(115, 0, 173);
                        colorTable[54] = Color.FromArgb(115, 0, 173);
                        colorTable[55] = Color.FromArgb(107, 0, 173);
                        colorTable[56] = Color.FromArgb(107, 0, 173);
                        colorTable[57] = Color.FromArgb(99, 0, 173);
                        colorTable[58] = Color.FromArgb(99, 0, 173);
                        colorTable[59] = Color.FromArgb(90, 0, 173);
                        colorTable[60] = Color.FromArgb(90, 0, 173);
                        colorTable[61] = Color.FromArgb(82, 0, 173);
                        colorTable[62] = Color.FromArgb(82, 0, 173);
                        colorTable[63] = Color.FromArgb(74, 0, 173);
                        colorTable[64] = Color.FromArgb(74, 0, 173);
                        colorTable[65] = Color.FromArgb(66, 0, 173);
                        colorTable[66] = Color.FromArgb(66, 0, 173);
                        colorTable[67] = Color.FromArgb(57, 0, 173);
                        colorTable[68] = Color.FromArgb(57, 0, 173);
                        colorTable[69] = Color.FromArgb(49, 0, 173);
                        colorTable[70] = Color.FromArgb(49, 0, 173);
                        colorTable[71] = Color.FromArgb(41, 0, 173);
                        colorTable[72] = Color.FromArgb(41, 0, 173);
                        colorTable[73] = Color.FromArgb(33, 0, 173);
                        colorTable[74] = Color.FromArgb(33, 0, 173);
                        colorTable[75] = Color.FromArgb(24, 0, 173);
                        colorTable[76] = Color.FromArgb(24, 0, 173);
                        colorTable[77] = Color.FromArgb(16, 0, 173);
                        colorTable[78] = Color.FromArgb(16, 0, 173);
                        colorTable[79] = Color.FromArgb(8, 0, 173);
                        colorTable[80] = Color.FromArgb(8, 0, 173);
                        colorTable[81] = Color.FromArgb(0, 0, 173);
                        colorTable[82] = Color.FromArgb(0, 0, 173);
                        colorTable[83] = Color.FromArgb(0, 0, 173);
                        colorTable[84] = Color.FromArgb(0, 0, 165);
                        colorTable[85] = Color.FromArgb(0, 8, 165);
                        colorTable[86] = Color.FromArgb(0, 8, 156);
                        colorTable[87] = Color.FromArgb(0, 16, 156);
                        colorTable[88] = Color.FromArgb(0, 16, 148);
                        colorTable[89] = Color.FromArgb(0, 24, 148);
                        colorTable[90] = Color.FromArgb(0, 24, 140);
                        colorTable[91] = Color.FromArgb(0, 33, 140);
                        colorTable[92] = Color.FromArgb(0, 33, 132);
                        colorTable[93] = Color.FromArgb(0, 41, 132);
                        colorTable[94] = Color.FromArgb(0, 41, 123);
                        colorTable[95] = Color.FromArgb(0, 49, 123);
                        colorTable[96] = Color.FromArgb(0, 49, 115);
                        colorTable[97] = Color.FromArgb(0, 57, 115);
                        colorTable[98] = Color.FromArgb(0, 57, 107);
                        colorTable[99] = Color.FromArgb(0, 66, 107);
                        colorTable[100] = Color.FromArgb(0, 66, 99);
                        colorTable[101] = Color.FromArgb(0, 74, 99);
                        colorTable[102] = Color.FromArgb(0, 74, 90);
                        colorTable[103] = Color.FromArgb(0, 82, 90);
                        colorTable[104] = Color.FromArgb(0, 82, 82);
                        colorTable[105] = Color.FromArgb(0, 90, 82);
                        colorTable[106] = Color.FromArgb(0, 90, 74);
                        colorTable[107] = Color.FromArgb(0, 99, 74);
                        colorTable[108] = Color.FromArgb(0, 99, 66);
                        colorTable[109] = Color.FromArgb(0, 107, 66);
                        colorTable[110] = Color.FromArgb(0, 107, 57);
                        colorTable[111] = Color.FromArgb(0, 115, 57);
                        colorTable[112] = Color.FromArgb(0, 115, 49);
                        colorTable[113] = Color.FromArgb(0, 123, 49);
                        colorTable[114] = Color.FromArgb(0, 123, 41);
                        colorTable[115] = Color.FromArgb(0, 132, 41);
                        colorTable[116] = Color.FromArgb(0, 132, 33);
                        colorTable[117] = Color.FromArgb(0, 140, 33);
                        colorTable[118] = Color.FromArgb(0, 140, 24);
                        colorTable[119] = Color.FromArgb(0, 148, 24);
                        colorTable[120] = Color.FromArgb(0, 148, 16);
                        colorTable[121] = Color.FromArgb(0, 156, 16);
                        colorTable[122] = Color.FromArgb(0, 156, 8);
                        colorTable[123] = Color.FromArgb(0, 165, 8);
                        colorTable[124] = Color.FromArgb(0, 165, 0);
                        colorTable[125] = Color.FromArgb(0, 173, 0);
                        colorTable[126] = Color.FromArgb(0, 173, 0);
                        colorTable[127] = Color.FromArgb(0, 173, 0);
                        colorTable[128] = Color.FromArgb(8, 173, 0);
                        colorTable[129] = Color.FromArgb(16, 181, 0);
                        colorTable[130] = Color.FromArgb(24, 181, 8);
                        colorTable[131] = Color.FromArgb(24, 181, 8);
                        colorTable[132] = Color.FromArgb(33, 181, 8);
                        colorTable[133] = Color.FromArgb(41, 189, 8);
                        colorTable[134] = Color.FromArgb(49, 189, 16);
                        colorTable[135] = Color.FromArgb(49, 189, 16);
                        colorTable[136] = Color.FromArgb(57, 189, 16);
                        colorTable[137] = Color.FromArgb(66, 198, 16);
                        colorTable[138] = Color.FromArgb(74, 198, 24);
                        colorTable[139] = Color.FromArgb(74, 198, 24);
                        colorTable[140] = Color.FromArgb(82, 198, 24);
                        colorTable[141] = Color.FromArgb(90, 206, 24);
                        colorTable[142] = Color.FromArgb(99, 206, 33);
                        colorTable[143] = Color.FromArgb(107, 206, 33);
                        colorTable[144] = Color.FromArgb(107, 206, 33);
                        colorTable[145] = Color.FromArgb(115, 214, 33);
                        colorTable[146] = Color.FromArgb(123, 214, 41);
                        colorTable[147] = Color.FromArgb(132, 214, 41);
                        colorTable[148] = Color.FromArgb(132, 214, 41);
                        colorTable[149] = Color.FromArgb(140, 222, 41);
                        colorTable[150] = Color.FromArgb(148, 222, 49);
                        colorTable[151] = Color.FromArgb(156, 222, 49);
                        colorTable[152] = Color.FromArgb(156, 222, 49);
                        colorTable[153] = Color.FromArgb(165, 231, 49);
                        colorTable[154] = Color.FromArgb(173, 231, 57);
                        colorTable[155] = Color.FromArgb(181, 231, 57);
                        colorTable[156] = Color.FromArgb(181, 231, 57);
                        colorTable[157] = Color.FromArgb(189, 239, 57);
                        colorTable[158] = Color.FromArgb(198, 239, 66);
                        colorTable[159] = Color.FromArgb(206, 239, 66);
                        colorTable[160] = Color.FromArgb(206, 239, 66);
                        colorTable[161] = Color.FromArgb(214, 247, 66);
                        colorTable[162] = Color.FromArgb(222, 247, 74);
                        colorTable[163] = Color.FromArgb(231, 247, 74);
                        colorTable[164] = Color.FromArgb(231, 247, 74);
                        colorTable[165] = Color.FromArgb(239, 255, 74);
                        colorTable[166] = Color.FromArgb(247, 255, 82);
                        colorTable[167] = Color.FromArgb(255, 255, 82);
                        colorTable[168] = Color.FromArgb(255, 255, 82);
                        colorTable[169] = Color.FromArgb(255, 255, 82);
                        colorTable[170] = Color.FromArgb(255, 255, 82);
                        colorTable[171] = Color.FromArgb(255, 247, 82);
                        colorTable[172] = Color.FromArgb(255, 247, 74);
                        colorTable[173] = Color.FromArgb(247, 239, 74);
                        colorTable[174] = Color.FromArgb(247, 239, 74);
                        colorTable[175] = Color.FromArgb(247, 231, 74);
                        colorTable[176] = Color.FromArgb(247, 231, 66);
                        colorTable[177] = Color.FromArgb(239, 222, 66);
                        colorTable[178] = Color.FromArgb(239, 222, 66);
                        colorTable[179] = Color.FromArgb(239, 214, 66);
                        colorTable[180] = Color.FromArgb(239, 214, 57);
                        colorTable[181] = Color.FromArgb(231, 206, 57);
                        colorTable[182] = Color.FromArgb(231, 206, 57);
                        colorTable[183] = Color.FromArgb(231, 198, 57);
                        colorTable[184] = Color.FromArgb(231, 198, 49);
                        colorTable[185] = Color.FromArgb(222, 189, 49);
                        colorTable[186] = Color.FromArgb(222, 189, 49);
                        colorTable[187] = Color.FromArgb(222, 181, 49);
                        colorTable[188] = Color.FromArgb(222, 181, 41);
                        colorTable[189] = Color.FromArgb(214, 173, 41);
                        colorTable[190] = Color.FromArgb(214, 173, 41);
                        colorTable[191] = Color.FromArgb(214, 165, 41);
                        colorTable[192] = Color.FromArgb(214, 165, 33);
                        colorTable[193] = Color.FromArgb(206, 156, 33);
                        colorTable[194] = Color.FromArgb(206, 156, 33);
                        colorTable[195] = Color.FromArgb(206, 148, 33);
                        colorTable[196] = Color.FromArgb(206, 148, 24);
                        colorTable[197] = Color.FromArgb(198, 140, 24);
                        colorTable[198] = Color.FromArgb(198, 140, 24);
                        colorTable[199] = Color.FromArgb(198, 132, 24);
                        colorTable[200] = Color.FromArgb(198, 132, 16);
                        colorTable[201] = Color.FromArgb(189, 123, 16);
                        colorTable[202] = Color.FromArgb(189, 123, 16);
                        colorTable[203] = Color.FromArgb(189, 115, 16);
                        colorTable[204] = Color.FromArgb(189, 115, 8);
                        colorTable[205] = Color.FromArgb(181, 107, 8);
                        colorTable[206] = Color.FromArgb(181, 107, 8);
                        colorTable[207] = Color.FromArgb(181, 99, 8);
                        colorTable[208] = Color.FromArgb(181, 99, 0);
                        colorTable[209] = Color.FromArgb(173, 90, 0);
                        colorTable[210] = Color.FromArgb(173, 90, 0);
                        colorTable[211] = Color.FromArgb(173, 82, 0);
                        colorTable[212] = Color.FromArgb(173, 82, 0);
                        colorTable[213] = Color.FromArgb(173, 82, 0);
                        colorTable[214] = Color.FromArgb(173, 82, 0);
                        colorTable[215] = Color.FromArgb(173, 74, 0);
                        colorTable[216] = Color.FromArgb(173, 74, 0);
                        colorTable[217] = Color.FromArgb(173, 74, 0);
                        colorTable[218] = Color.FromArgb(173, 74, 0);
                        colorTable[219] = Color.FromArgb(173, 66, 0);
                        colorTable[220] = Color.FromArgb(173, 66, 0);
                        colorTable[221] = Color.FromArgb(173, 66, 0);
                        colorTable[222] = Color.FromArgb(173, 66, 0);
                        colorTable[223] = Color.FromArgb(173, 57, 0);
                        colorTable[224] = Color.FromArgb(173, 57, 0);
                        colorTable[225] = Color.FromArgb(173, 57, 0);
                        colorTable[226] = Color.FromArgb(173, 57, 0);
                        colorTable[227] = Color.FromArgb(173, 49, 0);
                        colorTable[228] = Color.FromArgb(173, 49, 0);
                        colorTable[229] = Color.FromArgb(173, 49, 0);
                        colorTable[230] = Color.FromArgb(173, 49, 0);
                        colorTable[231] = Color.FromArgb(173, 41, 0);
                        colorTable[232] = Color.FromArgb(173, 41, 0);
                        colorTable[233] = Color.FromArgb(173, 41, 0);
                        colorTable[234] = Color.FromArgb(173, 41, 0);
                        colorTable[235] = Color.FromArgb(173, 33, 0);
                        colorTable[236] = Color.FromArgb(173, 33, 0);
                        colorTable[237] = Color.FromArgb(173, 33, 0);
                        colorTable[238] = Color.FromArgb(173, 33, 0);
                        colorTable[239] = Color.FromArgb(173, 24, 0);
                        colorTable[240] = Color.FromArgb(173, 24, 0);
                        colorTable[241] = Color.FromArgb(173, 24, 0);
                        colorTable[242] = Color.FromArgb(173, 24, 0);
                        colorTable[243] = Color.FromArgb(173, 16, 0);
                        colorTable[244] = Color.FromArgb(173, 16, 0);
                        colorTable[245] = Color.FromArgb(173, 16, 0);
                        colorTable[246] = Color.FromArgb(173, 16, 0);
                        colorTable[247] = Color.FromArgb(173, 8, 0);
                        colorTable[248] = Color.FromArgb(173, 8, 0);
                        colorTable[249] = Color.FromArgb(173, 8, 0);
                        colorTable[250] = Color.FromArgb(173, 8, 0);
                        colorTable[251] = Color.FromArgb(173, 0, 0);
                        colorTable[252] = Color.FromArgb(173, 0, 0);
                        colorTable[253] = Color.FromArgb(173, 0, 0);
                        colorTable[254] = Color.FromArgb(173, 0, 0);
                        colorTable[255] = Color.FromArgb(173, 0, 0);

                        // Slides the table so that the entry normally found at index 128 lands at
                        // index threshold; 128 itself leaves the table unchanged. Example:
                        // threshold 100 gives a shift of 28, so entry i takes old entry i+28, and
                        // every index from 227 up repeats old entry 255. The forward loop is safe
                        // in place only because it reads indices above i, which have not been
                        // overwritten yet. The downward shift for thresholds above 128 reads
                        // indices below i, so it must run from 255 down. Example: threshold 150
                        // shifts by 22, and entries 0 to 22 all become old entry 0.
                        if (threshold < 128)
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = colorTable[Math.Min(i + (128 - threshold), 255)];
                        else if (threshold > 128)
                            for (int i = 255; i >= 0; i--)
                                colorTable[i] = colorTable[Math.Max(0, i - (threshold - 128))];

                        // Mirroring is done through a copy because reversing in place with this
                        // loop would read entries it had already overwritten: entry 255 would read
                        // back the new entry 0. After the flip, index i holds what the shifted
                        // table had at 255-i.
                        if (mode == PseudoColorModes.GreenRed)
                        {
                            Color[] temp = new Color[256];
                            colorTable.CopyTo(temp, 0);
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = temp[255 - i];
                        }
                        break;

                    // For ColorWheel the threshold argument is a selector from 0 to 5, not a
                    // level. Each choice builds a straight ramp in one or two channels with the
                    // rest zero. Because the pixel loop reads each output channel only from its
                    // own source channel, threshold 0 keeps the source blue unchanged and zeroes
                    // red and green, and threshold 3 keeps red and green and drops blue.
                    case PseudoColorModes.ColorWheel:
                        if (threshold == 0)
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = Color.FromArgb(0, 0, i);
                        else if (threshold == 1)
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = Color.FromArgb(0, i, 0);
                        else if (threshold == 2)
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = Color.FromArgb(i, 0, 0);
                        else if (threshold == 3)
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = Color.FromArgb(i, i, 0);
                        else if (threshold == 4)
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = Color.FromArgb(i, 0, i);
                        else if (threshold == 5)
                            for (int i = 0; i < 256; i++)
                                colorTable[i] = Color.FromArgb(0, i, i);
                        break;
                }

                // The rectangle comes from b, but it is also used to lock _specialToolBitmap. That
                // is valid only because both bitmaps were sized from ProcessedImage.
                Rectangle rect = new Rectangle(0, 0, b.Width, b.Height);
                // Locking as 24bpp RGB asks GDI+ to deliver the source in three-byte BGR layout
                // whatever its stored format, which is what the BGR pointer arithmetic below
                // assumes.
                BitmapData sourceData = b.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                BitmapData dataDest = _specialToolBitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int row = 0; row < rect.Height; row++)
                {
                    // Pointers are fetched per row through GetDataAtPoint rather than stepped
                    // across rows, so any stride padding at the end of each row is skipped rather
                    // than treated as pixels.
                    RasterOperations.BGR* ps = RasterOperations.BGR.GetDataAtPoint(sourceData, 0, row);
                    RasterOperations.BGRA* pd = RasterOperations.BGRA.GetDataAtPoint(dataDest, 0, row);
                    for (int col = 0; col < rect.Width; col++)
                    {
                        // Each output channel is looked up from the same channel of the source
                        // pixel, and only that channel of the table entry is used. A grey pixel
                        // with value 128 in every channel becomes exactly colorTable[128]. A
                        // coloured pixel mixes components from three different entries.
                        pd[col].B = colorTable[ps[col].B].B;
                        pd[col].G = colorTable[ps[col].G].G;
                        pd[col].R = colorTable[ps[col].R].R;
                    }
                }
                // Both locks must be released before either bitmap is used again. b is disposed by
                // the using block right after this.
                b.UnlockBits(sourceData);
                _specialToolBitmap.UnlockBits(dataDest);
            }
        }

        /// <summary>
        /// Gets or sets the spotlight mode.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public SpotlightRegionModes SpotlightRegionMode
        {
            // Setting a mode other than None rebuilds the spotlight region bitmap immediately, so
            // the bitmap always matches the latest mode. Setting None keeps whatever bitmap was
            // built before.
            get { return _spotlightRegionMode; }
            set
            {
                _spotlightRegionMode = value;
                // The check uses the field just assigned, so the bitmap is built for the new
                // value.
                if (_spotlightRegionMode != SpotlightRegionModes.None)
                    CreateSpotlightRegionBitmap(_spotlightRegionMode);

                // A repaint is forced only when the Region tool is active and a region is already
                // closed. In other states the new mode is stored and takes effect at the next
                // paint.
                if (SpecialToolMode == SpecialToolModes.Region && _regionSelected)
                    Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the spot size.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public SpotSizes SpotSize
        {
            // A plain stored value with no side effects; changing it causes no repaint or rebuild
            // here.
            get { return _spotSize; }
            set { _spotSize = value; }
        }

        /// <summary>
        /// Mouse handler for the Region tool
        /// </summary>
        /// <param name="e"></param>
        private void RegionMouseDownFunction(MouseEventArgs e)
        {
            // With a closed region, a click of any button only clears the selection, and no new
            // vertex is started by that same click. The flag is reset after ResetSelection, and
            // the repaint then removes the old outline.
            if (_regionSelected) // if a region has already been selected, clicking anywhere clears it
            {
                ResetSelection();
                _regionSelected = false;
                Refresh();
            }
            else if (e.Button == MouseButtons.Left) // start or continue definition of a polygon
            {
                // The cursor is confined to ImageClipRect on the first vertex only, so every later
                // vertex and the rubber-band end stay inside the image. The clip is released when
                // the polygon is closed by a right click.
                if (_polygonSelectionPoints.Count == 0)
                    Cursor.Clip = ImageClipRect;
                // Vertices are stored in image coordinates, not client coordinates, so the polygon
                // stays attached to the image when the view is zoomed or scrolled. The same point
                // is kept as the rubber-band end so the next mouse move starts from it.
                _rubberbandEndPoint = ClientPointToImage(e.Location);
                _polygonSelectionPoints.Add(_rubberbandEndPoint);
            }

            else if (e.Button == MouseButtons.Right) // end the polygon and create a selection region
            {
                // A right click with only one vertex adds a second vertex instead of closing,
                // because one point cannot form a region. With no vertices at all the click is
                // ignored.
                if (_polygonSelectionPoints.Count == 1)
                {
                    // This second vertex also becomes the rubber-band end, and the polygon stays
                    // open for more points.
                    _rubberbandEndPoint = ClientPointToImage(e.Location);
                    _polygonSelectionPoints.Add(_rubberbandEndPoint);
                }
                else if (_polygonSelectionPoints.Count > 1)
                {
                    // With exactly two vertices, the right-click position is added as a third, so
                    // the closed shape always has at least three corners. Example: vertices P0 and
                    // P1 plus a right click at Q give the list P0, P1, Q, P0.
                    if (_polygonSelectionPoints.Count == 2)
                        _polygonSelectionPoints.Add(ClientPointToImage(e.Location));
                    // The first vertex is repeated at the end before the path is built, which is
                    // why the list finishes with a duplicate of its first entry.
                    _polygonSelectionPoints.Add(_polygonSelectionPoints[0]); // automatically close the selection
                    // Must run after the closing vertex is added and before _regionSelected is
                    // set, so that the repaint triggered below draws the finished selection.
                    CreateSelectionPathFromPolygon();
                    // Releases the confinement set on the first vertex; otherwise the cursor would
                    // stay trapped in the image after the selection is done.
                    Cursor.Clip = Rectangle.Empty;
                    _regionSelected = true;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Mouse handler for the Spotlight tool
        /// </summary>
        /// <param name="e"></param>
        private void SpotlightMouseDownFunction(MouseEventArgs e)
        {
            // Only the left button records a spotlight step; other buttons change nothing, not
            // even the undo history.
            if (e.Button != MouseButtons.Left)
                return;

            // The image-level undo entry is pushed before the spot lists change, so the DIO undo
            // and the spot undo advance together.
            _dio.AddUndo();

            // clear the redo list (so new operations don't mix with cancelled ones)
            foreach (Spot spot in _spotlightRedo.SelectMany(spots => spots))
                Utility.SafeDispose(spot);
            // Redo entries are disposed, not just dropped, because Spot is handled through
            // SafeDispose and may hold resources. After a new action, no earlier redo can be
            // replayed.
            _spotlightRedo.Clear();

            // create a new undo/redo entry
            Spot[] spotCopy = new Spot[_spotlightSpots.Count];
            // The snapshot has one slot per current spot and clones every spot except the last,
            // whose slot gets a fresh empty Spot. Example: spots A, B give an undo entry of a
            // clone of A followed by an empty Spot. The method assumes the list holds at least one
            // spot; with none, the index Count-1 is -1 and the write fails.
            int i;
            for (i = 0; i < _spotlightSpots.Count - 1; i++)
                spotCopy[i] = (Spot)_spotlightSpots[i].Clone();
            spotCopy[_spotlightSpots.Count - 1] = new Spot();
            _spotlightUndo.Add(spotCopy);

            // add a new spot if the current spot has two points
            Spot spotTemp = _spotlightSpots[_spotlightSpots.Count - 1];
            // A spot counts as finished only when it has both an image and a non-empty point. Only
            // then is an empty Spot appended for the next click. Otherwise the click keeps working
            // on the current last spot.
            if (spotTemp.SpotImage != null && spotTemp.SpotPoint != Point.Empty)
                _spotlightSpots.Add(new Spot());
        }

        /// <summary>
        /// Mouse move handler for regional tool
        /// </summary>
        /// <param name="e"></param>
        private void RegionMouseMoveFunction(MouseEventArgs e)
        {
            // Runs only while a polygon is being drawn, meaning no region is closed yet and at
            // least one vertex exists. Otherwise the branch below only picks the cursor shape.
            if (!_regionSelected && _polygonSelectionPoints.Count > 0) // expand the polygon we're creating
            {
                // Per the inline note, the cross cursor is set on every move so right-button
                // presses keep arriving while the polygon is drawn.
                Cursor = Cursors.Cross; // need this to receive right button presses

                // invalidate the polygon
                RectangleF invalid = _selectionPath.GetBounds(Transform, _framePen);
                invalid.Inflate(2, 2);
                Invalidate(Rectangle.Ceiling(invalid));
                _rubberbandEndPoint = ClientPointToImage(e.Location);
                // The temporary array is one longer than the vertex list so the live cursor
                // position can close the preview without being added to _polygonSelectionPoints.
                // Example: vertices P0 and P1 with the cursor at C draw the triangle P0, P1, C.
                PointF[] points = new PointF[_polygonSelectionPoints.Count + 1];
                _polygonSelectionPoints.CopyTo(points);
                points[points.Length - 1] = _rubberbandEndPoint;
                // The path is cleared and rebuilt from scratch on every move rather than extended,
                // so it never collects stale rubber-band segments.
                _selectionPath.Reset();
                _selectionPath.AddLines(points);
                _selectionPath.CloseFigure();

                // invalidate the polygon plus the current selection area
                invalid = _selectionPath.GetBounds(Transform, _framePen);
                invalid.Inflate(2, 2);
                Invalidate(Rectangle.Ceiling(invalid));
                // Update paints the invalidated areas right away instead of waiting for the
                // message queue, which keeps the rubber band in step with the mouse.
                Update();
            }
            else
            {
                // The cross appears only over the physical view of the image, and the default
                // cursor is used elsewhere. This branch also covers the time after a region is
                // closed.
                if (PhysicalViewRectangle.Contains(e.Location))
                    Cursor = Cursors.Cross;
                else
                    Cursor = Cursors.Default;
            }
        }
        #endregion
    }
}
