/*
 * Loads the providers and picks which one a search string points at. Load keeps only providers not
 * marked Removed, in the order GetAllProvidersSorted returns them, and stores them in Providers.
 * DetermineSelectedIndex then sets SelectedItemIndex as a position in that same filtered array. A
 * search starting with '#' or a digit matches on ID; any other search matches on full name. An
 * empty search yields an empty array and a null selection.
 */
using System.Text.RegularExpressions;

namespace RalraTra.Unified_Core.Database
{
    using RalraTra.DexBusinessObjects;
    using System.Linq;

    public class ProviderListService
    {
        private readonly Regex _removeWhiteSpace = new Regex("\\s");

        public DexProvider[] Providers { get; private set; }

        public int? SelectedItemIndex { get; private set; }

        public void Load(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
            {
                Providers = new DexProvider[0];
                SelectedItemIndex = null;
            }
            else
            {
                // The index chosen next is into this filtered array, so removed providers never
                // shift or take a match.
                Providers = DexProvider.GetAllProvidersSorted().Where(p => !p.Removed).ToArray();

                DetermineSelectedIndex(Providers, searchString);
            }
        }

        private void DetermineSelectedIndex(System.Collections.Generic.IList<DexProvider> providers, string searchString)
        {
            // Reset first so that a search with no match leaves the selection null rather than
            // holding the previous result.
            SelectedItemIndex = null;

            if (string.IsNullOrEmpty(searchString))
            {
                if (providers.Count > 0)
                    SelectedItemIndex = 0;
            }
            else if (searchString[0] == '#' || char.IsDigit(searchString[0]))
            {
                // Search by provider-id.
                if (searchString[0] == '#')
                {
                    // Strip leading '#'-sign.
                    searchString = searchString.Substring(1);
                }

                for (int i = 0; i < providers.Count; i++)
                {
                    var provider = providers[i];

                    // The ID text must match exactly, ignoring case: "#42" and "42" both match ID
                    // 42, but "042" does not.
                    if (string.Compare(searchString, provider.ID.ToString(), true) == 0)
                    {
                        SelectedItemIndex = i;

                        break;
                    }
                }
            }
            else
            {
                var lastName = _removeWhiteSpace.Replace(searchString, string.Empty);

                for (int i = 0; i < providers.Count; i++)
                {
                    var provider = providers[i];

                    var fullName = _removeWhiteSpace.Replace(provider.FullName, string.Empty);

                    // Picks the first provider in list order whose name sorts at or after the
                    // search, ignoring case: "Smi th" becomes "Smith", which precedes "SmithJane",
                    // so that provider is selected.
                    if (string.Compare(lastName, fullName, true) <= 0)
                    {
                        SelectedItemIndex = i;

                        break;
                    }
                }
            }
        }
    }
}
