namespace RalraTra.Unified_Device_Interface.v1
{
    /// <summary>
    /// A footswitch, or the buttons of a camera (IsCameraButton). A failure is reported by
    /// throwing.
    /// </summary>
    public interface IFootswitchCameraButtons
    {
        bool IsCameraButton { get; }

        bool SupportsConfiguration { get; }

        void OpenDevice(string configuration);

        /// <summary>
        /// Returns true when the configuration was changed and should be stored.
        /// </summary>
        bool ConfigureDevice(ref string configuration);
    }
}
