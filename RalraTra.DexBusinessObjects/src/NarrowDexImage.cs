/*
 * Gives read access to an image's stored data through NarrowImageBo without loading its pixels.
 * Static queries wrap each NarrowImageBo result in a NarrowDexImage. Instance methods load the
 * full image or its thumbnail only when asked, as a DexBitmapBase built by DexBitmap.Create.
 */
using System.Collections.Generic;
using System.Linq;
using RalraTra.BusinessObjects;
using RalraTra.DexBusinessObjects;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// Provides access to data for an image without materializing the image itself.
    /// </summary>
    public class NarrowDexImage : NarrowDexVisual
    {
        private readonly NarrowImageBo _image;

        #region Constructors

        public NarrowDexImage(NarrowImageBo imgBo)
            : base(imgBo)
        {
            _image = imgBo;
        }

        #endregion

        #region Properties

        public string UID
        {
            get { return _image.UID; }
        }

        /// <summary>
        /// These flags come from the image record, so a caller can check them before paying for
        /// LoadImage or LoadThumbnailImage.
        /// </summary>
        public bool ImageFileExists
        {
            get { return _image.ImageFileExists; }
        }

        public bool ThumbnailImageFileExists
        {
            get { return _image.ThumbnailImageFileExists; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each query is wrapped in a deferred Select. The wrapping runs as the sequence is
        /// enumerated, and every enumeration creates new NarrowDexImage objects.
        /// </summary>
        public static IEnumerable<NarrowDexImage> GetAllImages()
        {
            return NarrowImageBo.GetAllImages(DexLayer.DefaultFactory).Select(i => new NarrowDexImage(i));
        }

        public static IEnumerable<NarrowDexImage> GetAllRemovedImages()
        {
            return NarrowImageBo.GetAllRemovedImages(DexLayer.DefaultFactory).Select(i => new NarrowDexImage(i));
        }

        public static IEnumerable<NarrowDexImage> GetNonRemovedImagesForPatient(int patientId)
        {
            return NarrowImageBo.
                GetNonRemovedImagesForPatient(DexLayer.DefaultFactory, patientId).Select(i => new NarrowDexImage(i));
        }

        public static IEnumerable<NarrowDexImage> GetAllImagesForSeries(int seriesId)
        {
            return NarrowImageBo.
                GetAllImagesForSeries(DexLayer.DefaultFactory, seriesId).Select(i => new NarrowDexImage(i));
        }

        /// <summary>
        /// This is where pixel data is first read. The lambda yielding Resource1.ImageDataNotFound
        /// is passed to DexBitmap.Create and only evaluated if Create calls it.
        /// </summary>
        public DexBitmapBase LoadImage()
        {
            return DexBitmap.Create(_image.LoadImage(),
                () => Resource1.ImageDataNotFound);
        }

        public DexBitmapBase LoadThumbnailImage()
        {
            return DexBitmap.Create(_image.LoadThumbnailImage(),
                () => Resource1.ImageDataNotFound);
        }

        #endregion
    }
}
