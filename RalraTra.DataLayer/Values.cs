/*
 * Holds the value types that records carry, together with the text forms they are stored in.
 * DBSettings keeps a flat key/value map as Settings/S elements with k and v attributes.
 * DBUnitSize, DBExposure and DBDevice each keep their values as attributes of one XML element.
 * DBTeeth uses space-separated numbers, and points and rectangles use semicolon-separated floats.
 * The mutable types derive from ChangeNotifier and call NotifyChanged from their setters, while
 * FromString and Deserialize write the fields directly, so parsing raises no notice.
 * TwoDImageValues gathers these values for image files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RalraTra.DataLayer
{
    /// <summary>
    /// One name of a person; a person keeps one per name type.
    /// </summary>
    public class DBName
    {
        /// <summary>Stored as the int PersonName.TypeID.</summary>
        public enum NameType
        {
            /// <summary>
            /// Given the explicit value 1 because the type is stored as an int; it is the only type
            /// defined.
            /// </summary>
            PUBLIC = 1
        }

        public NameType TypeID { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }
        public string Initials { get; set; }
        public string Greeting { get; set; }

        /// <summary>
        /// Title, first, middle and last name and suffix, blanks left out.
        /// </summary>
        public string FullName
        {
            get
            {
                // Example: Title "Dr", FirstName "Ann", MiddleName null, LastName "Lee", Suffix ""
                // gives "Dr Ann Lee". Only null and empty parts are dropped, so a part of spaces
                // alone still adds its blanks.
                return string.Join(" ", new[] { Title, FirstName, MiddleName, LastName, Suffix }
                    .Where(s => !string.IsNullOrEmpty(s)).ToArray());
            }
        }
    }

    public class DBAddress
    {
        public string Location { get; set; }
        public string StreetAddressLine1 { get; set; }
        public string StreetAddressLine2 { get; set; }
        public string StreetAddressLine3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
    }

    /// <summary>
    /// A calendar date with no time of day (a date of birth).
    /// </summary>
    public struct DBDate
    {
        private readonly int _year;
        private readonly int _month;
        private readonly int _day;

        /// <summary>
        /// Goes through DateTime, so an impossible date such as month 13 or day 30 of February
        /// throws ArgumentOutOfRangeException here. A default(DBDate), with zero fields, never
        /// passes this check, and ToMmDdYyyyString throws for it.
        /// </summary>
        public DBDate(int year, int month, int day) : this(new DateTime(year, month, day))
        {
        }

        /// <summary>
        /// Keeps only year, month and day; the time of day and the DateTimeKind are dropped.
        /// </summary>
        public DBDate(DateTime date)
        {
            _year = date.Year;
            _month = date.Month;
            _day = date.Day;
        }

        public int Year { get { return _year; } }
        public int Month { get { return _month; } }
        public int Day { get { return _day; } }

        public string ToMmDdYyyyString()
        {
            return ToMmDdYyyyString(CultureInfo.CurrentCulture);
        }

        public string ToMmDdYyyyString(CultureInfo culture)
        {
            // In a custom format string "/" stands for the culture's date separator, so a culture
            // that uses dots prints dots between the parts.
            return new DateTime(_year, _month, _day).ToString("MM/dd/yyyy", culture);
        }

        public static bool operator ==(DBDate d1, DBDate d2)
        {
            // Compares field by field, so two dates built from different times on the same day are
            // equal.
            return d1._year == d2._year && d1._month == d2._month && d1._day == d2._day;
        }

        public static bool operator !=(DBDate d1, DBDate d2)
        {
            return !(d1 == d2);
        }

        public override bool Equals(object obj)
        {
            return obj is DBDate && this == (DBDate)obj;
        }

        public override int GetHashCode()
        {
            // Month stays below 13 and day below 32, so distinct valid dates never share a hash.
            // Example: year 1, month 2, day 3 gives (13 + 2) * 32 + 3 = 483.
            return (_year * 13 + _month) * 32 + _day;
        }
    }

    /// <summary>
    /// A flat name/value store kept as one text column (visual, capture, study, series and
    /// patient settings, DICOM tags).
    /// </summary>
    public class DBSettings : ChangeNotifier
    {
        private readonly Dictionary<string, string> _values;

        public DBSettings()
        {
            _values = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies the entries into a new dictionary, so later changes to the caller's dictionary do
        /// not reach these settings.
        /// </summary>
        public DBSettings(Dictionary<string, string> values)
        {
            _values = new Dictionary<string, string>(values);
        }

        /// <summary>
        /// Null or empty text gives empty settings. Otherwise malformed XML throws from
        /// XElement.Parse, the root's name is not checked, only child S elements are read, and a
        /// repeated k keeps the last v. An S with no k attribute gives a null key, which the
        /// dictionary rejects with an exception; a missing v is stored as null.
        /// </summary>
        public static DBSettings Deserialize(string text)
        {
            var settings = new DBSettings();
            if (!string.IsNullOrEmpty(text))
            {
                foreach (var element in XElement.Parse(text).Elements("S"))
                    settings._values[(string)element.Attribute("k")] = (string)element.Attribute("v");
            }
            return settings;
        }

        public string Serialize()
        {
            // A null value is written as an empty v, so a round trip turns null into "". Empty
            // settings give "<Settings />".
            return new XElement("Settings", _values.Select(p => new XElement("S", new XAttribute("k", p.Key), new XAttribute("v", p.Value ?? string.Empty))))
                .ToString(SaveOptions.DisableFormatting);
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }

        public void Remove(string key)
        {
            // Raises a change notice only when the key was present.
            if (_values.Remove(key))
                NotifyChanged();
        }

        public string GetString(string key, string defaultValue = null)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public void SetString(string key, string value)
        {
            // Notifies on every call, even when the value is unchanged.
            _values[key] = value;
            NotifyChanged();
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            int value;
            // A missing key gives null, so TryParse fails and the default is returned; text that
            // is not an integer also yields the default, with no exception.
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public double GetDouble(string key, double defaultValue = 0)
        {
            double value;
            return double.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void SetDouble(string key, double value)
        {
            // The "R" round-trip format lets GetDouble read back exactly the same double.
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public bool GetBoolean(string key, bool defaultValue = false)
        {
            bool value;
            // bool.TryParse ignores case, so the "True"/"False" written by SetBoolean read back;
            // any other text gives the default.
            return bool.TryParse(GetString(key), out value) ? value : defaultValue;
        }

        public void SetBoolean(string key, bool value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Text forms of the drawing values kept in DBSettings.
    /// </summary>
    public static class DBSettingsExtensions
    {
        public static string Serialize(this PointF point)
        {
            // Example: a point (1.5, -2) becomes "1.5;-2".
            return string.Format(CultureInfo.InvariantCulture, "{0:R};{1:R}", point.X, point.Y);
        }

        public static PointF DeserializePointF(this string text)
        {
            // Text that cannot be read gives PointF.Empty instead of throwing, which cannot be
            // told apart from a stored (0, 0).
            var parts = ParseFloats(text, 2);
            return parts == null ? PointF.Empty : new PointF(parts[0], parts[1]);
        }

        public static string Serialize(this RectangleF rect)
        {
            // Written in the order X;Y;Width;Height, the order DeserializeRectangleF reads back.
            return string.Format(CultureInfo.InvariantCulture, "{0:R};{1:R};{2:R};{3:R}", rect.X, rect.Y, rect.Width, rect.Height);
        }

        public static RectangleF DeserializeRectangleF(this string text)
        {
            var parts = ParseFloats(text, 4);
            return parts == null ? RectangleF.Empty : new RectangleF(parts[0], parts[1], parts[2], parts[3]);
        }

        /// <summary>
        /// Returns null for null or empty text, for a wrong number of parts, or for any part that
        /// does not parse. Example: "1;2;3" with count 4 gives null.
        /// </summary>
        private static float[] ParseFloats(string text, int count)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            var parts = text.Split(';');
            if (parts.Length != count)
                return null;
            var values = new float[count];
            for (int i = 0; i < count; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return null;
            }
            return values;
        }
    }

    /// <summary>
    /// The teeth a visual shows, as international (FDI) tooth numbers.
    /// </summary>
    public class DBTeeth : ChangeNotifier
    {
        /// <summary>
        /// Never null: it starts empty and the setter swaps a null for an empty array.
        /// </summary>
        private int[] _internationalTeeth = new int[0];

        public int[] InternationalTeeth
        {
            get { return _internationalTeeth; }
            set
            {
                _internationalTeeth = value ?? new int[0];
                NotifyChanged();
            }
        }

        /// <summary>Space-separated tooth numbers; null or blank text gives no teeth.</summary>
        public static DBTeeth FromString(string text)
        {
            var teeth = new DBTeeth();
            if (!string.IsNullOrEmpty(text))
            {
                // Repeated spaces are skipped, so "11  21 36" gives [11, 21, 36]. Only the space
                // character separates numbers, and a token that is not an integer throws
                // FormatException from int.Parse.
                teeth._internationalTeeth = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(t => int.Parse(t, CultureInfo.InvariantCulture)).ToArray();
            }
            return teeth;
        }

        public override string ToString()
        {
            // The inverse of FromString; no teeth give "".
            return string.Join(" ", _internationalTeeth.Select(t => t.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        public DBTeeth Clone()
        {
            // Copies the array, so changing an element of the clone leaves this instance's array
            // untouched.
            return new DBTeeth { _internationalTeeth = (int[])_internationalTeeth.Clone() };
        }
    }

    /// <summary>
    /// Size of one pixel in millimetres.
    /// </summary>
    public class DBUnitSize : ChangeNotifier
    {
        private double _x;
        private double _y;

        public double X { get { return _x; } set { _x = value; NotifyChanged(); } }
        public double Y { get { return _y; } set { _y = value; NotifyChanged(); } }

        public static DBUnitSize FromString(string text)
        {
            var size = new DBUnitSize();
            if (!string.IsNullOrEmpty(text))
            {
                // Reads attributes X and Y from whatever root element the text has; a missing
                // attribute reads as 0.
                var element = XElement.Parse(text);
                size._x = ReadDouble(element, "X");
                size._y = ReadDouble(element, "Y");
            }
            return size;
        }

        public override string ToString()
        {
            // XAttribute writes a double in XML's culture-independent form, which the (double)
            // cast in ReadDouble parses back.
            return new XElement("UnitSize", new XAttribute("X", _x), new XAttribute("Y", _y)).ToString(SaveOptions.DisableFormatting);
        }

        public DBUnitSize Clone()
        {
            return new DBUnitSize { _x = _x, _y = _y };
        }

        /// <summary>
        /// Shared with DBExposure. The explicit cast parses the attribute the XML way and throws
        /// FormatException on text that is not a number.
        /// </summary>
        internal static double ReadDouble(XElement element, string name)
        {
            var attribute = element.Attribute(name);
            return attribute == null ? 0 : (double)attribute;
        }
    }

    /// <summary>
    /// The X-ray exposure of a capture.
    /// </summary>
    public class DBExposure : ChangeNotifier
    {
        private double _peakKilovoltage;
        private double _milliamps;
        private double _milliseconds;
        private double _micrograys;
        private double _dap;

        public double PeakKilovoltage { get { return _peakKilovoltage; } set { _peakKilovoltage = value; NotifyChanged(); } }
        public double Milliamps { get { return _milliamps; } set { _milliamps = value; NotifyChanged(); } }
        public double Milliseconds { get { return _milliseconds; } set { _milliseconds = value; NotifyChanged(); } }
        public double Micrograys { get { return _micrograys; } set { _micrograys = value; NotifyChanged(); } }
        public double DAP { get { return _dap; } set { _dap = value; NotifyChanged(); } }

        public static DBExposure FromString(string text)
        {
            var exposure = new DBExposure();
            if (!string.IsNullOrEmpty(text))
            {
                var element = XElement.Parse(text);
                // Attribute names here must match those written by ToString below, or values read
                // back as 0.
                exposure._peakKilovoltage = DBUnitSize.ReadDouble(element, "kVp");
                exposure._milliamps = DBUnitSize.ReadDouble(element, "mA");
                exposure._milliseconds = DBUnitSize.ReadDouble(element, "ms");
                exposure._micrograys = DBUnitSize.ReadDouble(element, "uGy");
                exposure._dap = DBUnitSize.ReadDouble(element, "DAP");
            }
            return exposure;
        }

        public override string ToString()
        {
            return new XElement("Exposure", new XAttribute("kVp", _peakKilovoltage), new XAttribute("mA", _milliamps),
                new XAttribute("ms", _milliseconds), new XAttribute("uGy", _micrograys), new XAttribute("DAP", _dap))
                .ToString(SaveOptions.DisableFormatting);
        }
    }

    /// <summary>
    /// The device a visual was acquired with.
    /// </summary>
    public class DBDevice : ChangeNotifier
    {
        /// <summary>Kind of extraoral device; None for any other.</summary>
        public enum Modalities
        {
            None,
            PANO,
            CEPHX
        }

        /// <summary>
        /// Keyed by attribute name, so attributes other than the named properties survive a
        /// FromString and ToString round trip.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string Technology { get { return Get("Technology"); } set { Set("Technology", value); } }
        public string Manufacturer { get { return Get("Manufacturer"); } set { Set("Manufacturer", value); } }
        public string ModelName { get { return Get("ModelName"); } set { Set("ModelName", value); } }
        public string SerialNumber { get { return Get("SerialNumber"); } set { Set("SerialNumber", value); } }
        public string SoftwareVersion { get { return Get("SoftwareVersion"); } set { Set("SoftwareVersion", value); } }
        public string FirmwareVersion { get { return Get("FirmwareVersion"); } set { Set("FirmwareVersion", value); } }
        public Modalities Modality
        {
            get
            {
                Modalities modality;
                // Parsing is case-sensitive. A missing value gives null, which fails and yields
                // None. Enum.TryParse also accepts numeric text, so "1" reads as PANO.
                return Enum.TryParse(Get("Modality"), out modality) ? modality : Modalities.None;
            }
            set { Set("Modality", value.ToString()); }
        }

        public static DBDevice FromString(string text)
        {
            var device = new DBDevice();
            if (!string.IsNullOrEmpty(text))
            {
                foreach (var attribute in XElement.Parse(text).Attributes())
                    device._values[attribute.Name.LocalName] = attribute.Value;
            }
            return device;
        }

        public override string ToString()
        {
            // Keys set to null are left out, so assigning null to a property drops that attribute
            // from the text form.
            return new XElement("Device", _values.Where(p => p.Value != null).Select(p => new XAttribute(p.Key, p.Value)))
                .ToString(SaveOptions.DisableFormatting);
        }

        private string Get(string name)
        {
            string value;
            return _values.TryGetValue(name, out value) ? value : null;
        }

        private void Set(string name, string value)
        {
            _values[name] = value;
            NotifyChanged();
        }
    }

    /// <summary>
    /// A moment in UTC together with the local offset (hours) of the place it was taken; NaN
    /// when the offset is not known, and then the machine's time zone gives the local time.
    /// </summary>
    public class UtcDateTimeWithOffset
    {
        /// <summary>A local (or unspecified, taken as local) or UTC time; the offset is the machine's at that time.</summary>
        public UtcDateTimeWithOffset(DateTime dateTime)
        {
            // ToUniversalTime treats an Unspecified kind as local. The offset is local minus UTC
            // in hours at that moment, daylight saving included; in a zone two hours ahead it is
            // 2.0.
            UtcDateTime = dateTime.ToUniversalTime();
            Offset = (UtcDateTime.ToLocalTime() - UtcDateTime).TotalHours;
        }

        public UtcDateTimeWithOffset(DateTime utcDateTime, double offset)
        {
            // SpecifyKind only labels the value as UTC and does not shift it, so the caller must
            // pass a time already in UTC.
            UtcDateTime = DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
            Offset = offset;
        }

        public DateTime UtcDateTime { get; private set; }
        public double Offset { get; private set; }

        public DateTime LocalDateTime
        {
            get
            {
                // With an offset of -5, a UTC time of 10:00 gives 05:00, marked Local even where
                // the machine's own zone differs. A NaN offset falls back to the machine's zone.
                return double.IsNaN(Offset)
                    ? UtcDateTime.ToLocalTime()
                    : DateTime.SpecifyKind(UtcDateTime.AddHours(Offset), DateTimeKind.Local);
            }
        }
    }

    /// <summary>
    /// Raw range and gamma of an image as the sensor delivered it.
    /// </summary>
    public class ImageParams
    {
        public ImageParams()
        {
        }

        /// <summary>
        /// The three values are stored as given, with no check that rawMin is below rawMax.
        /// </summary>
        public ImageParams(double rawMin, double rawMax, double rawGamma)
        {
            RawMin = rawMin;
            RawMax = rawMax;
            RawGamma = rawGamma;
        }

        public double RawMin { get; set; }
        public double RawMax { get; set; }
        public double RawGamma { get; set; }
    }

    /// <summary>
    /// Every tag value an image file carries, handed between the image records and the
    /// encoders/decoders.
    /// </summary>
    public class TwoDImageValues
    {
        public string ExternalId { get; set; }
        public string PatientName { get; set; }
        /// <summary>
        /// Null when no date of birth is known.
        /// </summary>
        public DBDate? DateOfBirth { get; set; }
        public SexEnum Sex { get; set; }
        public string ProviderName { get; set; }
        public string ReferrerName { get; set; }
        public string PracticeName { get; set; }
        public string Description { get; set; }
        public string Annotations { get; set; }
        public DBTeeth Teeth { get; set; }
        public UtcDateTimeWithOffset AcquisitionDate { get; set; }
        public DBUnitSize UnitSize { get; set; }
        /// <summary>
        /// Defaults to OK_Left, the value of a visual with no orientation stored.
        /// </summary>
        public SydaviaOrientation TotalRotation { get; set; }
        public int Lx { get; set; }
        public int Ly { get; set; }
        public int Ux { get; set; }
        public int Uy { get; set; }
        public int Hue { get; set; }
        public int Sat { get; set; }
        public int ClearVuBlack { get; set; }
        public int ClearVuWhite { get; set; }
        public string CrownPosition { get; set; }
        public string ImageInstanceUID { get; set; }
        public bool IsOriginalImage { get; set; }
        public ImageCategory ImageCategory { get; set; }
        public string SourceSystem { get; set; }
        public DBDevice Device { get; set; }
        public ImageParams ImageParams { get; set; }
        public DBExposure Exposure { get; set; }
        public int SeriesNumber { get; set; }
        public int ImageNumber { get; set; }
        public string StudyID { get; set; }
        public string StudyInstanceUID { get; set; }
        public string SeriesInstanceUID { get; set; }
        public DateTime? StudyDate { get; set; }
        public DateTime? SeriesDate { get; set; }
        public DateTime? ImageDate { get; set; }
        public DBSettings DicomTags { get; set; }

        /// <summary>Values with every part present and empty.</summary>
        public static TwoDImageValues CreateAll()
        {
            // Only the five ChangeNotifier-style and settings parts are created; strings,
            // AcquisitionDate, ImageParams and the nullable dates stay null, and numbers stay 0.
            return new TwoDImageValues
            {
                Teeth = new DBTeeth(),
                UnitSize = new DBUnitSize(),
                Device = new DBDevice(),
                Exposure = new DBExposure(),
                DicomTags = new DBSettings()
            };
        }
    }
}
