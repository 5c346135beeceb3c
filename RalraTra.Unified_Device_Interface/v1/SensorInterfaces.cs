using System;

namespace RalraTra.Unified_Device_Interface.v1
{
    /// <summary>
    /// A sensor polled by its host: OpenSensor, InitializeSensor, WaitForImage, then IsTriggered /
    /// IsSensorImageReady until the image is ready, GetSensorImage, CloseSensor. A failure is
    /// reported by throwing from the call that failed.
    /// </summary>
    public interface IDigitalSensor
    {
        bool SupportsConfiguration { get; }

        bool SupportsTriggered { get; }

        void OpenSensor(Modality modality, string configuration);

        void CloseSensor();

        /// <summary>
        /// Returns true when the configuration was changed and should be stored.
        /// </summary>
        bool ConfigureSensor(Modality modality, ref string configuration);

        void InitializeSensor();

        /// <summary>
        /// Arms the sensor for an exposure and returns at once.
        /// </summary>
        void WaitForImage();

        bool IsTriggered();

        bool IsSensorImageReady();

        ImageData GetSensorImage();

        void CancelAcquisition();
    }

    /// <summary>
    /// A sensor that acquires by itself after StartAcquisitionAsync and reports through its events
    /// (Triggered, PreviewReady, ImageReady, then AcquisitionComplete), which may be raised on any
    /// thread.
    /// </summary>
    public interface IDigitalSensorAsync : IDigitalSensor
    {
        event EventHandler AcquisitionComplete;

        event EventHandler<ImageReadyEventArgs> ImageReady;

        event EventHandler Triggered;

        event EventHandler<PreviewEventArgs> PreviewReady;

        void StartAcquisitionAsync();

        void CancelAcquisitionAsync();
    }

    /// <summary>
    /// Preview pieces delivered while the image is read out.
    /// </summary>
    public interface IPreview
    {
        bool SupportsPreview { get; }

        bool IsPreviewReady();

        PreviewData GetPreviewData();
    }

    /// <summary>
    /// Optional: lets the host describe the simulated device and fire the exposure itself.
    /// </summary>
    public interface ISimulation
    {
        string Manufacturer { get; set; }

        string ModelName { get; set; }

        string ImagesDirectory { get; set; }

        int[] TeethWanted { get; set; }

        void TriggerSimulation();
    }

    /// <summary>
    /// Optional: a sensor with several acquisition modes, listed once the sensor is open.
    /// </summary>
    public interface IMultipleModes
    {
        bool SupportsMultipleModes { get; }

        string[] AvailableModes { get; }
    }
}
