using System;
using System.Configuration;

namespace AutoUpdate.Configuration
{
	/// <summary>
	/// The settings of the auto-update tool, kept in the appSettings of its own config file.
	/// </summary>
	public class ConfigurationControl
	{
		public static readonly ConfigurationControl instance = new ConfigurationControl();

		private System.Configuration.Configuration _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

		private ConfigurationControl()
		{
		}

		public string AppName { get { return GetSetting("AppName"); } }

		/// <summary>
		/// Folder of the application, ending with a separator; the program's own folder when not set.
		/// </summary>
		public string AppDirectory
		{
			get
			{
				string directory = GetSetting("AppDirectory");
				return String.IsNullOrEmpty(directory) ? AppDomain.CurrentDomain.BaseDirectory : directory;
			}
		}

		public string TaskbarName { get { return GetSetting("TaskbarName"); } }
		public string ProviderName { get { return GetSetting("ProviderName"); } }
		public string VersionNumber { get { return GetSetting("VersionNumber"); } }
		public string DataDirectory { get { return GetSetting("DataDirectory"); } }
		public string InnDirectory { get { return GetSetting("InnDirectory"); } }
		public string AutoUpdateUrl { get { return GetSetting("AutoUpdateUrl"); } }

		public bool EnableErrorLog
		{
			get { return String.Equals(GetSetting("EnableErrorLog"), "true", StringComparison.OrdinalIgnoreCase); }
		}

		public string ReleaseID
		{
			get { return GetSetting("ReleaseID"); }
			set { SetSetting("ReleaseID", value); }
		}

		/// <summary>
		/// Takes over every appSetting of the given config file into this program's config file.
		/// </summary>
		public void updateAppSetting(string configPath)
		{
			ExeConfigurationFileMap map = new ExeConfigurationFileMap();
			map.ExeConfigFilename = configPath;
			System.Configuration.Configuration update = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
			foreach (KeyValueConfigurationElement setting in update.AppSettings.Settings)
			{
				SetSetting(setting.Key, setting.Value);
			}
		}

		private string GetSetting(string key)
		{
			KeyValueConfigurationElement setting = _config.AppSettings.Settings[key];
			return setting == null ? null : setting.Value;
		}

		private void SetSetting(string key, string value)
		{
			if (_config.AppSettings.Settings[key] == null)
			{
				_config.AppSettings.Settings.Add(key, value);
			}
			else
			{
				_config.AppSettings.Settings[key].Value = value;
			}
			_config.Save(ConfigurationSaveMode.Modified);
		}
	}
}
