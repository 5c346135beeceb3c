/*
 * Declares what the converter and its patient data source share: the practice system kind, log
 * categories, the tooth numbering scheme, a one-method logging sink and the provider contract. A
 * provider exposes patients as an enumerable together with counts and source details. It is
 * disposable, so whoever obtains it from PatientDataProviderFactory is responsible for releasing
 * it.
 */
namespace DentrixConverter.Conversion
{
    using System;
    using System.Data.SqlClient;

    using DentrixConverter.DataProvider;
    using DentrixConverter.DataProvider.DataObject;
    using DentrixConverter.Misc;

    using Patient = DentrixConverter.DataProvider.DataObject.Patient;

    public enum PracticeManagementSystemEnum
    {
        Dentrix,
        DentrixEnterprise,
        EasyDental,
        None,
        Other
    }
}

namespace DentrixConverter.DataProvider
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;

    using DentrixConverter.Conversion;
    using DentrixConverter.DataProvider.DataObject;
    using DentrixConverter.Misc;

    public enum LogType
    {
        Summary,
        Success,
        Info,
        Warning,
        Error,
        MissingImage,
        ImageError
    }

    public enum ToothNumberingSchemeEnum
    {
        UnitedStates,
        International
    }

    public interface ILogger
    {
        void Log(LogType type, string entry);
    }

    /// <summary>
    /// The PatientDataProvider interface.
    /// </summary>
    internal interface IPatientDataProvider : IDisposable
    {
        System.Collections.Generic.IEnumerable<Patient> Patients { get; }
        string ConnectionString { get; }
        int PatientCount { get; }
        int StudyCount { get; }
        int SeriesCount { get; }
        int ImageCount { get; }
        int ToothNumberCount { get; }
        string DentrixDataFile { get; }
        ToothNumberingSchemeEnum ToothNumberingScheme { get; }
        PracticeManagementSystemEnum PracticeManagementType { get; }
        /// <summary>
        /// PatientDataProviderFactory calls this right after construction, before it returns the
        /// provider to the caller.
        /// </summary>
        void Initialize();
    }
}
