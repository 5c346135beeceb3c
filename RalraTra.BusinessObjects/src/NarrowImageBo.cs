using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// The class holds no disposable member, so this rule is suppressed.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:InterfacesShouldBeDisposable")]
    public class NarrowImageBo : NarrowVisualBo
    {
        #region Construction
        /// <summary>
        /// The base class is built from the visual part of the same record.
        /// </summary>
        public NarrowImageBo(NarrowImageData image) : base(image.Visual)
        {
            _image = image;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The UID pf the image
        /// </summary>
        public string UID
        {
            get { return _image.UID; }
        }

        /// <summary>
        /// Indicates if the image file exists
        /// </summary>
        public bool ImageFileExists
        {
            // Both the file reference and the file on disk must exist; an image record may lack a
            // file.
            get { return _image.Image != null && _image.Image.Exists; }
        }

        /// <summary>
        /// Indicates if the thumbnail image file exists
        /// </summary>
        public bool ThumbnailImageFileExists
        {
            get { return _image.ThumbnailImage != null && _image.ThumbnailImage.Exists; }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Returns all the model images including deleted
        /// </summary>
        /// <param name="factory">The factory from which to pull the data</param>
        /// <returns>A sequence of NarrowImageBo objects</returns>
        public static IEnumerable<NarrowImageBo> GetAllImages(IAccessFactory factory)
        {
            // Deferred LINQ query; the data layer is queried only when the result is enumerated,
            // and again on each enumeration.
            return from i in factory.ImageAccess.GetAllNarrowImages() select new NarrowImageBo(i);
        }

        /// <summary>
        /// Returns all the removed model images
        /// </summary>
        /// <param name="factory">The factory from which to pull the data</param>
        /// <returns>A sequence of NarrowImageBo objects</returns>
        public static IEnumerable<NarrowImageBo> GetAllRemovedImages(IAccessFactory factory)
        {
            // Also deferred, so each enumeration reads the current set of removed images.
            return from i in factory.ImageAccess.GetAllRemovedNarrowImages() select new NarrowImageBo(i);
        }

        /// <summary>
        /// Returns all the non-removed model images for the patient
        /// </summary>
        /// <param name="factory">The factory from which to pull the data</param>
        /// <param name="patientId">The id of the patient</param>
        /// <returns>A sequence of NarrowImageBo objects</returns>
        public static IEnumerable<NarrowImageBo> GetNonRemovedImagesForPatient(IAccessFactory factory, int patientId)
        {
            // Only non-removed images for the given patient are returned.
            return
                from i in factory.ImageAccess.GetNonRemovedNarrowImagesForPatient(patientId)
                select new NarrowImageBo(i);
        }

        /// <summary>
        /// Returns all the model images including deleted
        /// </summary>
        /// <param name="factory">The factory from which to pull the data</param>
        /// <param name="seriesId">the id of the series</param>
        /// <returns>A sequence of NarrowImageBo objects</returns>
        public static IEnumerable<NarrowImageBo> GetAllImagesForSeries(IAccessFactory factory, int seriesId)
        {
            // Despite the name, this includes deleted images of the series, as GetAllImages does.
            return from i in factory.ImageAccess.GetAllNarrowImagesForSeries(seriesId) select new NarrowImageBo(i);
        }

        /// <summary>
        /// Reads the image from a file and puts it inside a BitmapSource object
        /// </summary>
        /// <returns></returns>
        public BitmapSource LoadImage()
        {
            // The image record is passed on without a null check, unlike ImageFileExists.
            return ImageBo.ReadImage(_image.Image);
        }

        /// <summary>
        /// Reads the thumbnail image from a file and puts it inside a BitmapSource object
        /// </summary>
        /// <returns></returns>
        public BitmapSource LoadThumbnailImage()
        {
            return ImageBo.ReadImage(_image.ThumbnailImage);
        }

        #endregion

        #region Data

        private readonly NarrowImageData _image;

        #endregion
  }
}
