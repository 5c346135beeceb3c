using System;
using System.IO;
using System.Linq;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.Security
{
    /// <summary>
    /// Security details kept in the Permissions folder of the data directory: one text file per
    /// user, named after the user's login name with the extension .txt, that lists the
    /// ProtectedActions names the user may perform, one a line. Security is active only while the
    /// folder exists and the DEXsecurity component is licensed.
    /// </summary>
    public class DexSecurityDetails : IDexSecurityDetails
    {
        private readonly string _permissionsPath;

        public DexSecurityDetails(string permissionsPath)
        {
            _permissionsPath = permissionsPath;
        }

        public Func<bool> IsLicensed { get; set; }

        /// <summary>
        /// The licence is asked only when the Permissions folder exists.
        /// </summary>
        public bool DexSecurityIsActive
        {
            get { return !string.IsNullOrEmpty(_permissionsPath) && Directory.Exists(_permissionsPath) && (IsLicensed ?? IsDexSecurityLicensed)(); }
        }

        /// <summary>
        /// Null while security is not active; otherwise whether the user's file lists the action
        /// (a user with no file may do nothing protected).
        /// </summary>
        public bool? UserIsAuthorizedForAction(ProtectedActions action)
        {
            if (!DexSecurityIsActive)
                return null;

            var userFile = Path.Combine(_permissionsPath, Environment.UserName + ".txt");
            if (!File.Exists(userFile))
                return false;
            return File.ReadAllLines(userFile).Any(line => string.Equals(line.Trim(), action.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsDexSecurityLicensed()
        {
            var service = new ComponentLicensingService();
            var component = service.GetComponentDexSecurity();
            service.TestRegistration(component);
            return component.IsLicensed;
        }
    }
}
