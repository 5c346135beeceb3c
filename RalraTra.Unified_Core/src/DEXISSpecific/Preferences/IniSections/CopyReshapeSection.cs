namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// Settings of the copy and reshape tool, stored in the "Copy Reshape" INI section.
    /// </summary>
    public class CopyReshapeSection : IniSectionBase
    {
        protected override string SectionName
        {
            get { return "Copy Reshape"; }
        }
    }
}
