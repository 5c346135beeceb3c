/*
 * Wraps a patient record from the data layer and offers static queries through an IAccessFactory
 * that return such wrappers. Properties read from the record each time they are called and copy
 * nothing. The list queries are LINQ projections, so each wrapper is created only as the result is
 * enumerated, and enumerating again creates new wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalraTra.DataLayer;
using System.Windows.Media.Imaging;

namespace RalraTra.BusinessObjects
{
    public class NarrowPatientBo
    {
        #region Instance Data and Constructor

        private readonly INarrowPatientData _patientData;

        /// <summary>
        /// Keeps the given record; every property below reads from it.
        /// </summary>
        public NarrowPatientBo(INarrowPatientData patData)
        {
          _patientData = patData;
        }

        #endregion

        #region Public Properties

        public int Id { get { return _patientData.Id; } }
        public string ExternalId { get { return _patientData.ExternalId;} }
        public bool Hidden { get { return _patientData.Hidden; } }
        public DBName Name { get { return _patientData.Name; } }

        public bool PatientImageExists
        {
          // False when the record has no image reference, and also when the referenced image does
          // not exist.
          get { return _patientData.PatientImage != null && _patientData.PatientImage.Exists; }
        }
        #endregion

        #region Static Methods

        public static IEnumerable<NarrowPatientBo> GetNonRemovedPatients(IAccessFactory factory, DBName.NameType nameType)
        {
          return from p in factory.PatientAccess.GetAllNonRemovedNarrowPatients(nameType) select new NarrowPatientBo(p);
        }
        public static IEnumerable<NarrowPatientBo> GetPatientsInRange(
          IAccessFactory factory, 
          bool includeHiddenPatients,
          int startIndex, int count)
        {
          // Passes the paging values and the hidden flag straight to the access layer; this method
          // only wraps the results.
          return from p in factory.PatientAccess.GetNarrowPatientsInRange(
              includeHiddenPatients, 
              startIndex, count) select new NarrowPatientBo(p);
        }

        /// <summary>
        /// Returns the access layer's nullable index unchanged, so callers must handle a null
        /// result.
        /// </summary>
        public static Nullable<int> GetPatientIndexById(
        IAccessFactory factory,
        bool includeHiddenPatients, int patientId)
        {
          return factory.PatientAccess.GetNarrowPatientIndexById(
              includeHiddenPatients,
              patientId);
        }

        public static Nullable<int> GetPatientIndexByExternalId(
        IAccessFactory factory,
        bool includeHiddenPatients, string patientExternalId)
        {
          return factory.PatientAccess.GetNarrowPatientIndexByExternalId(
              includeHiddenPatients,
              patientExternalId);
        }

        public static Nullable<int> GetPatientIndexByFullName(
        IAccessFactory factory,
        bool includeHiddenPatients, string patientFullName)
        {
          return factory.PatientAccess.GetNarrowPatientIndexByFullName(
              includeHiddenPatients,
              patientFullName);
        }

        #endregion Static Methods

        #region Save Data and Add to DB Methods

        /// <summary>
        /// Reads the image through ImageBo without checking PatientImageExists first.
        /// </summary>
        public BitmapSource LoadPatientImage()
        {
          return ImageBo.ReadImage(_patientData.PatientImage);
        }

        #endregion
    }
}
