namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Settings of the X-ray series, stored in the "Series" INI section.
    /// </summary>
    public class SeriesSection : IniSectionBase
    {
        protected override string SectionName
        {
            get { return "Series"; }
        }
    }
}
