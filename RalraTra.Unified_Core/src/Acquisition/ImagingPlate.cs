/*
 * Drives an imaging plate scanner plug-in through three states. OpenPlugin creates the plug-in
 * object and moves NoDevice to DeviceClosed, OpenDevice opens the scanner for the plug-in's
 * modality, and ConfigureScanner works only while the device is opened; CloseDevice and then
 * ClosePlugin walk back. Every public method checks State first. In the wrong state, or when the
 * plug-in throws, the method raises Error and returns instead of throwing. Each call into the
 * plug-in is made under _objectLock, and State changes only after that call has returned.
 */
using System;

using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Device_Interface.v1;

namespace RalraTra.Unified_Core.Acquisition
{
    /// <summary>
    /// Host for a two-step imaging plug-in (imaging plate scanner), with the states of
    /// DigitalSensorBase: NoDevice -&gt; DeviceClosed (OpenPlugin) -&gt; DeviceOpened (OpenDevice)
    /// and back through CloseDevice and ClosePlugin. A call made in the wrong state, or a plug-in
    /// failure, raises Error instead of throwing.
    /// </summary>
    public class ImagingPlate : IDisposable
    {
        /// <summary>
        /// Serializes calls into _scanner; the State checks and updates are made outside it.
        /// </summary>
        private readonly object _objectLock = new object();

        /// <summary>
        /// Kept so later calls can pass the plug-in's Modality; ClosePlugin resets it to Empty.
        /// </summary>
        private PluginInformation _pluginInformation = PluginInformation.Empty;

        private IImagingPlate _scanner;

        /// <summary>
        /// With no handler attached, OnError raises nothing, and a failure is then seen only
        /// through return values or an unchanged State.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;

        public DigitalSensor.DeviceState State { get; private set; }

        public bool DeviceSupportsConfiguration
        {
            get
            {
                // False both when the plug-in says so and when the question could not be asked (no
                // plug-in, or a plug-in exception), so without Error the cases cannot be told
                // apart.
                var configuration = false;
                if (State == DigitalSensor.DeviceState.NoDevice)
                    OnError(new Exception(Resources.StringCheckConfigurationSupport));
                else
                {
                    try
                    {
                        lock (_objectLock)
                        {
                            configuration = _scanner.SupportsConfiguration;
                        }
                    }
                    catch (Exception ex)
                    {
                        OnError(ex);
                    }
                }
                return configuration;
            }
        }

        /// <summary>
        /// Loads the type "RalraTra.&lt;Assembly&gt;.Device" of a TwoStepImaging entry.
        /// </summary>
        public void OpenPlugin(PluginInformation pluginInformation)
        {
            if (State != DigitalSensor.DeviceState.NoDevice)
                OnError(new Exception(Resources.StringOpenPlugIn));
            else if (pluginInformation.PluginType != PluginType.TwoStepImaging)
                OnError(new Exception(Resources.StringPlugInTypeIsNotSupported));
            else
            {
                try
                {
                    // CreateInstance takes the assembly name and the full type name and returns a
                    // handle; for an Assembly of "Xyz" the type loaded is "RalraTra.Xyz.Device".
                    var objHand = Activator.CreateInstance(pluginInformation.Assembly, "RalraTra." + pluginInformation.Assembly + ".Device");
                    // A type that does not implement IImagingPlate throws here and is handled like
                    // a load failure, leaving State at NoDevice.
                    _scanner = (IImagingPlate)objHand.Unwrap();
                    _pluginInformation = pluginInformation;
                    State = DigitalSensor.DeviceState.DeviceClosed;
                }
                catch (Exception ex)
                {
                    _scanner = null;
                    OnError(ex);
                }
            }
        }

        public void OpenDevice(string configuration)
        {
            if (State != DigitalSensor.DeviceState.DeviceClosed)
                OnError(new Exception(Resources.StringCanOnlyOpenAClosedDevice));
            else
            {
                try
                {
                    lock (_objectLock)
                    {
                        // If OpenScanner throws, the state assignment below is skipped, so the
                        // device stays DeviceClosed and OpenDevice can be tried again.
                        _scanner.OpenScanner(_pluginInformation.Modality, configuration);
                    }
                    State = DigitalSensor.DeviceState.DeviceOpened;
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
            }
        }

        /// <summary>
        /// Only valid on an opened device; true when the plug-in changed configuration, which the
        /// caller then stores.
        /// </summary>
        public bool ConfigureScanner(ref string configuration)
        {
            var result = false;
            if (State != DigitalSensor.DeviceState.DeviceOpened)
                OnError(new Exception(Resources.StringConfigureNotAcquiringDevice));
            else
            {
                try
                {
                    lock (_objectLock)
                    {
                        // The plug-in may rewrite configuration through the ref; its return value
                        // tells whether it did.
                        result = _scanner.ConfigureScanner(_pluginInformation.Modality, ref configuration);
                    }
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
            }
            return result;
        }

        public void CloseDevice()
        {
            if (State != DigitalSensor.DeviceState.DeviceOpened)
                OnError(new Exception(Resources.StringCloseOpenedPlugIn));
            else
            {
                try
                {
                    lock (_objectLock)
                    {
                        _scanner.CloseScanner();
                    }
                    // Reached only when CloseScanner returns; a plug-in that throws leaves the
                    // state at DeviceOpened.
                    State = DigitalSensor.DeviceState.DeviceClosed;
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
            }
        }

        public void ClosePlugin()
        {
            // Only allowed from DeviceClosed: an opened device must first be closed with
            // CloseDevice, because ClosePlugin makes no call into the plug-in.
            if (State != DigitalSensor.DeviceState.DeviceClosed)
                OnError(new Exception(Resources.StringCloseClosedPlugIn));
            else
            {
                _scanner = null;
                _pluginInformation = PluginInformation.Empty;
                State = DigitalSensor.DeviceState.NoDevice;
            }
        }

        /// <summary>
        /// A scanner still open is closed, so a caller that leaves closing to disposal frees it.
        /// </summary>
        public void Dispose()
        {
            // Leaves the plug-in loaded and State at DeviceClosed; a plug-in error during this
            // close is raised through Error, not thrown.
            if (State == DigitalSensor.DeviceState.DeviceOpened)
                CloseDevice();
        }

        private void OnError(Exception ex)
        {
            if (Error != null)
                Error(this, new ErrorEventArgs(ex));
        }
    }
}
