/*
 * Drives an asynchronous sensor plug-in through the base class's state machine. OpenPlugin loads
 * the plug-in and subscribes to its four events, OpenDevice opens the sensor, and StartAcquisition
 * queues a thread-pool worker that initializes the sensor and starts acquisition without waiting.
 * Progress then arrives through the plug-in's events, which are relayed as the base class's
 * events, and AcquisitionComplete returns State to DeviceOpened.
 */
using System;
using System.Threading;
using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Device_Interface.v1;

namespace RalraTra.Unified_Core.Acquisition
{
    public class DigitalSensorAsync : DigitalSensorBase<IDigitalSensorAsync>
    {
        public override void OpenPlugin(PluginInformation pluginInformation)
        {
            base.OpenPlugin(pluginInformation);

            // When no plug-in instance is held, for example after a failed load, nothing is
            // subscribed.
            if (DigitalSensor == null)
                return;

            DigitalSensor.AcquisitionComplete += DigitalSensorAcquisitionComplete;
            DigitalSensor.ImageReady += DigitalSensorImageReady;
            DigitalSensor.Triggered += DigitalSensorTriggered;
            DigitalSensor.PreviewReady += DigitalSensorPreviewReady;
        }

        public override void OpenDevice(string configuration)
        {
            try
            {
                lock (ObjectLock)
                {
                    DigitalSensor.OpenSensor(PluginInformation.Modality, configuration);
                }
                // State moves only after OpenSensor returns; a throw leaves the device
                // DeviceClosed and raises Error instead.
                State = DeviceState.DeviceOpened;
            }
            catch (Exception e)
            {
                State = DeviceState.DeviceClosed;
                OnError(e);
            }
        }

        protected override void StartAcquisitionInternal()
        {
            // Returns at once; the base StartAcquisition has already set State to DeviceAcquiring.
            ThreadPool.QueueUserWorkItem(WorkerDoWork);
        }

        protected override void CancelAcquisitionInternal()
        {
            // State stays DeviceAcquiring here and goes back to DeviceOpened only when the plug-in
            // raises AcquisitionComplete.
            DigitalSensor.CancelAcquisitionAsync();
        }

        /// <summary>
        /// Initialization and start are not locked. An exception here returns the device to the
        /// opened state and is reported through the Error event.
        /// </summary>
        private void WorkerDoWork(object state)
        {
            try
            {
                OnDeviceInitializing();
                DigitalSensor.InitializeSensor();
                OnDeviceWaitingForImage();
                DigitalSensor.StartAcquisitionAsync();
            }
            catch (Exception e)
            {
                State = DeviceState.DeviceOpened;
                OnError(e);
            }
        }

        private void DigitalSensorTriggered(object sender, EventArgs e)
        {
            OnDeviceTriggered();
        }

        private void DigitalSensorPreviewReady(object sender, PreviewEventArgs e)
        {
            OnPreviewGot(e.Data);
        }

        private void DigitalSensorImageReady(object sender, ImageReadyEventArgs e)
        {
            OnDeviceGettingImage();
            OnImageGot(e);
        }

        private void DigitalSensorAcquisitionComplete(object sender, EventArgs e)
        {
            // State is reset before subscribers are told, so a handler sees DeviceOpened and may
            // call StartAcquisition again.
            State = DeviceState.DeviceOpened;
            OnAcquisitionComplete();
        }
    }
}
