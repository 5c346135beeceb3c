/*
 * Wraps a PersonBo and exposes its name, address, phone, e-mail and SSN as flat string properties,
 * picking business or home entries by the flag given at construction. Reads go through helpers
 * that return a new empty DBName or DBAddress, or an empty string, when the key is absent, so
 * reading never adds an entry to the person. Writes go through the ForWrite helpers, which first
 * insert an empty entry if needed and then change the stored object. Update, Remove, Restore and
 * Dispose pass straight through to the wrapped person.
 */
using System;
using RalraTra.DataLayer;
using RalraTra.BusinessObjects;

namespace RalraTra.DexBusinessObjects
{
  public class DexPerson : IDisposable
  {
    private readonly PersonBo person;
    /// <summary>
    /// Fixed at construction: isBusiness true gives "Business", "Work", "Work", and false gives
    /// "Home", "Home", "Personal".
    /// </summary>
    private readonly string addrKey, phoneKey, emailKey;
    public DexPerson(PersonBo person, bool isBusiness)
    {
      this.person= person;
      this.addrKey = isBusiness? "Business" : "Home";
      this.phoneKey = isBusiness? "Work" : "Home";
      this.emailKey = isBusiness? "Work" : "Personal";
    }

    #region  Properties
    public int ID
    {
      get
      {
        return person.Id;
      }
    }

    public string FirstName
    {
      get { return GetName(DBName.NameType.PUBLIC).FirstName; }
      // Setting any name part creates the PUBLIC entry if it is absent, so even assigning null
      // adds an entry.
      set { GetNameForWrite(DBName.NameType.PUBLIC).FirstName = value; }
    }

    public string MiddleName
    {
      get { return GetName(DBName.NameType.PUBLIC).MiddleName; }
      set { GetNameForWrite(DBName.NameType.PUBLIC).MiddleName = value; }
    }
    public string LastName
    {
      get { return GetName(DBName.NameType.PUBLIC).LastName; }
      set { GetNameForWrite(DBName.NameType.PUBLIC).LastName = value; }
    }
    public string Prefix
    {
      get { return GetName(DBName.NameType.PUBLIC).Title; }
      set { GetNameForWrite(DBName.NameType.PUBLIC).Title = value; }
    }

    public string Suffix
    {
      get { return GetName(DBName.NameType.PUBLIC).Suffix; }
      set { GetNameForWrite(DBName.NameType.PUBLIC).Suffix = value; }
    }

    public string Greeting
    {
      get { return GetName(DBName.NameType.PUBLIC).Greeting; }
      set { GetNameForWrite(DBName.NameType.PUBLIC).Greeting = value; }
    }

    public string FullName
    {
      // Read-only here; the value is whatever the stored DBName reports.
      get { return GetName(DBName.NameType.PUBLIC).FullName; }
    }

    public string Initials
    {
      get { return GetName(DBName.NameType.PUBLIC).Initials; }
      set { GetNameForWrite(DBName.NameType.PUBLIC).Initials = value; }
    }

    public string DicomName
    {
      get { return PersonBo.DicomName(GetName(DBName.NameType.PUBLIC)); }
      set
      {
        // The PUBLIC entry is fetched, and created if absent, before parsing, so an empty entry
        // can be added even when parsing fails.
        DBName dbName= GetNameForWrite(DBName.NameType.PUBLIC);
        DBName newName= PersonBo.CreateNameFromDicom(value);
        // A value CreateNameFromDicom cannot turn into a name leaves every existing part
        // unchanged.
        if (newName == null)
          return;

        // All seven parts are overwritten, so a part missing from the new value replaces the old
        // one with whatever the parsed name holds.
        dbName.Title = newName.Title;
        dbName.FirstName= newName.FirstName;
        dbName.MiddleName= newName.MiddleName;
        dbName.LastName = newName.LastName;
        dbName.Suffix= newName.Suffix;
        dbName.Greeting= newName.Greeting;
        dbName.Initials= newName.Initials;
      }
    }

