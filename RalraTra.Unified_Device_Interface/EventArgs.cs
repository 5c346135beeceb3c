/*
 * Event data for the device host. Each class wraps one readonly field set by its constructor (an
 * exception, a captured image or a preview piece), and none of them checks for null.
 */
using System;

namespace RalraTra.Unified_Device_Interface
{
    public class ErrorEventArgs : EventArgs
    {
        public readonly Exception Error;

        public ErrorEventArgs(Exception error)
        {
            Error = error;
        }
    }

    public class ImageReadyEventArgs : EventArgs
    {
        public readonly ImageData ImageData;

        public ImageReadyEventArgs(ImageData imageData)
        {
            ImageData = imageData;
        }
    }

    public class PreviewEventArgs : EventArgs
    {
        public readonly PreviewData Data;

        public PreviewEventArgs(PreviewData data)
        {
            Data = data;
        }
    }
}
