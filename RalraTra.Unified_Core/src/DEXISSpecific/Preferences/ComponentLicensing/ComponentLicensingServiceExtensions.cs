/*
 * Gives ComponentLicensingService one shortcut method per licensable component, so callers need
 * not repeat the id strings. Every method passes a fixed component id to GetComponentById and
 * returns the LicensedComponent it gets back unchanged. No state is kept here, and the result for
 * an id with no match is whatever the service returns.
 */
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
    public static class ComponentLicensingServiceExtensions
    {
        /// <summary>
        /// The id ends in "10", which the method name drops, so the string here, not the name,
        /// decides which component is found.
        /// </summary>
        public static LicensedComponent GetComponentDexRay(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXray10");
        }

        public static LicensedComponent GetComponentDexImage(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXimage");
        }

        public static LicensedComponent GetComponentDexWrite(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXwrite");
        }

        public static LicensedComponent GetComponentDexImplant(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXimplant");
        }

        public static LicensedComponent GetComponentDexScan(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXscan");
        }


        public static LicensedComponent GetComponentDexClaim(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXclaim");
        }


        public static LicensedComponent GetComponentDexPan(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXpan");
        }


        /// <summary>
        /// The method name writes "Dexpsp" while the id is "DEXpsp", so searching for either
        /// spelling alone may miss this lookup.
        /// </summary>
        public static LicensedComponent GetComponentDexpsp(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXpsp");
        }


        /// <summary>
        /// Looks up "IO-Sensor", an id the method name does not echo, so callers are easiest to
        /// trace by this string.
        /// </summary>
        public static LicensedComponent GetComponentThird(this ComponentLicensingService service)
        {

            return service.GetComponentById("IO-Sensor");


        }

        public static LicensedComponent GetComponentDexSync(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXsync");


        }


        public static LicensedComponent GetComponentDexNet(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXnet");


        }


        public static LicensedComponent GetComponentDexSecurity(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXsecurity");


        }


        public static LicensedComponent GetComponentDexLink(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXlink");


        }


        public static LicensedComponent GetComponentDexCosmetic(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXcosmetic");


        }


        public static LicensedComponent GetComponentDexCom(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXcom");


        }


        /// <summary>
        /// "DEXcomVA" and the "DEXcom" id above are separate lookups, so each can return a
        /// different component.
        /// </summary>
        public static LicensedComponent GetComponentDexComVa(this ComponentLicensingService service)
        {
            return service.GetComponentById("DEXcomVA");


        }


        /// <summary>
        /// Unlike most ids here, "FiltButton" has no "DEX" prefix, so it cannot be found by
        /// grouping ids by that prefix.
        /// </summary>
        public static LicensedComponent GetComponentFiltButton(this ComponentLicensingService service)
        {

            return service.GetComponentById("FiltButton");


        }

    }
}
