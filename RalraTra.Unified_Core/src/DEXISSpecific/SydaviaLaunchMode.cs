/*
 * Launch-mode, filter and footswitch enums; INI defaults like IntraoralGray and SingleDownUp name
 * members here.
 */
namespace RalraTra.Unified_Core.DEXISSpecific {
    public enum SYDAVIALaunchMode { IntraoralGray, ExtraoralGray, IntraoralColor, ExtraoralColor, Overview };
    public enum FilterType { Default, DefaultHidden, Sydavia, SydaviaHidden };
	public enum FootswitchType { SingleDownUp, SingleDownOnly, DoubleMoveCapture, DoubleCaptureMove };
}
