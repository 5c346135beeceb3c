/*
 * Numbers the image acquisition sources from one, with Composed as six.
 */
namespace RalraTra.BusinessObjects
{
   public enum AcquisitionType
    {
        DigitalSensor = 1,
        ImagingPlate = 2,
        DirectShowVideo = 3,
        FileImport = 4,
        TWAIN = 5,
        Composed = 6
    }

}
