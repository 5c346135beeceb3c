/*
 * Defines small enums for patient sex, relationship and image transfer state.
 */
using System.Runtime.Serialization.Formatters.Binary;
using RalraTra.DexBusinessObjects;
using System.Windows.Forms;
using System.Security.Permissions;

namespace DentrixConverter.Misc
{
    public enum SexEnum
    {
        Unspecified,
        Male,
        Female
    } ;

    public enum Relationship
    {
        Self,
        Spouse,
        Child,
        Other
    } ;

    /// <summary>
    /// The values are explicit, so None is zero and is the default for an uninitialized field of
    /// this type.
    /// </summary>
    public enum TransferState
    {
        None = 0x0,
        Unknown = 0x1,
        ImageOnly = 0x2,
        ThumbnailOnly = 0x3,
        ImageAndThumbnail = 0x4
    }
}
