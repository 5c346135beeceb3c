/*
 * Exposes stored movies as DexMovie wrappers around a MovieBo, adding series bookkeeping, logging
 * and thumbnail conversion. Static queries read DexLayer.DefaultFactory when they are called and
 * wrap the results lazily. Instance members forward file work to the wrapped object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalraTra.DataLayer;
using RalraTra.BusinessObjects;
using System.Diagnostics.CodeAnalysis;
using RalraTra.Logging_Core;
using System.Windows.Media.Animation;
using System.Windows;

namespace RalraTra.DexBusinessObjects
{
    public class DexMovie : DexVisual
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DexMovie));
        private readonly MovieBo _movie;

        public DexMovie()
            : this(new MovieBo())
        {
            // Runs after the base constructor, so a new movie gets a fresh study attached.
            CreateNewStudy();
        }

        public DexMovie(MovieBo movie)
            : base(movie)
        {
            _movie = movie;
        }

        /// <summary>
        /// LocalPath turns a file URI into a plain path string for display and logging.
        /// </summary>
        public string MovieFilename { get { return _movie.MovieUri.LocalPath; } }
        public bool MovieExists { get { return _movie.MovieExists; } }
        public bool ThumbnailExists { get { return _movie.ThumbnailExists; } }
        /// <summary>
        /// Returns null when the movie has no thumbnail URI.
        /// </summary>
        public string ThumbnailImageFilename { get { var uri = _movie.ThumbnailUri; return uri == null ? null : uri.LocalPath; } }

        public static IEnumerable<DexMovie> GetAllMovies()
        {
            // The MovieBo query runs now. The DexMovie wrappers are created only during
            // enumeration, and each new enumeration creates new ones.
            return CreateMovieList(MovieBo.GetAllMovies(DexLayer.DefaultFactory));
        }

        public static IEnumerable<DexMovie> GetAllMoviesForPatient(int patientId)
        {
            return CreateMovieList(MovieBo.GetAllMoviesForPatient(DexLayer.DefaultFactory, patientId));
        }

        public static IEnumerable<DexMovie> GetNonRemovedMoviesForPatient(int patientId)
        {
            return CreateMovieList(MovieBo.GetNonRemovedMoviesForPatient(DexLayer.DefaultFactory, patientId));
        }

        public static IEnumerable<DexMovie> GetAllMoviesForSeries(int seriesId)
        {
            return CreateMovieList(MovieBo.GetAllMoviesForSeries(DexLayer.DefaultFactory, seriesId));
        }

        public static DexMovie GetMovieById(int movieId)
        {
            var movie = MovieBo.GetMovieById(DexLayer.DefaultFactory, movieId);
            if (movie == null)
            {
                return null;
            }

            return new DexMovie(movie);
        }

        public static bool AreAnyThumbnailsHidden()
        {
            return MovieBo.GetHiddenCount(DexLayer.DefaultFactory) > 0;
        }

        public static void AddToDatastore(DexMovie newMovie)
        {
            // If the series cannot be stored, the movie is not added and OnAddVisual is not
            // raised.
            if (!AddSeriesToDatastore(newMovie))
            {
                return;
            }

            MovieBo.AddToDatastore(DexLayer.DefaultFactory, newMovie._movie);
            newMovie.OnAddVisual();
        }
        
        public static void Delete(int movieId)
        {
            // Reads the series id before deleting the movie, since the id cannot be looked up
            // afterwards.
            var seriesId = MovieBo.GetMovieById(DexLayer.DefaultFactory, movieId).SeriesId;
            MovieBo.Delete(DexLayer.DefaultFactory, movieId);

            // The series is handled last, after its movie row is gone.
            DeleteSeries(seriesId);
        }

        //--------------------------------------------------
        // Movie Loading
        //--------------------------------------------------

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Need to return an open IO Stream")]
        public Stream OverwriteMovie()
        {
            return _movie.OverwriteMovie();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Need to return an open IO Stream")]
        public Stream ReadMovie()
        {
            var stream = _movie.ReadMovie();
            if (stream == null)
            {
                // A missing file is logged, and null is still returned to the caller.
                Log.Error("Movie file not found: " + MovieFilename);
            }

            return stream;
        }

        public void DeleteMovie()
        {
            _movie.DeleteMovie();
        }

        public bool CopyMovie(string fileName)
        {
            // The path must be absolute. A relative string makes the Uri constructor throw
            // UriFormatException.
            return _movie.CopyMovie(new Uri(fileName));
        }

        public DexBitmapBase LoadThumbnail()
        {
            var thumb = _movie.LoadThumbnail();
            if (thumb == null)
            {
                Log.Error("Movie thumbnail file not found: " + ThumbnailImageFilename);
                // A missing thumbnail is replaced by a built-in placeholder image, so callers
                // always get an image to show.
                return DexBitmap.Create(Resource1.ImageDataNotFound);
            }
            else
            {
                return DexBitmap.Create(thumb);
            }
        }

        public void SaveThumbnail(DexBitmapBase image)
        {
            // Converts to BitmapSource and always saves as TIFF.
            _movie.SaveThumbnail(DexBitmap.ToBitmapSource(image), FileFormat.Tif);
        }

        public bool DeleteThumbnail()
        {
            return _movie.DeleteThumbnail();
        }

        /// <summary>
        /// A deferred iterator: each MovieBo is wrapped only as the caller enumerates.
        /// </summary>
        private static IEnumerable<DexMovie> CreateMovieList(IEnumerable<MovieBo> movs)
        {
            foreach(var mov in movs)
            {
                yield return new DexMovie(mov);
            }
        }
    }
    
}
