using System;
using System.Drawing;

using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// this class provides the methods necessary to maintain the dental
    /// specific data that is contained in the private tag fields.
    /// </summary>
    public static class PrivateTags
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrivateTags));

        #region XBdEntryXRay - 6005_1001 - Notes

        /// <summary>
        /// decode the array of bytes in notes to a string containing Description and Annotations
        /// </summary>
        /// <param name="data">notes field</param>
        /// <param name="imageValues">Image Descriptions object</param>
        public static void ParseAnnotations(string data, TwoDImageValues imageValues)
        {
            // create the unmanaged memory for the arguments
            IntPtr ptrDescription = System.Runtime.InteropServices.Marshal.AllocHGlobal(10240);
            // Both buffers are 10240 bytes, and the same size is passed to the scanner as the
            // limit for each output.
            IntPtr ptrAnnotations = System.Runtime.InteropServices.Marshal.AllocHGlobal(10240);

            // Every failure inside the scan is logged and swallowed, so on error imageValues keeps
            // its previous Description and Annotations; the finally block frees both buffers on
            // every path.
            try
            {
                // decode the notes tag
                XfileMethods.XfileScanNotesTag(data, ptrDescription, 10240,
                                               ptrAnnotations,
                                               10240);

                // convert the unmanaged memory to CLS strings in the C# domain
                imageValues.Description = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptrDescription);
                // PtrToStringAnsi reads up to the first null byte, so the scanner must
                // null-terminate each output within its buffer.
                imageValues.Annotations = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptrAnnotations);
            }
            catch (Exception ex)
            {
                Log.Error("XfileMethods.XfileScanNotesTag failed", ex);
            }
            finally
            {
                // release the unmanaged memory back to the operating system
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrDescription);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrAnnotations);
            }
        }

        /// <summary>
        /// encode the string representation of the notes
        /// </summary>
        /// <param name="imageValues">Image Descriptions object</param>
        /// <returns>String formatted to an array of bytes for the notes field</returns>
        public static string SerializeAnnotations(TwoDImageValues imageValues)
        {
            // create the unmanaged memory to marshal over the input arguments
            IntPtr ptrDest = System.Runtime.InteropServices.Marshal.AllocHGlobal(10240);

            // convert the C# strings to the byte arrays to marshal
            var description = imageValues.Description ?? string.Empty;
            // Null description or annotations become empty strings so the native encoder always
            // gets a valid string.
            var annotations = imageValues.Annotations ?? string.Empty;

            // The 10240-byte size passed to the encoder must match the allocation above.
            try
            {
                // encode the notes tag
                XfileMethods.XfileMakeNotesTag(ptrDest, 10240, description,
                                               annotations);

                //convert the unmanaged memory to a CLS string
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptrDest);
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("description({0}) and annotations ({1})", description, annotations), ex);
                // Callers get an empty notes string on failure rather than an exception, and the
                // input text is logged with the error.
                return string.Empty;
            }
            finally
            {
                // release the unmanaged memory back to the operating system
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrDest);
            }
        }
        #endregion

        #region XBdEntryXRayImageSettings - 6005_1002 - OriLux

        /// <summary>
        /// decode the array of bytes in oriLux to a RalraTra.DataLayer.Orientation
        /// </summary>
        /// <param name="data">oriLux</param>
        /// <param name="imageValues">Image Descriptions object</param>
        public static void ParseImageSettings(string data, TwoDImageValues imageValues)
        {
            // The defaults below stay in place for any field the scanner leaves untouched through
            // its ref arguments.
            try {
                // create known default values
                var rvalue = OrientationHelper.ToInt(SydaviaOrientation.OK_Left);
                int lx = 0;
                int ly = 0;
                // 255 is the upper display limit for 8-bit data, with 0 as the lower limit.
                int ux = 255; // 8-bit display by default
                int uy = 255;
                // 128 is the middle of a 0 to 255 range, used as the default for hue and
                // saturation.
                int hue = 128;
                int sat = 128;

                // parse out of the data
                XfileMethods.XfileScanOriLuxTag(data, ref rvalue, ref lx, ref ly, ref ux, ref uy, ref hue, ref sat);

                // convert the C++ type to the C# enum
                imageValues.TotalRotation = OrientationHelper.ToOrientation(rvalue);
                // The values are copied only after the scan returns, so an exception leaves
                // imageValues unchanged.
                imageValues.Lx = lx;
                imageValues.Ly = ly;
                imageValues.Ux = ux;
                imageValues.Uy = uy;
                imageValues.Hue = hue;
                imageValues.Sat = sat;
            }
            catch (Exception ex) {
                Log.Error("XfileMethods.XfileScanOriLuxTag failed", ex);
            }
        }

        /// <summary>
        /// encode the RalraTra.DataLayer.Orientation to an oriLux string
        /// </summary>
        /// <param name="imageValues">Image Descriptions object</param>
        /// <returns></returns>
        public static string SerializeImageSettings(TwoDImageValues imageValues)
        {
            // The 1024-byte result buffer is not passed to the encoder as a size, so the encoded
            // tag must fit within it.
            var ptrResult = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);
            try {
                // The orientation enum is converted back to the integer form used by the native
                // tag, the reverse of ParseImageSettings.
                int rotation = OrientationHelper.ToInt(imageValues.TotalRotation);
                XfileMethods.XfileMakeOriLuxTag(ptrResult, rotation, imageValues.Lx, imageValues.Ly, imageValues.Ux,
                                        imageValues.Uy, imageValues.Hue, imageValues.Sat);
                //convert the unmanaged memory to a CLS string
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptrResult);
            }
            catch (Exception ex) {
                Log.Error("XfileMethods.XfileMakeOriLuxTag failed", ex);
                // An empty string is returned on failure so callers can still store the tag.
                return string.Empty;
            }
            finally {
                // release the unmanaged memory back to the operating system
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrResult);
            }
        }
        #endregion

        #region XBdEntryXRayParams - 6005_1003

        /// <summary>
        /// decode the array of bytes in imageParameters to the application properties
        /// </summary>
        /// <param name="imageParameters">Source system ASCII field</param>
        /// <param name="imageValues">Image Descriptions object</param>
        public static void ParseImageParameters(string imageParameters, TwoDImageValues imageValues)
        {
            // create the unmanaged memory for the arguments
            IntPtr manufacturer = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);
            IntPtr modelName = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);
            IntPtr serialNumber = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);
            IntPtr firmwareVersion = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);
            IntPtr softwareVersion = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);
            // Six 1024-byte buffers are allocated for the scanner's string outputs and released
            // together in the finally block.
            IntPtr imageValuesUnmangedPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);

            try
            {
                // Exposure values start at zero so that "all zero" can later mean no exposure data
                // was present.
                int kvp = 0;
                int ma = 0;
                int ms = 0;
                int dap = 0;

                // decode the notes tag
                bool setOccurred = XfileMethods.XfileTryScanParamsTag(imageParameters, manufacturer, modelName, serialNumber, firmwareVersion,
                                                                      softwareVersion,
                                                                      imageValuesUnmangedPtr,
                                                                      ref kvp, ref ma, ref ms, ref dap);

                // The raw parameter string is always kept as SourceSystem, whether or not the scan
                // succeeds.
                imageValues.SourceSystem = imageParameters;

                if (setOccurred)
                {
                    // convert the unmanaged memory to CLS strings in the C# domain
                    if (imageValues.Device == null)
                        imageValues.Device = new DBDevice();

                    // Manufacturer and model are filled only when empty, so values already set on
                    // the device are kept; the serial and version fields are always overwritten.
                    if (string.IsNullOrEmpty(imageValues.Device.Manufacturer))
                        imageValues.Device.Manufacturer = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(manufacturer);

                    if (string.IsNullOrEmpty(imageValues.Device.ModelName))
                        imageValues.Device.ModelName = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(modelName);

                    imageValues.Device.SerialNumber = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(serialNumber);
                    imageValues.Device.FirmwareVersion = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(firmwareVersion);
                    imageValues.Device.SoftwareVersion = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(softwareVersion);
                    var imgVals = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(imageValuesUnmangedPtr);

                    if (!string.IsNullOrEmpty(imgVals))
                    {
                        // The three-part form is "min max (.gamma)", for example "0 4095 (.45)",
                        // which gives RawMin 0, RawMax 4095 and RawGamma 0.45.
                        var rxRange3 = new System.Text.RegularExpressions.Regex(@"(\d+)\s+(\d+)\s+\((\.\d+)\)");
                        var rxRange2 = new System.Text.RegularExpressions.Regex(@"(\d+)\s+(\d+)");

                        // The three-part pattern is tried first, because the two-part pattern also
                        // matches its leading "min max".
                        var matches3 = rxRange3.Match(imgVals);
                        var matches2 = rxRange2.Match(imgVals);
                        if (matches3.Success)
                        {
                            // A value above 65535 makes Convert.ToUInt16 throw; the error is
                            // logged here and ImageParams is left unchanged.
                            try
                            {
                                // Parse Integer and Gamma
                                imageValues.ImageParams = new ImageParams
                                                {
                                                    RawMin = Convert.ToUInt16(matches3.Groups[1].Value),
                                                    RawMax = Convert.ToUInt16(matches3.Groups[2].Value),
                                                    RawGamma = Convert.ToDouble(matches3.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture)
                                                };
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Problem parsing image values (" + imgVals + ")", ex);
                            }
                        }
                        else if (matches2.Success)
                        {
                            try
                            {
                                // Parse integer values
                                imageValues.ImageParams = new ImageParams
                                {
                                    RawMin = Convert.ToUInt16(matches2.Groups[1].Value),
                                    RawMax = Convert.ToUInt16(matches2.Groups[2].Value)
                                };
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Problem parsing image values (" + imgVals + ")", ex);
                            }
                        }
                        else Log.Info("imgVals = " + imgVals);
                    }

                    // An exposure object is created or updated only when at least one exposure
                    // value is non-zero.
                    if (kvp != 0 || ma != 0 || ms != 0 || dap != 0)
                    {
                        if (imageValues.Exposure == null)
                            imageValues.Exposure = new DBExposure();

                        imageValues.Exposure.PeakKilovoltage = kvp;
                        imageValues.Exposure.Milliamps = ma;
                        imageValues.Exposure.Milliseconds = ms;
                        imageValues.Exposure.DAP = dap;
                    }
                }
                else
                {

                    //Not all systems use the param tag, if param tag is missing, change the meaning of the SourceSystem.
                    //Incoming devices may split up the SourceSystem by field and place some of them in different parameters based on ALT.
                    //This updates so that our code can read it from either location and set the manufactuer appropriately.
                    if (string.IsNullOrEmpty(imageParameters) == false)
                    {
                        // When the params tag cannot be scanned, the whole raw string is used as
                        // the manufacturer name.
                        if (imageValues.Device == null)
                            imageValues.Device = new DBDevice();

                        imageValues.Device.Manufacturer = imageParameters;

                        Log.Info("Failed to parse image parameters = " + imageParameters);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("XfileMethods.XfileTryScanParamsTag failed", ex);
            }
            finally
            {
                // release the unmanaged memory back to the operating system
                System.Runtime.InteropServices.Marshal.FreeHGlobal(manufacturer);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(modelName);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(serialNumber);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(firmwareVersion);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(softwareVersion);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(imageValuesUnmangedPtr);
            }
        }

        /// <summary>
        /// encode the application properties to an array of bytes
        /// </summary>
        /// <param name="imageValues">Image Descriptions object</param>
        /// <returns>String fomatted to an array of bytes for the Source System ASCII field</returns>
        public static string SerializeImageParameters(TwoDImageValues imageValues)
        {
            // allocate some buffers for the arguments
            if (imageValues.Device == null) {
                // Without a device there is nothing to encode, so SourceSystem is cleared and the
                // empty string is returned.
                imageValues.SourceSystem = string.Empty;
                return imageValues.SourceSystem;
            }
            var ptrResult = System.Runtime.InteropServices.Marshal.AllocHGlobal(1024);

            // allow those values to be nulls
            var manufacturer = imageValues.Device.Manufacturer ?? string.Empty;
            var modelName = imageValues.Device.ModelName ?? string.Empty;
            var serialNumber = imageValues.Device.SerialNumber ?? string.Empty;
            var firmwareVersion = imageValues.Device.FirmwareVersion ?? string.Empty;
            var softwareVersion = imageValues.Device.SoftwareVersion ?? string.Empty;

            //Get values only if exposure exists
            var kvp = (imageValues.Exposure != null) ? imageValues.Exposure.PeakKilovoltage : 0;
            var ma = (imageValues.Exposure != null) ? imageValues.Exposure.Milliamps : 0;
            var ms = (imageValues.Exposure != null) ? imageValues.Exposure.Milliseconds : 0;
            var dap = (imageValues.Exposure != null) ? imageValues.Exposure.DAP : 0;

            string sImageValues = string.Empty;
            // Image values are written only when at least one of them is non-zero. Gamma uses
            // "#.00", so 0.45 is written as ".45", the form rxRange3 reads back.
            if (imageValues.ImageParams != null && (imageValues.ImageParams.RawMin != 0 || imageValues.ImageParams.RawMax != 0 || imageValues.ImageParams.RawGamma != 0))
                sImageValues = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} ({2:#.00})", imageValues.ImageParams.RawMin,
                                                                   imageValues.ImageParams.RawMax,
                                                                   imageValues.ImageParams.RawGamma);

            try {
                // encode the params tag
                XfileMethods.XfileMakeParamsTag(ptrResult, manufacturer, modelName, serialNumber, firmwareVersion,
                                        softwareVersion, sImageValues, (int)kvp, (int)ma, (int)ms, (int)dap);

                //convert the unmanaged memory to a CLS string
                imageValues.SourceSystem = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptrResult);
                return imageValues.SourceSystem;
            }
            catch (Exception ex) {
                Log.Error("XfileMethods.XfileMakeParamsTag failed", ex);
                imageValues.SourceSystem = string.Empty;
                return imageValues.SourceSystem;
            }
            finally {
                // release the unmanaged memory back to the operating system
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrResult);
            }
        }
        #endregion

        #region D6005_1004

        /// <summary>
        /// decode the array of bytes in toothNumber to an unsigned integer
        /// </summary>
        /// <param name="data">Unsigned Integer field</param>
        /// <param name="imageValues">Image Descriptions object</param>
        public static void ParseToothNumber(byte[] data, TwoDImageValues imageValues)
        {
            imageValues.Teeth = new DBTeeth();
            // The tooth mask is read from the first 4 bytes as a little-endian Int32, so data must
            // hold at least 4 bytes or this throws.
            DexTeeth.SetDexTeeth(imageValues.Teeth, BitConverter.ToInt32(data, 0));
        }

        /// <summary>
        /// encode the unsigned integer to an array of bytes
        /// </summary>
        /// <param name="imageValues">Image Descriptions object</param>
        /// <returns></returns>
        public static uint SerializeToothNumber(TwoDImageValues imageValues)
        {
            // Convert.ToUInt32 throws if GetDexTeeth returns a negative value.
            return Convert.ToUInt32(DexTeeth.GetDexTeeth(imageValues.Teeth));
        }
        #endregion

        #region XBdEntryXRayPixels 6005_1005

        /// <summary>
        /// matches a signature (CRC value in ASCII, prefixed with '!') to data bytes
        /// </summary>
        /// <param name="pixels">data bytes</param>
        /// <param name="numberOfBytes">number of data bytes</param>
        /// <param name="signature">signature string</param>
        public static bool MatchesCrcValue(byte[] pixels, int numberOfBytes, string signature)
        {
            // A missing signature counts as a mismatch, not an error.
            if (string.IsNullOrEmpty(signature))
                return false;

            try {
                if (signature.StartsWith("!") == false) {
                    Log.ErrorFormat("malformed signature: [{0}], missing '!'", signature);
                    return false;
                }

                ushort crcInput;

                // The text after '!' must parse as a ushort, for example "!51234" gives 51234; a
                // value above 65535 fails to parse.
                if (ushort.TryParse(signature.Remove(0, 1), out crcInput))
                     return XfileMethods.XfileMatchesCrcValue(ref pixels[0], numberOfBytes, crcInput);

                Log.ErrorFormat("malformed signature: [{0}], failed to parse", signature);
                return false;
            }
            catch (Exception ex) {
                Log.Error("XfileMatchesCrcValue", ex);
                Log.ErrorFormat("XfileMatchesCrcValue through exception for signature [{0}]", signature);
                return false;
            }
        }

        /// <summary>
        /// computes a signature (CRC value in ASCII, prefixed with '!') for data bytes
        /// </summary>
        /// <param name="pixels">data bytes</param>
        /// <param name="numberOfBytes">number of data bytes</param>
        public static string ComputeCrcValue(byte[] pixels, int numberOfBytes)
        {
            try
            {
                // The signature is '!' followed by the decimal CRC, the format MatchesCrcValue
                // expects; an empty or null array gives an empty string.
                return string.Format("!{0}", XfileMethods.XfileCompCrcValue(ref pixels[0], numberOfBytes));
            }
            catch (Exception ex)
            {
                Log.Error("XfileCompCrcValue", ex);
                return string.Empty;
            }
        }
        #endregion
    }
}
