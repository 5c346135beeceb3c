/*
 * Wraps a sensor plug-in in a four-state machine, so calls must follow the order OpenPlugin,
 * OpenDevice, StartAcquisition or CancelAcquisition, CloseDevice, ClosePlugin. Each operation
 * first checks State and, when the state is wrong, raises Error instead of throwing. Most calls
 * into the plug-in run under ObjectLock, and exceptions they throw are caught and reported through
 * Error, with queries then returning false or an empty array. Subclasses decide how the device
 * opens and how acquisition starts and cancels, and report progress through the protected On
 * methods.
 */
using System;

using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Device_Interface.v1;

namespace RalraTra.Unified_Core.Acquisition
{
    /// <summary>
    /// T is the plug-in interface a subclass drives; DigitalSensor holds the loaded instance cast
    /// to it.
    /// </summary>
    public abstract class DigitalSensorBase<T> where T : class, IDigitalSensor
    {
        /// <summary>
        /// Serializes the locked calls into the plug-in; the reference is assigned once and never
        /// replaced.
        /// </summary>
        protected readonly object ObjectLock = new object();

        protected PluginInformation PluginInformation;

        /// <summary>
        /// Null until OpenPlugin succeeds, and null again after ClosePlugin.
        /// </summary>
        protected T DigitalSensor;

        protected DigitalSensorBase()
        {
            State = DeviceState.NoDevice;

            PluginInformation = PluginInformation.Empty;
        }

        public event EventHandler<ErrorEventArgs> Error;

        public event EventHandler DeviceInitializing;

        public event EventHandler DeviceWaitingForImage;

        public event EventHandler DeviceTriggered;

        public event EventHandler<PreviewGotEventArgs> PreviewGot;

        public event EventHandler DeviceGettingImage;

        public event EventHandler<ImageReadyEventArgs> ImageGot;

        public event EventHandler AcquisitionComplete;

        public event EventHandler AcquisitionCancelled;

        /// <summary>
        /// Subclasses also set State, for example when an acquisition ends or an open fails.
        /// </summary>
        public DeviceState State { get; protected set; }

        /// <summary>
        /// Any state but NoDevice is accepted; the result is false with an Error event on NoDevice
        /// or when the plug-in throws.
        /// </summary>
        public bool DeviceSupportsConfiguration
        {
            get
            {
                var configuration = false;
                // Any state other than NoDevice means a plug-in is loaded, so DigitalSensor is
                // non-null past this check.
                if (State == DeviceState.NoDevice)
                    OnError(new Exception(Resources.StringCheckConfigurationSupport));
                else
                {
                    try
                    {
                        lock (ObjectLock)
                        {
                            configuration = DigitalSensor.SupportsConfiguration;
                        }
                    }
                    catch (Exception ex)
                    {
                        configuration = false;
                        OnError(ex);
                    }
                }
                return configuration;
            }
        }

        /// <summary>
        /// Like DeviceSupportsConfiguration: false plus an Error event when no plug-in is loaded or
        /// the plug-in throws; false when the plug-in does not implement IMultipleModes.
        /// </summary>
        public bool DeviceSupportsMultipleModes
        {
            get
            {
                var multipleModes = false;
                if (State == DeviceState.NoDevice)
                    OnError(new Exception(Resources.StringCheckForMultipleModeSupport));
                else
                {
                    try
                    {
                        lock (ObjectLock)
                        {
                            var modes = DigitalSensor as IMultipleModes;
                            // A plug-in that does not implement IMultipleModes counts as
                            // single-mode rather than as an error.
                            multipleModes = modes != null && modes.SupportsMultipleModes;
                        }
                    }
                    catch (Exception ex)
                    {
                        multipleModes = false;
                        OnError(ex);
                    }
                }
                return multipleModes;
            }
        }

        /// <summary>
        /// Only valid on an opened device; otherwise, or when the plug-in throws, an empty list
        /// plus an Error event.
        /// </summary>
        public string[] AvailableDeviceModes
        {
            get
            {
                var modes = new string[0];
                if (State != DeviceState.DeviceOpened)
                    OnError(new Exception(Resources.StringCanOnlyGetModeOnAnOpenDvice));
                else
                {
                    try
                    {
                        lock (ObjectLock)
                        {
                            var multipleModes = DigitalSensor as IMultipleModes;
                            // A plug-in without IMultipleModes yields the empty array with no
                            // Error event.
                            if (multipleModes != null)
                                modes = multipleModes.AvailableModes;
                        }
                    }
                    catch (Exception ex)
                    {
                        OnError(ex);
                    }
                }
                return modes;
            }
        }

