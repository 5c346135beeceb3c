/*
 * Name and Assembly never hold null because their setters turn null into an empty string, which
 * lets Equals, GetHashCode and ConvertTo use them without checks. GetHashCode mixes the same four
 * fields that Equals compares, so equal entries hash alike. PluginInformationConverter carries
 * entries to and from the text form used by the preferences.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RalraTra.Unified_Device_Interface
{
    /// <summary>
    /// One entry a device plug-in offers. Assembly is the plug-in's assembly name, e.g.
    /// "DevicePlugins.X", whose type "RalraTra.DevicePlugins.X.Device" is the plug-in. Two entries
    /// are equal when all four fields are equal. As text (preferences) it reads
    /// "Name,Assembly,PluginType,Modality"; Empty is ",,None,None".
    /// </summary>
    [TypeConverter(typeof(PluginInformationConverter))]
    public class PluginInformation
    {
        /// <summary>
        /// Starting empty means a fresh entry, and therefore Empty, has no null strings.
        /// </summary>
        private string _name = string.Empty;
        private string _assembly = string.Empty;

        public static PluginInformation Empty
        {
            // Each read returns a new instance, so changing one result never alters a later Empty.
            get { return new PluginInformation(); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value ?? string.Empty; }
        }

        public string Assembly
        {
            get { return _assembly; }
            set { _assembly = value ?? string.Empty; }
        }

        public PluginType PluginType { get; set; }

        public Modality Modality { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as PluginInformation;
            return other != null && other.Name == Name && other.Assembly == Assembly
                   && other.PluginType == PluginType && other.Modality == Modality;
        }

        public override int GetHashCode()
        {
            // The plug-in type is shifted into higher bits so it does not mix with Modality.
            // Example: Camera (3) becomes 768 before the XOR, away from Modality values 0 to 5.
            return Name.GetHashCode() ^ Assembly.GetHashCode() ^ ((int)PluginType << 8) ^ (int)Modality;
        }

        public static bool operator ==(PluginInformation left, PluginInformation right)
        {
            // ReferenceEquals comes first, so two nulls are equal and a null left side never calls
            // Equals. A null right side reaches Equals, which returns false.
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(PluginInformation left, PluginInformation right)
        {
            return !(left == right);
        }
    }

    /// <summary>
    /// Text form "Name,Assembly,PluginType,Modality". The last three fields are taken from the
    /// end, so a name may hold commas.
    /// </summary>
    public class PluginInformationConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            var parts = text.Split(',');
            // With fewer than four parts, the three trailing fields and the name cannot all be
            // filled.
            if (parts.Length < 4)
                throw new FormatException(string.Format("\"{0}\" is not Name,Assembly,PluginType,Modality.", text));

            // Example: "Sensor, left,DevicePlugins.X,SingleStep,Intraoral" splits into 5 parts. n
            // - 3 = 2, so parts 0 and 1 join back into "Sensor, left", and parts 2 to 4 fill the
            // rest. The name is not trimmed.
            var n = parts.Length;
            // Enum.Parse ignores case here, and throws for a name that is not in the enum.
            return new PluginInformation
            {
                Name = string.Join(",", parts, 0, n - 3),
                Assembly = parts[n - 3].Trim(),
                PluginType = (PluginType)Enum.Parse(typeof(PluginType), parts[n - 2].Trim(), true),
                Modality = (Modality)Enum.Parse(typeof(Modality), parts[n - 1].Trim(), true)
            };
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var information = value as PluginInformation;
            if (destinationType == typeof(string) && information != null)
                return string.Join(",", information.Name, information.Assembly, information.PluginType, information.Modality);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
