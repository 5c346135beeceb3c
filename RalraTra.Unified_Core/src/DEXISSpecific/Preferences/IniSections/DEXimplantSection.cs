   /*
    * Exposes two values of the "DEXimplant" INI section as typed properties whose accessors
    * delegate to the base ReadIniValue and WriteIniValue.
    */
   using System;
   using System.Configuration;

   namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
   {
      public class DEXimplantSection : IniSectionBase
      {
         [UserScopedSetting]
         [DefaultSettingValue("{00000000-0000-0000-0000-000000000000}")]
         public Guid LastSelectedImplantFamilyId
         {
            // The cast unboxes whatever ReadIniValue returns, so a stored object that is not a
            // Guid throws InvalidCastException.
            get => (Guid)ReadIniValue();
            set => WriteIniValue(value);
         }

         [DefaultSettingValue("")]
         public string LastCacheUpdateGuid
         {
            get => (string)ReadIniValue();
            set => WriteIniValue(value);
         }

         protected override string SectionName => "DEXimplant";
      }
   }
