using System;

namespace DentrixConverter.DataProvider.DataObject {
  /// <summary>
  /// An image series
  /// </summary>
  class Series {
    /// <summary>
    /// Gets the doctor that is associated with the series.
    /// </summary>
    public String Doctor { get; set; }
    /// <summary>
    /// Gets/Sets the DoctorId
    /// </summary>
    public Int32 DoctorID { get; set; }
    /// <summary>
    /// Gets the practice that the series is associated with.
    /// </summary>
    public String Practice { get; set; }
    /// <summary>
    /// Gets the images that belong to this series.
    /// </summary>
    public DentalImage[] Images { get; set; }
    /// <summary>
    /// Gets the Series Id
    /// </summary>
    public Int32 SeriesId { get; set; }
    /// <summary>
    /// Gets the number of right maxillary fmx exposures performed in this series.
    /// </summary>
    public int NumberOfRightMaxillaryXrays { get; set; }
    /// <summary>
    /// Gets the number of center maxillary fmx exposures performed in this series.
    /// </summary>
    public int NumberOfCenterMaxillaryXrays { get; set; }
    /// <summary>
    /// Gets the number of left maxillary fmx exposures performed in this series.
    /// </summary>
    public int NumberOfLeftMaxillaryXrays { get; set; }
    /// <summary>
    /// Gets the number of right maxillary bitewing exposures performed in this series.
    /// </summary>
    public int NumberOfRightBitewingXrays { get; set; }
    /// <summary>
    /// Gets the number of left maxillary bitewing exposures performed in this series.
    /// </summary>
    public int NumberOfLeftBitewingXrays { get; set; }
    /// <summary>
    /// Gets the number of right mandibular fmx exposures performed in this series.
    /// </summary>
    public int NumberOfRightMandibularXrays { get; set; }
    /// <summary>
    /// Gets the number of center mandibular fmx exposures performed in this series.
    /// </summary>
    public int NumberOfCenterMandibularXrays { get; set; }
    /// <summary>
    /// Gets the number of left mandibular fmx exposures performed in this series.
    /// </summary>
    public int NumberOfLeftMandibularXrays { get; set; }
  }
}
