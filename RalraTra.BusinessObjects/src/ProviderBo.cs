/*
 * Provider business object that adds provider data on top of the practice data handled by
 * PracticeBo. Static methods fetch, add or delete providers through an IAccessFactory. Instance
 * changes are reported through OnChanged and written by UpdateData, which saves the provider
 * record first and then the base practice data. Deleting a provider first clears its ID from every
 * study and patient that refers to it.
 */
using System;
using System.Collections.Generic;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    public class ProviderBo : PracticeBo
    {
        private readonly DataLayer.ProviderData _provider;

        #region Constructor

        // 99% of the time, createing a ProviderBo object will
        // involve creating a new Provider
        public ProviderBo() : this(DataLayer.ProviderData.CreateAll(null)) { _provider.SetOnChanged(OnChanged); }

        // create a ProviderBo Object from existing Provider data
        public ProviderBo(DataLayer.ProviderData provider) : base(provider.PracticeData) { _provider = provider; }

        #endregion Constructor

        #region Public Properties

        public string ExternalId
        {
            get { return _provider.ExternalId; }
            set
            {
                _provider.ExternalId = value;
                OnChanged();
            }
        }

        #endregion Public Properties

        #region Static Methods

        /// <summary>
        /// Iterator method: the access call runs only when enumeration starts, and each provider is
        /// wrapped when it is reached.
        /// </summary>
        public static IEnumerable<ProviderBo> GetAllProviders(IAccessFactory factory)
        {
            foreach (var prov in factory.ProviderAccess.GetAllProviders())
            {
                yield return new ProviderBo(prov);
            }
        }

        /// <summary>
        /// Returns null, not a wrapper, when the access layer finds no provider for the ID.
        /// </summary>
        public static ProviderBo GetProviderById(int id, IAccessFactory factory, PersonAccessType accessType)
        {
            var prov = factory.ProviderAccess.GetProviderByID(id, accessType);
            if (prov == null)
                return null;

            return new ProviderBo(prov);
        }

        public static ProviderBo GetProviderByExternalID(string externalId, IAccessFactory factory, PersonAccessType accessType)
        {
          var prov = factory.ProviderAccess.GetProviderByExternalID(externalId, accessType);
          if (prov == null)
            return null;

          return new ProviderBo(prov);
        }

        public static IEnumerable<IdAndModDate<string>> GetModifiedProviders(IAccessFactory factory, Nullable<System.DateTime> newerThan)
        {
          return factory.ProviderAccess.GetModifiedProviders(newerThan);
        }

        public static void AddToDatastore (IAccessFactory factory, ProviderBo newProvider)
        {
          factory.ProviderAccess.AddProvider(newProvider._provider);
          // Clears the change flag once the data has been handed to AddProvider.
          newProvider.Changed = false;
        }

      public static void Delete(IAccessFactory factory, int key)
        {
            // Scans every study and then every patient, saving each one that referred to the key,
            // before the provider itself is deleted.
            foreach (var s in StudyBo.GetAllStudies(factory))
            {
                if (s.ProviderId == key)
                {
                    s.ProviderId = null;
                    s.Update();
                }
            }

            foreach (var p in PatientBo.GetAllPatients(factory))
            {
                if (p.DefaultProviderId == key)
                {
                    p.DefaultProviderId = null;
                    p.Update();
                }
            }

            factory.ProviderAccess.DeleteProvider(key);
        }

      public static string GetNextExternalID(IAccessFactory factory)
      {
        return factory.ProviderAccess.GetNextExternalID();
      }
        #endregion Static Methods

        #region Data Saving Methods

        protected override void UpdateData()
        {
            // Reaches the access factory through the practice's person data, then lets the base
            // class save its own part.
            _provider.PracticeData.PersonData.DbFactory.ProviderAccess.UpdateProvider(_provider);
            base.UpdateData();
        }
        
        #endregion Data Saving Methods

        #region Overrides

        protected override void OnRemove()
        {
            //Columnn cannot be null so we pass in guid that should never be same as the actual external Id
            ExternalId = System.Guid.NewGuid().ToString("N") + System.Guid.NewGuid().ToString("N");
            Update();
        }

        #endregion
    }
}
