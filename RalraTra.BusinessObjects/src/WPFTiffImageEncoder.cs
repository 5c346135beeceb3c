using System;
using RalraTra.DataLayer;
using System.Windows.Media.Imaging;
using System.IO;
using RalraTra.Logging_Core;

namespace RalraTra.BusinessObjects
{
    internal class WPFTiffImageEncoder : IImageEncoder
    {
        public WPFTiffImageEncoder(Stream imageFile)
        {
            _imageFile = imageFile;
            // One encoder per instance; SaveFile adds a frame each call, so each instance is meant
            // to write a single image.
            Encoder = new TiffBitmapEncoder();
            TiffBitmapEncoder enc = (TiffBitmapEncoder)Encoder;
            enc.Compression = TiffCompressOption.Default;
        }

        public BitmapEncoder Encoder { get; private set; }

        /// <summary>
        /// Saves the BitmapSource object to the file provided.
        /// </summary>
        /// <param name="image">The WPF BitmapSource object to encode</param>
        /// <param name="imageValues">Any additional values to set that will be encoded into the tiff metadata.</param>
        public void SaveFile(BitmapSource image, TwoDImageValues imageValues)
        {
            try
            {
                BitmapMetadata md = ConstructMetaData(imageValues);
                Encoder.Frames.Add(BitmapFrame.Create(image, null, md, null));
                // The stream is disposed here even though it came from the caller; the instance
                // cannot save to it again.
                using (_imageFile)
                {
                    Encoder.Save(_imageFile);
                    _imageFile.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and passed on, so callers know the file was not written.
                Log.Error(ex.GetType().Name, ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the TIFF metadata query path for the given tag id.
        /// </summary>
        /// <param name="tagId">Input int value</param>
        /// <returns>String representing the metadata query for the tag</returns>
        private string QueryTagID(int tagId)
        {
            // WIC query path for a numeric tag in the first IFD, e.g. 1796 gives
            // "/ifd/{ushort=1796}".
            return "/ifd/{ushort=" + tagId.ToString() + "}";
        }

        /// <summary>
        ///  Constructs a BitmapMetaData object containing the private tags
        /// </summary>
        /// <param name="imageValues">A settings object containing the meta-data values</param>
        /// <returns>BitmapMetadata object containing the converted metadata</returns>
        private BitmapMetadata ConstructMetaData(TwoDImageValues imageValues)
        {
            // Any metadata failure yields null, and the frame is then written with no metadata
            // instead of failing the save.
            try
            {
                BitmapMetadata md = null;
                // With no values the image is written with no metadata at all.
                if (imageValues != null)
                {
                    md = new BitmapMetadata("tiff");

                    // Written as an unsigned 32-bit number, unlike the string tags below.
                    md.SetQuery(QueryTagID(1796), Convert.ToUInt32(imageValues.Sex));
                    
                    if (imageValues.PatientName != null)
                    {
                        // The same name is written to two tags, as is the external id below.
                        md.SetQuery(QueryTagID(1798), imageValues.PatientName);
                        md.SetQuery(QueryTagID(1801), imageValues.PatientName);
                    }
                    if (imageValues.ExternalId != null)
                    {
                        md.SetQuery(QueryTagID(1800), imageValues.ExternalId);
                        md.SetQuery(QueryTagID(1797), imageValues.ExternalId);
                    }
                    if (imageValues.ProviderName != null)
                        md.SetQuery(QueryTagID(1819), imageValues.ProviderName);
                    if (imageValues.PracticeName != null)
                        md.SetQuery(QueryTagID(1815), imageValues.PracticeName);

                    // Any other category leaves this tag out.
                    if (imageValues.ImageCategory == ImageCategory.Xray)
                        md.SetQuery(QueryTagID(1809), Convert.ToUInt32(0x0B));
                    else if (imageValues.ImageCategory == ImageCategory.Video)
                        md.SetQuery(QueryTagID(1809), Convert.ToUInt32(0x0C));

                    if (imageValues.Teeth != null)
                        md.SetQuery(QueryTagID(1810), PrivateTags.SerializeToothNumber(imageValues));

                    if (imageValues.AcquisitionDate != null)
                        md.SetQuery(QueryTagID(1812), imageValues.AcquisitionDate.LocalDateTime.ToShortDateString());
                    
                    if (imageValues.DateOfBirth != null)
                        md.SetQuery(QueryTagID(1795), imageValues.DateOfBirth.Value.ToString());

                    if (imageValues.SourceSystem != null)
                        md.SetQuery(QueryTagID(1817), PrivateTags.SerializeImageParameters(imageValues));

                    // An empty serialization means there is nothing to store, so the tag is
                    // skipped.
                    string strSettings = PrivateTags.SerializeImageSettings(imageValues);
                    if (strSettings != string.Empty)
                        md.SetQuery(QueryTagID(1814), strSettings);
                 }
                return md;
            }
            catch (Exception ex)
            {
                Log.Error(ex.GetType().Name, ex);
                return null;
            }
        }
        private readonly Stream _imageFile;
        private static readonly ILog Log = LogManager.GetLogger(typeof(WPFTiffImageEncoder));
    }
}
