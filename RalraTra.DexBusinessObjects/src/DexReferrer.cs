/*
 * Wraps ReferrerBo records as DexReferrer objects and provides lookups by id, external id and
 * name. The external-id and name lookups load every referrer and filter in memory, returning the
 * first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// Adds an external id and the referrer queries to the practice fields it inherits.
    /// </summary>
    public class DexReferrer : DexPractice, IPhysician
    {
        private readonly ReferrerBo _referrer;

        // Default constructor
        public DexReferrer()
            : this(new ReferrerBo())
        {
        }

        public DexReferrer(ReferrerBo referrer)
            : base(referrer)
        {
            _referrer = referrer;
        }

        //--------------------------------------------------
        // MEMBERS
        //--------------------------------------------------

        public string ExternalID { get { return _referrer.ExternalId; } set { _referrer.ExternalId = value; } }

        //--------------------------------------------------
        // API
        //--------------------------------------------------

        public static IEnumerable<DexReferrer> GetAllReferrers()
        {
            return ReferrerBo.GetAllReferrers(DexLayer.DefaultFactory).Select(p => new DexReferrer(p));
        }

        public static IEnumerable<DexReferrer> GetAllReferrersSorted()
        {
            // Sorting is deferred and sorts by last name, then by first name when last names are
            // equal.
            return GetAllReferrers().OrderBy(refer => refer.LastName).ThenBy(refer => refer.FirstName);
        }

        public static DexReferrer GetReferrerByID(int id, PersonAccessType accessType)
        {
            // Returns null when the business object finds no referrer for this id and access type.
            ReferrerBo referrer = ReferrerBo.GetReferrerById(id, DexLayer.DefaultFactory, accessType);
            return referrer == null ? null : new DexReferrer(referrer);
        }

        public static DexReferrer GetReferrerByExternalID(string externalId)
        {
            // The comparison ignores case and trims only the stored id, not the argument. For
            // example, a stored " R12 " matches "r12" but not " r12".
            ReferrerBo referrer = ReferrerBo.GetAllReferrers(DexLayer.DefaultFactory).Where(p => string.Compare(p.ExternalId.Trim(), externalId, true) == 0)
                                                                                     .FirstOrDefault();

            return referrer == null ? null : new DexReferrer(referrer);
        }

        public static DexReferrer GetReferrerByName(string firstName, string lastName, DBName.NameType nameType)
        {
            // Both names must match, ignoring case, under the same name type. Referrers without an
            // entry for that type are skipped.
            ReferrerBo referrer = ReferrerBo.GetAllReferrers(DexLayer.DefaultFactory).Where(p => p.Names.ContainsKey(nameType) && string.Compare(p.Names[nameType].FirstName, firstName, true) == 0)
                                                                                     .Where(p => p.Names.ContainsKey(nameType) && string.Compare(p.Names[nameType].LastName, lastName, true) == 0)
                                                                                     .FirstOrDefault();

            return referrer == null ? null : new DexReferrer(referrer);
        }

        /// <summary>
        /// This is used for datastore upgrades
        /// </summary>
        /// <param name="newReferrer"></param>
        public static void AddToDatastore(DexReferrer newReferrer)
        {
            // If we don't have an external Id yet, get a new one from business object
            if (string.IsNullOrEmpty(newReferrer.ExternalID))
            {
                // An id is assigned only when it is null or empty, so a caller-supplied id is
                // kept.
                newReferrer.ExternalID = ReferrerBo.GetNextExternalID(DexLayer.DefaultFactory);
            }

            ReferrerBo.AddToDatastore(DexLayer.DefaultFactory, newReferrer._referrer);
        }

        public static void Delete(int referrerId)
        {
            ReferrerBo.Delete(DexLayer.DefaultFactory, referrerId);
        }

    }
} //  End RalraTra.DexBusinessObjects
