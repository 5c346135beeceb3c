/*
 * Static helpers for the dental X-ray viewer. They bring a DynamicImageObject's display into the
 * orientation stored on its DexImage, run the selected filter and the stored two-point levels, and
 * keep DexImage.Orientation in step whenever the user rotates or mirrors. Auto-rotation sends the
 * pixels to a native crown finder and combines its position code with the tooth quadrants. The
 * spline helpers fill a 256-entry lookup table from two points by chaining curve, line and curve
 * segments, swapping axes where a curve is too steep to sample directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using Leadtools;
using Leadtools.ImageProcessing;
namespace RalraTra.Unified_Core.DEXISSpecific
{
    /// <summary>
    /// Orientation is kept as one of nine absolute states, so rendering can rebuild any sequence of
    /// user turns in a single switch.
    /// </summary>
    public static class SYDAVIATools
    {
        /// <summary>
        /// Output range of a lookup table entry; MaxVal also serves as the last index the
        /// right-hand spline writes.
        /// </summary>
        private const int MinVal = 0;
        private const int MaxVal = 255;
        /// <summary>
        /// Size of each lookup table, one entry per 8-bit input value 0..255.
        /// </summary>
        private const int NumVals = 256;

        /// <summary>
        /// Filter choice for ApplyToolsToImage; Color is deferred until after the levels step
        /// there, unlike the other three.
        /// </summary>
        public enum SYDAVIAFilter
        {
            SlightlySharpen = 0,
            ClearVu,
            Relief,
            Color,
        }

        /// <summary>
        /// Thumbnail path: orientation, then optional ClearVu only on gray images, then the stored
        /// levels. It has no undo steps and no other filters.
        /// </summary>
        public static void ApplyToolsToThumbnail(DexImage dexImage, DynamicImageObject dio, bool clearVu)
        {
            dio.RestoreImage();
            dio.NormalizeImageForDEXIS();

            // PerformRotate90, PerformRotate180 and PerformMirror update Orientation on every
            // turn, so this switch reproduces the accumulated turns in one step.
            switch (dexImage.Orientation)
            {
                // Do nothing.
                case SydaviaOrientation.OK_Left:
                case SydaviaOrientation.OK_Right:
                    break;
                // Mirror horizontally.
                case SydaviaOrientation.NOK_Right:
                    dio.Mirror(true);
                    break;
                // Rotate 90 deg clockwise.
                case SydaviaOrientation.R0_Left:
                    dio.Rotate90(true);
                    break;
                // Mirror horizontally.
                // Rotate 90 deg clockwise.
                case SydaviaOrientation.Rn0_Left:
                    dio.Mirror(true);
                    dio.Rotate90(false);
                    break;
                // Rotate 180 deg clockwise.
                case SydaviaOrientation.R1_Left:
                    dio.Rotate180(true);
                    break;
                // Mirror horizontally.
                // Rotate 180 deg clockwise.
                case SydaviaOrientation.Rn1_Left:
                    dio.Mirror(true);
                    dio.Rotate180(false);
                    break;
                // Rotate 270 deg clockwise.
                case SydaviaOrientation.R2_Left:
                    dio.Rotate270(true);
                    break;
                // Mirror horizontally.
                // Rotate 270 deg clockwise.
                case SydaviaOrientation.Rn2_Left:
                    dio.Mirror(true);
                    dio.Rotate270(false);
                    break;
                default:
                    // An unknown orientation throws after the restore and normalize calls, so the
                    // image has already changed and the levels step never runs.
                    throw new ArgumentOutOfRangeException();
            }

            if (clearVu)
            {
                if (dio.ProcessedImage.IsGray)
                    dio.ClearVuSimpleSmall();
            }

            // Levels always come last, after ClearVu, with the four stored points taken from the
            // DexImage.
            dio.LevelsTwoPoint(dexImage.DexisLx, dexImage.DexisLy,
                dexImage.DexisUx, dexImage.DexisUy);
        }

        /// <summary>
        /// Full-size path: orientation, filter, undo point, levels, then colour. The two AddUndo
        /// calls split the work so that the filter and the colouring are separate undo steps around
        /// the levels.
        /// </summary>
        public static void ApplyToolsToImage(DexImage dexImage, DynamicImageObject dio, SYDAVIAFilter filter)
        {
            dio.RestoreImage();
            dio.NormalizeImageForDEXIS();

            switch (dexImage.Orientation)
            {
                // Do nothing.
                case SydaviaOrientation.OK_Left:
                case SydaviaOrientation.OK_Right:
                    break;
                // Mirror horizontally.
                case SydaviaOrientation.NOK_Right:
                    dio.Mirror(true);
                    break;
                // Rotate 90 deg clockwise.
                case SydaviaOrientation.R0_Left:
                    dio.Rotate90(true);
                    break;
                // Mirror horizontally.
                // Rotate 90 deg clockwise.
                case SydaviaOrientation.Rn0_Left:
                    dio.Mirror(true);
                    dio.Rotate90(false);
                    break;
                // Rotate 180 deg clockwise.
                case SydaviaOrientation.R1_Left:
                    dio.Rotate180(true);
                    break;
                // Mirror horizontally.
                // Rotate 180 deg clockwise.
                case SydaviaOrientation.Rn1_Left:
                    dio.Mirror(true);
                    dio.Rotate180(false);
                    break;
                // Rotate 270 deg clockwise.
                case SydaviaOrientation.R2_Left:
                    dio.Rotate270(true);
                    break;
                // Mirror horizontally.
                // Rotate 270 deg clockwise.
                case SydaviaOrientation.Rn2_Left:
                    dio.Mirror(true);
                    dio.Rotate270(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Colour images skip the whole filter switch, so an out-of-range filter value throws
            // only for gray images.
            if (dio.ProcessedImage.IsGray)
                switch (filter)
                {
                    case SYDAVIAFilter.SlightlySharpen:
                        dio.SharpenSlightly();
                        break;
                    case SYDAVIAFilter.ClearVu:
                        PerformClearVu(dexImage, dio);
                        break;
                    case SYDAVIAFilter.Relief:
                        dio.Pseudo3D();
                        break;
                    case SYDAVIAFilter.Color:
                        // This case will be processed after the levels are applied below.
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            // Must add now otherwise the filter applied will get undone.
            dio.AddUndo();

            dio.LevelsTwoPoint(dexImage.DexisLx, dexImage.DexisLy,
                dexImage.DexisUx, dexImage.DexisUy);

            // Colorize runs only for gray images with the Color filter, and only after the levels
            // so that it works on the leveled result.
            if (!dio.ProcessedImage.IsGray || filter != SYDAVIAFilter.Color) return;
            dio.AddUndo();
            dio.Colorize();
        }

        /// <summary>
        /// Runs ClearVu with the black and white points cached on the DexImage. When either cached
        /// point is zero, both are set to zero before the call and the values the ClearVu call
        /// leaves in them are stored back. Example: stored 12 and 0 are passed as 0 and 0, and the
        /// resulting pair is saved. With both stored points nonzero, any change the call makes to
        /// them is not kept.
        /// </summary>
        public static void PerformClearVu(DexImage dexImage, DynamicImageObject dio)
        {
            byte black = dexImage.DexisCvBlack;
            byte white = dexImage.DexisCvWhite;

            bool blackOrWhiteIsZero = (black == 0 || white == 0);

            if (blackOrWhiteIsZero)
            {
                // When either stored value is missing, both are reset so that they are calculated again.
                black = 0;
                white = 0;
            }

            // The user preference picks the classic or advanced ClearVu algorithm; both receive
            // the points by reference.
            if (DEXISPreferences.XrayAcquisition.UseClassicClearVuMode)
            {
                dio.ClearVuClassic(ref black, ref white);
            }
            else
            {
                dio.ClearVuAdvanced(ref black, ref white);
            }

            if (!blackOrWhiteIsZero) return;
            dexImage.DexisCvBlack = black;
            dexImage.DexisCvWhite = white;
        }

        /// <summary>
        /// Turns the pixels and advances the stored orientation by one quarter turn. The
        /// single-argument overload only updates the state, for callers that turn pixels
        /// separately.
        /// </summary>
        public static void PerformRotate90(DexImage dexImage, DynamicImageObject dio)
        {
            dio.Rotate90(false);
            PerformRotate90(dexImage);
        }

        /// <summary>
        /// Quarter-turn cycles: OK, R0, R1, R2, back to OK_Right; and NOK_Right, Rn0, Rn1, Rn2,
        /// back to NOK_Right. OK_Left only enters the cycle, so four turns from OK_Left end at
        /// OK_Right.
        /// </summary>
        public static void PerformRotate90(DexImage dexImage)
        {
            switch (dexImage.Orientation)
            {
                case SydaviaOrientation.OK_Left:
                case SydaviaOrientation.OK_Right:
                    dexImage.Orientation = SydaviaOrientation.R0_Left;
                    break;
                case SydaviaOrientation.R0_Left:
                    dexImage.Orientation = SydaviaOrientation.R1_Left;
                    break;
                case SydaviaOrientation.R1_Left:
                    dexImage.Orientation = SydaviaOrientation.R2_Left;
                    break;
                case SydaviaOrientation.R2_Left:
                    dexImage.Orientation = SydaviaOrientation.OK_Right;
                    break;
                case SydaviaOrientation.NOK_Right:
                    dexImage.Orientation = SydaviaOrientation.Rn0_Left;
                    break;
                case SydaviaOrientation.Rn0_Left:
                    dexImage.Orientation = SydaviaOrientation.Rn1_Left;
                    break;
                case SydaviaOrientation.Rn1_Left:
                    dexImage.Orientation = SydaviaOrientation.Rn2_Left;
                    break;
                case SydaviaOrientation.Rn2_Left:
                    dexImage.Orientation = SydaviaOrientation.NOK_Right;
                    break;
                default:
                    // Any other orientation throws, after the pixels have already been turned by
                    // the two-argument overload.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Same pairing as PerformRotate90: pixels first, then state.
        /// </summary>
        public static void PerformRotate180(DexImage dexImage, DynamicImageObject dio)
        {
            dio.Rotate180(false);
            PerformRotate180(dexImage);
        }

        /// <summary>
        /// Each mapping equals two quarter-turn steps of PerformRotate90, for example R2 to
        /// OK_Right to R0, so 180 and two 90 calls leave the same state.
        /// </summary>
        public static void PerformRotate180(DexImage dexImage)
        {
            switch (dexImage.Orientation)
            {
                case SydaviaOrientation.OK_Left:
                case SydaviaOrientation.OK_Right:
                    dexImage.Orientation = SydaviaOrientation.R1_Left;
                    break;
                case SydaviaOrientation.R0_Left:
                    dexImage.Orientation = SydaviaOrientation.R2_Left;
                    break;
                case SydaviaOrientation.R1_Left:
                    dexImage.Orientation = SydaviaOrientation.OK_Right;
                    break;
                case SydaviaOrientation.R2_Left:
                    dexImage.Orientation = SydaviaOrientation.R0_Left;
                    break;
                case SydaviaOrientation.NOK_Right:
                    dexImage.Orientation = SydaviaOrientation.Rn1_Left;
                    break;
                case SydaviaOrientation.Rn0_Left:
                    dexImage.Orientation = SydaviaOrientation.Rn2_Left;
                    break;
                case SydaviaOrientation.Rn1_Left:
                    dexImage.Orientation = SydaviaOrientation.NOK_Right;
                    break;
                case SydaviaOrientation.Rn2_Left:
                    dexImage.Orientation = SydaviaOrientation.Rn0_Left;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Mirrors the pixels and moves the state between the plain and mirrored families. R0 and
        /// Rn2 map to each other, and so do R2 and Rn0, because a mirror reverses the turn
        /// direction; mirroring twice returns to the start, except that OK_Left comes back as
        /// OK_Right.
        /// </summary>
        public static void PerformMirror(DexImage dexImage, DynamicImageObject dio)
        {
            dio.Mirror(false);

            switch (dexImage.Orientation)
            {
                case SydaviaOrientation.OK_Left:
                case SydaviaOrientation.OK_Right:
                    dexImage.Orientation = SydaviaOrientation.NOK_Right;
                    break;
                case SydaviaOrientation.R0_Left:
                    dexImage.Orientation = SydaviaOrientation.Rn2_Left;
                    break;
                case SydaviaOrientation.R1_Left:
                    dexImage.Orientation = SydaviaOrientation.Rn1_Left;
                    break;
                case SydaviaOrientation.R2_Left:
                    dexImage.Orientation = SydaviaOrientation.Rn0_Left;
                    break;
                case SydaviaOrientation.NOK_Right:
                    dexImage.Orientation = SydaviaOrientation.OK_Right;
                    break;
                case SydaviaOrientation.Rn0_Left:
                    dexImage.Orientation = SydaviaOrientation.R2_Left;
                    break;
                case SydaviaOrientation.Rn1_Left:
                    dexImage.Orientation = SydaviaOrientation.R1_Left;
                    break;
                case SydaviaOrientation.Rn2_Left:
                    dexImage.Orientation = SydaviaOrientation.R0_Left;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Auto-orients gray images only. With no teeth recorded, it just resets the stored
        /// orientation without touching pixels. Otherwise it stores the crown code from the native
        /// finder and may add a quarter turn and a half turn. If the finder fails, nothing changes.
        /// </summary>
        public static void PerformAutoRotate(DexImage dexImage, DynamicImageObject dio)
        {
            if (!dio.ProcessedImage.IsGray) return;
            if (dexImage.DexTeeth == 0)
            {
                dexImage.Orientation = SydaviaOrientation.OK_Left;
            }
            else
            {
                string findCrownPosition;
                int black, white;
                // The black and white outputs of the finder are not used here.
                if (TryFindCrownPosition(dio.ProcessedImage, out findCrownPosition, out black, out white))
                {
                    dexImage.DexisCrownPosition = findCrownPosition;

                    bool rotateFlip = false;
                    bool rotateFlipx = false;
                    bool rotateFlipy = false;
                    int upperTooth, lowerTooth;
                    // When only one jaw has a tooth, that tooth stands in for both, so the
                    // quadrant checks below compare it with itself.
                    Utility.SeperateDexTeeth(dexImage.DexTeeth, out upperTooth, out lowerTooth);
                    if (upperTooth == 0)
                        upperTooth = lowerTooth;
                    if (lowerTooth == 0)
                        lowerTooth = upperTooth;
                    int quad, quad2, quadIndex;
                    // Only the quadrant is used; quadIndex is overwritten by the second call.
                    Utility.GetFDIQuadIndex(upperTooth, out quad, out quadIndex);
                    Utility.GetFDIQuadIndex(lowerTooth, out quad2, out quadIndex);
                    // rotateFlip needs both teeth in quadrants 1, 2, 5 or 6, and rotateFlipx needs
                    // both in 3, 4, 7 or 8; a mixed pair sets neither. Example: upper tooth in
                    // quadrant 1 and no lower tooth gives quad = quad2 = 1, so rotateFlip and
                    // rotateFlipy are both true.
                    if ((quad == 1 || quad == 2 || quad == 5 || quad == 6) &&
                        (quad2 == 1 || quad2 == 2 || quad2 == 5 || quad2 == 6))
                    {
                        rotateFlip = true;
                    }
                    else if ((quad == 3 || quad == 4 || quad == 7 || quad == 8) &&
                             (quad2 == 3 || quad2 == 4 || quad2 == 7 || quad2 == 8))
                    {
                        rotateFlipx = true;
                    }

                    // Quadrants 1, 4, 5 and 8 are the patient's right side. One tooth there is enough.
                    if (quad == 1 || quad == 4 || quad == 5 || quad == 8 ||
                        quad2 == 1 || quad2 == 4 || quad2 == 5 || quad2 == 8)
                    {
                        rotateFlipy = true;
                    }

                    // H codes first get a quarter turn, then the same 180-degree rule as the
                    // matching V code. Any other code leaves the image as it is, though the code
                    // is still stored.
                    switch (dexImage.DexisCrownPosition)
                    {
                        case "V0":
                            if (rotateFlip) PerformRotate180(dexImage, dio);
                            break;
                        case "V1":
                            if (rotateFlipy) PerformRotate180(dexImage, dio);
                            break;
                        case "V2":
                            if (rotateFlipx) PerformRotate180(dexImage, dio);
                            break;
                        case "H0":
                            PerformRotate90(dexImage, dio);
                            if (rotateFlip) PerformRotate180(dexImage, dio);
                            break;
                        case "H1":
                            PerformRotate90(dexImage, dio);
                            if (rotateFlipy) PerformRotate180(dexImage, dio);
                            break;
                        case "H2":
                            PerformRotate90(dexImage, dio);
                            if (rotateFlipx) PerformRotate180(dexImage, dio);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the native crown finder on an Img made from the raster. The Img data buffer is
        /// released with Marshal.FreeHGlobal in the finally block, so the buffer is freed whether
        /// the native call returns or throws.
        /// </summary>
        public static bool TryFindCrownPosition(RasterImage rasterImage, out string position, out int black, out int white)
        {
            Img transportimage;
            // 16-bit images are reduced to 8-bit gray on a clone, so the caller's raster keeps its
            // depth. The clone is disposed once CreateImg has produced the transport image.
            if (rasterImage.BitsPerPixel == 16)
            {
                using (var image8bit = rasterImage.Clone())
                {
                    image8bit.ChangeBPP(8, RasterByteOrder.Gray);
                    transportimage = image8bit.CreateImg();
                }
            }
            else
            {
                transportimage = rasterImage.CreateImg();
            }
            try
            {
                // Out parameters get defaults before the call because they are also passed by
                // reference to the native function.
                black = 0;
                white = 0;
                // Capacity 16 is the buffer the native call writes the position text into.
                StringBuilder assessedposition = new StringBuilder(16);
                if (RalraTra.Unified_Core.DEXISSpecific.XfilterMethods.XfilterTryFindCrownPos(ref transportimage, assessedposition, ref black, ref white))
                {
                    position = assessedposition.ToString();
                    return true;
                }
                position = string.Empty;
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(transportimage.Data);
            }
        }

        /// <summary>
        /// Fills op (at least 256 entries, since index 255 is always written) with a curve through
        /// (x1,y1) and (x2,y2). A point a quarter of the way in from each end splits it into a left
        /// spline from an end of the 0..255 range, a straight middle line and a right spline to the
        /// opposite end. Example: (50,40) and (210,200) give quarter steps of 40, so the left curve
        /// runs from (0,0) past (50,40) to (90,80), the line to (170,160), and the right curve past
        /// (210,200) to (255,255).
        /// </summary>
        public static void MakeSplineOp(ref int[] op, int x1, int y1, int x2, int y2)
        {
            // Integer division truncates toward zero, so for a falling pair the negative quarter
            // step of y is rounded toward zero.
            int xp = x1 + ((x2 - x1) / 4);
            int yp = y1 + ((y2 - y1) / 4);
            int xm = x2 - ((x2 - x1) / 4);
            int ym = y2 - ((y2 - y1) / 4);
            // A rising pair maps 0 to MinVal and 255 to MaxVal; a falling pair swaps the ends to
            // give an inverted table.
            if (y1 <= y2)
            {
                CreateLeftSpline(ref op, 0, MinVal, x1, y1, xp, yp);
                CreateOpLine(ref op, xp, yp, xm, ym);
                CreateRightSpline(ref op, xm, ym, x2, y2, MaxVal, MaxVal);
            }
            else
            {
                CreateLeftSpline(ref op, 0, MaxVal, x1, y1, xp, yp);
                CreateOpLine(ref op, xp, yp, xm, ym);
                CreateRightSpline(ref op, xm, ym, x2, y2, MaxVal, MinVal);
            }
        }

        /// <summary>
        /// Fresh zeroed table used as scratch space for the axis-swapped curves.
        /// </summary>
        private static int[] CreateOp()
        {
            int[] op = new int[NumVals];
            return op;
        }

        /// <summary>
        /// Writes a curve from (x0,y0) to (xm,ym), guided by (xp,yp), whose slope at the end
        /// matches the segment from the guide to the end point. It joins smoothly onto the
        /// following straight line.
        /// </summary>
        private static void CreateLeftSpline(ref int[] op, int x0, int y0,
            int xp, int yp, int xm, int ym)
        {
            // The end point is written first because CreateCurve fills only x0 up to xm-1.
            op[xm] = ym;
            // Spans of two or fewer steps, or a guide point that adds no bend, fall back to a
            // straight line. The span check also keeps the curve's divisor x1 nonzero.
            if (xm - x0 <= 2 || (xp <= x0 && yp == y0) || (xm <= xp && yp == ym))
                CreateOpLine(ref op, x0, y0, xm, ym);
            else
            {
                // Together with the span check these clamps give x0 < xp < xm, so neither slope
                // divides by zero.
                if (xp <= x0) xp = x0 + 1;
                if (xm <= xp) xp = xm - 1;
                double pi1, pi2, pa, pb;
                CompInclination(x0, y0, xp, yp, out pi1);
                CompInclination(xp, yp, xm, ym, out pi2);
                // When the end slope is no steeper than the start slope, a quadratic in x fits
                // directly.
                if (Math.Abs(pi2) <= Math.Abs(pi1))
                {
                    int x1 = xm - x0;
                    int y1 = ym - y0;
                    CompLeftFactors(x1, y1, pi2, out pa, out pb);
                    CreateCurve(ref op, x0, y0, x1, pa, pb);
                }
                else
                {
                    // Otherwise the curve is too steep to sample by x. It is built in a scratch
                    // table with x and y swapped, which makes the slopes their reciprocals, and
                    // then inverted back. A falling curve swaps the end points and uses the
                    // right-hand form so the swapped x still increases.
                    int[] op1;
                    if (y0 <= ym)
                    {
                        op1 = CreateOp();
                        CreateLeftSpline(ref op1, y0, x0, yp, xp, ym, xm);
                        InvertCurvePart(ref op1, y0, ym, xm, ref op);
                    }
                    else
                    {
                        op1 = CreateOp();
                        CreateRightSpline(ref op1, ym, xm, yp, xp, y0, x0);
                        InvertCurvePart(ref op1, ym, y0, x0, ref op);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of CreateLeftSpline: the curve starts with the slope of the start-to-guide
        /// segment, joining smoothly after the straight middle line.
        /// </summary>
        private static void CreateRightSpline(ref int[] op, int x0, int y0,
            int xp, int yp, int xm, int ym)
        {
            op[xm] = ym;
            if (xm - x0 <= 2 || (xp <= x0 && yp == y0) || (xm <= xp && yp == ym))
                CreateOpLine(ref op, x0, y0, xm, ym);
            else
            {
                if (xp <= x0) xp = x0 + 1;
                if (xm <= xp) xp = xm - 1;
                double pi1, pi2, pa, pb;
                CompInclination(x0, y0, xp, yp, out pi1);
                CompInclination(xp, yp, xm, ym, out pi2);
                // Here the direct case needs the start slope to be no steeper than the end slope.
                if (Math.Abs(pi1) <= Math.Abs(pi2))
                {
                    int x1 = xm - x0;
                    int y1 = ym - y0;
                    CompRightFactors(x1, y1, pi1, out pa, out pb);
                    CreateCurve(ref op, x0, y0, x1, pa, pb);
                }
                else
                {
                    int[] op1;
                    if (y0 <= ym)
                    {
                        op1 = CreateOp();
                        CreateRightSpline(ref op1, y0, x0, yp, xp, ym, xm);
                        InvertCurvePart(ref op1, y0, ym, xm, ref op);
                    }
                    else
                    {
                        op1 = CreateOp();
                        CreateLeftSpline(ref op1, ym, xm, yp, xp, y0, x0);
                        InvertCurvePart(ref op1, ym, y0, x0, ref op);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a straight segment by integer interpolation. Only op[x1] is written when x2 &lt;=
        /// x1. Example: (0,0) to (4,10) fills 0, 2, 5, 7, 10.
        /// </summary>
        private static void CreateOpLine(ref int[] op, int x1, int y1, int x2, int y2)
        {
            op[x1] = y1;
            if (x2 > x1)
            {
                for (int xi = x1 + 1; xi <= x2; xi++)
                {
                    // Multiplying before dividing keeps precision; the result truncates toward
                    // zero.
                    op[xi] = y1 + ((xi - x1) * (y2 - y1) / (x2 - x1));
                }
            }
        }

        /// <summary>
        /// Samples y0 + pa*t²/x1² + pb*t/x1 for t = 0..x1-1 into op[x0..x0+x1-1]. At t = x1 it
        /// reaches y0 + pa + pb, the end point written by the caller.
        /// </summary>
        private static void CreateCurve(ref int[] op, int x0, int y0,
            int x1, double pa, double pb)
        {
            int xi = 0;
            int x2nn = x1 * x1;
            int xnn;
            while (xi < x1)
            {
                xnn = xi * xi;
                // The cast truncates toward zero.
                op[x0] = (int)(((pa * xnn) / x2nn) + ((pb * xi) / x1) + y0);
                xi++;
                x0++;
            }
        }

        /// <summary>
        /// Turns a swapped table op1, read as x by y for y from y0 to y1, back into op2. It draws a
        /// line between each pair of consecutive points, always passing the smaller x first, and
        /// finishes at (x1,y1). Steps with equal x are skipped. Example: op1[10]=20 and op1[11]=25
        /// set op2[20..25] to 10, 10, 10, 10, 10, 11.
        /// </summary>
        private static void InvertCurvePart(ref int[] op1, int y0, int y1, int x1, ref int[] op2)
        {
            int op = op1[y0];
            int yn = y0;
            int yi = op;
            int yj = yn;
            yn++;
            while (yn < y1)
            {
                op = op1[yn];
                if (yi < op)
                    CreateOpLine(ref op2, yi, yj, op, yn);
                else if (yi > op)
                    CreateOpLine(ref op2, op, yn, yi, yj);
                // The current point becomes the start of the next segment.
                yi = op;
                yj = yn;
                yn++;
            }
            // Closes the table at the end point, which lies outside the loop's range.
            if (yi < x1)
                CreateOpLine(ref op2, yi, yj, x1, y1);
            else if (yi > x1)
                CreateOpLine(ref op2, x1, y1, yi, yj);
        }

        /// <summary>
        /// Compute the inclination of the line
        /// </summary>
        /// <param name="x0">X coordinate of starting point</param>
        /// <param name="y0">Y coordinate of starting point</param>
        /// <param name="x1">X coordinate of finish point</param>
        /// <param name="y1">Y coordinate of finish point</param>
        /// <param name="pi">The inclination</param>
        private static void CompInclination(int x0, int y0, int x1, int y1, out double pi)
        {
            // Division is in double, so a zero run gives infinity or NaN instead of an exception;
            // the spline callers keep the run nonzero.
            pi = y1 - y0;
            pi = pi / (x1 - x0);
        }

        /// <summary>
        /// With these factors the curve ends at y0 + y1 with slope y1i, and starts with slope
        /// 2*y1/x1 - y1i.
        /// </summary>
        private static void CompLeftFactors(int x1, int y1, double y1i, out double pa, out double pb)
        {
            pa = x1 * y1i - y1;
            pb = 2 * y1 - x1 * y1i;
        }

        /// <summary>
        /// With these factors the curve starts with slope y0i and ends at y0 + y1.
        /// </summary>
        private static void CompRightFactors(int x1, int y1, double y0i, out double pa, out double pb)
        {
            pa = y1 - x1 * y0i;
            pb = x1 * y0i;
        }
    }
}
