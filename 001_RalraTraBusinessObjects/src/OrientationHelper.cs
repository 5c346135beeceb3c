using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Converts between integer orientation codes 1 to 8 and DexisOrientation values; each method
    /// is the inverse of the other for those codes.
    /// </summary>
    public static class OrientationHelper
    {
        /// <summary>
        /// Code 1 and any value outside 2 to 8, including 0, map to None.
        /// </summary>
        public static DexisOrientation ToOrientation(int orientation)
        {
            switch (orientation)
            {
                default:
                    return DexisOrientation.None;
                case 2:
                    return DexisOrientation.Clockwise;
                case 3:
                    return DexisOrientation.UpsideDown;
                case 4:
                    return DexisOrientation.CounterClockwise;
                case 5:
                    return DexisOrientation.Horizontal;
                case 6:
                    return DexisOrientation.HorizontalRotate90;
                case 7:
                    return DexisOrientation.HorizontalUpsideDown;
                case 8:
                    return DexisOrientation.HorizontalRotate270;
            }
        }

        /// <summary>
        /// None and any unlisted enum value map to 1, so ToInt never returns 0 and a round trip of
        /// an unknown code ends at 1.
        /// </summary>
        public static int ToInt(this DexisOrientation orientation)
        {
            switch (orientation)
            {
                default:
                    return 1;
                case DexisOrientation.Clockwise:
                    return 2;
                case DexisOrientation.UpsideDown:
                    return 3;
                case DexisOrientation.CounterClockwise:
                    return 4;
                case DexisOrientation.Horizontal:
                    return 5;
                case DexisOrientation.HorizontalRotate90:
                    return 6;
                case DexisOrientation.HorizontalUpsideDown:
                    return 7;
                case DexisOrientation.HorizontalRotate270:
                    return 8;
            }
        }
    }
}
