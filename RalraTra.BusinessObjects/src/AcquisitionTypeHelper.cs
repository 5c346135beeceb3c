/*
 * Picks an acquisition type for a device from its technology string or, when that is empty, its
 * manufacturer string. It applies only to the two X-ray image categories. It falls back to the
 * caller's default whenever the device is null or no rule matches.
 */
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    public static class AcquisitionTypeHelper
    {
        public static AcquisitionType ComputeType(ImageCategory category, DBDevice device, AcquisitionType defaultType)
        {
            if (device == null)
                return defaultType;
            // Any category other than the two X-ray ones keeps the default, even if the device
            // technology is known.
            if (category != ImageCategory.Xray && category != ImageCategory.ExtraoralXray)
                return defaultType;
            // With no technology string, only one manufacturer, matched in exactly two
            // capitalizations, maps to a digital sensor; any other spelling falls through to the
            // default.
            if (string.IsNullOrEmpty(device.Technology))
            {
                switch (device.Manufacturer)
                {
                    case "Dexis":
                    case "DEXIS":
                        return AcquisitionType.DigitalSensor;
                }
                return defaultType;
            }

            // Matching is exact and case-sensitive, so "storage phosphor" in lower case yields the
            // default, not ImagingPlate.
            switch (device.Technology)
            {
                case "Scintillator":
                case "Direct":
                    return AcquisitionType.DigitalSensor;
                case "Storage Phosphor":
                    return AcquisitionType.ImagingPlate;
                default:
                    return defaultType;
            }
        }
    }
}