    public string StreetAddress1
    {
      get { return GetAddress().StreetAddressLine1; }
      // Only setters create the address entry; getters read from a throwaway DBAddress when it is
      // missing.
      set {DBAddress addr= GetAddressForWrite (); addr.StreetAddressLine1= value;}
    }
    public string StreetAddress2
    {
      get { return GetAddress().StreetAddressLine2; }
      set {DBAddress addr= GetAddressForWrite (); addr.StreetAddressLine2= value;}
    }
    public string City
    {
      get { return GetAddress().City; }
      set {GetAddressForWrite().City= value;}
    }
    public string State
    {
      get { return GetAddress().State; }
      set {GetAddressForWrite().State= value;}
    }
    public string Zip
    {
      get { return GetAddress().Zip; }
      set {GetAddressForWrite().Zip= value;}
    }
    public string Country
    {
      get { return GetAddress().Country; }
      set { GetAddressForWrite().Country = value; }
    }

    public string SSN
    {
      get
      {
        return person.Ssn;
      }
      set
      {
        person.Ssn = value;
      }
    }

    public string PhoneNumber
    {
      get
      {
        // The key is passed explicitly here, while GetEMail reads emailKey from the field.
        return GetPhoneNumber(phoneKey);
      }
      set
      {
        // Assignment goes straight to the collection's indexer under phoneKey, without the
        // ContainsKey check the getter uses.
        person.PhoneNumbers[phoneKey] = value;
      }
    }

    public string EMail
    {
      get
      {
        return GetEMail();
      }
      set
      {
        person.EMailAddresses[emailKey] = value;
      }
    }

    public bool ReadOnly
    {
      get { return person.ReadOnly;}
    }

    public bool AcquireOnly
    {
      get { return person.AcquireOnly; }
    }

    public bool OwnsLockFor(PersonAccessType accessType)
    {
      return person.OwnsLockFor(accessType);
    }

    public string Owner
    {
      get { return person.Owner; }
    }
    #endregion

    #region Methods

    public virtual void Update()
    {
      person.Update();
    }

    public void Remove()
    {
      // Remove and Restore share one call on the person and differ only in the flag passed.
      person.RemoveRestore(true);
    }

    public void Restore()
    {
      person.RemoveRestore(false);
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Virtual so subclasses can add their own cleanup; with isDisposing false nothing is released.
    /// </summary>
    public virtual void Dispose(bool isDisposing)
    {
      if (isDisposing)
      {
        person.Dispose();
      }
    }  
    #endregion

    public bool Removed
    {
      get { return person.Removed; }
    }
    protected DBName GetName(DBName.NameType key)
    {
      if (!person.Names.ContainsKey(key))
      {
        // This new DBName is not stored, so changes made to it are lost; code that writes must use
        // GetNameForWrite.
        return new DBName();
      }
      else
        return person.Names[key];
    }

    protected DBName GetNameForWrite(DBName.NameType key)
    {
      if (!person.Names.ContainsKey(key))
      {
        // Adding first means the returned object is the one held in Names, so field writes on it
        // reach the person.
        person.Names.Add(key, new DBName());
      }
      return person.Names[key];
    }

    protected string GetEMail()
    {
      if (!person.EMailAddresses.ContainsKey(emailKey))
      {
        return string.Empty;
      }
      else
        return person.EMailAddresses[emailKey];
    }

    protected string GetPhoneNumber(string key) 
    {
      if (!person.PhoneNumbers.ContainsKey(key))
      {
        return string.Empty;
      }
      else
        return person.PhoneNumbers[key];
    }

    private DBAddress GetAddress()
    {
      if (!person.Addresses.ContainsKey(addrKey))
      {
        // Not stored, like the empty name in GetName.
        return new DBAddress();
      }
      else
        return person.Addresses[addrKey];
    }

    private  DBAddress GetAddressForWrite() 
    {
      if (!person.Addresses.ContainsKey(addrKey))
      {
        // Adding first makes setters on the returned address change the person's own entry.
        person.Addresses.Add(addrKey, new DBAddress());
      }
      return person.Addresses[addrKey];
    }
  }
}
