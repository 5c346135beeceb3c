/*
 * Maps an image's 1-based position within an x-ray series to a jaw region and a numeric tooth
 * code. The constructor stores how many images each of eight regions holds. GetInfo lays those
 * regions out as consecutive position ranges, in a fixed order that differs from the constructor's
 * parameter order, and passes the offset inside the matching range to a per-region helper. Each
 * helper splits its region at half its count and returns one code for the first half and another
 * for the rest. The two center helpers also give the exact middle offset a code of its own.
 */
using System;

namespace DentrixConverter.Conversion
{
    public enum ToothClassification
    {
        LeftMaxillary, 
        LeftMandibular, 
        LeftBitewing, 
        CenterMaxillary, 
        CenterMandibular, 
        RightMaxillary, 
        RightMandibular,
        RightBitewing
    };

    public class XrayToothClassifier
    {
        private readonly int _numLeftMax;
        private readonly int _numLeftMand;
        private readonly int _numLeftBite;
        private readonly int _numCenterMax;
        private readonly int _numCenterMand;
        private readonly int _numRightMax;
        private readonly int _numRightMand;
        private readonly int _numRightBite;

        /// <summary>
        /// Any count may be zero; a zero-count region takes up no positions and is passed over.
        /// </summary>
        public XrayToothClassifier(int numLeftMax, int numLeftMand, int numLeftBite, int numCenterMax, int numCenterMand, int numRightMax, int numRightMand, int numRightBite)
        {
            _numLeftMax = numLeftMax;
            _numLeftMand = numLeftMand;
            _numLeftBite = numLeftBite;
            _numCenterMax = numCenterMax;
            _numCenterMand = numCenterMand;
            _numRightMax = numRightMax;
            _numRightMand = numRightMand;
            _numRightBite = numRightBite;
        }

        /// <summary>
        /// Ranges sit back to back in this order: center maxillary, center mandibular, left
        /// bitewing, right bitewing, left maxillary, right maxillary, left mandibular, right
        /// mandibular. Example with 3 center maxillary and 2 center mandibular images: position 4
        /// gives pos 3, which misses 0..2 and falls in 3..4 at offset 0; with half = 1 the result
        /// is 4244.
        /// </summary>
        public ImageClassification GetInfo(int positionInSeries)
        {
            // Convert to 0-base position
            int pos = positionInSeries - 1;

            // Check for Center-Maxillary
            int from = 0;
            // The value of to is exclusive, and each later block starts where the previous one
            // ended, so reordering these checks changes which region a position lands in.
            int to = from + _numCenterMax;
            if (_numCenterMax != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.CenterMaxillary,
                    DexTeeth = GetCenterMaxToothNumbers(pos - from, _numCenterMax)
                };
            }

            // Check for Center Mandibular
            from = to;
            to = from + _numCenterMand;
            if (_numCenterMand != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.CenterMandibular,
                    DexTeeth = GetCenterMandToothNumbers(pos - from, _numCenterMand)
                };
            }

            // Check for Left Bitewing
            from = to;
            to = from + _numLeftBite;
            if (_numLeftBite != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.LeftBitewing,
                    DexTeeth = GetLeftBitewingToothNumbers(pos - from, _numLeftBite)
                };
            }

            // Check for Right bitewing
            from = to;
            to = from + _numRightBite;
            if (_numRightBite != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.RightBitewing,
                    DexTeeth = GetRightBitewingToothNumbers(pos - from, _numRightBite)
                };
            }

            // Check for Left Maxillary
            from = to;
            to = from + _numLeftMax;
            if (_numLeftMax != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.LeftMaxillary,
                    DexTeeth = GetLeftMaxToothNumbers(pos - from, _numLeftMax)
                };
            }

            // Check for Right Maxillary
            from = to;
            to = from + _numRightMax;
            if (_numRightMax != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.RightMaxillary,
                    DexTeeth = GetRightMaxToothNumbers(pos - from, _numRightMax)
                };
            }

            // Check for Left Mandibular
            from = to;
            to = from + _numLeftMand;
            if (_numLeftMand != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.LeftMandibular,
                    DexTeeth = GetLeftMandToothNumbers(pos - from, _numLeftMand)
                };
            }

            // Check for Right Mandibular
            from = to;
            to = from + _numRightMand;
            if (_numRightMand != 0 && pos >= from && pos < to)
            {
                return new ImageClassification
                {
                    Classification = ToothClassification.RightMandibular,
                    DexTeeth = GetRightMandToothNumbers(pos - from, _numRightMand)
                };
            }

            // Reached when the position is below 1 or beyond the sum of all counts; the result
            // then carries code 0 with the center maxillary label.
            return new ImageClassification
            {
                Classification = ToothClassification.CenterMaxillary,
                DexTeeth = 0 /* should not get here */
            };
        }

        // Get the Tooth Numbers per Classification/index/inertval
        private static int GetRightBitewingToothNumbers(int i, int numRightBite)
        {
            // The float cast makes the division fractional, and Math.Floor then rounds it down.
            // Offsets below half get the first code and every other offset gets the second. With a
            // count of 1, half is 0, so the only image gets the second code.
            double half = Math.Floor((float)numRightBite / 2);
            if (i < half) return 2638;
            return (i > half) ? 2436 : 2436;

        }
        private static int GetLeftBitewingToothNumbers(int i, int numLeftBite)
        {
            double half = Math.Floor((float)numLeftBite / 2);
            if (i < half) return 1648;
            return (i > half) ? 1446 : 1446;
        }

        private static int GetRightMandToothNumbers(int i, int numRightMand)
        {
            double half = Math.Floor((float)numRightMand / 2);
            if (i < half) return 3638;
            return (i > half) ? 3436 : 3436;
        }
        private static int GetLeftMandToothNumbers(int i, int numLeftMax)
        {
            double half = Math.Floor((float)numLeftMax / 2);
            if (i < half) return 4648;
            return (i > half) ? 4446 : 4446;
        }

        private static int GetRightMaxToothNumbers(int i, int numRightMax)
        {
            double half = Math.Floor((float)numRightMax / 2);
            if (i < half) return 2628;
            return (i > half) ? 2426 : 2426;
        }
        private static int GetLeftMaxToothNumbers(int i, int numLeftMax)
        {
            double half = Math.Floor((float)numLeftMax / 2);
            if (i < half) return 1618;
            return (i > half) ? 1416 : 1416;
        }

        /// <summary>
        /// Uses the same three-way split as GetCenterMaxToothNumbers, giving 4244, 3141 and 3234
        /// for offsets below, at and above the middle.
        /// </summary>
        private static int GetCenterMandToothNumbers(int i, int numCenterMand)
        {
            double half = Math.Floor((float)numCenterMand / 2);
            if (i < half) return 4244;
            return (i > half) ? 3234 : 3141;
        }
        /// <summary>
        /// Unlike the side helpers, this gives the exact middle offset its own code. With a count
        /// of 3, half is 1, so offset 0 gives 1214, offset 1 gives 1121 and offset 2 gives 2224.
        /// With a count of 2, offsets 0 and 1 give 1214 and 1121, so 2224 never appears.
        /// </summary>
        private static int GetCenterMaxToothNumbers(int i, int numCenterMax)
        {
            double half = Math.Floor((float)numCenterMax / 2);
            if (i < half) return 1214;
            return (i > half) ? 2224 : 1121;
        }
    }

    /// <summary>
    /// Returned by GetInfo; DexTeeth is 0 only on the out-of-range fallback.
    /// </summary>
    public class ImageClassification
    {
        public ToothClassification Classification { get; set; }
        public int DexTeeth { get; set; }
    }
}
