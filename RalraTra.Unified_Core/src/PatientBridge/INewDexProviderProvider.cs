/*
 * Creates providers by id or name; NewProviderService yields null on failure.
 */
using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.PatientBridge
{
    public interface INewDexProviderProvider {
        DexProvider CreateById(string id);
        DexProvider CreateByName(string firstName, string lastName);
    }
}
