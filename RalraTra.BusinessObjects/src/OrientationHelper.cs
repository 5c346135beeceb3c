/*
 * Maps integer orientation codes to SydaviaOrientation values and back. Both switches fall back to
 * a default for any input they do not list, so only codes 1 to 8 survive a round trip.
 */
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Converts between integer orientation codes 1 to 8 and SydaviaOrientation values; each method
    /// is the inverse of the other for those codes.
    /// </summary>
    public static class OrientationHelper
    {
        public static SydaviaOrientation ToOrientation(int orientation)
        {
            switch (orientation)
            {
                // Every code outside 2 to 8, including 0, 1 and negative values, maps to OK_Left;
                // so ToInt(ToOrientation(9)) returns 1, not 9.
                default:
                    return SydaviaOrientation.OK_Left;
                case 2:
                    return SydaviaOrientation.R0_Left;
                case 3:
                    return SydaviaOrientation.R1_Left;
                case 4:
                    return SydaviaOrientation.R2_Left;
                case 5:
                    return SydaviaOrientation.NOK_Right;
                case 6:
                    return SydaviaOrientation.Rn0_Left;
                case 7:
                    return SydaviaOrientation.Rn1_Left;
                case 8:
                    return SydaviaOrientation.Rn2_Left;
            }
        }

        /// <summary>
        /// Declared as an extension method, so it can be called as orientation.ToInt().
        /// </summary>
        public static int ToInt(this SydaviaOrientation orientation)
        {
            switch (orientation)
            {
                // OK_Left and any enum value not listed below both return 1.
                default:
                    return 1;
                case SydaviaOrientation.R0_Left:
                    return 2;
                case SydaviaOrientation.R1_Left:
                    return 3;
                case SydaviaOrientation.R2_Left:
                    return 4;
                case SydaviaOrientation.NOK_Right:
                    return 5;
                case SydaviaOrientation.Rn0_Left:
                    return 6;
                case SydaviaOrientation.Rn1_Left:
                    return 7;
                case SydaviaOrientation.Rn2_Left:
                    return 8;
            }
        }
    }
}
