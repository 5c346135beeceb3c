/*
 * Checks a protected action against security details built from a Permissions folder under the
 * data directory, then runs a caller-supplied callback or shows a default warning. Enforce hands
 * those details and a licensing check to DexSecurityAuthorization and branches on the result. A
 * positive licensing result is cached in a static field shared by all instances.
 */
using System;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.Security
{
    public class DexSecurityCommand : ISecurityCommand
    {
        private readonly ProtectedActions _requestedAction;
        private readonly IWin32Window _owner;

        public DexSecurityCommand(ProtectedActions requestedAction, IWin32Window owner, Action whenAvailable = null, Action whenNotAvailable = null)
        {
            _requestedAction = requestedAction;
            _owner = owner;
            WhenAvailable = whenAvailable;
            WhenNotAvailable = whenNotAvailable;
        }

        public Action WhenAvailable { get; private set; }

        public Action WhenNotAvailable { get; private set; }

        public bool Enforce()
        {
            // IsLicensed receives the method itself rather than its result, so the licensing check
            // runs only when the details object invokes it.
            DexSecurityDetails dexSecurityDetails = new DexSecurityDetails(GetPermissionsPath())
            {
                IsLicensed = DexSecurityIsLicensed
            };

            var security = new DexSecurityAuthorization(dexSecurityDetails);

            if (security.IsAuthorized(_requestedAction, _owner))
            {
                if (WhenAvailable != null)
                {
                    WhenAvailable();
                }
                return true;
            }

            if (WhenNotAvailable != null)
            {
                WhenNotAvailable();
            }
            else
            {
                // Without a WhenNotAvailable callback, the user gets the standard access-denied
                // warning.
                ShowDefaultError();
            }
            return false;
        }

        private string GetPermissionsPath()
        {
            try
            {
                return System.IO.Path.Combine(DEXISPreferences.Data.DataDirectory, "Permissions");
            }
            catch
            {
                // If resolving the data directory throws, null is passed on as the permissions
                // path.
                return null;
            }
        }

        private static bool? cachedIsLicensed;
        private bool DexSecurityIsLicensed()
        {
            // Only a cached true skips the check, so a cached false is checked again on the next
            // call.
            if (!(cachedIsLicensed.HasValue && cachedIsLicensed.Value))
            {
                var service = new ComponentLicensingService();
                cachedIsLicensed = new ComponentLicensingSecurityCommand(service.GetComponentDexSecurity(), service, _owner, null, null).Enforce();
            }

            return cachedIsLicensed ?? false;
        }

        private void ShowDefaultError()
        {
            // The action's enum name fills the placeholder in the message text.
            MessageBox.Show(_owner, string.Format(Resources.StringDexSecurityAccessDeniedMessage, _requestedAction), Resources.StringDexSecurityAccessDeniedTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
