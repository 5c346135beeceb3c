namespace DentrixConverter.Conversion
{
    using Leadtools;

    /// <summary>
    /// The LEADTOOLS image loader interface.
    /// </summary>
    internal interface IImageLoader
    {
        /// <summary>
        /// RasterImage is disposable, so the caller disposes each returned image once it is done
        /// with it.
        /// </summary>
        RasterImage LoadImage(string imageFilePath);
    }
}
