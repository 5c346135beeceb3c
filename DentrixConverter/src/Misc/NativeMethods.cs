/*
 * Provides static helpers of two kinds: User32 menu imports with the position flag they take and
 * an IMG layout struct, and a set of Xdb, Xpat and Ximg wrappers. Each wrapper reads
 * Global._mDllType on every call and forwards its arguments unchanged to NativeMethodsBang when it
 * equals BangLib, otherwise to NativeMethodsDexis, returning that result as is. Any exception is
 * first written to Log with the method label and its full text. XdbInit, XdbClose and XpatClose
 * then swallow it, while every other wrapper rethrows it.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace DentrixConverter.Misc
{
    /// <summary>
    /// API's related to DexImage dll
    /// </summary>
    public static class NativeMethods
    {

        #region APIs Related to Close Button

        /// <summary>
        /// Sequential layout keeps the six fields in their declared order, so the struct can be
        /// exchanged field for field with a native structure of the same shape. Data is a bare
        /// IntPtr, so the struct neither owns nor keeps alive the memory it points to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IMG
        {
            public int Width;
            public int Height;
            public int BitsPerPixel;
            public int IsGray;
            public int WBys;
            public IntPtr Data;
        }

        /// <summary>
        /// The Win32 MF_BYPOSITION flag tells RemoveMenu that nPosition is a zero-based item
        /// position rather than a command id.
        /// </summary>
        public const int MfByposition = 0x400;


        /// <summary>
        /// Removes the item without destroying any submenu it holds. It returns nonzero on success
        /// and zero on failure.
        /// </summary>
        [DllImport("User32")]
        public static extern int RemoveMenu(IntPtr hMenu, int nPosition, int wFlags);

        /// <summary>
        /// With bRevert false it returns the window's system menu handle, which can then be
        /// changed. With true it resets the menu to the default and returns a null handle.
        /// </summary>
        [DllImport("User32")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        /// <summary>
        /// Despite the parameter name, this expects a menu handle, such as one from GetSystemMenu,
        /// and returns -1 on failure. The last item's position is this count minus one.
        /// </summary>
        [DllImport("User32")]
        public static extern int GetMenuItemCount(IntPtr hWnd);
        #endregion

        #region DexisAPI.DLL

        /// <summary>
        /// Failures are only logged, so the caller goes on with no sign that initialisation failed
        /// apart from the log entry.
        /// </summary>
        public static void XdbInit(string HomePath, string User, string Code)
        {
            try
            {
                // The library is chosen anew on each call. Changing Global._mDllType after handles
                // were opened would send those handles to the other library, so the value must be
                // set before the first call and left alone.
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    NativeMethodsBang.XdbInit(HomePath, User, Code);
                }
                else
                {
                    NativeMethodsDexis.XdbInit(HomePath, User, Code);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XdbInit()-" + ex.ToString());
            }
        }


        /// <summary>
        /// Mode is passed through untouched. The handle comes back exactly as the selected library
        /// returned it, and this wrapper does not check it for zero.
        /// </summary>
        public static IntPtr XdbOpen(StringBuilder iniFilePath, uint Mode)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XdbOpen(iniFilePath, Mode);
                }
                else
                {
                    return NativeMethodsDexis.XdbOpen(iniFilePath, Mode);
                }
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the same exception with its original stack trace, after
                // the full text has been logged.
                Log.Write("At XdbOpen()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Errors are swallowed after logging, so a failed close does not stop the caller's cleanup
        /// from going on.
        /// </summary>
        public static void XdbClose(IntPtr Xdb)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    NativeMethodsBang.XdbClose(Xdb);
                }
                else
                {
                    NativeMethodsDexis.XdbClose(Xdb);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XdbClose()-" + ex.ToString());
            }
        }

        /// <summary>
        /// Gender and Result are passed by reference, so whatever the selected library writes to
        /// them lands in the caller's variables. The StringBuilder arguments are handed over as
        /// given.
        /// </summary>
        public static IntPtr XpatOpen(IntPtr Xdb, String PatId, StringBuilder Name, StringBuilder Dob, ref uint Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId, ref uint Result)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XpatOpen(Xdb, PatId, Name, Dob, ref Gender, Ssn, ProviderId, ReferrerId, ref Result);
                }
                else
                {
                    return NativeMethodsDexis.XpatOpen(Xdb, PatId, Name, Dob, ref Gender, Ssn, ProviderId, ReferrerId, ref Result);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XpatOpen()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Takes the same arguments in the same order as XpatOpen and forwards them to the selected
        /// library's update call.
        /// </summary>
        public static IntPtr XpatUpdate(IntPtr Xdb, String PatId, StringBuilder Name, StringBuilder Dob, ref uint Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId, ref uint Result)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XpatUpdate(Xdb, PatId, Name, Dob, ref Gender, Ssn, ProviderId, ReferrerId, ref Result);
                }
                else
                {
                    return NativeMethodsDexis.XpatUpdate(Xdb, PatId, Name, Dob, ref Gender, Ssn, ProviderId, ReferrerId, ref Result);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XpatOpen()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Like XdbClose, it logs and swallows errors instead of passing them on.
        /// </summary>
        public static void XpatClose(IntPtr Xpat)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    NativeMethodsBang.XpatClose(Xpat);
                }
                else
                {
                    NativeMethodsDexis.XpatClose(Xpat);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XpatClose()-" + ex.ToString());
            }
        }

        /// <summary>
        /// A false result from the library is returned unchanged and is not turned into an
        /// exception. Only a thrown exception is logged and rethrown.
        /// </summary>
        public static bool XdbTryGetPatientInfo(IntPtr Xdb, String PatId, StringBuilder Name, StringBuilder Dob, ref uint Gender, StringBuilder Ssn, StringBuilder ProviderId, StringBuilder ReferrerId)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XdbTryGetPatientInfo(Xdb, PatId, Name, Dob, ref Gender, Ssn, ProviderId, ReferrerId);
                }
                else
                {
                    return NativeMethodsDexis.XdbTryGetPatientInfo(Xdb, PatId, Name, Dob, ref Gender, Ssn, ProviderId, ReferrerId);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XdbTryGetPatientInfo()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// The numeric codes and the date and time strings go through without any range or format
        /// check here. Their meaning is set entirely by the selected library.
        /// </summary>
        public static bool XpatTryAddImageFile(IntPtr Xpat, string Path, int Compression, int Orientation, int Type, int Teeth, string Date, string Time, string Comment, string SourceSystem, StringBuilder ImageId)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XpatTryAddImageFile(Xpat, Path, Compression, Orientation, Type, Teeth, Date, Time, Comment, SourceSystem, ImageId);
                }
                else
                {
                    return NativeMethodsDexis.XpatTryAddImageFile(Xpat, Path, Compression, Orientation, Type, Teeth, Date, Time, Comment, SourceSystem, ImageId);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XpatTryAddImageFile()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Date, Time and SourceSystem are forwarded as given, and the library's answer is returned
        /// unchanged.
        /// </summary>
        public static bool XpatWasImageAdded(IntPtr Xpat, String Date, String Time, String SourceSystem)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XpatWasImageAdded(Xpat, Date, Time, SourceSystem);
                }
                else
                {
                    return NativeMethodsDexis.XpatWasImageAdded(Xpat, Date, Time, SourceSystem);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XpatWasImageAdded()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Xsize and Ysize travel separately from the Image pointer. Nothing here checks that they
        /// match the memory it points to, so the caller must keep them consistent.
        /// </summary>
        public static bool XpatTryAddImage(IntPtr Xpat, IntPtr Image, int Xsize, int Ysize, int Compression, int Orientation, int Type, int Teeth, String Date, String Time, String Comment, String SourceSystem, StringBuilder ImageId)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XpatTryAddImage(Xpat, Image, Xsize, Ysize, Compression, Orientation, Type, Teeth, Date, Time, Comment, SourceSystem, ImageId);
                }
                else
                {
                    return NativeMethodsDexis.XpatTryAddImage(Xpat, Image, Xsize, Ysize, Compression, Orientation, Type, Teeth, Date, Time, Comment, SourceSystem, ImageId);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XpatTryAddImage()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// BufLen is forwarded separately from IdBuf. This wrapper does not reconcile it with the
        /// builder's actual capacity, so the caller must supply a matching pair.
        /// </summary>
        public static int XdbListProviderIds(IntPtr Xdb, StringBuilder IdBuf, int BufLen)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XdbListProviderIds(Xdb, IdBuf, BufLen);
                }
                else
                {
                    return NativeMethodsDexis.XdbListProviderIds(Xdb, IdBuf, BufLen);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XdbListProviderIds()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Of the descriptive fields, only Name is a StringBuilder. Initials, LicenseNo and
        /// LogoPath are plain strings passed into the library.
        /// </summary>
        public static bool XdbTryGetProviderInfo(IntPtr Xdb, string ProviderID, StringBuilder Name, string Initials, string LicenseNo, string LogoPath)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XdbTryGetProviderInfo(Xdb, ProviderID, Name, Initials, LicenseNo, LogoPath);
                }
                else
                {
                    return NativeMethodsDexis.XdbTryGetProviderInfo(Xdb, ProviderID, Name, Initials, LicenseNo, LogoPath);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XpatTryAddImage()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Nothing is returned, so the only failure signal a caller gets is an exception, which is
        /// logged and rethrown.
        /// </summary>
        public static void XdbAddProvider(IntPtr Xdb, StringBuilder ProviderID)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    NativeMethodsBang.XdbAddProvider(Xdb, ProviderID);
                }
                else
                {
                    NativeMethodsDexis.XdbAddProvider(Xdb, ProviderID);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XdbListProviderIds()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// ProviderID and Name are StringBuilders here, whereas XdbTryGetProviderInfo takes
        /// ProviderID as a plain string.
        /// </summary>
        public static void XdbSetProviderInfo(IntPtr Xdb, StringBuilder ProviderID, StringBuilder Name, string Initials, string LicenseNo, string LogoPath)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    NativeMethodsBang.XdbSetProviderInfo(Xdb, ProviderID, Name, Initials, LicenseNo, LogoPath);
                }
                else
                {
                    NativeMethodsDexis.XdbSetProviderInfo(Xdb, ProviderID, Name, Initials, LicenseNo, LogoPath);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XdbSetProviderInfo()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// ImageId is passed as a StringBuilder, the same type XpatTryAddImage and
        /// XpatTryAddImageFile take for their ImageId argument.
        /// </summary>
        public static IntPtr XimgOpen(IntPtr Xpat, StringBuilder ImageId)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XimgOpen(Xpat, ImageId);
                }
                else
                {
                    return NativeMethodsDexis.XimgOpen(Xpat, ImageId);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XimgOpen()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// A false result is returned as is, and only exceptions reach the log.
        /// </summary>
        public static bool XimgTryAddAudioFile(IntPtr Ximg, string srcFilename)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    return NativeMethodsBang.XimgTryAddAudioFile(Ximg, srcFilename);
                }
                else
                {
                    return NativeMethodsDexis.XimgTryAddAudioFile(Ximg, srcFilename);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XimgTryAddAudioFile()-" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Unlike XdbClose and XpatClose, this close method rethrows after logging, so callers must
        /// be ready for an exception during cleanup.
        /// </summary>
        public static void XimgClose(IntPtr Ximg)
        {
            try
            {
                if (Global._mDllType == Constants.eDllType.BangLib)
                {
                    NativeMethodsBang.XimgClose(Ximg);
                }
                else
                {
                    NativeMethodsDexis.XimgClose(Ximg);
                }
            }
            catch (Exception ex)
            {
                Log.Write("At XimgOpen()-" + ex.ToString());
                throw;
            }
        }
        #endregion
    }


}
