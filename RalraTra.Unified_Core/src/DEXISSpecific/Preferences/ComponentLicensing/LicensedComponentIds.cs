/*
 * String identifiers for licensable components, kept as constants so callers share one spelling.
 * Constant names and values don't always match, for example DexRay is "DEXray10", ThirdPartySensor
 * is "IO-Sensor" and DexCos is "DEXcosmetic", so search by value when tracing a stored identifier.
 */
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
    public static class LicensedComponentIds {
        public const string DexRay      = "DEXray10";
        public const string DexImage    = "DEXimage";
        public const string DexWrite    = "DEXwrite";
        public const string DexImplant  = "DEXimplant";
        public const string DexScan     = "DEXscan";
        public const string DexClaim    = "DEXclaim";
        public const string DexPan      = "DEXpan";
        public const string Dexpsp      = "DEXpsp";
        public const string ThirdPartySensor = "IO-Sensor";
        public const string DexSync     = "DEXsync";
        public const string DexNet      = "DEXnet";
        public const string DexSecurity = "DEXsecurity";
        public const string DexLink     = "DEXlink";
        public const string DexCos      = "DEXcosmetic";
        public const string DexCom      = "DEXcom";
        public const string DexComVa    = "DEXcomVA";
        public const string FiltButton  = "FiltButton";
    }
}
