/*
 * Holds an editable working copy of a physician record, checks it, and copies its fields onto
 * another physician object. Derived types set the title and the working copy, call ValidateValues,
 * then pass a target to SetNewDataOnPhysician. The working copy must be set before either helper
 * runs, since both read from it.
 */
using System;
using System.Linq;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.Unified_Core.Database
{
    public class BaseEditablePhysicianService
    {
        protected readonly ILog Log = LogManager.GetLogger(typeof(BaseEditablePatientService));

        private string _title;
        private Physician _physician;

        /// <summary>
        /// Exposes the same working-copy instance through the interface; it is not a copy.
        /// </summary>
        public IPhysician Physician => PhysicianInternal;

        public string Title
        {
            get => _title;
            protected set => _title = value;
        }

        protected Physician PhysicianInternal
        {
            get => _physician;
            set => _physician = value;
        }

        /// <summary>
        /// Passes only when the last name has a non-whitespace character: null, "" and "   " fail,
        /// " Li" passes.
        /// </summary>
        protected bool ValidateValues()
        {
            return !string.IsNullOrEmpty(PhysicianInternal.LastName) &&
                   !PhysicianInternal.LastName.All(char.IsWhiteSpace);
        }

        /// <summary>
        /// Overwrites each listed field on the target, nulls included; target fields not listed
        /// here keep their values.
        /// </summary>
        protected void SetNewDataOnPhysician(IPhysician physician)
        {
            physician.ExternalID = PhysicianInternal.ExternalID;
            physician.FirstName = PhysicianInternal.FirstName;
            physician.LastName = PhysicianInternal.LastName;
            physician.MiddleName = PhysicianInternal.MiddleName;
            physician.PracticeName = PhysicianInternal.PracticeName;
            physician.StreetAddress1 = PhysicianInternal.StreetAddress1;
            physician.StreetAddress2 = PhysicianInternal.StreetAddress2;
            physician.City = PhysicianInternal.City;
            physician.State = PhysicianInternal.State;
            physician.Zip = PhysicianInternal.Zip;
            physician.PhoneNumber = PhysicianInternal.PhoneNumber;
            physician.FaxNumber = PhysicianInternal.FaxNumber;
            physician.EMail = PhysicianInternal.EMail;
            physician.Country = PhysicianInternal.Country;
            physician.Prefix = PhysicianInternal.Prefix;
            physician.Suffix = PhysicianInternal.Suffix;
            physician.Initials = PhysicianInternal.Initials;
            physician.Greeting = PhysicianInternal.Greeting;
            physician.LicenseNumber = PhysicianInternal.LicenseNumber;
        }
    }
}
