namespace AutoUpdate.Configuration
{
	/// <summary>
	/// Hands out the web-service client, pointed at the URL of the config file.
	/// </summary>
	public class WebMethodHelper
	{
		public static wsAutoUpdate.AutoUpdateService AutoUpdate
		{
			get
			{
				wsAutoUpdate.AutoUpdateService service = new wsAutoUpdate.AutoUpdateService();
				service.Url = ConfigurationControl.instance.AutoUpdateUrl;
				return service;
			}
		}
	}
}
