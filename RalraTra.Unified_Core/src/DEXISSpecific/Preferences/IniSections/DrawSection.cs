namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Settings of the draw tool, stored in the "Draw" INI section.
    /// </summary>
    public class DrawSection : IniSectionBase
    {
        protected override string SectionName
        {
            get { return "Draw"; }
        }
    }
}
