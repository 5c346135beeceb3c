/*
 * Wraps a native licensing library. A lazily created single instance initialises the library once
 * and keeps the mask it returns. Each component call passes a pinned 256-byte buffer that the
 * native side fills with an expiry date, and Test turns the returned mode into Full, Trial or None
 * by XOR with the mask and the component name. Practice name and phone are read the same way; if a
 * read fails, a validated default is stored and the value is read again.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
    public class XLicenseWrapper
    {
        /// <summary>
        /// Size of every pinned byte buffer handed to native calls, so strings read back are at
        /// most this many ASCII bytes.
        /// </summary>
        private const int BufferSize = 256;

        /// <summary>
        /// Value returned by native initialisation; Test XORs it into every returned mode before
        /// checking flags.
        /// </summary>
        private readonly int _mask;
        private static XLicenseWrapper instance;

        private static readonly object LockObject = new object();
        private XLicenseWrapper(string homePath, string dataPath)
        {
            _mask = XLicenseInterop.XlicenseInit(homePath, @"BANG", @"1622841084", dataPath);
        }

        public static bool ValidatePracticeName(string name)
        {
            return !string.IsNullOrEmpty(name) && !(name.Length < 4);
        }

        public static bool ValidatePhoneDigits(string phone)
        {
            if (string.IsNullOrEmpty(phone))
               return false;

            // Counts only digits, so spaces and punctuation are ignored: "(555) 123-4567" gives
            // 10.
            int numberOfDigit = phone.Count(char.IsDigit);

            // only USA has 10 digits in the phone number
            // the rest of countries has minimum 1 digit
            int expectedNumberOfdigits = string.Compare(CultureInfo.CurrentCulture.Name, @"en-US")==0 ? 10 : 1;

            // only USA has to validate number of digits
            // because other countries may don't have any restrictions for number of digits
            if (expectedNumberOfdigits == 10 && numberOfDigit != expectedNumberOfdigits)
               return false;

            if (numberOfDigit < expectedNumberOfdigits)
               return false;

            return true;
        }

        /// <summary>
        /// Double-checked lock creates the instance once; paths passed on later calls are ignored,
        /// so the first caller's paths decide initialisation.
        /// </summary>
        public static XLicenseWrapper Instance(string homePath, string dataPath)
        {
            if(instance==null)
            {
                lock (LockObject)
                {
                    if (instance==null)
                    {
                        instance = new XLicenseWrapper(homePath,dataPath);
                    }
                }
            }
            return instance;
        }

        public LicenseStatus RegisterComponent(string name, ref DateTime? expires, string code)
        {
            // Zero-filled buffer carries an optional expiry into the native call as eight ASCII
            // digits in yyyyMMdd order followed by zeros; without a value it starts blank.
            byte[] expirationDate = new byte[BufferSize];
            if (expires.HasValue)
            {
                var shortDateString = expires.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                var bytes = Encoding.ASCII.GetBytes(shortDateString);
                Array.Copy(bytes, expirationDate, bytes.Length);
            }

            // Pinning stops the array from moving while native code writes through its address;
            // the handle is freed right after the call, and the array is then read as an ordinary
            // managed array.
            GCHandle h = GCHandle.Alloc(expirationDate, GCHandleType.Pinned);

            int maskedMode = XLicenseInterop.XlicenseRegisterComponent(name, h.AddrOfPinnedObject(), code);
            h.Free();
            // expires is overwritten with whatever the native side left in the buffer, or null if
            // that is blank or not a valid yyyyMMdd date.
            expires = ParseDate(expirationDate);
            return Test(name, maskedMode);
        }

        public LicenseStatus TestComponent(string name, out DateTime? expires)
        {
            byte[] expirationDate = new byte[BufferSize];
            GCHandle h = GCHandle.Alloc(expirationDate, GCHandleType.Pinned);
            var maskedMode = XLicenseInterop.XlicenseTestComponent(name, h.AddrOfPinnedObject());
            h.Free();
            expires = ParseDate(expirationDate);
            var licenseStatus = Test(name, maskedMode);
            return licenseStatus;
        }

        public LicenseStatus UseComponent(string name, out DateTime? expires)
        {
            byte[] expirationDate = new byte[BufferSize];
            GCHandle h = GCHandle.Alloc(expirationDate, GCHandleType.Pinned);
            var maskedMode = XLicenseInterop.XlicenseUseComponent(name, h.AddrOfPinnedObject());
            h.Free();
            expires = ParseDate(expirationDate);
            return Test(name, maskedMode);
        }


        public string GetPracticePhone(string defaultPhone)
        {
            byte[] phone = new byte[BufferSize];
            GCHandle h = GCHandle.Alloc(phone, GCHandleType.Pinned);
            // On failure the default is stored only if it passes ValidatePhoneDigits, then read
            // again; the second result is not checked, so an untouched buffer yields an empty
            // string.
            if (!XLicenseInterop.XlicenseTryGetPracticePhone(h.AddrOfPinnedObject()))
            {
                SetPracticePhone(defaultPhone);
                XLicenseInterop.XlicenseTryGetPracticePhone(h.AddrOfPinnedObject());
            }
            h.Free();
            return GetString(phone);
        }

        public void SetPracticePhone(string phone)
        {
            if (ValidatePhoneDigits(phone))
            {
                XLicenseInterop.XlicenseSetPracticePhone(phone);
            }
        }

        public string GetPracticeName(string defaultName)
        {
            byte[] practiceName = new byte[BufferSize];

            GCHandle h = GCHandle.Alloc(practiceName, GCHandleType.Pinned);
            if (!XLicenseInterop.XlicenseTryGetPracticeName(h.AddrOfPinnedObject()))
            {
                SetPracticeName(defaultName);
                // Same fallback as the phone, except that a default shorter than four characters
                // is never stored.
                XLicenseInterop.XlicenseTryGetPracticeName(h.AddrOfPinnedObject());
            }
            h.Free();
            return GetString(practiceName);
        }

        public void SetPracticeName(string name)
        {
            if (ValidatePracticeName(name))
            {
                XLicenseInterop.XlicenseSetPracticeName(name);
            }
        }

        private static DateTime? ParseDate(byte[] rawDateValue)
        {
            var shortDateString = GetString(rawDateValue);
            if (string.IsNullOrEmpty(shortDateString))
                return null;

            DateTime? result = null;
            DateTime parsedDate;
            if (
                DateTime.TryParseExact(shortDateString, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None,
                                       out parsedDate))
            {
                result = parsedDate;
            }

            return result;
        }

        private static string GetString(byte[] bytes)
        {
            // Zero bytes become spaces and are trimmed, so the padding after the text disappears
            // and an all-zero buffer gives an empty string.
            return Encoding.ASCII.GetString(bytes).Replace('\0', ' ').Trim();
        }

        private LicenseStatus Test(string name, int maskedMode)
        {
            // name must encode to at least four ASCII bytes, or ToInt16 at offset 2 throws; the
            // two shorts are read in machine byte order.
            var nameBytes = Encoding.ASCII.GetBytes(name);
            short id = BitConverter.ToInt16(nameBytes, 0);
            short id2 = BitConverter.ToInt16(nameBytes, 2);

            // XOR with both name halves and the mask gives the mode bits that the checks below
            // test.
            var demandedMode = maskedMode ^ id ^ id2 ^ _mask;
            const int ctLicensedFlags = 0x300;
            const int ctTrialFlag = 0x100;
            const int ctDemandedFlags = 0xFCF8;
            // Full needs both bits of 0x300 and none of 0xFCF8: 0x300 gives Full, 0x100 gives
            // Trial, 0x200 alone gives None, and 0x308 gives None because 0x8 lies in 0xFCF8.
            if ((demandedMode & ctLicensedFlags) == ctLicensedFlags &&
                    (demandedMode & ctDemandedFlags) == 0)
                return LicenseStatus.Full;
            if ((demandedMode & ctTrialFlag) == ctTrialFlag && (demandedMode & ctDemandedFlags) == 0)
                return LicenseStatus.Trial;
            return LicenseStatus.None;
        }
    }
}
