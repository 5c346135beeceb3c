namespace RalraTra.Unified_Device_Interface
{
    /// <summary>
    /// What a plug-in entry offers. A digital sensor is a single-step device: the host opens a
    /// SingleStep entry with its DigitalSensor wrapper, so both names stand for one value.
    /// </summary>
    public enum PluginType
    {
        None = 0,
        SingleStep = 1,
        DigitalSensor = SingleStep,
        TwoStepImaging = 2,
        Camera = 3,
        Footswitch = 4,
        FootswitchCameraButtons = 5
    }

    public enum Modality
    {
        None = 0,
        Intraoral = 1,
        Extraoral = 2,
        Panorex = 3,
        VideoCapture = 4,
        Xray = 5
    }

    /// <summary>
    /// Order in which a device delivers its preview pieces.
    /// </summary>
    public enum PreviewType
    {
        TopToBottom = 0,
        BottomToTop = 1,
        LeftToRight = 2,
        RightToLeft = 3,
        TiffScanned = 4
    }
}
