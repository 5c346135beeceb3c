/*
 * Stores SqlParams as XML in data.config inside a data directory. Load falls back to defaults on
 * any failure and always sets ImageRootDir to that directory, while Save overwrites the file.
 */
using System;
using System.IO;
using RalraTra.Logging_Core;
using RalraTra.SQLDataAccess;

namespace RalraTra.Unified_Core
{
	public class SqlParamsArchiver
	{
		const string FileName = "data.config";
		static readonly ILog Log = LogManager.GetLogger(typeof(SqlParamsArchiver));

        private readonly string _configFile;
        private readonly string _dataDirectory;

		public SqlParamsArchiver(string dataDirectory)
		{
            // If Path.Combine throws, the error is logged and _configFile stays null, so Load then
            // returns defaults.
            try
            {
                _dataDirectory = dataDirectory;
                _configFile = Path.Combine(dataDirectory, FileName);
            }
            catch(Exception e)
            {
                Log.Error("Invalid path", e);
            }
		}

        public SqlParams Load()
        {
            try
            {
                SqlParams sqlParams = new SqlParams();
                sqlParams.FromXml(File.ReadAllText(_configFile));
                sqlParams.ImageRootDir = _dataDirectory;
                return sqlParams;
            }
            catch (Exception e)
            {
                Log.Debug("Unable to Load configuration.  Returning default.", e);
                return new SqlParams {ImageRootDir = _dataDirectory};
            }
        }

		public void Save(SqlParams sqlParams)
        {
            // Write errors are not caught here and reach the caller.
            File.WriteAllText(_configFile, sqlParams.ToXml());
        }
	}
}
