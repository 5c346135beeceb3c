namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Settings of the blend tool, stored in the "Blend" INI section.
    /// </summary>
    public class BlendSection : IniSectionBase
    {
        protected override string SectionName
        {
            get { return "Blend"; }
        }
    }
}
