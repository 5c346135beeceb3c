using System;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Represents a basic visual info
    /// </summary>
    public class NarrowVisualBo
    {
        /// <summary>
        /// Read-only wrapper; every property reads straight from the data object with no caching.
        /// </summary>
        public NarrowVisualBo(NarrowVisualData visual)
        {
            _visual = visual;
        }

        /// <summary>
        /// The unique Id of the visual
        /// </summary>
        public int Id
        {
            get { return _visual.Id; }
        }

        /// <summary>
        /// The Id of the series that the visual belongs to
        /// </summary>
        public int SeriesId
        {
            get { return _visual.SeriesId; }
        }

        /// <summary>
        /// Indicates if the visual is hidden from the user.
        /// </summary>
        public bool Hidden
        {
            // Hidden comes from the record only; the lists below do not filter on it.
            get { return _visual.Hidden; }
        }

        /// <summary>
        /// The teeth the visual belongs to
        /// </summary>
        public DBTeeth Teeth
        {
            get { return _visual.Teeth; }
        }

        /// <summary>
        /// The category of the visual.  Possibilities are Unknown, Xray
        /// or Video
        /// </summary>
        public ImageCategory ImageCategory
        {
            get { return _visual.ImageCategory; }
        }

        /// <summary>
        /// The date the image was taken
        /// </summary>
        public DateTime AcquisitionDate
        {
            get { return _visual.AcquisitionDate; }
        }

        /// <summary>
        /// The last date the Study was modified
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return _visual.ModifiedDate; }
        }

        private readonly NarrowVisualData _visual;
    }
}
