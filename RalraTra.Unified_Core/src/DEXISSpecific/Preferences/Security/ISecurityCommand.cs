using System;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.Security
{
    /// <summary>
    /// A command guarded by a security policy; Enforce decides which of the two actions applies.
    /// </summary>
    public interface ISecurityCommand
    {
        /// <summary>
        /// If enforce returns false then this is done.
        /// </summary>
        Action WhenNotAvailable { get; }

        /// <summary>
        /// This takes care of anything you want to do when the command is authorized.
        /// </summary>
        Action WhenAvailable { get; }

        /// <summary>
        /// Enforces the policy about this command.
        /// </summary>
        /// <returns>
        /// Flag indicating if the command authorized or not.
        /// </returns>
        bool Enforce();
    }
}
