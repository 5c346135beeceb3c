/*
 * Asks the security details whether the user may perform a protected action, and turns their
 * nullable answer into a plain yes or no.
 */
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.Security
{
    public class DexSecurityAuthorization
    {
        private readonly IDexSecurityDetails _dexSecurityDetails;

        public DexSecurityAuthorization(IDexSecurityDetails dexSecurityDetails)
        {
            _dexSecurityDetails = dexSecurityDetails;
        }

        public bool IsAuthorized(ProtectedActions requestedProtectedAction, IWin32Window owner)
        {
            bool? isAuthorized = _dexSecurityDetails.UserIsAuthorizedForAction(requestedProtectedAction);
            // A null answer from the details counts as allowed.
            return isAuthorized ?? true;
        }
    }
}
