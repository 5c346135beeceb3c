namespace RalraTra.Unified_Device_Interface.v1
{
    /// <summary>
    /// A two-step imaging device (imaging plate scanner). A failure is reported by throwing.
    /// </summary>
    public interface IImagingPlate
    {
        bool SupportsConfiguration { get; }

        void OpenScanner(Modality modality, string configuration);

        /// <summary>
        /// Returns true when the configuration was changed and should be stored.
        /// </summary>
        bool ConfigureScanner(Modality modality, ref string configuration);

        void CloseScanner();
    }
}
