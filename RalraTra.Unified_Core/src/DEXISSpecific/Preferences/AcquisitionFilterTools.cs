/*
 * Flags and integer parameters for equalize, gamma, sharpen and smooth filters; ToString delegates
 * to the type converter attached to the struct, so its text format is defined there.
 */
using System.ComponentModel;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    [TypeConverter(typeof(AcquisitionFilterToolsConverter))]
    public struct AcquisitionFilterTools
    {
        public bool PerformEqualize;
        public int EqualizeLowPercentage;
        public int EqualizeHightPercentage;

        public bool PerformGamma;
        public int GammaValue;

        public bool PerformSharpen;
        public int SharpenAmount;
        public int SharpenRadius;

        public bool PerformSmooth;
        public int SmoothRadius;

        public override string ToString()
        {
            return TypeDescriptor.GetConverter(GetType()).ConvertToString(this);
        }
    }
}
