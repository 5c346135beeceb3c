#pragma warning disable 1591

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
   {
   // matching originals (can't require DicomBang library)

   public class XLicenseInteropConstants
      {
      // match those in BangDicom64.h
      public const int Banglibstrlength = 256;     // characters plus null terminator
      /// <summary>
      /// Includes the MaskTrial bit 0x100; neither mask shares bits with MaskErroneous.
      /// </summary>
      public const int MaskLicensed = 0x300;
      public const int MaskTrial = 0x100;
      public const int MaskErroneous = 0xFCF8;
      }
   }

#pragma warning restore 1591