        /// <summary>
        /// The configuration is passed by ref so the plug-in can hand an edited configuration back;
        /// the result is the plug-in's answer, or false with Error on a wrong state or an
        /// exception.
        /// </summary>
        public bool ConfigureDevice(ref string configuration)
        {
            var result = false;
            if (State != DeviceState.DeviceOpened)
                OnError(new Exception(Resources.StringConfigureNotAcquiringDevice));
            else
            {
                try
                {
                    lock (ObjectLock)
                    {
                        result = DigitalSensor.ConfigureSensor(PluginInformation.Modality, ref configuration);
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    OnError(ex);
                }
            }
            return result;
        }

        public void SetSimulationParameters(string manufacturer, string modelName, string imagesDirectory)
        {
            if (State != DeviceState.DeviceOpened)
                OnError(new Exception(Resources.StringSetSimulationParameters));
            else
            {
                try
                {
                    lock (ObjectLock)
                    {
                        var simulation = DigitalSensor as ISimulation;
                        // Returning inside the lock still releases it; without ISimulation the
                        // call does nothing and raises no Error.
                        if (simulation == null)
                            return;
                        simulation.Manufacturer = manufacturer;
                        simulation.ModelName = modelName;
                        simulation.ImagesDirectory = imagesDirectory;
                    }
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
            }
        }

        public void StartAcquisition()
        {
            if (State != DeviceState.DeviceOpened)
                OnError(new Exception(Resources.StringStartAcquisitionOnAnOpenedDevice));
            else
            {
                // State is set before StartAcquisitionInternal, so a second StartAcquisition is
                // rejected at once. No code in this class moves State out of DeviceAcquiring;
                // subclasses do that.
                State = DeviceState.DeviceAcquiring;
                StartAcquisitionInternal();
            }
        }

        public void CancelAcquisition()
        {
            if (State != DeviceState.DeviceAcquiring)
                OnError(new Exception(Resources.StringCancelAcquisition));
            else
            {
                // State is left as DeviceAcquiring; the subclass decides when the acquisition has
                // really stopped.
                CancelAcquisitionInternal();
            }
        }

        public void CloseDevice()
        {
            if (State != DeviceState.DeviceOpened)
                OnError(new Exception(Resources.StringCloseOpenedPlugIn));
            else
            {
                try
                {
                    lock (ObjectLock)
                    {
                        DigitalSensor.CloseSensor();
                    }
                    // On success the device is closed; on a throw it stays DeviceOpened, so
                    // CloseDevice can be tried again.
                    State = DeviceState.DeviceClosed;
                }
                catch (Exception e)
                {
                    State = DeviceState.DeviceOpened;
                    OnError(e);
                }
            }
        }

        public void ClosePlugin()
        {
            if (State != DeviceState.DeviceClosed)
                OnError(new Exception(Resources.StringCloseClosedPlugIn));
            else
            {
                lock (ObjectLock)
                {
                    // Cleared under the lock, so a locked call that is already running finishes
                    // before the reference is dropped.
                    DigitalSensor = null;
                }
                PluginInformation = PluginInformation.Empty;
                State = DeviceState.NoDevice;
            }
        }

        public void SetSimulationParameters(int[] teethWanted)
        {
            // Unlike the overload taking names, this one also accepts DeviceAcquiring, so the
            // teeth list can change during an acquisition.
            if (State != DeviceState.DeviceOpened && State != DeviceState.DeviceAcquiring)
                OnError(new Exception(Resources.StringSetSimulationParametersOnOpenOrAcquiringDevice));
            else
            {
                try
                {
                    lock (ObjectLock)
                    {
                        var simulation = DigitalSensor as ISimulation;
                        if (simulation == null)
                            return;
                        simulation.TeethWanted = teethWanted;
                    }
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
            }
        }

        public void TriggerSimulation()
        {
            if (State != DeviceState.DeviceAcquiring)
                OnError(new Exception(Resources.StringTriggerSimulation));
            else
            {
                try
                {
                    lock (ObjectLock)
                    {
                        var simulation = DigitalSensor as ISimulation;
                        if (simulation == null)
                            return;
                        simulation.TriggerSimulation();
                    }
                }
                catch (Exception e)
                {
                    OnError(e);
                }
            }
        }

        /// <summary>
        /// Loads the type "RalraTra.&lt;Assembly&gt;.Device" from the assembly named in
        /// pluginInformation. On failure DigitalSensor stays null, State stays NoDevice and Error
        /// is raised.
        /// </summary>
        public virtual void OpenPlugin(PluginInformation pluginInformation)
        {
            if (State != DeviceState.NoDevice)
                OnError(new Exception(Resources.StringOpenPlugIn));
            else if (pluginInformation.PluginType != PluginType.DigitalSensor)
                OnError(new Exception(Resources.StringPlugInTypeIsNotSupported));
            else
            {
                try
                {
                    // CreateInstance returns an ObjectHandle, and Unwrap gives the object. If the
                    // object does not implement T, the cast throws and control passes to the
                    // catch, so the load fails in the same way as a missing assembly or type.
                    var objHand = Activator.CreateInstance(pluginInformation.Assembly, "RalraTra." + pluginInformation.Assembly + ".Device");
                    if (objHand != null) DigitalSensor = (T)objHand.Unwrap();
                }
                catch (Exception ex)
                {
                    DigitalSensor = null;
                    OnError(ex);
                }
                // Only a successful load records pluginInformation and moves State to
                // DeviceClosed; a failed load leaves both unchanged.
                if (DigitalSensor != null)
                {
                    PluginInformation = pluginInformation;
                    State = DeviceState.DeviceClosed;
                }
            }
        }

        protected abstract void StartAcquisitionInternal();

        protected abstract void CancelAcquisitionInternal();

        public abstract void OpenDevice(string configuration);

        #region Events

        /// <summary>
        /// Raises Error synchronously on the calling thread, which is a thread-pool thread when
        /// called from a subclass worker; with no subscriber the exception is dropped.
        /// </summary>
        protected void OnError(Exception ex)
        {
            if (Error != null)
                Error(this, new ErrorEventArgs(ex));
        }

        protected void OnImageGot(ImageReadyEventArgs result)
        {
            if (ImageGot != null)
                ImageGot(this, result);
        }

        protected void OnAcquistionCanceled()
        {
            if (AcquisitionCancelled != null)
                AcquisitionCancelled(this, EventArgs.Empty);
        }

        protected void OnDeviceInitializing()
        {
            if (DeviceInitializing != null)
                DeviceInitializing(this, EventArgs.Empty);
        }

        protected void OnDeviceWaitingForImage()
        {
            if (DeviceWaitingForImage != null)
                DeviceWaitingForImage(this, EventArgs.Empty);
        }

        protected void OnDeviceTriggered()
        {
            if (DeviceTriggered != null)
                DeviceTriggered(this, EventArgs.Empty);
        }

        protected void OnDeviceGettingImage()
        {
            if (DeviceGettingImage != null)
                DeviceGettingImage(this, EventArgs.Empty);
        }

        protected void OnPreviewGot(PreviewData previewData)
        {
            if (PreviewGot != null)
                PreviewGot(this, new PreviewGotEventArgs(previewData));
        }

        protected void OnAcquisitionComplete()
        {
            if (AcquisitionComplete != null)
                AcquisitionComplete(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Pairs a progress stage with preview data; the stages mirror the events
        /// DeviceInitializing, DeviceWaitingForImage, DeviceTriggered, DeviceGettingImage and
        /// PreviewGot.
        /// </summary>
        protected struct WorkerStatus
        {
            public StatusType Type;
            public PreviewData PreviewData;

            public enum StatusType
            {
                Initializing,
                WaitingForImage,
                Triggered,
                GettingImage,
                PreviewGot
            }
        }

        public class PreviewGotEventArgs : EventArgs
        {
            public readonly PreviewData Data;

            public PreviewGotEventArgs(PreviewData data)
            {
                Data = data;
            }
        }

        /// <summary>
        /// Transitions move one step at a time: OpenPlugin goes from 0 to 1, OpenDevice from 1 to
        /// 2, StartAcquisition from 2 to 3, CloseDevice from 2 to 1, and ClosePlugin from 1 to 0.
        /// </summary>
        public enum DeviceState
        {
            NoDevice = 0,
            DeviceClosed = 1,
            DeviceOpened = 2,
            DeviceAcquiring = 3
        }
    }
}
