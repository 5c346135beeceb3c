/*
 * Holds small data-layer helpers that share no state: conversion between a set of FDI tooth
 * numbers and the packed tooth-range integer, mapping between file formats and extensions, folder
 * names built from integer ids, fixed-format date and time parsing and formatting, SHA-1 hashing
 * of a stream, and a scope that switches the thread to the invariant culture. Both DexTeeth
 * conversions go through the same grid mapping, GetPointFromTooth and its inverse
 * GetNumberFromPoint. GetInternalExtension chains GetFormat and GetExtension.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace RalraTra.DataLayer
{
    public static class Constants
    {
        public const int BitsPerByte = 8;
    }

    /// <summary>
    /// The packed tooth range of the native image format: two FDI numbers as first*100 + second
    /// (opposite corners of a box on the 2x16 tooth grid), one FDI number for a single tooth, 0 for
    /// none. Primary teeth share the grid cells of permanent teeth 1-5.
    /// </summary>
    public static class DexTeeth
    {
        /// <summary>
        /// Maps each tooth to its grid cell and packs the bounding box of those cells into one
        /// number. For example, teeth 11 and 21 sit at (7,0) and (8,0), giving 1121; teeth 18 and
        /// 48 sit at (0,0) and (0,1), giving 1848.
        /// </summary>
        public static int GetDexTeeth(DBTeeth teeth)
        {
            if (teeth == null)
                return 0;
            // Numbers outside the FDI ranges have no cell and are dropped.
            var points = teeth.InternationalTeeth.Select(GetPointFromTooth).Where(p => p.HasValue).Select(p => p.Value).ToArray();
            if (points.Length == 0)
                return 0;
            // When every valid tooth falls in one cell, the first valid number is returned as
            // given, so a primary 51 stays 51.
            if (points.Length == 1 || points.All(p => p == points[0]))
                return teeth.InternationalTeeth.First(t => GetPointFromTooth(t).HasValue);

            // Any number in quadrants 5–8 makes box corners with tooth number 1–5 come back as
            // primary teeth; corners at 6–8 stay permanent, since primary teeth have no such
            // positions.
            bool primary = teeth.InternationalTeeth.Any(t => t / 10 >= 5 && t / 10 <= 8);
            var topLeft = new Point(points.Min(p => p.X), points.Min(p => p.Y));
            var bottomRight = new Point(points.Max(p => p.X), points.Max(p => p.Y));
            return GetNumberFromPoint(topLeft, primary) * 100 + GetNumberFromPoint(bottomRight, primary);
        }

        /// <summary>
        /// Unpacks a number from GetDexTeeth into every tooth inside the box and replaces the whole
        /// tooth array.
        /// </summary>
        public static void SetDexTeeth(DBTeeth teeth, int dexTeeth)
        {
            var first = GetPointFromTooth(dexTeeth / 100);
            var second = GetPointFromTooth(dexTeeth % 100);
            var result = new List<int>();
            // An invalid or zero hundreds part with a valid remainder is a single tooth, e.g. 11
            // gives [11].
            if (!first.HasValue && second.HasValue)
            {
                result.Add(dexTeeth % 100);
            }
            else if (first.HasValue && second.HasValue)
            {
                int tooth1 = dexTeeth / 100, tooth2 = dexTeeth % 100;
                bool primary = (tooth1 / 10 >= 5 && tooth1 / 10 <= 8) || (tooth2 / 10 >= 5 && tooth2 / 10 <= 8);
                // Fills the box row by row, upper jaw first and left to right within a row: 1121
                // gives [11, 21] and 1848 gives [18, 48].
                for (int y = Math.Min(first.Value.Y, second.Value.Y); y <= Math.Max(first.Value.Y, second.Value.Y); y++)
                    for (int x = Math.Min(first.Value.X, second.Value.X); x <= Math.Max(first.Value.X, second.Value.X); x++)
                        result.Add(GetNumberFromPoint(new Point(x, y), primary));
            }
            // Any other value, such as 0 or 1100 (valid first corner, invalid second), leaves an
            // empty array.
            teeth.InternationalTeeth = result.ToArray();
        }

        /// <summary>
        /// Row 0 is the upper jaw and row 1 the lower. Columns 0–7 run from tooth 8 to tooth 1 of
        /// quadrants 1 and 4, and columns 8–15 from tooth 1 to tooth 8 of quadrants 2 and 3.
        /// Primary teeth 1–5 reuse columns 7–3 and 8–12, so 55 lands at (3,0) and 61 at (8,0).
        /// </summary>
        private static Point? GetPointFromTooth(int tooth)
        {
            int index = tooth % 10;
            switch (tooth / 10)
            {
                case 1: return index >= 1 && index <= 8 ? new Point(18 - tooth, 0) : (Point?)null;
                case 2: return index >= 1 && index <= 8 ? new Point(tooth - 21 + 8, 0) : (Point?)null;
                case 3: return index >= 1 && index <= 8 ? new Point(tooth - 31 + 8, 1) : (Point?)null;
                case 4: return index >= 1 && index <= 8 ? new Point(48 - tooth, 1) : (Point?)null;
                case 5: return index >= 1 && index <= 5 ? new Point(55 - tooth + 3, 0) : (Point?)null;
                case 6: return index >= 1 && index <= 5 ? new Point(tooth - 61 + 8, 0) : (Point?)null;
                case 7: return index >= 1 && index <= 5 ? new Point(tooth - 71 + 8, 1) : (Point?)null;
                case 8: return index >= 1 && index <= 5 ? new Point(85 - tooth + 3, 1) : (Point?)null;
                default: return null;
            }
        }

        private static int GetNumberFromPoint(Point point, bool usingPrimary)
        {
            // Inverts the column: column 7 and column 8 both give number 1, and columns 0 and 15
            // give 8. For a primary lookup, quadrant 10 becomes 50 and so on, so (3,0) gives 10 +
            // 5 + 40 = 55.
            int number = point.X > 7 ? point.X - 7 : 8 - point.X;
            int quad = point.X > 7 ? (point.Y == 0 ? 20 : 30) : (point.Y == 0 ? 10 : 40);
            if (usingPrimary && number < 6)
                quad += 40;
            return quad + number;
        }
    }

    /// <summary>
    /// File extensions of the image formats. Extensions are kept without the dot.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>
        /// Keys are lowercase and have no dot. Several spellings can map to one format, but
        /// GetExtension returns only the first one listed.
        /// </summary>
        private static readonly Dictionary<string, FileFormat> Formats = new Dictionary<string, FileFormat>
        {
            { "dex", FileFormat.Dex }, { "dcm", FileFormat.Dicom }, { "dicom", FileFormat.Dicom },
            { "tif", FileFormat.Tif }, { "tiff", FileFormat.Tif }, { "jpg", FileFormat.Jpg }, { "jpeg", FileFormat.Jpg },
            { "png", FileFormat.Png }, { "bmp", FileFormat.Bmp }
        };

        public static string GetExtension(this FileFormat format)
        {
            switch (format)
            {
                case FileFormat.Dex: return "dex";
                case FileFormat.Dicom: return "dcm";
                case FileFormat.Tif: return "tif";
                case FileFormat.Jpg: return "jpg";
                case FileFormat.Png: return "png";
                case FileFormat.Bmp: return "bmp";
                // Unknown and any unlisted format give an empty string.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// The format of a file name, a path or a bare extension ("x.jpeg", ".jpg", "jpg").
        /// </summary>
        public static FileFormat GetFormat(this string path)
        {
            if (string.IsNullOrEmpty(path))
                return FileFormat.Unknown;
            // Path.GetExtension returns "" for a bare "jpg", so the whole input is then tried as
            // the extension.
            string extension = Path.GetExtension(path);
            if (string.IsNullOrEmpty(extension))
                extension = path;
            FileFormat format;
            return Formats.TryGetValue(extension.TrimStart('.').ToLowerInvariant(), out format) ? format : FileFormat.Unknown;
        }

        public static FileFormat GetFormat(this IAssociatedImage image)
        {
            return image.GetExtension().GetFormat();
        }

        /// <summary>
        /// The extension under which a file of this name is stored, or "" for a format the store
        /// does not keep.
        /// </summary>
        public static string GetInternalExtension(string path)
        {
            // Only the extension part is passed on, so a bare "jpg" or a name with no extension
            // gives "", while "scan.JPEG" gives "jpg".
            return GetExtension(GetFormat(Path.GetExtension(path)));
        }
    }

    /// <summary>
    /// Spreads files into folders of 256 ids: the folder name is the id without its low byte, as
    /// six hex digits.
    /// </summary>
    public class SubPathFromIntID
    {
        public SubPathFromIntID(int id)
        {
            ID = id;
        }

        public int ID { get; set; }

        public string SubPath
        {
            // The cast to uint keeps negative ids from sign-extending. Id 0x12345 gives "000123",
            // ids 0–255 all share "000000", and -1 gives "ffffff".
            get { return ((uint)ID >> 8).ToString("x6", CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>
    /// Dates and times as the image formats write them: yyyyMMdd and HHmmss.
    /// </summary>
    public static class DateTimeUtil
    {
        private static readonly string[] DateFormats = { "yyyyMMdd", "yyyy.MM.dd", "yyyy-MM-dd" };
        /// <summary>
        /// The FFFFFF part accepts zero to six fraction digits.
        /// </summary>
        private static readonly string[] TimeFormats = { "HHmmss.FFFFFF", "HHmmss", "HHmm", "HH", "HH:mm:ss.FFFFFF", "HH:mm:ss", "HH:mm" };

        public static bool TryParseDate(string date, out DateTime result)
        {
            // A null or blank date is turned into an empty string, which no format matches, so
            // false is returned.
            return DateTime.TryParseExact((date ?? string.Empty).Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }

        /// <summary>A missing time gives midnight of the date.</summary>
        public static bool TryParseDateTime(string date, string time, out DateTime result)
        {
            if (!TryParseDate(date, out result))
                return false;
            // The exact date formats carry no time, so result is already at midnight here.
            if (string.IsNullOrEmpty(time) || time.Trim().Length == 0)
                return true;
            DateTime timeOfDay;
            // When the time fails to parse, result still holds the parsed date even though false
            // is returned.
            if (!DateTime.TryParseExact(time.Trim(), TimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out timeOfDay))
                return false;
            // A time-only parse fills in a date of its own, so only TimeOfDay is kept. For
            // example, "1430" adds 14:30:00 to the date.
            result = result.Add(timeOfDay.TimeOfDay);
            return true;
        }

        public static string FormatDate(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : string.Empty;
        }

        public static string FormatDate(DBDate date)
        {
            // The DateTime constructor throws if the year, month or day is out of range.
            return FormatDate(new DateTime(date.Year, date.Month, date.Day));
        }

        public static string FormatTime(DateTime? time)
        {
            // Writes a 24-hour time with seconds and drops any fraction.
            return time.HasValue ? time.Value.ToString("HHmmss", CultureInfo.InvariantCulture) : string.Empty;
        }
    }

    public static class ImageSecurityHash
    {
        /// <summary>
        /// SHA-1 of the stream's content as lowercase hex; null when there is no stream.
        /// </summary>
        public static string CalcSHA1(Stream stream)
        {
            if (stream == null)
                return null;
            using (var sha1 = SHA1.Create())
            {
                // Reads from the stream's current position to its end and leaves the stream there,
                // without closing it.
                var hash = sha1.ComputeHash(stream);
                var text = new StringBuilder(hash.Length * 2);
                // The 20-byte digest becomes 40 hex characters, two per byte.
                foreach (var b in hash)
                    text.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                return text.ToString();
            }
        }
    }

    /// <summary>
    /// Runs the enclosed block with the invariant culture on this thread.
    /// </summary>
    public sealed class ThreadTempInvariantCulture : IDisposable
    {
        private readonly CultureInfo _culture;
        private readonly CultureInfo _uiCulture;

        /// <summary>
        /// Saves both cultures before switching so Dispose can restore them. Because both steps act
        /// on Thread.CurrentThread, the object must be disposed on the thread that created it,
        /// normally by creating it in a using block.
        /// </summary>
        public ThreadTempInvariantCulture()
        {
            _culture = Thread.CurrentThread.CurrentCulture;
            _uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }
    }
}
