namespace RalraTra.Unified_Device_Interface.v1
{
    /// <summary>
    /// Implemented by the type "RalraTra.&lt;assembly name&gt;.Device" of every device plug-in
    /// assembly DevicePlugins.*.dll; it has a public parameterless constructor.
    /// </summary>
    public interface IPlugin
    {
        string Description { get; }

        PluginInformation[] PluginInformation { get; }
    }
}
