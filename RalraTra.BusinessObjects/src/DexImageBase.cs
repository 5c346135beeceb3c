/*
 * Runs XfileMethods.XfileInit once, before first use of any derived image type, and gives
 * subclasses one shared lock object.
 */
using RalraTra.Dicom.Dcmtk;
using RalraTra.Logging_Core;

namespace RalraTra.BusinessObjects
{
    public abstract class DexImageBase
    {
        protected static readonly object _XfileLock = new object();

        static DexImageBase()
        {
            XfileMethods.XfileInit( ".", "BANG", "XFILE_LICENSE_KEY" );
        }
    }
}
