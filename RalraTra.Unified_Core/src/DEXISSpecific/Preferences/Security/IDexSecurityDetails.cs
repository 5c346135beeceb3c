using System;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.Security
{
    /// <summary>
    /// Encapsulates the various ways the security preferences can be accessed in one place.
    /// </summary>
    public interface IDexSecurityDetails
    {
        /// <summary>
        /// Indicates if dexsafe is activated.
        /// </summary>
        bool DexSecurityIsActive { get; }

		/// <summary>
		/// Required. If unsupplied, uses SYDAVIA preferences objects.
		/// </summary>
		Func<bool> IsLicensed { get; set; }

        /// <summary>
        /// Determines if the user is authorized to peform a specific action.
        /// </summary>
        /// <param name="action">
        /// The action.
        /// </param>
        /// <returns></returns>
        bool? UserIsAuthorizedForAction(ProtectedActions action);
    }

    /// <summary>
    /// Known Password protected actions in Sydavia software.
    /// </summary>
    public enum ProtectedActions
    {
        /// <summary>
        /// Member order sets the underlying values; adding members anywhere but the end renumbers
        /// any values already stored.
        /// </summary>
        Preferences,
        PracticeData,
        PatientData,
        XraySeries,
        Dexsafe,
        EmptyRecycleBin,
        DeleteImages,
        PrintImages,
        ExportImages,
        ImportImages,
        XrayAcquisition,
        IntraoralCamera,
        DigitalCamera,
        DexScan,
        DexImplant,
        DexWrite,
        DexClaim,
    }
}
