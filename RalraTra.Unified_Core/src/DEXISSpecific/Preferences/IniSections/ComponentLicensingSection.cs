/*
 * Reads and writes a per-component hide flag in the ComponentLicensing section of the application
 * INI file, keyed by each component's Id, through the Win32 private-profile functions.
 */
using System.Text;

using RalraTra.Unified_Core.WinAPI;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    public class ComponentLicensingSection : IniSectionBase
    {
        protected override string SectionName {get { return "ComponentLicensing"; }}

        public void GetHideComponent(LicensedComponent[] components)
        {
            foreach (var component in components)
            {
                var returnString = new StringBuilder(256);
                var defaultString = string.Empty;
                var entryValue = component.Id;

                Kernel32.GetPrivateProfileString(SectionName, entryValue, defaultString, returnString, (uint)returnString.Capacity, ApplicationIniFile);
                bool hideComponent;

                // A missing key yields the empty default, and text other than true or false in any
                // case fails to parse, so HideComponent then keeps its current value.
                if(bool.TryParse(returnString.ToString(),out hideComponent))
                {
                    component.HideComponent = hideComponent;
                }
            }
        }

        public void SetHideComponent(LicensedComponent[] components)
        {
            foreach (var component in components)
            {
                // Components with no flag set are skipped, leaving their INI entries untouched; a
                // set flag is written as True or False, which the reader parses back.
                if (component.HideComponent != null)
                {
                    string concatenatedString = component.HideComponent.Value.ToString();
                    Kernel32.WritePrivateProfileString(SectionName, component.Id, concatenatedString, ApplicationIniFile);
                }
            }
        }
    }
}
