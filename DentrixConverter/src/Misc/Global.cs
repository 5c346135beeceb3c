using System;
using System.Text;

namespace DentrixConverter.Misc {
    /// <summary>
    ///     Defines static values shared throughout the application.
    /// </summary>
    public static class Global {
        /// <summary>
        /// Shared mutable state with no locking; every reader and writer sees the same copy, so set
        /// it before any code that reads the selected patient.
        /// </summary>
        public static PatInfo stPatInfo = new PatInfo();

        /// <summary>
        ///     Identification used by application when creating a referal.
        /// </summary>
        public static Constants.eIdSel _mIdSel;

        /// <summary>
        ///     Container for user selecting a patient (by name) for which to update images.
        /// </summary>
        public static string _strDexisPatName;

        /// <summary>
        ///     Application container for user selecting identification (by ID #) for patient for which to update images.
        /// </summary>
        public static string _mstrManualId;

        /// <summary>
        ///     Working directory when application was started.
        /// </summary>
        public static string _mstrCurrenDir;

        /// <summary>
        /// Selects which library variant is used; read by code elsewhere, so set it before the
        /// first call through that library.
        /// </summary>
        public static Constants.eDllType _mDllType;

        /// <summary>
        ///     Handle to the open database connection.
        /// </summary>
        public static IntPtr _mDexisDb = IntPtr.Zero;

        /// <summary>
        /// Stored as an int flag rather than a bool; callers compare it to specific values.
        /// </summary>
        public static int checkDentrixIDDLL;

        /// <summary>
        ///     Bag with patient information.
        /// </summary>
        public struct PatInfo {
            /// <summary>
            ///     Application's application ID (PK).
            /// </summary>
            public string _mstrPatID;

            /// <summary>
            ///     Concatenation of the patient's First and Last name.
            /// </summary>
            public StringBuilder _mstrName;

            /// <summary>
            ///     Patient's date of birth.
            /// </summary>
            public StringBuilder _mstrDob;

            /// <summary>
            ///     Patient's social security number.
            /// </summary>
            public StringBuilder _mstrSsn;

            /// <summary>
            ///     Patient's external provider identification.
            /// </summary>
            public StringBuilder _mstrProviderId;

            /// <summary>
            ///     Patient's external referrer identification.
            /// </summary>
            public StringBuilder _mstrReferrerId;

            /// <summary>
            ///     Patient's gender.
            /// </summary>
            public uint _nGender;

            /// <summary>
            /// Holds a status number alongside the patient fields; it is not part of the patient's
            /// identity.
            /// </summary>
            public uint _nResult;

            /// <summary>
            ///     Patient's external ID.
            /// </summary>
            public string _mstrExternalID;
        }
    }
}
