/*
 * Reads, counts, adds, updates and deletes movie records, where each movie is a Movie row joined
 * to its Visual row and to the Series and Study rows above it, plus a thumbnail and a movie file
 * kept on disk under the image root. Each public method passes a private worker to the shared
 * command runner so the call can be retried, and each worker opens its own connection from that
 * runner. Row readers are lazy iterators that stream rows through BuildMovie or BuildIdAndModDate.
 * The public wrappers turn them into arrays inside the retried lambda. Adds and updates write the
 * Visual part through the base class and the Movie row in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// Movie access layered on the shared visual logic in SqlVisual, which supplies the Visual
    /// columns, row building and the Add and Update of Visual rows.
    /// </summary>
    internal class SqlMovie : SqlVisual, IMovieAccess
    {
        /// <summary>
        /// Subfolder under the image root that holds thumbnails, one per visual id.
        /// </summary>
        private const string MovieThumbsDir = "Thumbnails";
        private const string MoviesDir = "Movies";
        /// <summary>
        /// Extension used for every stored movie file, so each movie on disk is named by its visual
        /// id plus this extension.
        /// </summary>
        private const string MovieExt = "avi";

        /// <summary>
        /// Shared by every worker below for opened connections and retries; built from the
        /// factory's connection string.
        /// </summary>
        private readonly SqlCommandRunner _commandRunner;

        public SqlMovie(ISqlAccessFactory sqlAccessFactory)
            : base(sqlAccessFactory)
        {
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlMovie)));
        }

        public IEnumerable<MovieData> GetAllMovies()
        {
            // ToArray runs inside the lambda so the whole query executes and the reader and
            // connection close within the retry scope. Returning the lazy iterator instead would
            // defer the query until after RunWithRetries had returned, outside any retry.
            return _commandRunner.RunWithRetries(() => GetAllMoviesInternal().ToArray());
        }

        public IEnumerable<MovieData> GetAllMoviesForPatient(int patientId)
        {
            return _commandRunner.RunWithRetries(() => GetAllMoviesForPatientInternal(patientId).ToArray());
        }

        public IEnumerable<MovieData> GetNonRemovedMoviesForPatient(int patientId)
        {
            return _commandRunner.RunWithRetries(() => GetNonRemovedMoviesForPatientInternal(patientId).ToArray());
        }

        public IEnumerable<MovieData> GetAllMoviesForSeries(int seriesId)
        {
            return _commandRunner.RunWithRetries(() => GetAllMoviesForSeriesInternal(seriesId).ToArray());
        }

        public IEnumerable<MovieData> GetAllMoviesForPatientByDate(int patientID)
        {
            return _commandRunner.RunWithRetries(() => GetAllMoviesForPatientByDateInternal(patientID).ToArray());
        }

        public int CountHiddenMovies()
        {
            // Counting and single-row reads need no ToArray because they return their result
            // eagerly.
            return _commandRunner.RunWithRetries(() => CountHiddenMoviesInternal());
        }

        public int CountHiddenMoviesForPatient(int patientID)
        {
            return _commandRunner.RunWithRetries(() => CountHiddenMoviesForPatientInternal(patientID));
        }

        public MovieData GetMovieById(int id)
        {
            return _commandRunner.RunWithRetries(() => GetMovieByIdInternal(id));
        }

        public MovieData GetMovieByUID(string uid)
        {
            return _commandRunner.RunWithRetries(() => GetMovieByUIDInternal(uid));
        }

        public void DeleteMovie(int key)
        {
            // Removes the database row and then the files on disk; see DeleteMovieInternal for the
            // order.
            _commandRunner.RunWithRetries(() => DeleteMovieInternal(key));
        }

        public IEnumerable<int> GetAllRemovedMovies()
        {
            return _commandRunner.RunWithRetries(() => GetAllRemovedMoviesInternal().ToArray());
        }

        public IEnumerable<int> GetOldRemovedMovies(int olderThan)
        {
            return _commandRunner.RunWithRetries(() => GetOldRemovedMoviesInternal(olderThan).ToArray());
        }

        /// <summary>
        /// A null newerThan asks for every movie; otherwise only movies modified strictly after
        /// that time are returned.
        /// </summary>
        public IEnumerable<IdAndModDate<string>> GetModifiedMovies(DateTime? newerThan)
        {
            return _commandRunner.RunWithRetries(() => GetModifiedMoviesInternal(newerThan).ToArray());
        }

        public void UpdateMovie(MovieData movie)
        {
            _commandRunner.RunWithRetries(() => UpdateMovieInternal(movie));
        }

        public void AddMovie(MovieData newMovie)
        {
            _commandRunner.RunWithRetries(() => AddMovieInternal(newMovie));
        }

        //=================================================================================================================
        protected IdAndModDate<string> BuildIdAndModDate(IDataRecord dataRecord)
        {
            // Builds only the id, UID and modified date, so the query feeding it needs just those
            // three columns and not the full Movie and Visual rows.
            return new IdAndModDate<string>(
                (int)dataRecord[VisualIDColumn],
                ConvertFromDBNullValue<string>(dataRecord["UID"]),
                ConvertFromDBNull2DateTime(dataRecord[ModifiedDateColumn]));
        }

        //--------------------------------------------------------------------------------------------
        protected MovieData BuildMovie(IDataRecord dataRecord)
        {
            // Turns one joined row into a MovieData: the UID from the Movie columns, with a
            // database null becoming the default, and the visual part from the base builder.
            var movie = MovieData.Create();
            movie.UID = ConvertFromDBNullValue<string>(dataRecord["UID"]);
            movie.VisualData = BuildVisual(SqlAccessFactory, dataRecord);
            // The file managers are derived from the visual id, so they point at the expected
            // thumbnail and movie paths whether or not the files exist yet.
            movie.Thumbnail = new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, MovieThumbsDir, movie.VisualData.Id);
            movie.Movie = new AssociatedFileManager(SqlAccessFactory.ImageRootDir, MoviesDir, movie.VisualData.Id, MovieExt);
            return movie;
        }

        //-------------------------------------------------------------------------
        private IEnumerable<MovieData> GetAllMoviesInternal()
        {
            // The Movie, Visual, Series and Study tables are joined in the where clause, so a
            // movie whose visual has no matching series or study row is left out. Connection,
            // command and reader stay open until the caller stops enumerating.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Movie.*, Visual.*, Study.PatientID from Movie, Visual, Series, Study where Movie.VisualID = Visual.VisualID and Series.SeriesID = Visual.SeriesID and Study.StudyRecordID = Series.StudyRecordID", connection))
            using (var dataRecord = command.ExecuteReader())
                while (dataRecord != null && dataRecord.Read())
                    yield return BuildMovie(dataRecord);
        }

        //-------------------------------------------------------------------------
        private IEnumerable<MovieData> GetAllMoviesForPatientInternal(int patientId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Movie.*, Visual.*, Study.PatientID from Movie, Visual, Series, Study where Movie.VisualID = Visual.VisualID and Series.SeriesID = Visual.SeriesID and Study.StudyRecordID = Series.StudyRecordID and Study.PatientID = @PatientID", connection))
            {
                command.Parameters.AddWithValue("@PatientID", patientId);

                using (var dataRecord = command.ExecuteReader())
                    while (dataRecord != null && dataRecord.Read())
                        yield return BuildMovie(dataRecord);
            }
        }

        //-------------------------------------------------------------------------
        private IEnumerable<MovieData> GetNonRemovedMoviesForPatientInternal(int patientId)
        {
            // Same as the patient query but keeps only visuals whose RemovedDate is null, meaning
            // not yet marked removed.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Movie.*, Visual.*, Study.PatientID from Movie, Visual, Series, Study where Movie.VisualID = Visual.VisualID and Visual.RemovedDate is null and Series.SeriesID = Visual.SeriesID and Study.StudyRecordID = Series.StudyRecordID and Study.PatientID = @PatientID", connection))
            {
                command.Parameters.AddWithValue("@PatientID", patientId);

                using (var dataRecord = command.ExecuteReader())
                    while (dataRecord != null && dataRecord.Read())
                        yield return BuildMovie(dataRecord);
            }
        }

        //-------------------------------------------------------------------------
        private IEnumerable<MovieData> GetAllMoviesForSeriesInternal(int seriesId)
        {
            // The series id is bound once and used in two conditions, fixing both the Series row
            // and the visual's series to that id.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Movie.*, Visual.*, Study.PatientID from Movie, Visual, Series, Study where Movie.VisualID = Visual.VisualID and Series.SeriesID = @seriesID and Visual.SeriesID = @seriesID and Study.StudyRecordID = Series.StudyRecordID", connection))
            {
                command.Parameters.AddWithValue("@seriesID", seriesId);

                using (var dataRecord = command.ExecuteReader())
                    while (dataRecord != null && dataRecord.Read())
                        yield return BuildMovie(dataRecord);
            }
        }

        //-------------------------------------------------------------------------
        private IEnumerable<MovieData> GetAllMoviesForPatientByDateInternal(int patientID)
        {
            // Excludes removed visuals and sorts by AcquisitionDate, earliest first, so callers
            // get the patient's movies in time order.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Movie.*, Visual.*, Study.PatientID from Movie, Visual, Series, Study where Movie.VisualID = Visual.VisualID and Series.SeriesID = Visual.SeriesID and Study.StudyRecordID = Series.StudyRecordID and Study.PatientID = @PatientID and Visual.RemovedDate is null order by AcquisitionDate asc", connection))
            {
                command.Parameters.AddWithValue("@PatientID", patientID);

                using (var dataRecord = command.ExecuteReader())
                    while (dataRecord != null && dataRecord.Read())
                        yield return BuildMovie(dataRecord);
            }
        }

        //-------------------------------------------------------------------------
        private int CountHiddenMoviesInternal()
        {
            // Counts hidden movies of all patients, with no filter on RemovedDate, so removed but
            // hidden movies are included here.
            using (var conn = _commandRunner.GetOpenedConnection())
            using (var cmd = new SqlCommand("select Count(Movie.VisualID) from Movie, Visual where Visual.VisualID = Movie.VisualID and Visual.Hidden = 1", conn))
            {
                // SQL Count returns an int, so the scalar can be cast directly; with no matching
                // rows it is zero.
                return (int)cmd.ExecuteScalar();
            }
        }

        //-------------------------------------------------------------------------
        private int CountHiddenMoviesForPatientInternal(int patientID)
        {
            // Unlike the count over all patients, this one skips removed visuals and limits the
            // count to one patient through the Series and Study join.
            using (var conn = _commandRunner.GetOpenedConnection())
            using (var cmd = new SqlCommand(
                "select Count(Movie.VisualID) from Movie, Visual, Series, Study where Visual.VisualID = Movie.VisualID and Visual.RemovedDate is null and Series.SeriesID = Visual.SeriesID and Study.StudyRecordID = Series.StudyRecordID and Study.PatientID = @patientID and Visual.Hidden = 1",
                conn))
            {
                cmd.Parameters.AddWithValue("@patientID", patientID);
                return (int)cmd.ExecuteScalar();
            }
        }

        //-------------------------------------------------------------------------
        private MovieData GetMovieByIdInternal(int id)
        {
            // The visual id is bound to both Visual and Movie, so only a visual that is also a
            // movie matches.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Movie.*, Visual.*, Study.PatientID from Movie, Visual, Series, Study where Visual.VisualID = @VisualID and Movie.VisualID = @VisualID and Series.SeriesID = Visual.SeriesID and Study.StudyRecordID = Series.StudyRecordID", connection))
            {
                command.Parameters.AddWithValue("@VisualID", id);

                // Only the first row is read; when nothing matches the method falls through and
                // returns null.
                using (var dataRecord = command.ExecuteReader())
                    if (dataRecord != null && dataRecord.Read())
                        return BuildMovie(dataRecord);

                return null;
            }
        }

        //-------------------------------------------------------------------------
        private MovieData GetMovieByUIDInternal(string uid)
        {
            // Looks up by the Movie UID column instead of the numeric id; a UID with no match
            // yields null.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Movie.*, Visual.*, Study.PatientID from Movie, Visual, Series, Study where Visual.VisualID = Movie.VisualID and Movie.UID = @UID and Series.SeriesID = Visual.SeriesID and Study.StudyRecordID = Series.StudyRecordID", connection))
            {
                command.Parameters.AddWithValue("@UID", uid);

                using (var dataRecord = command.ExecuteReader())
                    if (dataRecord != null && dataRecord.Read())
                        return BuildMovie(dataRecord);

                return null;
            }
        }

        //-------------------------------------------------------------------------
        private void DeleteMovieInternal(int key)
        {
            // Deletes the Visual row by id and then removes the files stored under that id.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("DELETE FROM Visual WHERE VisualID = @VisualID", connection))
            {
                command.Parameters.AddWithValue("@VisualID", key);
                // The file deletions come after the SQL delete, so if the delete throws, the
                // thumbnail and movie file stay on disk.
                command.ExecuteScalar();
                AssociatedImgFileManager.Delete(SqlAccessFactory.ImageRootDir, MovieThumbsDir, key);
                AssociatedFileManager.Delete(SqlAccessFactory.ImageRootDir, MoviesDir, key, MovieExt);
            }
        }

        //-------------------------------------------------------------------------
        private IEnumerable<int> GetAllRemovedMoviesInternal()
        {
            // Returns only ids of movies whose RemovedDate is set, so callers can purge them
            // later.
            using (var conn = _commandRunner.GetOpenedConnection())
            using (var cmd = new SqlCommand("select Visual.VisualID from Movie, Visual where Movie.VisualID = Visual.VisualID and RemovedDate is not null", conn))
            using (var dataRecord = cmd.ExecuteReader())
                while (dataRecord != null && dataRecord.Read())
                    yield return (int)dataRecord["VisualID"];
        }

        //-------------------------------------------------------------------------
        private IEnumerable<int> GetOldRemovedMoviesInternal(int olderThan)
        {
            using (var conn = _commandRunner.GetOpenedConnection())
            using (var cmd = new SqlCommand("select Visual.VisualID from Visual, Movie where Visual.VisualID = Movie.VisualID and RemovedDate<GETUTCDATE()-@OlderThan", conn))
            {
                cmd.Parameters.AddWithValue("OlderThan", olderThan);
                using (var dataRecord = cmd.ExecuteReader())
                    while (dataRecord != null && dataRecord.Read())
                        yield return (int)dataRecord["VisualID"];
            }
        }

        private IEnumerable<IdAndModDate<string>> GetModifiedMoviesInternal(DateTime? newerThan)
        {
            using (var conn = _commandRunner.GetOpenedConnection())
            using (var cmd = new SqlCommand(newerThan.HasValue
                                           ? "select Visual.VisualID,UID,ModifiedDate from Movie,Visual where Movie.VisualID=Visual.VisualID and Visual.ModifiedDate>@ModifiedDate"
                                           : "select Visual.VisualID,UID,ModifiedDate from Movie,Visual where Movie.VisualID=Visual.VisualID", conn))
            {
                if (newerThan.HasValue)
                    cmd.Parameters.AddWithValue("ModifiedDate", DbConvertNullableDateTime(newerThan));
                using (var dataRecord = cmd.ExecuteReader())
                    while (dataRecord != null && dataRecord.Read())
                        yield return BuildIdAndModDate(dataRecord);
            }
        }

        //-------------------------------------------------------------------------
        private void UpdateMovieInternal(MovieData movie)
        {
            // The Visual update and the Movie update share one connection and transaction, so both
            // commit together or neither does.
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // The base Update writes the Visual columns first; the Movie table itself
                    // holds only the UID.
                    Update(movie.VisualData, connection, transaction);
                    var command = new SqlCommand("update Movie Set UID=@UID where VisualID = @VisualID", connection, transaction);
                    // The parameter name comes from VisualIDColumn and has to bind to @VisualID in
                    // the statement above.
                    command.Parameters.AddWithValue(VisualIDColumn, movie.VisualData.Id);
                    command.Parameters.AddWithValue("UID", movie.UID);
                    command.ExecuteScalar();
                    transaction.Commit();
                }
                catch
                {
                    // Any failure rolls back both updates, and rethrowing lets the command runner
                    // see the error and decide whether to retry.
                    transaction.Rollback();
                    throw;
                }
            }
        }

        //-------------------------------------------------------------------------
        private void AddMovieInternal(MovieData newMovie)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // The base Add inserts the Visual row inside the transaction; the Movie insert
                    // below uses VisualData.Id as it stands after this call.
                    Add(newMovie.VisualData, connection, transaction);
                    var command = new SqlCommand("insert into Movie (VisualID,UID) values (@VisualID,@UID)", connection, transaction);
                    command.Parameters.AddWithValue(VisualIDColumn, newMovie.VisualData.Id);
                    command.Parameters.AddWithValue("UID", newMovie.UID);
                    command.ExecuteScalar();
                    // Files are copied into the thumbnail and movie folders under the new visual
                    // id before the commit, so a failed copy also rolls back both inserts.
                    newMovie.Thumbnail = CopyImageOnAdd(newMovie.Thumbnail, MovieThumbsDir, newMovie.VisualData.Id);
                    newMovie.Movie = CopyFileOnAdd(newMovie.Movie, MoviesDir, newMovie.VisualData.Id, MovieExt);
                    transaction.Commit();

                    // The factory is attached only after a successful commit, so a movie whose add
                    // failed never gets it.
                    newMovie.VisualData.DbFactory = SqlAccessFactory;
                }
                catch
                {
                    // Rolls back both the Visual and Movie inserts, then rethrows so the runner
                    // can handle the failure.
                    transaction.Rollback();
                    throw;
                }
            }
        }
    }
}
