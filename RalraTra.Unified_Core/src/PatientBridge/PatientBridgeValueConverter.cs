/*
 * Turns raw text fields from a patient feed into the app's values: gender into SexEnum,
 * social-security and patient-ID text into restricted character sets, and dates into a nullable
 * DBDate. Null or empty input yields Unspecified, an empty string or null rather than an
 * exception.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.Unified_Core.PatientBridge
{
    public static class PatientBridgeValueConverter
    {
        static public SexEnum GetGenderFrom(string rawGenderValue)
        {
            // Input is trimmed, and only a single m or f in either case is recognized; anything
            // else, such as "male", gives Unspecified.
            if (!String.IsNullOrEmpty(rawGenderValue))
            {
                switch (rawGenderValue.Trim())
                {
                    case "m":
                    case "M":
                        return SexEnum.Male;
                    case "f":
                    case "F":
                        return SexEnum.Female;
                }
            }
            return SexEnum.Unspecified;
        }

        static public string GetSocialFrom(string rawSocialSecurityValue)
        {
            if (String.IsNullOrEmpty(rawSocialSecurityValue)) return String.Empty;
            String velue = String.Empty;
            // Keeps only digit characters, so "123-45-6789" becomes "123456789".
            foreach (char c in rawSocialSecurityValue)
            {
                if (char.IsDigit(c)) velue += c;
            }
            return velue;
        }

        static public DBDate? GetDateTimeFrom(string rawDateValue)
        {
            if (String.IsNullOrEmpty(rawDateValue)) return null;

            try
            {
                // The fixed eight-digit form is tried first, and only a non-matching string
                // reaches the culture-dependent parse. Any exception from either is logged with
                // the raw text and turned into null.
                DBDate? date = TryParseDicomDate(rawDateValue);
                return date ?? TryParseLocalizedDate(rawDateValue);
            }
            catch (Exception e)
            {
                Log.Error(rawDateValue, e);
                return null;
            }
        }

        private static DBDate? TryParseDicomDate(string rawDateValue)
        {
            // Matches exactly eight ASCII digits as year, month and day, so "19800131" gives
            // 1980-01-31; \Z also lets one trailing newline through.
            var reDicom = new Regex(@"\A(?<year>[0-9]{4})(?<month>[0-9]{2})(?<day>[0-9]{2})\Z");
            var match = reDicom.Match(rawDateValue);
            if (match.Success)
            {
                int year = Int32.Parse(match.Groups["year"].Value);
                int month = Int32.Parse(match.Groups["month"].Value);
                int day = Int32.Parse(match.Groups["day"].Value);
                return new DBDate(year,month,day);
            }
            return null;
        }

        private static DBDate? TryParseLocalizedDate(string rawDateValue)
        {
            DateTime onlyDate;
            // Under en-US or ja-JP the current culture's order is used, and every other culture is
            // parsed with day-first en-GB rules, so "03/04/2020" is 4 March under en-US and 3
            // April otherwise.
            if ((CultureInfo.CurrentCulture.LCID == CultureInfo.GetCultureInfo("en-US").LCID) ||
                (CultureInfo.CurrentCulture.LCID == CultureInfo.GetCultureInfo("ja-JP").LCID))
            {
                onlyDate = DateTime.Parse(rawDateValue);
            }
            else
            {
                onlyDate = DateTime.Parse(rawDateValue, CultureInfo.GetCultureInfo("en-GB"));
            }

            return new DBDate(onlyDate);
        }

        static public string GetPatientIdFrom(string rawPatientIdValue)
        {
            if (String.IsNullOrEmpty(rawPatientIdValue)) return String.Empty;
            String value = String.Empty;
            foreach (char c in rawPatientIdValue)
            {
                // Each input character yields one output character: letters, digits and hyphens
                // stay and anything else becomes a hyphen, so "AB 12/3" becomes "AB-12-3".
                if (Char.IsLetterOrDigit(c) || c == '-')
                {
                    value += c;
                }
                else
                {
                    value += "-";
                }
            }
            return value;
        }

        static readonly ILog Log = LogManager.GetLogger(typeof(PatientBridgeValueConverter));
    }

}
