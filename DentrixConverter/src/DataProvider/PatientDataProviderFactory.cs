/*
 * Always builds a SqlReaderPatientDataProvider from the given settings and calls Initialize before
 * returning it, so callers never receive an uninitialized provider.
 */
namespace DentrixConverter.DataProvider
{
    using Conversion;

    internal class PatientDataProviderFactory
    {
        public IPatientDataProvider GetProvider(string connectionString, string dentrixDataFile, 
            PracticeManagementSystemEnum pmsType, ILogger logger)
        {
            var provider = new SqlReaderPatientDataProvider(connectionString, dentrixDataFile, pmsType, logger);
            provider.Initialize();
            return provider;
        }
    }
}
