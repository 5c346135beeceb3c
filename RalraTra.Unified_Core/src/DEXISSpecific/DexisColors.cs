using System.Drawing;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    /// <summary>
    /// Fixed colours used across the DEXIS user interface.
    /// </summary>
    public class DexisColors
    {
        /// <summary>
        /// Don't change this.  It is a literal DEXIS servicemark color definition.
        /// </summary>
        public static readonly Color DexisGreen = Color.FromArgb(0, 88, 64);

        /// <summary>
        /// These two are mutable statics, so a change made anywhere applies to every later reader.
        /// </summary>
        public static Color DexisBackColor = Color.FromArgb(224, 224, 224);

        public static Color DexisToolbarBackColor = Color.FromArgb(216, 216, 216);
    }
}
