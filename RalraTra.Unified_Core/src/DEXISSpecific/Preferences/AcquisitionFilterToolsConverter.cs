/*
 * Turns AcquisitionFilterTools settings into one comma-separated string and back, so they can be
 * stored as text. ConvertTo writes ten fields in a fixed order using invariant culture, and
 * ConvertFrom reads them back by position in the same order, so both field lists must change
 * together or stored strings load into the wrong settings.
 */
using System;
using System.Globalization;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    public class AcquisitionFilterToolsConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// A null value gives a new AcquisitionFilterTools with that type's own defaults; any input
        /// other than null or string goes to the base converter.
        /// </summary>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value == null)
                return new AcquisitionFilterTools();

            if (value is string)
            {
                // The text must split into exactly ten fields, or ArgumentException is thrown; a
                // field that bool.Parse or int.Parse rejects throws from that call instead.
                var sa = ((string)value).Split(new char[] { ',' });
                if (sa.Length != 10)
                    throw new System.ArgumentException();

                // Fields are read by position: 0 to 2 equalize, 3 and 4 gamma, 5 to 7 sharpen, 8
                // and 9 smooth. For example, "True,5,95,False,10,True,50,2,False,1" turns equalize
                // on with low 5 and high 95, and turns gamma off with value 10.
                AcquisitionFilterTools aft = new AcquisitionFilterTools
                { 
                    PerformEqualize = bool.Parse(sa[0]),
                    EqualizeLowPercentage = int.Parse(sa[1], System.Globalization.CultureInfo.InvariantCulture),
                    EqualizeHightPercentage = int.Parse(sa[2], System.Globalization.CultureInfo.InvariantCulture),
                    
                    PerformGamma = bool.Parse(sa[3]),
                    GammaValue = int.Parse(sa[4], System.Globalization.CultureInfo.InvariantCulture),

                    PerformSharpen = bool.Parse(sa[5]),
                    SharpenAmount = int.Parse(sa[6], System.Globalization.CultureInfo.InvariantCulture),
                    SharpenRadius = int.Parse(sa[7], System.Globalization.CultureInfo.InvariantCulture),

                    PerformSmooth = bool.Parse(sa[8]),
                    SmoothRadius = int.Parse(sa[9], System.Globalization.CultureInfo.InvariantCulture),
                };

                return aft;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A non-null value of any other type is rejected before the destination type is even
            // checked.
            if ((value != null) && !(value is AcquisitionFilterTools))
                throw new ArgumentException();

            if (destinationType == typeof(string))
            {
                if (value == null)
                    return string.Empty;

                AcquisitionFilterTools aft = (AcquisitionFilterTools)value;
                // Invariant culture makes the text the same on every machine; booleans come out as
                // True or False, which bool.Parse reads back.
                string[] sa = new string[] { 
                    aft.PerformEqualize.ToString(CultureInfo.InvariantCulture),
                    aft.EqualizeLowPercentage.ToString(CultureInfo.InvariantCulture),
                    aft.EqualizeHightPercentage.ToString(CultureInfo.InvariantCulture),

                    aft.PerformGamma.ToString(CultureInfo.InvariantCulture),
                    aft.GammaValue.ToString(CultureInfo.InvariantCulture),
                    
                    aft.PerformSharpen.ToString(CultureInfo.InvariantCulture),
                    aft.SharpenAmount.ToString(CultureInfo.InvariantCulture),
                    aft.SharpenRadius.ToString(CultureInfo.InvariantCulture),
                    
                    aft.PerformSmooth.ToString(CultureInfo.InvariantCulture),
                    aft.SmoothRadius.ToString(CultureInfo.InvariantCulture),
                };

                return string.Join(",", sa);

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
