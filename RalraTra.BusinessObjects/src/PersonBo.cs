namespace RalraTra.BusinessObjects
{
    #region

    using System;
    using System.Collections.Generic;

    using RalraTra.DataLayer;
    using RalraTra.Dicom;
    using RalraTra.Dicom.VR;

    #endregion

    /// <summary>
    /// Common features for person business objects.
    /// </summary>
    public abstract class PersonBo : BusinessObject, IDisposable
    {
        #region Public Constants

        /// <summary>
        /// Keys for PhoneNumbers.
        /// </summary>
        public const string HomePhone = "Home";

        public const string Home2Phone = "Home2";

        public const string FaxPhone = "Fax";

        public const string WorkFaxPhone = "WorkFax";

        public const string WorkPhone = "Work";

        public const string MobilePhone = "Mobile";

        /// <summary>
        /// Keys for EMailAddresses.
        /// </summary>
        public const string PersonalEMail = "Personal";

        public const string Personal2EMail = "Personal2";

        /// <summary>
        /// Same text as WorkPhone, but e-mail keys live in EMailAddresses, separate from
        /// PhoneNumbers, so they do not clash.
        /// </summary>
        public const string WorkEMail = "Work";

        public const string Work2EMail = "Work2";

        #endregion

        #region Fields

        /// <summary>
        /// The _person data.
        /// </summary>
        private readonly PersonData _personData;

        #endregion

        #region Constructors and Destructors

        protected abstract void OnRemove();

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonBo"/> class. Sets up the Person Data.
        /// </summary>
        /// <param name="person">
        /// The person.
        /// </param>
        protected PersonBo(PersonData person)
        {
            _personData = person;

            // Person must not be null. The phone, address and e-mail collections are defaulted so
            // their getters never return null; Names is left as supplied.
            if (_personData.PhoneNumbers == null)
            {
                _personData.PhoneNumbers = new Dictionary<string, string>();
            }

            if (_personData.Addresses == null)
            {
                _personData.Addresses = new Dictionary<string, DBAddress>();
            }

            if (_personData.EMailAddresses == null)
            {
                _personData.EMailAddresses = new Dictionary<string, string>();
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public int Id
        {
            get
            {
                return _personData.Id;
            }
        }

        /// <summary>
        /// Gets the names.
        /// </summary>
        public IDictionary<DBName.NameType, DBName> Names
        {
            get
            {
                return _personData.Names;
            }
        }

        /// <summary>
        /// Gets the addresses.
        /// </summary>
        public IDictionary<string, DBAddress> Addresses
        {
            get
            {
                return _personData.Addresses;
            }
        }

          /// <summary> Gets or sets the SSN.</summary>
  
        public string Ssn
        {
            get
            {
                return _personData.Ssn;
            }

            set
            {
                _personData.Ssn = value;
                // The value is stored before OnChanged runs, so change handling sees the new SSN.
                OnChanged();
            }
        }


        /// <summary>
        /// Gets a value indicating whether it has been removed from the database.
        /// </summary>
        public bool Removed
        {
            get
            {
                return _personData.Removed;
            }
        }

        /// <summary>
        /// Gets the phone numbers.
        /// </summary>
        public IDictionary<string, string> PhoneNumbers
        {
            get
            {
                return _personData.PhoneNumbers;
            }
        }

        /// <summary>
        /// Gets the e mail addresses.
        /// </summary>
        public IDictionary<string, string> EMailAddresses
        {
            get
            {
                return _personData.EMailAddresses;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ReadOnly.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // Read-only only when a lock exists and someone else owns it; a person with no
                // lock record is writable.
                return _personData.Lock != null && !_personData.Lock.OwnsLock;
            }
        }

        /// <summary>
        /// Gets a value indicating whether AcquireOnly.
        /// </summary>
        public bool AcquireOnly
        {
            get
            {
                // Requires ReadOnly, so this is false whenever there is no lock or we own it,
                // whatever the access type.
                return ReadOnly
                       && _personData.Lock != null
                       && _personData.Lock.AccessType == PersonAccessType.Acquire;
            }
        }

        /// <summary>
        /// True if this person has a lock record with the specified access type and we are the owner.
        /// </summary>
        /// <param name="accessType">
        /// The access Type.
        /// </param>
        /// <returns>
        /// True if this Person not only has a lock but is owned by us.
        /// </returns>
        public bool OwnsLockFor(PersonAccessType accessType)
        {
            // All three must hold; with no lock record this is false for every access type.
            return _personData.Lock != null
                   && _personData.Lock.AccessType == accessType
                   && _personData.Lock.OwnsLock;
        }

        /// <summary>
        /// Returns the Name of the App which currently owns the object.
        /// </summary>
        public string Owner
        {
            get
            {
                // Returns an empty string rather than null when there is no lock.
                return _personData.Lock != null ? _personData.Lock.LockOwnedBy : string.Empty;
            }
        }

        /// <summary>
        /// Gets the Date/Time of the last modification to this person.
        /// </summary>
        public DateTime? LastModifiedDate
        {
            get
            {
                return _personData.ModifiedDate;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts a Dicom string to a RalraTra.DataLayer.DBName object.
        /// </summary>
        /// <param name="dicomName">
        /// The dicom name.
        /// </param>
        /// <returns>
        /// A RalraTra.DataLayer.DBName object.
        /// </returns>
        public static DBName CreateNameFromDicom(string dicomName)
        {
            if (string.IsNullOrEmpty(dicomName))
            {
                // Null or empty input gives an empty DBName rather than null; only an unparseable
                // name gives null, so callers must still check for null.
                return new DBName();
            }

            try
            {

                var dicomPerson = new PersonName(dicomName);
                return new DBName
                {
                    Title = dicomPerson.Prefix,
                    FirstName = dicomPerson.Given,
                    MiddleName = dicomPerson.Middle,
                    LastName = dicomPerson.Family,
                    Suffix = dicomPerson.Suffix
                };
            }
            catch(DicomException )
            {
                // A malformed name is reported as null instead of letting the DicomException
                // escape.
                return null;
            }
            
        }

        /// <summary>
        /// Converts a RalraTra.DataLayer.DBName object to a Dicom string.
        /// </summary>
        /// <param name="name">
        /// The RalraTra.DataLayer.DBName.
        /// </param>
        /// <returns>
        /// A Dicom string.
        /// </returns>
        public static string DicomName(DBName name)
        {
            // Name must not be null; it is dereferenced for every component.
            var dicomPerson = new PersonName
                                  {
                                      Prefix = name.Title, 
                                      Given = name.FirstName, 
                                      Middle = name.MiddleName, 
                                      Family = name.LastName, 
                                      Suffix = name.Suffix
                                  };

            return dicomPerson.ToString();
        }


        /// <summary>
        /// Removes/restores the PersonBo.
        /// </summary>
        /// <param name="isRemoving">
        /// True if removing, false if restoring
        /// </param>
        public void RemoveRestore(bool isRemoving)
        {
            if (isRemoving)
            {
                // The database removal happens before the OnRemove hook, so subclasses see the
                // record already removed. Restoring calls no hook.
                _personData.DbFactory.PersonAccess.Remove(_personData);
                OnRemove();
            }
            else
            {
                _personData.DbFactory.PersonAccess.Restore(_personData);
            }

            // The modified date is refreshed after both removal and restoration.
            UpdateModifiedDate();
        }

        /// <summary>
        /// Updates the modified date in the database.
        /// </summary>
        /// <param name="newModifiedDate">
        /// The new date modified.
        /// </param>
        public void SetModifiedDate(DateTime newModifiedDate)
        {
            // Writes the caller's date, unlike UpdateModifiedDate, which passes null.
            _personData.DbFactory.PersonAccess.UpdateModifiedDate(_personData, newModifiedDate);
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(bool) has already released the person data, so finalization is not needed.
            GC.SuppressFinalize(this); 
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the Person's data.
        /// </summary>
        protected override void UpdateData()
        {
            // Saving person data only refreshes the modified date here.
            UpdateModifiedDate();
        }

        /// <summary>
        /// Dispose Method.
        /// </summary>
        /// <param name="isDisposing">
        /// True if it is disposing.
        /// </param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The person data is disposed only on an explicit Dispose call, not from a
                // finalizer.
                _personData.Dispose();
            }
        }

        /// <summary>
        /// Updates the modified date.
        /// </summary>
        protected void UpdateModifiedDate()
        {
            _personData.DbFactory.PersonAccess.UpdateModifiedDate(_personData, null);
        }

        #endregion
    }
}
