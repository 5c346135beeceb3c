#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using RalraTra.Logging_Core;
using RalraTra.Unified_Core.WinAPI;

#endregion

namespace RalraTra.Unified_Core
{
    public static class Utility
    {
        #region init

        #endregion

        #region public

        #region tooth/dextooth

        public static string GetTeethStringFromDexTeeth(int dexTeeth, bool fdiNotation)
        {
            Rectangle rectTeeth = GetRectangleFromTeeth(dexTeeth);

            if (rectTeeth == Rectangle.Empty)
            {
                return string.Empty;
            }
            
            // A 1x1 rectangle is a single tooth. A wider one is a range whose opposite corners are
            // mapped back to tooth numbers.
            if (rectTeeth.Size == new Size(1, 1))
            {
                //single tooth
                int tooth = GetNumberFromPoint(rectTeeth.Location, TeethContainPrimary(dexTeeth));
                return fdiNotation ? tooth.ToString(CultureInfo.InvariantCulture) : GetUSToothStringFromFDITooth(tooth);
            }
            //teeth
            int tooth1 = GetNumberFromPoint(rectTeeth.Location, TeethContainPrimary(dexTeeth));
            // Bottom-right cell of the rectangle. For example, location (2,0) with size (4,1)
            // gives (5,0).
            int tooth2 = GetNumberFromPoint(new Point(rectTeeth.Left + rectTeeth.Width - 1, rectTeeth.Top + rectTeeth.Height - 1), TeethContainPrimary(dexTeeth));

            if (fdiNotation)
            {
                // lower FDI number first
                if (tooth1 > tooth2)
                {
                    int temp = tooth1;
                    tooth1 = tooth2;
                    tooth2 = temp;
                }

                return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", tooth1, tooth2);
            }

            
            // the NHANES specification for generating a ToothRange is to enter the range from highest to lowest
            // but that only really applies when you are dealing with primaries. When you are drawing permanents, the
            // range should be lower tooth number first
            if (TeethContainPrimary(tooth1) && !TeethContainPrimary(tooth2))
            {
                // if only the first tooth is primary, put the permanent tooth first
                int temp = tooth1;
                tooth1 = tooth2;
                tooth2 = temp;
            }
            // Only ranges of all-permanent or all-primary teeth are reordered by quadrant. A mixed
            // range keeps the permanent tooth first, from the swap above.
            if (!TeethContainPrimary(tooth1) && !TeethContainPrimary(tooth2) ||
                 TeethContainPrimary(tooth1) && TeethContainPrimary(tooth2))
            {
                // we're dealing with similar teeth
                int tempTooth = 0;
                int quad1 = 0;
                int quad2 = 0;

                // convert the tooth to the regular FDI number, and lose the primary designation if it has it
                // eg 55 is 15, 66 is 26, etc
                quad1 = tooth1 / 10;
                quad2 = tooth2 / 10;
                // Primary quadrants 5-8 map onto permanent quadrants 1-4. For example, 75 gives 7
                // - 4 = 3.
                if (quad1 > 4)
                {
                    quad1 -= 4;
                }
                if (quad2 > 4)
                {
                    quad2 -= 4;
                }

                // if both teeth are in the lower quadrants, swap them
                if ((quad1 == 3 || quad1 == 4) && (quad2 == 3 || quad2 == 4))
                {
                    tempTooth = tooth1;
                    tooth1 = tooth2;
                    tooth2 = tempTooth;
                }
                
            }
            return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", GetUSToothStringFromFDITooth(tooth1), GetUSToothStringFromFDITooth(tooth2));
        }

        /// <summary>
        /// Takes either a two-tooth dexTeeth or a single FDI number. A single number below 100 has
        /// tooth1 = 0, so only tooth2 decides the result.
        /// </summary>
        public static bool TeethContainPrimary(int dexTeeth)
        {
            int tooth1;
            int tooth2;
            SeperateDexTeeth(dexTeeth, out tooth1, out tooth2);

            int quad1 = tooth1 / 10;
            int quad2 = tooth2 / 10;

            return (quad1 >= 5 && quad1 <= 8) || (quad2 >= 5 && quad2 <= 8);
        }

        /// <summary>
        /// dexTeeth packs two FDI numbers as first*100 + second, for example 1121 means 11 and 21.
        /// A value under 100 holds one tooth, stored in the low part. The result is normalised so
        /// that Location is the top-left grid cell and Size counts cells inclusively.
        /// </summary>
        public static Rectangle GetRectangleFromTeeth(int dexTeeth)
        {
            Rectangle rect = Rectangle.Empty;
            Point? pt1 = GetPointFromTooth(dexTeeth/100);
            Point? pt2 = GetPointFromTooth(dexTeeth%100);
            // Also covers the case where the low half is invalid but the high half is valid: pt2
            // is null and pt1 is not, and that falls through every branch to return Empty.
            if (!pt1.HasValue && !pt2.HasValue)
            { //no teeth
                rect = Rectangle.Empty;
            }
            else if (!pt1.HasValue)
            { //1 tooth
                rect = new Rectangle(pt2.Value, new Size(1, 1));
            }
            else if (pt2.HasValue)
            { //2 teeth
                // The points lie on opposite diagonals, so their Y values are exchanged. The pair
                // then becomes the top-left and bottom-right corners of the same box.
                if (pt1.Value.X < pt2.Value.X && pt1.Value.Y > pt2.Value.Y || pt1.Value.X > pt2.Value.X && pt1.Value.Y < pt2.Value.Y)
                {
                    int temp;
                    temp = pt1.Value.Y;
                    pt1 = new Point(pt1.Value.X, pt2.Value.Y);
                    pt2 = new Point(pt2.Value.X, temp);
                }
                if (pt1.Value.X > pt2.Value.X || pt1.Value.Y > pt2.Value.Y)
                {
                    Point? tPt = pt1;
                    pt1 = pt2;
                    pt2 = tPt;
                }
                // Adds 1 because both corners are included. Teeth at columns 2 and 5 give a width
                // of 4.
                rect = new Rectangle(pt1.Value, new Size(pt2.Value.X - pt1.Value.X + 1, pt2.Value.Y - pt1.Value.Y + 1));
            }
            return rect;
        }

