using RalraTra.Dicom.VR;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// A DICOM person name ("Family^Given^Middle^Prefix^Suffix") that can tell whether it holds
    /// any name at all.
    /// </summary>
    public class DexPersonName : PersonName
    {
        public DexPersonName()
        {
        }

        public DexPersonName(string dicomName)
            : base(dicomName)
        {
        }

        /// <summary>
        /// True when every component is null, empty or blank.
        /// </summary>
        public bool IsEmpty()
        {
            return ToString().Length == 0;
        }
    }
}
