using System;
using System.Collections.Generic;
using System.Linq;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
  /// <summary>
  /// The BO for patient.
  /// </summary>
  public class PatientBo : PersonBo
  {
    /// <summary>
    /// The data object
    /// </summary>
    private readonly PatientData _patient;
    /// <summary>
    /// Constructor for a patient business object with nothing specific about the patient set yet.
    /// </summary>
    public PatientBo()
      : this(PatientData.CreateAll(null))
    {
      // The chained constructor has already hooked the settings; this also forwards changes made
      // directly on the patient data.
      _patient.SetOnChanged(OnChanged);
    }

    /// <summary>
    /// Constructor for a patient business object with the data to populate this object.
    /// </summary>
    /// <param name="pat">The patient to wrap.</param>
    public PatientBo(PatientData pat)
      : base(pat.PersonData)
    {
      // The wrapped data object is shared, not copied, so edits made through this object reach the
      // caller's PatientData.
      _patient = pat;
      // A patient read without settings gets an empty set, so Settings and the change hook below
      // never see null.
      if (_patient.Settings == null)
      {
        _patient.Settings = new DBSettings();
      }
      // Edits made inside the settings object mark this patient changed too.
      _patient.Settings.SetOnChanged(OnChanged);
    }

    /// <summary>
    /// Gets or sets the external id which is an id that the outside world would refer to the patient by.
    /// </summary>
    /// <value>The external id.</value>
    public string ExternalId
    {
      get { return _patient.ExternalId; }
      set 
      { 
        _patient.ExternalId = value; 
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the patient is a hidden patient.  A hidden patient is a patient object which only has only minimal information (like name) and area available for all other operations.
    /// </summary>
    /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
    public bool Hidden
    {
      get { return _patient.Hidden; }
      set 
      { 
        _patient.Hidden = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the date of birth for this patient.
    /// </summary>
    /// <value>The date of birth.</value>
    public DBDate? DateOfBirth
    {
      get { return _patient.DateOfBirth; }
      set 
      { 
        _patient.DateOfBirth = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the per patient settings which must be flat name/value pairs.
    /// </summary>
    /// <value>
    /// The settings which must be flat name/value pairs.
    /// </value>
    public DBSettings Settings
    {
      get { return _patient.Settings; }
      set 
      { 
        // The replacement settings object is hooked to OnChanged, so later edits inside it
        // mark the patient changed.
        _patient.Settings = value ?? new DBSettings();
        _patient.Settings.SetOnChanged(OnChanged);
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the sex of this patient.
    /// </summary>
    /// <value>The sex.</value>
    public SexEnum Sex
    {
      get
      {
        // The store keeps sex as a nullable bool: true is male, false is female and null is
        // unspecified.
        if (_patient.Sex != null)
        {
          return _patient.Sex.GetValueOrDefault() ? SexEnum.Male : SexEnum.Female;
        }
        return SexEnum.Unspecified;
      }
      set
      {
        // Any value other than Unspecified or Male is stored as female (false).
        _patient.Sex = value == SexEnum.Unspecified ? null : value == SexEnum.Male ? (bool?)true : false;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the comments about this patient.
    /// </summary>
    /// <value>The comments.</value>
    public string Comments
    {
      get { return _patient.Comments; }
      set 
      { 
        _patient.Comments = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the default referrer id for this patient.
    /// </summary>
    /// <value>The default referrer ID.</value>
    public int? DefaultReferrerId
    {
      get { return _patient.DefaultReferrerId; }
      set 
      { 
        _patient.DefaultReferrerId = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the default provider id for this patient.
    /// </summary>
    /// <value>The default provider ID.</value>
    public int? DefaultProviderId
    {
      get { return _patient.DefaultProviderId; }
      set 
      { 
        _patient.DefaultProviderId = value;
        OnChanged();
      }
    }
    /// <summary>
    /// Gets the name of the insured person for this patient.
    /// </summary>
    /// <value>The name of the insured.</value>
    public DBName InsuredName
    {
      get { return _patient.InsuredName; }
    }

    /// <summary>
    /// Gets or sets the relationship of this patient to the insured person.
    /// </summary>
    /// <value>The relationship.</value>
    public Relationship InsuredRelationship
    {
      get { return _patient.InsuredRelationship; }
      set 
      { 
        _patient.InsuredRelationship = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the insurance id for this patient.
    /// </summary>
    /// <value>The insured id.</value>
    public string InsuredId
    {
      get { return _patient.InsuredId; }
      set 
      { 
        _patient.InsuredId = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the payer id for this patient.
    /// </summary>
    /// <value>The payor id.</value>
    public string PayorId
    {
      get { return _patient.PayorId; }
      set 
      { 
        _patient.PayorId = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the name of the payer for this patient.
    /// </summary>
    /// <value>The name of the payor.</value>
    public string PayorName
    {
      get { return _patient.PayorName; }
      set 
      { 
        _patient.PayorName = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Determines if the patient image exists.
    /// </summary>
    /// <returns>True if the patient image exists, false if it doesn't.</returns>
    public bool PatientImageExists
    {
      get
      {
        // A patient image record can exist without its file, so both the record and the file are
        // checked.
        return _patient.PatientImage != null && _patient.PatientImage.Exists;
      }
    }

    /// <summary>
    /// Gets the uri of the patient image file.
    /// </summary>
    public Uri PatientImageUri
    {
      get
      {
        // Returns null when no image record exists; the file itself may still be missing.
        return ((_patient.PatientImage == null) ? null : _patient.PatientImage.GetURI());
      }
    }
    /// <summary>
    /// Get all the patients, removed or not, hidden or not, as business objects.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <returns>All patients as business objects.</returns>
    public static IEnumerable<PatientBo> GetAllPatients(IAccessFactory factory)
    {
      // The query is deferred, so each enumeration calls the access layer again and builds new
      // business objects.
      return (factory.PatientAccess.GetAllPatients().Select(p => new PatientBo(p)));
    }

    /// <summary>
    /// Get all the patients that are not removed which includes non hidden and hidden patients.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <returns>List of all patients as business objects.</returns>
    public static IEnumerable<PatientBo> GetNonRemovedPatients(IAccessFactory factory)
    {
      return (factory.PatientAccess.GetAllNonRemovedPatients().Select(p => new PatientBo(p)));
    }

    /// <summary>
    /// Get all the patients that are not hidden but may be removed.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <returns>List of all patients as business objects.</returns>
    public static IEnumerable<PatientBo> GetAllNonHiddenPatients(IAccessFactory factory)
    {
      return (factory.PatientAccess.GetAllNonHiddenPatients().Select(p => new PatientBo(p)));
    }

    /// <summary>
    /// Gets all the locked patients.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <returns>List of all patients as business objects.</returns>
    public static IEnumerable<LockedPersonBo> GetAllLockedPatients(IAccessFactory factory)
    {
      // Locked patients are wrapped as LockedPersonBo rather than PatientBo.
      return (factory.PatientAccess.GetAllLockedPatients().Select(p => new LockedPersonBo(p)));
    }

    /// <summary>
    /// Get all the patients as a business object with their modified date
    /// </summary>
    /// <param name="factory">IAccesFactory.</param>
    /// <param name="newerThan">only include patients modified new than this date, if not specified all patients modified dates are included.</param>
    /// <returns>List of patient business objects.</returns>
    public static IEnumerable<IdAndModDate<string>> GetModifiedPatients(IAccessFactory factory, DateTime? newerThan)
    {
      // Returns ids with modified dates rather than business objects; a null date returns every
      // patient.
      return (factory.PatientAccess.GetModifiedPatients(newerThan));
    }

    /// <summary>
    /// Get the patients by who they are referred to by,.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="id">The patient id.</param>
    /// <returns>Enumeration of patients.</returns>
    public static IEnumerable<PatientBo> GetPatientsByReferrerId(IAccessFactory factory, int id)
    {
      return factory.PatientAccess.GetPatientsByReferrerID(id).Select(p => new PatientBo(p));
    }
    
    /// <summary>
    /// Get the patients by their default provider.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="id">The patients provider id.</param>
    /// <returns>Enumeration of patients.</returns>
    public static IEnumerable<PatientBo> GetPatientsByProviderId(IAccessFactory factory, int id)
    {
      return factory.PatientAccess.GetPatientsByProviderID(id).Select(p => new PatientBo(p));
    }

    /// <summary>
    /// Gets the patient by the primary key.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="patientId">The patient id.</param>
    /// <param name="accessType">Type of the access to the person, number of fields to get.</param>
    /// <returns>Returns the patient or null.</returns>
    public static PatientBo GetPatientById(IAccessFactory factory, int patientId, PersonAccessType accessType)
    {
      // The access type decides how many fields are loaded, so a Fast load may leave some
      // properties unfilled.
      var patient = factory.PatientAccess.GetPatientByID(patientId, accessType);
      if (patient == null)
      {
        return null;
      }
      return new PatientBo(patient);
    }

    /// <summary>
    /// Gets the patient by the external alternate key.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="externalId">The external id.</param>
    /// <param name="accessType">Type of the access to the person, number of fields to get.</param>
    /// <returns>Returns the patient or null.</returns>
    public static PatientBo GetPatientByExternalId(IAccessFactory factory, string externalId, PersonAccessType accessType)
    {
      var patient = factory.PatientAccess.GetPatientByExternalID(externalId, accessType);
      // An external id with no match gives null rather than an exception.
      return patient == null ? null : new PatientBo(patient);
    }

    /// <summary>
    /// Adds the patient to the datastore.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="newPatient">The new patient.</param>
    public static void AddToDatastore(IAccessFactory factory, PatientBo newPatient)
    {
      // The data object is stored as it is, and the change flag is cleared so the new patient does
      // not count as unsaved.
      factory.PatientAccess.AddPatient(newPatient._patient);
      newPatient.Changed = false;
    }

    /// <summary>
    /// Adds the patient to the datastore in read only mode.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="newPatient">The new patient.</param>
    public static void AddToDatastoreReadOnly(IAccessFactory factory, PatientBo newPatient)
    {
      factory.PatientAccess.AddPatientReadOnly(newPatient._patient);
      newPatient.Changed = false;
    }

    /// <summary>
    /// Deletes a patient.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="key">The id of the patient to delete.</param>
    public static void Delete(IAccessFactory factory, int key)
    {
      // Studies are deleted first, and each study delete removes its own children, so no study is
      // left pointing at the deleted patient.
      foreach (StudyBo study in StudyBo.GetAllStudiesForPatient(key, factory))
      {
        StudyBo.Delete(factory, study.Id);
      }
      factory.PatientAccess.DeletePatient(key);
    }

    /// <summary>
    /// Gets the patient count.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <param name="includeHiddenPatients">if set to <c>true</c> [include hidden patients].</param>
    /// <returns>The number of patients.</returns>
    public static int GetPatientCount(IAccessFactory factory, bool includeHiddenPatients)
    {
      return factory.PatientAccess.GetPatientCount(includeHiddenPatients);
    }

    /// <summary>
    /// Gets the next external ID which is one greater than the maximum external ID currently in the database after being passed to ParseInt.
    /// </summary>
    /// <returns>The next external ID.</returns>
    public static string GetNextExternalID(IAccessFactory factory)
    {
      return (factory.PatientAccess.GetNextExternalID());
    }

    /// <summary>
    /// Returns all the images for the patient in the specified category ordered in ascending order by AcquisitionDate
    /// </summary>
    /// <param name="factory">IAccessFactory</param>
    /// <param name="category">Image Category</param>
    /// <returns>IEnumerable of ImageBo</returns>
    public IEnumerable<ImageBo> GetImagesInCategoryByDate(IAccessFactory factory, ImageCategory category)
    {
      return
        factory.ImageAccess.GetImagesInCategoryByDate(Id, category)
          .Select(i => new ImageBo(i));
    }


    /// <summary>
    /// Returns all the narrow images for the patient in the specified category ordered in ascending order by AcquisitionDate
    /// </summary>
    /// <param name="factory">IAccessFactory</param>
    /// <param name="category">Image Category</param>
    /// <returns>IEnumerable of ImageBo</returns>
    public IEnumerable<NarrowImageBo> GetNarrowImagesInCategoryByDate(IAccessFactory factory, ImageCategory category)
    {
      return
        factory.ImageAccess.GetNarrowImagesInCategoryByDate(Id, category)
          .Select(i => new NarrowImageBo(i));
    }

    /// <summary>
    /// Gets all movies for this patient in ascending order by AcquisitionDate
    /// </summary>
    /// <param name="factory">IAccessFactory</param>
    /// <returns>Enumeration of MovieBo</returns>
    public IEnumerable<MovieBo> GetAllMoviesByDate(IAccessFactory factory)
    {
      var moviesforpatient = factory.MovieAccess.GetAllMoviesForPatientByDate(Id);
      return
        moviesforpatient
          .Select(m => new MovieBo(m));
    }

    /// <summary>
    /// Gets the number of images hidden for this patient.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <returns>The number of hidden images.</returns>
    public int GetHiddenImageCount(IAccessFactory factory)
    {
      return factory.ImageAccess.CountHiddenImagesForPatient(Id);
    }

    /// <summary>
    /// Gets the number of movies hidden for this patient.
    /// </summary>
    /// <param name="factory">The IAccessFactory.</param>
    /// <returns>The number of hidden movies.</returns>
    public int GetHiddenMovieCount(IAccessFactory factory)
    {
      return factory.MovieAccess.CountHiddenMoviesForPatient(Id);
    }

    /// <summary>
    /// Saves the patient jpeg image to the datastore.
    /// </summary>
    /// <param name="newImage">The new image to store for this person.</param>
    /// <param name="format">The format.</param>
    public void SavePatientImage(System.Windows.Media.Imaging.BitmapSource newImage, FileFormat format)
    {
      // The modified date changes only when the write reports success.
      if (ImageBo.WriteImage(_patient.PatientImage, newImage, format, null))
        UpdateModifiedDate();
    }

    /// <summary>
    /// Copies a image from an arbitrary path to the jpeg image of the patient.
    /// </summary>
    /// <param name="path">The path to the new patient image.</param>
    public void CopyPatientImage(Uri path)
    {
      // When there is no image record the copy is skipped without error.
      if (_patient.PatientImage != null)
      {
        _patient.PatientImage.CopyFromURI(path);
      }
    }

    /// <summary>
    /// Gets a uri from the patient jpeg image of the specified format.
    /// </summary>
    public Uri GetPatientImageUri(FileFormat format)
    {
      // Like the other image members this returns null when there is no image record.
      return _patient.PatientImage == null ? null : _patient.PatientImage.GetURI(FileExtensions.GetExtension(format));
    }

    /// <summary>
    /// Reads the stored patient image through the shared image reader.
    /// </summary>
    public System.Windows.Media.Imaging.BitmapSource LoadPatientImage()
    {
      return (ImageBo.ReadImage(_patient.PatientImage));
    }

    /// <summary>
    /// Deletes the patient image.
    /// </summary>
    /// <returns>True if the image was deleted, false otherwise.</returns>
    public bool DeletePatientImage()
    {
      // Returns false without touching the modified date when there is no record or the delete
      // fails.
      if (_patient.PatientImage == null || !_patient.PatientImage.Delete())
        return (false);
      UpdateModifiedDate();
      return (true);
    }

    /// <summary>
    /// Called when the remove is called.
    /// </summary>
    protected override void OnRemove()
    {
      //When removing, make the existing ExternalID unique, 
      //so that another patient can be added with the same ID

      //Generate a new string of GUIDs to make up a unique id
      ExternalId = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");

      //Update to database
      Update();
    }

    /// <summary>
    /// Updates the entire patient data to the database.
    /// </summary>
    protected override void UpdateData()
    {
      // The patient row is written before the person base data.
      _patient.PersonData.DbFactory.PatientAccess.UpdatePatient(_patient);
      base.UpdateData();
    }

  }
}
