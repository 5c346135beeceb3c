using System;

namespace DentrixConverter.Conversion {
  /// <summary>
  /// represents a set of parameters
  /// </summary>
  internal class ConverterSettings {
    /// <summary>
    /// Gets or Sets the Dentrix Image Path
    /// </summary>
    public String DentrixImagePath { get; set; }
    /// <summary>
    /// Gets or Sets the Dentrix Movie Path
    /// </summary>
    public String DentrixMoviePath { get; set; }
    /// <summary>
    /// Gets or Sets the Dentrix Audio Path
    /// </summary>
    public String DentrixAudioPath { get; set; }
    /// <summary>
    /// Gets or Sets the Dentrix Note Path
    /// </summary>
    public String DentrixNotePath { get; set; }
    /// <summary>
    /// Gets or Sets the Sydavia Data Path
    /// </summary>
    public String SydaviaDataPath { get; set; }
    /// <summary>
    /// Gets or Sets if all images should be imported
    /// </summary>
    public Boolean ImportAllImages { get; set; }
    /// <summary>
    /// Gets or Sets the import from date
    /// </summary>
    public DateTime ImportFromDate { get; set; }
    /// <summary>
    /// Gets or Sets the import to date
    /// </summary>
    public DateTime ImportToDate { get; set; }
    /// <summary>
    /// Get or Sets if patients with no images should be imported.
    /// </summary>
    public Boolean SkipPatientsWithNoImages { get; set; }
    /// <summary>
    /// Indicates the Dentrix view mode.
    /// </summary>
    public Boolean DentrixUsesFlippedViewMode { get; set; }
  }
}
