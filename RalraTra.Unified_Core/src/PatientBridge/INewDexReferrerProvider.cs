/*
 * Creates a referrer from an id or a first and last name.
 */
using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.PatientBridge
{
    public interface INewDexReferrerProvider {
        DexReferrer CreateById(string id);
        DexReferrer CreateByName(string firstName, string lastName);
    }
}
