/*
 * Holds one patient's identity, demographics, provider name and studies as plain settable
 * properties, with no validation or logic of its own.
 */
using System;

namespace DentrixConverter.DataProvider.DataObject
{
    class Patient
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public int PatientInternalId { get; set; }

        public String PatientId { get; set; }

        public String ExternalId { get; set; }

        public String MiddleName { get; set; }

        public String Birthday { get; set; }

        public Conversion.SydaviaGenderType Gender { get; set; }

        public String SocialSecurityNumber { get; set; }

        public Study[] Studies { get; set; }

        /// <summary>
        /// Kept apart from Studies, and nothing in this class derives it from them, so whoever
        /// fills one must keep the other in step.
        /// </summary>
        public int TotalImageCount { get; set; }

        public string ProviderName { get; set; }
    }
}
