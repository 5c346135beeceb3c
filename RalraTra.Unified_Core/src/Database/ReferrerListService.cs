/*
 * Finds referrers that are not removed and picks the one matching a search string, for selection
 * in a list. Load keeps the array and the index together, so SelectedItemIndex always refers to
 * the current Referrers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.Database
{
    public class ReferrerListService
    {
        readonly Regex _removeWhiteSpace = new Regex(@"\s");

        public DexReferrer[] Referrers { get; private set; }

        public int? SelectedItemIndex { get; private set; }

        public void Load(string searchString)
        {
            // An empty search clears both the list and the selection rather than loading every
            // referrer.
            if (string.IsNullOrEmpty(searchString))
            {
                Referrers = new DexReferrer[0];
                SelectedItemIndex = null;
            }
            else
            {
                var referrers = DexReferrer.GetAllReferrersSorted();
                Referrers = referrers.Where(r => !r.Removed).ToArray();

                DetermineSelectedIndex(Referrers, searchString);
            }
        }

        /// <summary>
        /// Sets the index to null before searching, so a search that finds nothing leaves no
        /// selection.
        /// </summary>
        void DetermineSelectedIndex(IList<DexReferrer> referrers, string searchString)
        {
            SelectedItemIndex = null;

            if (string.IsNullOrEmpty(searchString))
            {
                if (referrers.Count > 0) SelectedItemIndex = 0;
            }
            else
            {
                // A leading '#' or digit means an ID search. "#42" and "42" both select the
                // referrer whose ID text equals "42" exactly.
                if (searchString[0] == '#' || char.IsDigit(searchString[0]))
                {
                    if (searchString[0] == '#')
                    {
                        searchString = searchString.Substring(1);
                    }

                    for (var i = 0; i < referrers.Count; i++)
                    {
                        var referrer = referrers[i];
                        if (string.Compare(searchString, referrer.ID.ToString(), true) == 0)
                        {
                            SelectedItemIndex = i;
                            break;
                        }
                    }
                }
                else
                {
                    // Whitespace is stripped from both sides, so "Sm ith" compares as "Smith".
                    var normalizedSearchString = _removeWhiteSpace.Replace(searchString, string.Empty);

                    for (var i = 0; i < referrers.Count; i++)
                    {
                        var referrer = referrers[i];
                        var fullName = _removeWhiteSpace.Replace(referrer.FullName, string.Empty);

                        // Selects the first name that sorts at or after the search text, which
                        // relies on the list order. Example: "Smith" against Jones, Smithers
                        // selects Smithers at index 1; if every name sorts before the search text,
                        // nothing is selected.
                        if (string.Compare(normalizedSearchString, fullName, true) <= 0)
                        {
                            SelectedItemIndex = i;
                            break;
                        }
                    }
                }
            }
        }
    }
}
