/*
 * Converts between .NET dates, times and numbers and the DICOM DA, TM and DS text forms.
 * DateString.FromDicomString parses the date itself, hands any time text to
 * TimeString.FromDicomString and adds the returned span to the day. Every format and parse call
 * here uses the invariant culture, so the text does not change with the machine's locale.
 * DecimalString keeps its numbers in an array, splits and joins them on backslashes, and shortens
 * each number toward 16 characters when it writes them out.
 */
using System;
using System.Globalization;
using System.Linq;

namespace RalraTra.Dicom.VR
{
    /// <summary>
    /// DA (date) values: "yyyyMMdd".
    /// </summary>
    public static class DateString
    {
        public static string ToDicomString(DateTime date)
        {
            // The invariant culture keeps the Gregorian year and ASCII digits whatever calendar
            // the current culture uses.
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static string ToDicomString(int year, int month, int day)
        {
            // The DateTime constructor throws ArgumentOutOfRangeException for an impossible date
            // such as month 13 or day 31 of a 30-day month.
            return ToDicomString(new DateTime(year, month, day));
        }

        /// <summary>
        /// Reads a DA value ("yyyyMMdd", or the old "yyyy.MM.dd") and an optional TM value
        /// ("HH", "HHmm", "HHmmss" with up to six fraction digits, or the old "HH:mm:ss").
        /// Returns null when either does not parse; a null or empty time gives midnight.
        /// </summary>
        public static DateTime? FromDicomString(string date, string time = null)
        {
            if (date == null)
                return null;
            DateTime day;
            // Trim lets padded values through. TryParseExact accepts only the two listed layouts
            // and returns false, not an exception, on anything else.
            if (!DateTime.TryParseExact(date.Trim(), new[] { "yyyyMMdd", "yyyy.MM.dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                return null;
            // A whitespace-only time counts as no time, so TimeString.FromDicomString only ever
            // sees text with something in it.
            if (string.IsNullOrEmpty(time) || time.Trim().Length == 0)
                return day;
            var span = TimeString.FromDicomString(time);
            if (span == null)
                return null;
            // For example, time "1230" gives 12:30, added to the day's midnight.
            return day + span.Value;
        }
    }

    /// <summary>
    /// TM (time) values: "HHmmss".
    /// </summary>
    public static class TimeString
    {
        public static string ToDicomString(DateTime time)
        {
            return time.ToString("HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Expects non-null text, because Trim is called on it directly. Returns null rather than
        /// throwing on bad input.
        /// </summary>
        internal static TimeSpan? FromDicomString(string time)
        {
            // Removing the colons lets the old "HH:mm:ss" layout take the same path as "HHmmss".
            var t = time.Trim().Replace(":", "");
            string fraction = "";
            int dot = t.IndexOf('.');
            if (dot >= 0)
            {
                fraction = t.Substring(dot + 1);
                t = t.Substring(0, dot);
            }
            // An empty fraction passes All, so "1230." is accepted as 12:30.
            if ((t.Length != 2 && t.Length != 4 && t.Length != 6) || !t.All(char.IsDigit) || fraction.Length > 6 || !fraction.All(char.IsDigit))
                return null;
            int h = int.Parse(t.Substring(0, 2), CultureInfo.InvariantCulture);
            int m = t.Length >= 4 ? int.Parse(t.Substring(2, 2), CultureInfo.InvariantCulture) : 0;
            int s = t.Length == 6 ? int.Parse(t.Substring(4, 2), CultureInfo.InvariantCulture) : 0;
            // Seconds may be 60 so that a leap second is accepted.
            if (h > 23 || m > 59 || s > 60)
                return null;
            // Padding to seven digits turns the fraction into 100-nanosecond ticks: ".5" becomes
            // 5000000 ticks (0.5 s), and ".123456" becomes 1234560.
            long ticks = fraction.Length == 0 ? 0 : long.Parse(fraction.PadRight(7, '0'), CultureInfo.InvariantCulture);
            // A leap second is clamped, so "235960" gives 23:59:59 and the result stays inside the
            // day.
            return new TimeSpan(h, m, Math.Min(s, 59)) + TimeSpan.FromTicks(ticks);
        }
    }

    /// <summary>
    /// DS (decimal string) values: numbers separated by '\', each at most 16 characters.
    /// </summary>
    public class DecimalString
    {
        public DecimalString(params double[] values)
        {
            // A null params array becomes empty, so Values is not null after construction.
            Values = values ?? new double[0];
        }

        public double[] Values { get; private set; }

        internal static DecimalString Parse(string text)
        {
            try
            {
                // Empty entries are dropped, so "1.5\\\\2" gives two values and "" gives none.
                // NumberStyles.Float allows a sign, a decimal point and an exponent, but no
                // thousands separators.
                return new DecimalString(text.Split('\\').Where(v => v.Trim().Length > 0)
                    .Select(v => double.Parse(v.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray());
            }
            catch (FormatException e)
            {
                throw new DicomException("Not a decimal string: " + text, e);
            }
        }

        public override string ToString()
        {
            return string.Join("\\", Values.Select(Format).ToArray());
        }

        private static string Format(double value)
        {
            // "R" gives round-trip text. Precision then drops from G15 until the text fits in 16
            // characters: 1/3 gives 18 characters with R, 17 with G15, and 16 with G14, where the
            // loop stops.
            var text = value.ToString("R", CultureInfo.InvariantCulture);
            for (int digits = 15; text.Length > 16 && digits > 0; digits--)
                text = value.ToString("G" + digits, CultureInfo.InvariantCulture);
            return text;
        }
    }
}
