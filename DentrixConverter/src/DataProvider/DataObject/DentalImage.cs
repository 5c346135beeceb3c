using System;

using Leadtools;

namespace DentrixConverter.DataProvider.DataObject
{
    /// <summary>
    /// Matching model between database and in-memory objects.
    /// </summary>
    class DentalImage
    {
        /// <summary>
        /// Type of image.
        /// </summary>
        public Conversion.DentrixImageType TypeId { get; set; }

        /// <summary>
        /// Specific image file_name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Date image was captured by capture station.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// Specific system (capture computer) used to create image.
        /// </summary>
        public string SourceSystem { get; set; }

        /// <summary>
        /// One entry per tooth shown; may be empty for images with no tooth assignment.
        /// </summary>
        public string[] ToothNumbers { get; set; }

        public Annotation[] Annotations { get; set; }

        /// <summary>
        /// File names of recorded audio notes; an empty array means none.
        /// </summary>
        public string[] AudioAnnotationFiles { get; set; }

        public string NoteFile { get; set; }

        /// <summary>
        ///     Added by application for the purpose of updating Dentrix with file ID.
        /// </summary>
        public Object ImageId { get; set; }

        /// <summary>
        /// Index of this image within its series; ordering images by it restores capture order.
        /// </summary>
        public int PositionInSeries { get; set; }
    }
}
