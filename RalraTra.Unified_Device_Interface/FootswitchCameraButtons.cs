/*
 * OpenPlugin must succeed first: it stores the plug-in object in _device, and every other member
 * reaches it through OpenedDevice. A call made before that gets InvalidOperationException from
 * OpenedDevice, which the member's own catch turns into an Error event and a false or no-op
 * result. If no Error handler is attached, the failure is lost.
 */
using System;
using RalraTra.Unified_Device_Interface.v1;

namespace RalraTra.Unified_Device_Interface
{
    /// <summary>
    /// Host for a FootswitchCameraButtons plug-in entry: loads "RalraTra.&lt;Assembly&gt;.Device"
    /// and forwards to its IFootswitchCameraButtons. Every failure is reported through Error
    /// instead of being thrown.
    /// </summary>
    public class FootswitchCameraButtons
    {
        private IFootswitchCameraButtons _device;

        public event EventHandler<ErrorEventArgs> Error;

        public void OpenPlugin(PluginInformation pluginInformation)
        {
            try
            {
                // The type name is the assembly name prefixed with "RalraTra." and suffixed with
                // ".Device", so Assembly "DevicePlugins.X" loads
                // "RalraTra.DevicePlugins.X.Device".
                var handle = Activator.CreateInstance(pluginInformation.Assembly, "RalraTra." + pluginInformation.Assembly + ".Device");
                _device = (IFootswitchCameraButtons)handle.Unwrap();
            }
            catch (Exception ex)
            {
                // Cleared so that a failed open leaves no earlier device in use; later calls then
                // report "No footswitch plug-in is open.".
                _device = null;
                OnError(ex);
            }
        }

        public bool DeviceSupportsConfiguration
        {
            get
            {
                try
                {
                    return OpenedDevice().SupportsConfiguration;
                }
                catch (Exception ex)
                {
                    OnError(ex);
                    // An error reads the same as a device that cannot be configured.
                    return false;
                }
            }
        }

        public void OpenDevice(string configuration)
        {
            try
            {
                OpenedDevice().OpenDevice(configuration);
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        public bool ConfigureDevice(ref string configuration)
        {
            try
            {
                return OpenedDevice().ConfigureDevice(ref configuration);
            }
            catch (Exception ex)
            {
                OnError(ex);
                // An error reads the same as an unchanged configuration, so nothing is stored.
                return false;
            }
        }

        private IFootswitchCameraButtons OpenedDevice()
        {
            if (_device == null)
                throw new InvalidOperationException("No footswitch plug-in is open.");
            return _device;
        }

        private void OnError(Exception ex)
        {
            if (Error != null)
                Error(this, new ErrorEventArgs(ex));
        }
    }
}
