using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RalraTra.Dicom.Dcmtk
{
    /// <summary>
    /// One data set or sequence item: its elements by tag.
    /// </summary>
    internal sealed class DicomItem : SortedDictionary<uint, DicomElement>
    {
        public DicomElement Find(uint tag)
        {
            DicomElement element;
            return TryGetValue(tag, out element) ? element : null;
        }
    }

    /// <summary>
    /// One data element. Text values set through the library are kept as strings and encoded
    /// with the data set's character set when saved; values read from a file stay as bytes.
    /// </summary>
    internal sealed class DicomElement
    {
        private static readonly string[] TextVRs = { "AE", "AS", "CS", "DA", "DS", "DT", "IS", "LO", "LT", "PN", "SH", "ST", "TM", "UC", "UI", "UR", "UT" };
        private static readonly string[] LongVRs = { "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV" };

        public DicomElement(uint tag, string vr)
        {
            Tag = tag;
            VR = vr;
        }

        public uint Tag { get; private set; }
        public string VR { get; set; }
        public byte[] Bytes { get; set; }
        public string Text { get; set; }
        public List<DicomItem> Items { get; set; }
        /// <summary>Fragments of encapsulated (compressed) pixel data, the offset table first.</summary>
        public List<byte[]> Fragments { get; set; }

        public static bool IsText(string vr)
        {
            return TextVRs.Contains(vr);
        }

        /// <summary>VRs with a reserved field and a 32-bit length in explicit VR encoding.</summary>
        public static bool HasLongLength(string vr)
        {
            return LongVRs.Contains(vr);
        }

        public bool HasValue(Encoding encoding)
        {
            if (Items != null)
                return Items.Count > 0;
            if (Fragments != null)
                return Fragments.Count > 0;
            if (Bytes == null && Text == null)
                return false;
            return !IsText(VR) || GetString(encoding).Length > 0;
        }

        /// <summary>
        /// The value as text: text VRs without their padding, numbers in invariant notation
        /// with several values joined by '\', other binary values decoded as text.
        /// </summary>
        public string GetString(Encoding encoding)
        {
            if (Items != null || Fragments != null)
                throw new DicomException(string.Format("Element ({0:X4},{1:X4}) has no text value", Tag >> 16, Tag & 0xFFFF));
            if (Text != null)
                return Text;
            var bytes = Bytes ?? new byte[0];
            switch (VR)
            {
                case "US": return Join(bytes, 2, i => BitConverter.ToUInt16(bytes, i).ToString(CultureInfo.InvariantCulture));
                case "SS": return Join(bytes, 2, i => BitConverter.ToInt16(bytes, i).ToString(CultureInfo.InvariantCulture));
                case "UL": return Join(bytes, 4, i => BitConverter.ToUInt32(bytes, i).ToString(CultureInfo.InvariantCulture));
                case "SL": return Join(bytes, 4, i => BitConverter.ToInt32(bytes, i).ToString(CultureInfo.InvariantCulture));
                case "FL": return Join(bytes, 4, i => BitConverter.ToSingle(bytes, i).ToString("R", CultureInfo.InvariantCulture));
                case "FD": return Join(bytes, 8, i => BitConverter.ToDouble(bytes, i).ToString("R", CultureInfo.InvariantCulture));
                case "AT": return Join(bytes, 4, i => string.Format("{0:X4},{1:X4}", BitConverter.ToUInt16(bytes, i), BitConverter.ToUInt16(bytes, i + 2)));
            }
            var text = (VR == "UI" ? Encoding.ASCII : encoding).GetString(bytes).TrimEnd(' ', '\0');
            return VR == "LT" || VR == "ST" || VR == "UT" ? text : text.TrimStart(' ');
        }

        /// <summary>Sets a text value, or parses it into the binary form of a numeric VR.</summary>
        public void SetString(string value)
        {
            Items = null;
            Fragments = null;
            value = value ?? string.Empty;
            if (IsText(VR) || VR == "OB" || VR == "OW" || VR == "UN")
            {
                Text = value;
                Bytes = null;
                return;
            }
            var values = value.Length == 0 ? new string[0] : value.Split('\\');
            var bytes = new List<byte>();
            try
            {
                foreach (var v in values.Select(v => v.Trim()))
                {
                    switch (VR)
                    {
                        case "US": bytes.AddRange(BitConverter.GetBytes(ushort.Parse(v, CultureInfo.InvariantCulture))); break;
                        case "SS": bytes.AddRange(BitConverter.GetBytes(short.Parse(v, CultureInfo.InvariantCulture))); break;
                        case "UL": bytes.AddRange(BitConverter.GetBytes(uint.Parse(v, CultureInfo.InvariantCulture))); break;
                        case "SL": bytes.AddRange(BitConverter.GetBytes(int.Parse(v, CultureInfo.InvariantCulture))); break;
                        case "FL": bytes.AddRange(BitConverter.GetBytes(float.Parse(v, CultureInfo.InvariantCulture))); break;
                        case "FD": bytes.AddRange(BitConverter.GetBytes(double.Parse(v, CultureInfo.InvariantCulture))); break;
                        default: throw new DicomException("Cannot set a text value on VR " + VR);
                    }
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new DicomException(string.Format("Value '{0}' does not fit VR {1}", value, VR), e);
            }
            Bytes = bytes.ToArray();
            Text = null;
        }

        /// <summary>The value as it is written into a file, padded to an even length.</summary>
        public byte[] Encode(Encoding encoding)
        {
            var bytes = Text == null ? (Bytes ?? new byte[0]) : (VR == "UI" ? Encoding.ASCII : encoding).GetBytes(Text);
            if (bytes.Length % 2 == 0)
                return bytes;
            var padded = new byte[bytes.Length + 1];
            Buffer.BlockCopy(bytes, 0, padded, 0, bytes.Length);
            padded[bytes.Length] = (byte)(IsText(VR) && VR != "UI" ? ' ' : 0);
            return padded;
        }

        private static string Join(byte[] bytes, int size, Func<int, string> value)
        {
            var values = new List<string>();
            for (int i = 0; i + size <= bytes.Length; i += size)
                values.Add(value(i));
            return string.Join("\\", values.ToArray());
        }
    }
}
