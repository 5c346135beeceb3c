namespace RalraTra.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Media.Imaging;
    using RalraTra.DataLayer;
    using RalraTra.Dicom.Dcmtk;

    /// <summary>
    /// A video record with its movie file and thumbnail. It shares visual data with its VisualBo
    /// base.
    /// </summary>
    public class MovieBo : VisualBo
    {
        /// <summary>
        /// FileStore object encapsulating a movie file
        /// </summary>
        private readonly MovieData _movie;

        /// <summary>
        /// A new movie gets a fresh SOP instance UID at construction.
        /// </summary>
        public MovieBo() 
            : this(MovieData.CreateAll())
        {
            // Use the Dicom library to generate a new UID
            UID = CUidStrings.GenerateSopInstanceUid();
        }

        /// <summary>
        /// Initializes a new instance of the MovieBo class.
        /// </summary>
        /// <param name="movie">
        /// The movie file.
        /// </param>
        public MovieBo(MovieData movie)
            : base(movie.VisualData)
        {
            _movie = movie;
        }

        /// <summary>
        /// Gets or sets the custom SOP Instance UID assigned to the movie.
        /// This is a field that can be recorded from incoming DICOM files
        /// </summary>
        public string UID
        {
            get
            {
                return _movie.UID;
            }

            set
            {
                // Allows 1 to 65 characters. A null or empty UID throws.
                if (string.IsNullOrEmpty(value) || value.Length > 65)
                {
                    throw new ArgumentOutOfRangeException("value", "UID length must be at least 1 and no more than 65 characters in length");
                }

                _movie.UID = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets a uri to the movie image
        /// </summary>
        public Uri MovieUri
        {
            get { return _movie.Movie == null ? null : _movie.Movie.URI; }
        }

        /// <summary>
        /// Gets a uri to the movie thumbnail
        /// </summary>
        public Uri ThumbnailUri
        {
            get { return _movie.Thumbnail == null ? null : _movie.Thumbnail.GetURI(); }
        }

        /// <summary>
        /// Gets a value indicating whether the movie file exists
        /// </summary>
        public bool MovieExists
        {
            // Unlike ThumbnailExists, this does not check for a missing movie file object and
            // throws if there is none.
            get { return _movie.Movie.Exists; }
        }

        /// <summary>
        /// Gets a value indicating whether the thumbnail file exists
        /// </summary>
        public bool ThumbnailExists
        {
            get { return _movie.Thumbnail != null && _movie.Thumbnail.Exists; }
        }

        /// <summary>
        /// Gets all the movies in the database
        /// </summary>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// The set of all movies in the database
        /// </returns>
        public static IEnumerable<MovieBo> GetAllMovies(IAccessFactory factory)
        {
            return CreateList(factory.MovieAccess.GetAllMovies());
        }

        /// <summary>
        /// Gets all the movies in the database that have an epoch date greater than the given value
        /// </summary>
        /// <returns>
        /// The set of all movies in the database
        /// </returns>
        public static IEnumerable<IdAndModDate<string>> GetModifiedMovies(IAccessFactory factory, DateTime? newerThan)
        {
            return factory.MovieAccess.GetModifiedMovies(newerThan);
        }

        /// <summary>
        /// Gets all the movies associated with the given patient
        /// </summary>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <param name="patientId">
        /// The patient ID for filtering
        /// </param>
        /// <returns>
        /// The set of all movies associated with the patient ID
        /// </returns>
        public static IEnumerable<MovieBo> GetAllMoviesForPatient(IAccessFactory factory, int patientId)
        {
            return CreateList(factory.MovieAccess.GetAllMoviesForPatient(patientId));
        }

        /// <summary>
        /// Gets all the movies associated with the given patient and are not removed
        /// </summary>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <param name="patientId">
        /// The patient ID for filtering
        /// </param>
        /// <returns>
        /// The set of all movies associated with the patient ID
        /// </returns>
        public static IEnumerable<MovieBo> GetNonRemovedMoviesForPatient(IAccessFactory factory, int patientId)
        {
            return CreateList(factory.MovieAccess.GetNonRemovedMoviesForPatient(patientId));
        }

        /// <summary>
        /// Retrieves all the movies associated with the given series
        /// </summary>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <param name="seriesId">
        /// The series ID for filtering
        /// </param>
        /// <returns>
        /// The set of all movies associated with the series ID
        /// </returns>
        public static IEnumerable<MovieBo> GetAllMoviesForSeries(IAccessFactory factory, int seriesId)
        {
            return CreateList(factory.MovieAccess.GetAllMoviesForSeries(seriesId));
        }

        /// <summary>
        /// Gets a single Video based on its Database ID
        /// </summary>
        /// <param name="movieId">
        /// The ID to use to look up the video
        /// </param>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// The video associated with the given ID
        /// </returns>
        public static MovieBo GetMovieById(IAccessFactory factory, int movieId)
        {
            MovieData imgData = factory.MovieAccess.GetMovieById(movieId);
            if (imgData == null)
            {
                return null;
            }

            return new MovieBo(imgData);
        }

        /// <summary>
        /// Searches for a movie based on the UID
        /// </summary>
        /// <param name="uid">
        /// THe UID to query
        /// </param>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// The corresponding movie
        /// </returns>
        public static MovieBo GetMovieByUID(string uid, IAccessFactory factory)
        {
            MovieData imgData = factory.MovieAccess.GetMovieByUID(uid);
            if (imgData == null)
            {
                return null;
            }

            return new MovieBo(imgData);
        }

        /// <summary>
        /// Counts the number of hidden movies.  Hidden is defined as image quality unsatisfactory.
        /// </summary>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// The number of hidden movies
        /// </returns>
        public static int GetHiddenCount(IAccessFactory factory)
        {
            return factory.MovieAccess.CountHiddenMovies();
        }

        /// <summary>
        /// Adds the given movie to the datastore.  The movie is assumed to be fully populated.
        /// </summary>
        /// <param name="factory">
        /// The data access factory
        /// </param>
        /// <param name="newMovie">
        /// A fully populated movie to add
        /// </param>
        public static void AddToDatastore(IAccessFactory factory, MovieBo newMovie)
        {
            factory.MovieAccess.AddMovie(newMovie._movie);
            // The record was just written, so it is cleared as changed to avoid a second write.
            newMovie.Changed = false;
        }

        /// <summary>
        /// Deletes the indicated movie.
        /// </summary>
        /// <param name="factory">
        /// The data access factory
        /// </param>
        /// <param name="key">
        /// The ID of the movie to delete
        /// </param>
        public static void Delete(IAccessFactory factory, int key)
        {
            factory.MovieAccess.DeleteMovie(key);
        }

        /// <summary>
        /// Loads the movie thumbnail
        /// </summary>
        /// <returns>
        /// A .Net BitmapSource containing the thumbnail image
        /// </returns>
        public BitmapSource LoadThumbnail()
        {
            return ImageBo.ReadImage(_movie.Thumbnail);
        }

        /// <summary>
        /// Writes the movie thumbnail to the attribute URI.
        /// </summary>
        /// <param name="image">
        /// The .Net image to save
        /// </param>
        /// <param name="format">
        /// The format to use for the save operation
        /// </param>
        public void SaveThumbnail(BitmapSource image, FileFormat format)
        {
            // The modified date is bumped only when the write reports success.
            if (ImageBo.WriteImage(_movie.Thumbnail, image, format, null))
            {
                UpdateModifiedDate();
            }
        }

        /// <summary>
        /// Deletes the movie thumbnail from the file store
        /// </summary>
        /// <returns>
        /// True if successful
        /// </returns>
        public bool DeleteThumbnail()
        {
            // The delete result is passed through UpdateModifiedDate and returned to the caller.
            return this.UpdateModifiedDate(_movie.Thumbnail.Delete());
        }

        /// <summary>
        /// Gets a stream to pass image data to when attempting to save an image.
        /// </summary>
        /// <returns>
        /// A stream to pass image data to
        /// </returns>
        public Stream OverwriteMovie()
        {
            // The modified date is updated when the write stream is handed out, before any data
            // has been written to it.
            return this.UpdateModifiedDate(_movie.Movie.Overwrite());
        }

        /// <summary>
        /// Reads details of the movie.
        /// </summary>
        /// <returns>
        /// A Stream that can be used to read the file, or null if the read failed
        /// </returns>
        public Stream ReadMovie()
        {
            return _movie.Movie.Read();
        }

        /// <summary>
        /// Deletes the attribute's image file if it exists.
        /// </summary>
        public void DeleteMovie()
        {
            // The modified date is updated whether or not the file existed.
            _movie.Movie.Delete();
            UpdateModifiedDate();
        }

        /// <summary>
        /// Copies the file at the given location to the movie location
        /// </summary>
        /// <param name="path">
        /// Local path to the image to be copied
        /// </param>
        public bool CopyMovie(Uri path)
        {
            return this.UpdateModifiedDate(_movie.Movie.CopyFromURI(path));
        }

        /// <summary>
        /// Copies the file at the given location to the movie thumbnail location
        /// </summary>
        /// <param name="path">
        /// Local path to the image thumbnail to be copied
        /// </param>
        /// <returns>
        /// True if successful
        /// </returns>
        public bool CopyThumbnail(Uri path)
        {
            return this.UpdateModifiedDate(_movie.Thumbnail.CopyFromURI(path));
        }

        /// <summary>
        /// Updates the stored object to match the current values
        /// </summary>
        protected override void UpdateData()
        {
            // The movie row is written before the base class saves the shared visual data.
            _movie.VisualData.DbFactory.MovieAccess.UpdateMovie(_movie);
            base.UpdateData();
        }

        private static IEnumerable<MovieBo> CreateList(IEnumerable<MovieData> imgs)
        {
            foreach (MovieData img in imgs)
            {
                yield return new MovieBo(img);
            }
        }
    }
}