        /// <summary>
        /// Grid columns 0-7 hold quadrants 1/4 and columns 8-15 hold quadrants 2/3. Row 0 is upper
        /// and row 1 is lower. Primary teeth share the columns of permanent teeth 1-5. Examples: 18
        /// gives (0,0), 21 gives (8,0), 55 gives (3,0), 61 gives (8,0).
        /// </summary>
        public static Point? GetPointFromTooth(int tooth)
        {
            // given an FDI tooth number, return a point on our grid
            // where our grid represents a smaller layout, and collapses primary teeth into the spaces between permanent teeth
            // (ie the view becomes a 2x16 grid that holds the primaries in the spaces of the permanents)
            switch (tooth / 10)
            {
                case 1:
                    // The index is not range-checked here. A number like 10 or 19 gives a column
                    // outside 0-15.
                    return new Point(18 - tooth, 0);
                case 2:
                    return new Point(tooth - 21 + 8, 0);
                case 3:
                    return new Point((tooth - 31) + 8, 1);
                case 4:
                    return new Point(48 - tooth, 1);
                case 5:
                    return new Point(55 - tooth + 3, 0);
                case 6:
                    return new Point((tooth - 61) + 5 + 3, 0);
                case 7:
                    return new Point((tooth - 71) + 5 + 3, 1);
                case 8:
                    return new Point(85 - tooth + 3, 1);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Inverse of GetPointFromTooth. usingPrimary maps positions 1-5 to primary quadrants 5-8.
        /// For example, (3,0) with usingPrimary gives 5 + 50 = 55, and without it gives 15.
        /// </summary>
        public static int GetNumberFromPoint(Point coord, bool usingPrimary)
        {
            // given a point on a 2x16 grid that collapses primary teeth to the space between permanent teeth
            // we should return an FDI tooth number that represents the equivalent of that point
            int quad;
            int number;

            if (coord.X > 7)
            {
                // it's in quadrant 2 or 3
                number = coord.X - 7;
                quad = coord.Y == 0 ? 20 : 30;
            }
            else
            {
                // it's in quadrant 1 or 4
                number = 8 - coord.X;
                quad = coord.Y == 0 ? 10 : 40;
            }

            if (usingPrimary && number < 6)
            {
                // the number is in the primary range
                quad += 40;
            }

            return number + quad;
        }

        /// <summary>
        /// Returns a packed dexTeeth: "11-21" gives 1121, and a single tooth gives just its FDI
        /// number. Any parse or range failure, including null input, gives 0. A third part after a
        /// second '-' is ignored.
        /// </summary>
        public static int GetDexTeethFromTeethString(string teethString, bool fdiNotation)
        {
            try
            {
                if (teethString.Contains("-") == false)
                {
                    // this should parse and return a single tooth dexteeth

                    return fdiNotation ? int.Parse(teethString, CultureInfo.InvariantCulture) : GetFDIToothFromUSToothString(teethString);
                }

                string[] parsedTeethString = teethString.Split('-');
                return fdiNotation ? int.Parse(parsedTeethString[0], CultureInfo.InvariantCulture) * 100 + int.Parse(parsedTeethString[1], CultureInfo.InvariantCulture) :
                                     GetFDIToothFromUSToothString(parsedTeethString[0]) * 100 + GetFDIToothFromUSToothString(parsedTeethString[1]);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns empty for numbers that fail ValidateTooth. Permanent teeth map to 1-32 and
        /// primary teeth to A-T, following the US arch order. For example, 18 gives "1" and 38
        /// gives "17".
        /// </summary>
        public static string GetUSToothStringFromFDITooth(int fdiTooth)
        {
            if (!ValidateTooth(fdiTooth))
            {
                return string.Empty;
            }

            int quad;
            int index;
            string usTooth;

            GetFDIQuadIndex(fdiTooth, out quad, out index);

            switch (quad)
            {
                case 1: //permanent upper right
                    // Quadrant 1 runs from the midline outward, while US numbers run from the
                    // patient's right. 11 gives 8 and 18 gives 1.
                    usTooth = (9 - index).ToString(CultureInfo.InvariantCulture);
                    break;
                case 2: //permanent upper left
                    usTooth = (8 + index).ToString(CultureInfo.InvariantCulture);
                    break;
                case 3: //permanent lower left
                    usTooth = (25 - index).ToString(CultureInfo.InvariantCulture);
                    break;
                case 4: //permanent lower right
                    usTooth = (24 + index).ToString(CultureInfo.InvariantCulture);
                    break;
                case 5: //primary upper right
                    switch (index)
                    {
                        case 5: usTooth = "A"; break;
                        case 4: usTooth = "B"; break;
                        case 3: usTooth = "C"; break;
                        case 2: usTooth = "D"; break;
                        case 1: usTooth = "E"; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    break;
                case 6: //primary upper left
                    switch (index)
                    {
                        case 1: usTooth = "F"; break;
                        case 2: usTooth = "G"; break;
                        case 3: usTooth = "H"; break;
                        case 4: usTooth = "I"; break;
                        case 5: usTooth = "J"; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    break;
                case 7: //primary lower left
                    switch (index)
                    {
                        case 5: usTooth = "K"; break;
                        case 4: usTooth = "L"; break;
                        case 3: usTooth = "M"; break;
                        case 2: usTooth = "N"; break;
                        case 1: usTooth = "O"; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    break;
                case 8: //primary lower right
                    switch (index)
                    {
                        case 1: usTooth = "P"; break;
                        case 2: usTooth = "Q"; break;
                        case 3: usTooth = "R"; break;
                        case 4: usTooth = "S"; break;
                        case 5: usTooth = "T"; break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return usTooth;
        }

        /// <summary>
        /// Inverse of GetUSToothStringFromFDITooth. Throws on empty input, numbers outside 1-32,
        /// and letters outside A-T in either case.
        /// </summary>
        public static int GetFDIToothFromUSToothString(string toothString)
        {
            if (string.IsNullOrEmpty(toothString))
            {
                throw new ArgumentException();
            }

            // First, try to parse it as a number.
            int number;
            int fdiTooth;
            if (int.TryParse(toothString, out number))
            {
                // We parsed it, so it's a permanent tooth.
                if (number < 1 || number > 32)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (number >= 1 && number <= 8)
                {
                    // For example, US 1 gives 18 and US 8 gives 11.
                    fdiTooth = 10 + 1 + (8 - number);
                }
                else if (number >= 9 && number <= 16)
                {
                    fdiTooth = 20 + 1 + (number - 9);
                }
                else if (number >= 17 && number <= 24)
                {
                    // For example, US 17 gives 38 and US 24 gives 31.
                    fdiTooth = 30 + 1 + (24 - number);
                }
                else
                {
                    fdiTooth = 40 + 1 + (number - 25);
                }
            }
            else
            {
                // It's a primary tooth.
                switch (toothString.ToUpper(CultureInfo.InvariantCulture))
                {
                    case "A":
                        fdiTooth = 51 + 4;
                        break;
                    case "B":
                        fdiTooth = 51 + 3;
                        break;
                    case "C":
                        fdiTooth = 51 + 2;
                        break;
                    case "D":
                        fdiTooth = 51 + 1;
                        break;
                    case "E":
                        fdiTooth = 51;
                        break;
                    case "F":
                        fdiTooth = 61;
                        break;
                    case "G":
                        fdiTooth = 61 + 1;
                        break;
                    case "H":
                        fdiTooth = 61 + 2;
                        break;
                    case "I":
                        fdiTooth = 61 + 3;
                        break;
                    case "J":
                        fdiTooth = 61 + 4;
                        break;
                    case "K":
                        fdiTooth = 71 + 4;
                        break;
                    case "L":
                        fdiTooth = 71 + 3;
                        break;
                    case "M":
                        fdiTooth = 71 + 2;
                        break;
                    case "N":
                        fdiTooth = 71 + 1;
                        break;
                    case "O":
                        fdiTooth = 71;
                        break;
                    case "P":
                        fdiTooth = 81;
                        break;
                    case "Q":
                        fdiTooth = 81 + 1;
                        break;
                    case "R":
                        fdiTooth = 81 + 2;
                        break;
                    case "S":
                        fdiTooth = 81 + 3;
                        break;
                    case "T":
                        fdiTooth = 81 + 4;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return fdiTooth;
        }

        public static void SeperateDexTeeth(int dexTeeth, out int tooth1, out int tooth2)
        {
            tooth1 = dexTeeth / 100;
            tooth2 = dexTeeth % 100;
        }

        public static void GetFDIQuadIndex(int fdiTooth, out int quad, out int index)
        {
            quad = fdiTooth / 10;
            index = fdiTooth % 10;
        }

        /// <summary>
        /// Permanent quadrants 1-4 allow indexes 1-8. Primary quadrants 5-8 allow 1-5. The range
        /// check 11-85 blocks values like 86.
        /// </summary>
        public static bool ValidateTooth(int fdiTooth)
        {
            if (fdiTooth < 11 || fdiTooth > 85)
            {
                return false;
            }

            int quad;
            int index;
            GetFDIQuadIndex(fdiTooth, out quad, out index);

            if (quad < 5)
            {
                return index > 0 && index < 9;
            }
            else
            {
                return index > 0 && index < 6;
            }
        }

        #endregion tooth/dextooth

        #region strings

        public static string CapitalizeFirstLetter(string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Uses the current culture for the first character.
            return char.ToUpper(text[0]) + text.Substring(1);
        }

        #endregion strings

        #region misc

        public static void SafeDispose(IDisposable o)
        {
            if (o != null)
            {
                o.Dispose();
            }
        }

        public static void SafeRelease(object o)
        {
            if (o != null)
            {
                Marshal.ReleaseComObject(o);
            }
        }

        /// <summary>
        /// Throws if the enum member has no DescriptionAttribute or the value is not a defined
        /// member.
        /// </summary>
        public static string GetEnumDescription(object value)
        {
            Type type = value.GetType();
            FieldInfo fi = type.GetField(Enum.GetName(type, value));
            // Get the stringvalue attributes
            DescriptionAttribute[] attrs = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Return the first if there was a match.
            return attrs[0].Description;
        }

        public static StringCollection GetInstalledCultures()
        {
            // en-US is always listed first, since the neutral resources are in the main assembly.
            StringCollection cultures = new StringCollection {"en-US"};
            // Assigned so the variable is set before the loop. It is overwritten for each
            // directory.
            CultureInfo tempCulture = new CultureInfo(string.Empty);

            foreach (string resourceDir in Directory.GetDirectories(Application.StartupPath))
            {
                try
                {
                    DirectoryInfo resourcesPath = new DirectoryInfo(resourceDir);
                    // Throws for a folder name that is not a culture. The empty catch then skips
                    // that folder.
                    tempCulture = CultureInfo.GetCultureInfo(resourcesPath.Name);
                    // does it have a resource folder
                    if (resourcesPath.GetFiles(Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".resources.dll").Length > 0)
                    {
                        cultures.Add(resourcesPath.Name);
                        Log.Info(string.Format(" Found Culture: {0} [{1}]", tempCulture.DisplayName, tempCulture.Name));
                    }
                }

                catch
                {}
            }
            return cultures;
        }


        /// <summary>
        /// Gets the Enum value for the specified string description, if there is no enum associated with this description, an exception is thrown.
        /// </summary>
        /// <param name="description">string to convert in to an enum value</param>
        /// <param name="enumType">type of enum to convert into</param>
        /// <returns>enum value if description is correctly formed string</returns>
        public static object GetEnumValue(string description, Type enumType)
        {
            string[] names = Enum.GetNames(enumType);

            foreach (string name in names)
                if (GetEnumDescription((Enum) Enum.Parse(enumType, name)).Equals(description))
                {
                    return Enum.Parse(enumType, name);
                }
            // if we get here, we couldn't find a match
            throw new ArgumentException("The string is not a description or value of the specified enum.");
        }


        #endregion

        #region image loading

        public static Bitmap LoadExternalBitmapResource(string assemblyName, string resourceName)
        {
            var assembly = Assembly.Load(assemblyName);
            // Manifest resource names are prefixed with the assembly name here. The resource must
            // sit under that root namespace.
            return new Bitmap(assembly.GetManifestResourceStream(string.Format("{0}.{1}", assemblyName, resourceName)));
        }

        /// <summary>
        /// Returns null for pixel formats not in the switch, such as 32bppRgb or 32bppPArgb, after
        /// releasing the lock. The pixels are copied by BitmapSource.Create, so unlocking
        /// afterwards is fine.
        /// </summary>
        public static BitmapSource ToBitmapSource(Bitmap bmp)
        {
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            System.Drawing.Imaging.BitmapData bitmapData = bmp.LockBits(rect, ImageLockMode.ReadOnly, bmp.PixelFormat);
            System.Windows.Media.PixelFormat pixelFormat;
            bool isIndexed = false;

            switch (bmp.PixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                    pixelFormat = System.Windows.Media.PixelFormats.Indexed1;
                    isIndexed = true;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                    pixelFormat = System.Windows.Media.PixelFormats.Indexed4;
                    isIndexed = true;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                    pixelFormat = System.Windows.Media.PixelFormats.Indexed8;
                    isIndexed = true;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    pixelFormat = System.Windows.Media.PixelFormats.Bgr24;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                    pixelFormat = System.Windows.Media.PixelFormats.Gray16;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    // GDI+ Format32bppArgb is straight alpha but is tagged here as premultiplied.
                    pixelFormat = System.Windows.Media.PixelFormats.Pbgra32;
                    break;
                default:
                    bmp.UnlockBits(bitmapData);
                    return null;
            }

            System.Windows.Media.Imaging.BitmapPalette palette = null;

            if (isIndexed)
            {
                List<System.Windows.Media.Color> convertedColorPalette = new List<System.Windows.Media.Color>();
                System.Drawing.Color[] colorPalette = bmp.Palette.Entries;
                foreach (System.Drawing.Color c in colorPalette)
                {
                    convertedColorPalette.Add(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
                }
                palette = new System.Windows.Media.Imaging.BitmapPalette(convertedColorPalette);
            }
            // Uses Stride and not Width*bytes, because GDI+ rows are padded to 4 bytes.
            int nBufferSize = bmp.Height * bitmapData.Stride;

            System.Windows.Media.Imaging.BitmapSource img = System.Windows.Media.Imaging.BitmapSource.Create(bmp.Width, bmp.Height, 96, 96, pixelFormat, palette, bitmapData.Scan0, nBufferSize, bitmapData.Stride);
            bmp.UnlockBits(bitmapData);

            return img;
        }

        static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Copies the pixels into a fresh bitmap and disposes the loaded one. The returned image
        /// therefore does not hold the file open, unlike new Bitmap(filename).
        /// </summary>
        public static Bitmap LoadBitmapFromFile(string filename)
        {
            using (Bitmap loadedImage = new Bitmap(filename))
            {
                // Create a new bitmap that is compatible with the original bitmap
                Bitmap newImage = new Bitmap(loadedImage.Width, loadedImage.Height, loadedImage.PixelFormat);

                // Copying the palette is only supported for indexed pixel formats (ARGB is not).
                if (loadedImage.Palette.Entries.Length > 0)
                    newImage.Palette = loadedImage.Palette;

                // Copy the image line by line from the original image to the new image.
                // NOTE: The original image top is always equal to the new image top.
                BitmapData dataSource = loadedImage.LockBits(new Rectangle(Point.Empty, loadedImage.Size),
                                                             ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                BitmapData dataDest = newImage.LockBits(new Rectangle(Point.Empty, newImage.Size), ImageLockMode.ReadWrite,
                                                        newImage.PixelFormat);

                unsafe
                {
                    byte* pimgSource = (byte*)dataSource.Scan0;
                    byte* pimgDest = (byte*)dataDest.Scan0;

                    // Both bitmaps have the same size and format, so the strides match and a
                    // whole-stride copy of each row stays within bounds.
                    for (int cnt = 0; cnt < dataSource.Height; cnt++, pimgSource += dataSource.Stride, pimgDest += dataDest.Stride)
                        Kernel32.MoveMemory(new IntPtr(pimgDest), new IntPtr(pimgSource), dataSource.Stride);
                }

                loadedImage.UnlockBits(dataSource);
                newImage.UnlockBits(dataDest);

                return newImage;
            }
        }

        public static Cursor LoadCursorFromFile(string filename)
        {
            IntPtr cursorHandle = IntPtr.Zero;

            cursorHandle = User32.LoadCursorFromFile(filename);

            if (cursorHandle != IntPtr.Zero)
                return new Cursor(cursorHandle);

            return null;
        }

        #endregion

        #region gfx related functions

        #region ui

        /// <summary>
        /// Steps of 750 px on the larger side, 40 points per step, capped at 280. For example,
        /// 2000x1000 gives 120.
        /// </summary>
        public static float GetAnnotationFontSize(int imageWidth, int imageHeight)
        {
            //What we are actually doing here is determining the font we need so that it is comfortable
            //to read when the image is displayed at Fit size.
            float value = 0f;

            if (imageWidth > 4500 || imageHeight > 4500)
            {
                value = 280;
            }
            else if (imageWidth > 3750 || imageHeight > 3750)
            {
                value = 240;
            }
            else if (imageWidth > 3000 || imageHeight > 3000)
            {
                value = 200;
            }
            else if (imageWidth > 2250 || imageHeight > 2250)
            {
                value = 160;
            }
            else if (imageWidth > 1500 || imageHeight > 1500)
            {
                value = 120;
            }
            else if (imageWidth > 750 || imageHeight > 750)
            {
                value = 80;
            }
            else
            {
                value = 40;
            }
            return value;
        }

        public static void SetInitialBoundsAndWindowState(Form form, Rectangle bounds, FormWindowState formWindowState)
        {
            // Empty bounds with a Normal state means nothing was saved, so the form is centred.
            if (bounds == Rectangle.Empty && formWindowState == FormWindowState.Normal)
            {
                form.StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                if (formWindowState == FormWindowState.Minimized)
                {
                    //a minimized form confuses the restore bounds logic
                    //a minimized form can only ever come up in its normal state
                    //So set it to normal state.
                    formWindowState = FormWindowState.Normal;
                }

                //Only set the bounds when not maximized
                if (formWindowState == FormWindowState.Normal)
                {
                    if (Screen.AllScreens.Any(t => t.WorkingArea.Contains(bounds)))
                    {
                        //At least one display contains the saved bounds, so its okay to restore them
                        form.Bounds = bounds;
                        form.WindowState = FormWindowState.Normal;
                    }
                    else
                    {
                        //The saved bounds are not visible on any display, so just center it on the primary display
                        form.StartPosition = FormStartPosition.CenterScreen;
                    }
                }
                else
                {
                    //Show the maximized form on the display that the saved bounds intersects.
                    Rectangle workingArea = Screen.PrimaryScreen.WorkingArea; //Set to primary just in case the bounds are not on any display
                    // Picks the first screen whose working area holds the centre of the saved
                    // bounds. Otherwise the form stays on the primary screen.
                    foreach (Screen screen in Screen.AllScreens.Where(t => t.WorkingArea.Contains(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2)))
                    {
                        workingArea = screen.WorkingArea;
                        break;
                    }
                    // Centres the form on the chosen screen before maximising, so it maximises on
                    // that display.
                    form.Location = new Point(workingArea.X + (workingArea.Width - form.Width) / 2, workingArea.Y + (workingArea.Height - form.Height) / 2); 
                    form.WindowState = FormWindowState.Maximized;
                }
            }
        }

        public static void SetRedraw(IntPtr handle, bool enable)
        {
            // WM_SETREDRAW wParam is 1 to enable and 0 to suspend painting. Calls should be
            // paired, or the window stays frozen.
            User32.SendMessage(handle, (uint)WindowMessages.WM_SETREDRAW, enable ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);

            if (enable)
            {
                //needed to fix the WPF redraw issues.
                User32.RedrawWindow(handle, IntPtr.Zero, IntPtr.Zero,
                                    User32.RedrawWindowFlags.Invalidate | User32.RedrawWindowFlags.Erase | User32.RedrawWindowFlags.AllChildren | User32.RedrawWindowFlags.Frame);
            }
        }

        // This is here because it isn't in SVG_preference
        public static void DrawGrid(PaintEventArgs e, Matrix transform, Color color)
        {
            //NOTE: The original code was overly complicated that would result in a
            //      GDI+ memory leak. This simplified version works better without the leak.

            const int gridSize = 100;
            const int lineLen = 25;

            // The points are consumed in pairs, one line per pair. The legend and the crosses must
            // therefore add an even count.
            List<PointF> pts = new List<PointF> {
                /* 0 crosshair */
                new PointF(10, 10), new PointF(10, 50), new PointF(12, 10), new PointF(12, 50),
                /* 4 horizontal line */
                new PointF(10, 10), new PointF(30, 10),
                /* 6 vertical line */
                new PointF(10, 12), new PointF(30, 12)
            };

            // Clip bounds are converted to image space by dividing by the scale terms, with
            // lineLen of slack. Y uses Elements[0] and X uses Elements[3], which match only under
            // uniform scaling. Translation is ignored.
            for (float py = e.ClipRectangle.Top / transform.Elements[0]; py <= (e.ClipRectangle.Bottom + lineLen) / transform.Elements[0]; py += gridSize)
                for (float px = e.ClipRectangle.Left / transform.Elements[3]; px <= (e.ClipRectangle.Right + lineLen) / transform.Elements[3]; px += gridSize)
                    pts.AddRange(new List<PointF> {
                        new PointF(px - lineLen, py),
                        new PointF(px + lineLen, py),
                        new PointF(px, py - lineLen),
                        new PointF(px, py + lineLen)
                    });

            // create transform data
            PointF[] pts2 = pts.ToArray();
            transform.TransformPoints(pts2);
            using (Pen pen = new Pen(color))
            {
                // Batches all points through one TransformPoints call and one pen.
                for (int i = 0; i + 1 < pts2.Length; i += 2)
                    e.Graphics.DrawLine(pen, pts2[i], pts2[i + 1]);
            }
        }

        #endregion

        #region math

        /// <summary>
        /// Wraps into [0, limit). For example, -30 with limit 360 gives 330, and 725 gives 5.
        /// </summary>
        public static double Normalize(this double angle, double limit)
        {
            angle -= Math.Floor(angle / limit) * limit;
            // Guards against floating-point rounding leaving a tiny negative remainder.
            return angle < 0 ? angle + limit : angle;
        }

        public static float Normalize(this float angle, double limit)
        {
            angle -= (float)(Math.Floor(angle / limit) * limit);
            return angle < 0 ? angle + (float)limit : angle;
        }

        /// <summary>
        /// Mirrors an angle across the X axis for a flipped Y direction. π/6 gives 11π/6, and 0
        /// stays 0.
        /// </summary>
        public static double SwapYAxis(this double angle)
        {
            return (2 * Math.PI - angle).Normalize(2 * Math.PI);
        }

        public static float SwapYAxis(this float angle)
        {
            return (2 * (float)Math.PI - angle).Normalize(2 * Math.PI);
        }

        public static double ToDegrees(this double angle)
        {
            return angle * 180 / Math.PI;
        }

        public static float ToDegrees(this float angle)
        {
            return (float)(angle * 180 / Math.PI);
        }

        public static double ToRadians(this double angle)
        {
            return angle * Math.PI / 180;
        }

        public static float ToRadians(this float angle)
        {
            return (float)(angle * Math.PI / 180);
        }

        /// <summary>
        /// Returns the angle at vertex b, in degrees, between rays b-a and b-c. Returns NaN when b
        /// coincides with a or c.
        /// </summary>
        public static double FindAngle(Point a, Point b, Point c)
        {
            // Law of cosines
            // cos(theta) = (b*b + c*c - a*a) / (2*b*c)
            // c*c = (x1 - x2)^2 + (y1 - y2)^2
            double temp_b = Math.Sqrt(Math.Pow((c.X - b.X), 2) + Math.Pow((c.Y - b.Y), 2));
            double temp_a = Math.Sqrt(Math.Pow((c.X - a.X), 2) + Math.Pow((c.Y - a.Y), 2));
            double temp_c = Math.Sqrt(Math.Pow((b.X - a.X), 2) + Math.Pow((b.Y - a.Y), 2));

            double theta = Math.Acos((Math.Pow(temp_b, 2) + Math.Pow(temp_c, 2) - Math.Pow(temp_a, 2)) / (2 * temp_b * temp_c));
            theta = theta * 180 / Math.PI;
            return theta;
        }

        public static float FindAngle(PointF a, PointF b, PointF c)
        {
            // Law of cosines
            // cos(theta) = (b*b + c*c - a*a) / (2*b*c)
            double temp_b = Math.Sqrt(Math.Pow((c.X - b.X), 2) + Math.Pow((c.Y - b.Y), 2));
            double temp_a = Math.Sqrt(Math.Pow((c.X - a.X), 2) + Math.Pow((c.Y - a.Y), 2));
            double temp_c = Math.Sqrt(Math.Pow((b.X - a.X), 2) + Math.Pow((b.Y - a.Y), 2));

            double theta = Math.Acos((Math.Pow(temp_b, 2) + Math.Pow(temp_c, 2) - Math.Pow(temp_a, 2)) / (2 * temp_b * temp_c));
            theta = theta * 180 / Math.PI;
            return (float)theta;
        }

        /// <summary>
        /// Signed cross product over |ab|². The sign tells which side of line a-b the point c lies
        /// on. Returns NaN when a equals b.
        /// </summary>
        public static double FindSide(PointF a, PointF b, PointF c)
        {
            //height the point is perpendicular from where the bisector between the two other points intersects the "bounding" line created by the two other points	
            return ((a.Y - c.Y) * (b.X - a.X) - (a.X - c.X) * (b.Y - a.Y)) /
                Math.Pow(Math.Sqrt(Math.Pow((b.X - a.X), 2) + Math.Pow((b.Y - a.Y), 2)), 2);
        }

        public static Rectangle PointsToRectangle(Point a, Point b)
        {
            //return a rectangle based off of 2 points	
            int x = Math.Min(a.X, b.X);
            int y = Math.Min(a.Y, b.Y);
            // Inclusive pixel bounds: (0,0) and (0,0) give a 1x1 rectangle. The float overload
            // below does not add 1.
            int width = Math.Abs(a.X - b.X) + 1; //account for zero based add 1 	
            int height = Math.Abs(a.Y - b.Y) + 1; //account for zero based add 1	
            return new Rectangle(x, y, width, height);
        }

        public static RectangleF PointsToRectangle(PointF a, PointF b)
        {
            //return a rectangle based off of 2 points	
            float x = Math.Min(a.X, b.X);
            float y = Math.Min(a.Y, b.Y);
            float width = Math.Abs(a.X - b.X);
            float height = Math.Abs(a.Y - b.Y);
            return new RectangleF(x, y, width, height);
        }

        public static Rectangle PointsToRectangle(Point a, Point b, Matrix m)
        {
            Point[] pts = new[] { a, b };
            // The transform may rotate or flip, so the rectangle is rebuilt from the mapped
            // points.
            m.TransformPoints(pts);
            return PointsToRectangle(pts[0], pts[1]);
        }

        public static RectangleF PointsToRectangle(PointF a, PointF b, Matrix m)
        {
            PointF[] pts = new[] { a, b };
            m.TransformPoints(pts);
            return PointsToRectangle(pts[0], pts[1]);
        }

        public static float Distance(this PointF p1, PointF p2)
        {
            float w = p2.X - p1.X;
            float h = p2.Y - p1.Y;
            return (float)Math.Sqrt(w * w + h * h);
        }

        public static float Distance(IEnumerable<PointF> points)
        {
            // Count() may enumerate the sequence an extra time.
            if (points.Count() < 2) return 0;

            float d = 0;
            IEnumerator<PointF> e = points.GetEnumerator();
            e.MoveNext();
            PointF p1 = e.Current;
            while (e.MoveNext())
            {
                PointF p2 = e.Current;
                d += Distance(p1, p2);
                p1 = p2;
            }
            return d;
        }

        /// <summary>
        /// Divides totalLength into n dash+gap pairs plus a closing dash, keeping the s2:s1 ratio.
        /// For example, length 100 with s1=10 and s2=5 gives n=6, ls1≈9.52 and ls2≈4.76. A
        /// totalLength shorter than s1+s2 gives n=0 and ls1=totalLength.
        /// </summary>
        public static float[] GetDashPattern(float totalLength, double s1, double s2)
        {
            int n = (int)(totalLength / (s1 + s2));
            double s = s2 / s1;
            double ls1 = totalLength / ((1 + s) * n + 1);
            double ls2 = s * ls1;

            // Exact float equality, so rounding can trip this in debug builds.
            Debug.Assert((float)(n * (ls1 + ls2) + ls1) == totalLength);

            return new float[] { (float)ls1, (float)ls2 };
        }

        public static RectangleF Bounds(IEnumerable<PointF> points)
        {
            IEnumerator<PointF> e = points.GetEnumerator();
            // Empty input gives an empty rectangle at the origin.
            if (!e.MoveNext()) return new RectangleF();
            PointF p = e.Current;
            float minX = p.X, maxX = p.X, minY = p.Y, maxY = p.Y;
            while (e.MoveNext())
            {
                p = e.Current;
                if (minX > p.X) minX = p.X;
                if (maxX < p.X) maxX = p.X;
                if (minY > p.Y) minY = p.Y;
                if (maxY < p.Y) maxY = p.Y;
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        public static PointF Center(IEnumerable<PointF> points)
        {
            IEnumerator<PointF> e = points.GetEnumerator();
            if (!e.MoveNext()) return new PointF();
            PointF p = e.Current;
            float minX = p.X, maxX = p.X, minY = p.Y, maxY = p.Y;
            while (e.MoveNext())
            {
                p = e.Current;
                if (minX > p.X) minX = p.X;
                if (maxX < p.X) maxX = p.X;
                if (minY > p.Y) minY = p.Y;
                if (maxY < p.Y) maxY = p.Y;
            }
            return new PointF((maxX - minX) / 2 + minX, (maxY - minY) / 2 + minY);
        }

        #endregion

        #region image calcs

        /// <summary>
        /// Returns the average blue channel scaled to 0-100 over the rounded selection. It returns
        /// false without reading pixels when the width or height rounds to 0. GetPixel throws if
        /// the selection goes past the image.
        /// </summary>
        public static bool GetAverageDensity(Bitmap image, RectangleF rectSelection, ref float averageDensity)
        {
            averageDensity = 0.0f;
            int imageWidth = (int)Math.Round(rectSelection.Width);
            int imageHeight = (int)Math.Round(rectSelection.Height);

            int x = (int)Math.Round(rectSelection.X);
            int y = (int)Math.Round(rectSelection.Y);

            int r, c;
            double total = 0.0;
            Color pixelColor;

            // Determine the size of the Region of Interest
            double size = imageWidth * imageHeight;

            // If there's no region of interest, return false
            if (size == 0)
            {
                return false;
            }

            // Loop through the image taking the average of all the pixel densities
            for (r = y; r < (y + imageHeight); r++)
            {
                for (c = x; c < (x + imageWidth); c++)
                {
                    pixelColor = image.GetPixel(c, r);

                    total += ((pixelColor.B * 100) / 255.0); //return the grey value
                }
            }

            averageDensity = (float)(total / size);
            return true;
        }

        #endregion

        #region windows specific

        /// <summary>
        /// call this to focus the window of the module that is already running
        /// </summary>
        /// <param name="windowCaption">the portion of the window caption that we are looking for</param>
        public static void ActivateRunningModule(string windowCaption)
        {
            // EnumWindows gives the callback no context, so the caption goes through a static
            // field. Concurrent calls would overwrite it.
            _windowCaption = windowCaption;
            User32.EnumWindowsProc wndEnd = new User32.EnumWindowsProc(EnumCallbackActivate);
            // The delegate lives for the whole synchronous EnumWindows call, so it is not
            // collected mid-enumeration.
            User32.EnumWindows(wndEnd, IntPtr.Zero);
        }

        // This was implemented specifically to handle the situation where we are opening
        // a new module, and want to give focus to an already running instance. In cases
        // where the module has multiple windows pop up, we don't just want to give focus
        // to the module that was running first. Really this function should only be used
        // to activate a new module, eg moving from Beagle to Havis.
        static int EnumCallbackActivate(IntPtr hWnd, IntPtr lParam)
        {
            int nLength = User32.GetWindowTextLength(hWnd);
            StringBuilder sbTitle = new StringBuilder(nLength + 1);
            User32.GetWindowText(hWnd, sbTitle, sbTitle.Capacity);

            // Case-sensitive, culture-dependent substring match. Every matching top-level window
            // is activated, not just the first.
            if (sbTitle.ToString().IndexOf(_windowCaption) != -1)
            {
                if (User32.IsIconic(hWnd))
                    User32.ShowWindowAsync(hWnd, (int)WindowShowStyle.Restore);
                else
                {
                    // Get the popup
                    IntPtr popup = User32.GetLastActivePopup(hWnd);

                    // GetLastActivePopup returns hWnd itself when there is no popup. The else
                    // branch covers only a zero result.
                    if (popup != IntPtr.Zero)
                    {
                        User32.SetForegroundWindow(popup);
                    }
                    else
                    {
                        User32.SetForegroundWindow(hWnd);
                    }
                }
            }

            //continue the loop
            return 1;
        }

        public static Bitmap DibToBmp(IntPtr dibPtr)
        {
            BITMAPINFOHEADER bi = (BITMAPINFOHEADER)Marshal.PtrToStructure(dibPtr, typeof(BITMAPINFOHEADER));
            if (bi.BitCount == 24 || bi.BitCount == 32)
            {
                // The pixel data starts right after the header.
                IntPtr bPtr = new IntPtr(dibPtr.ToInt64() + bi.Size);
                // Builds a bottom-up DIB with its stride rounded up to the 4-byte row padding of
                // a DIB.
                // The colour table is skipped, so only headers whose Size leads straight to the
                // pixels fit.
                Bitmap temp = new Bitmap(bi.Width, bi.Height, ((bi.Width * bi.BitCount + 31) / 32) * 4,
                    bi.BitCount == 24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppPArgb, bPtr);
                // Copies the pixels into a bitmap that owns its own memory. temp only wraps
                // dibPtr, so it has to be disposed before the caller frees the DIB.
                Bitmap bmp = new Bitmap(temp);
                // DIB rows run bottom to top. Rotate180FlipX is the same as a vertical flip, which
                // puts the first row at the top.
                bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                temp.Dispose();
                return bmp;
            }
            return null;
        }

        /// <summary>
        /// Wrap in using. Dispose restores the cursor captured when the object was built, so nested
        /// instances must unwind in order.
        /// </summary>
        public class BusyCursor : IDisposable
        {

            public static Cursor WaitCursor = Cursors.WaitCursor;
            private Cursor _oldCursor = null;

            public BusyCursor()
            {
                _oldCursor = Cursor.Current;
                Cursor.Current = WaitCursor;
            }

            public void Dispose()
            {
                Cursor.Current = _oldCursor;
            }
        }

        /// <summary>
        /// Pack = 2 mirrors the layout of the Win32 BITMAPINFOHEADER: 40 bytes, with BitCount at
        /// offset 14.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        class BITMAPINFOHEADER
        {
            public int Size = 0;
            public int Width = 0;
            public int Height = 0;
            public short Planes = 0;
            public short BitCount = 0;
            public int Compression = 0;
            public int SizeImage = 0;
            public int PelsPerMeterX = 0;
            public int PelsPerMeterY = 0;
            public int ClrUsed = 0;
            public int ClrImportant = 0;
        }
        #endregion

        #endregion gfx related functions

        #endregion 

        #region private
        private static readonly ILog Log = LogManager.GetLogger(typeof(Utility));
        // windowCaption ia used to enumerate windows so we can activate a different window
        private static string _windowCaption = string.Empty;
        #endregion
    }
}
