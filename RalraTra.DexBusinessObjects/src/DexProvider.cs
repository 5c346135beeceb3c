/*
 * Wraps a ProviderBo as a DexPractice, adding ExternalID, and offers static lookups and writes
 * that all go through DexLayer.DefaultFactory. The external-ID and name lookups load every
 * provider and filter in memory with case-insensitive comparison, returning null when nothing
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
	public class DexProvider : DexPractice, IPhysician
	{
		private readonly ProviderBo _provider;

		public DexProvider() : this(new ProviderBo()) { }

		public DexProvider(ProviderBo provider)
			: base(provider) { _provider = provider; }

		public string ExternalID { get { return _provider.ExternalId; } set { _provider.ExternalId = value; } }

		public static IEnumerable<DexProvider> GetAllProviders()
		{
			foreach (var provider in ProviderBo.GetAllProviders(DexLayer.DefaultFactory))
				yield return new DexProvider(provider);
		}

		public static IEnumerable<DexProvider> GetAllProvidersSorted()
		{
			// Sorts by last name, then by first name; nothing is loaded until the result is
			// enumerated.
			return GetAllProviders().OrderBy(prov => prov.LastName).ThenBy(prov => prov.FirstName);
		}

		public static void AddToDatastore(DexProvider newProvider)
		{
			// A null or empty ExternalID is filled with the next one from the data layer before
			// storing, so the caller's object keeps the assigned ID.
			if (string.IsNullOrEmpty(newProvider.ExternalID)) { newProvider.ExternalID = ProviderBo.GetNextExternalID(DexLayer.DefaultFactory); }
			ProviderBo.AddToDatastore(DexLayer.DefaultFactory, newProvider._provider);
		}

		public static void Delete(int providerId)
		{
			ProviderBo.Delete(DexLayer.DefaultFactory, providerId);
		}

		public static DexProvider GetProviderByID(int id, PersonAccessType accessType)
		{
			var result = ProviderBo.GetProviderById(id, DexLayer.DefaultFactory, accessType);
			return result != null ? new DexProvider(result) : null;
		}

		/// <summary>
		///   Finds a provider based on their external id
		/// </summary>
		/// <param name="externalId"> Unique external Id (ignores case) </param>
		/// <returns> </returns>
		public static DexProvider GetProviderByExternalID(string externalId)
		{
			// Passing true to string.Compare ignores case, so "ab1" matches "AB1"; the first match
			// in data-layer order wins.
			var result = (from p in ProviderBo.GetAllProviders(DexLayer.DefaultFactory) where (string.Compare(p.ExternalId, externalId, true) == 0) select p).FirstOrDefault();
			return result == null ? null : new DexProvider(result);
		}

		/// <summary>
		///   Finds a provider based on their name
		/// </summary>
		/// <param name="firstName"> </param>
		/// <param name="lastName"> </param>
		/// <param name="nameType"> </param>
		/// <returns> </returns>
		public static DexProvider GetProviderByName(string firstName, string lastName, DBName.NameType nameType)
		{
			// First and last name must both match, ignoring case, under the same name type;
			// ContainsKey skips providers without that type before indexing.
			var result = (from p in ProviderBo.GetAllProviders(DexLayer.DefaultFactory)
			             where (p.Names.ContainsKey(nameType) && (string.Compare(p.Names[nameType].FirstName, firstName, true) == 0))
			             where (p.Names.ContainsKey(nameType) && (string.Compare(p.Names[nameType].LastName, lastName, true) == 0))
			             select p).FirstOrDefault();
			return result == null ? null : new DexProvider(result);
		}
	}
}
