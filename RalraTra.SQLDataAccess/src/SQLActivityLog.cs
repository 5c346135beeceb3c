/*
 * Stores, reads and deletes rows of the ActivityLog table in SQL Server. The static constructor
 * builds every SQL text once from the column-name constants. Each public data method passes a
 * private ...Internal method to the command runner's RunWithRetries, and each ...Internal call
 * opens its own connection from the factory's connection string. Reads turn each row into an
 * ActivityLogData through BuildEvent; inserts pick one of four insert texts and read back the new
 * row's EventID and GlobalID, while range reads and deletes append optional date conditions to a
 * base query at call time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// SQLActivityLog implements IActivityLogAccess.
    /// </summary>
    internal class SQLActivityLog : SQLEntity, IActivityLogAccess
    {
        /// <summary>
        /// Each name is both a column and, in the AddWithValue calls, the parameter whose
        /// placeholder in the query text is "@" followed by the same name, so renaming one without
        /// the other breaks the query.
        /// </summary>
        private const string EventIDColumn = "EventID";
        private const string GlobalIDColumn = "GlobalID";
        private const string EventDateColumn = "EventDateTime";
        private const string UserNameColumn = "UserName";
        private const string EventColumn = "Event";
        private const string ItemIDColumn = "ItemID";
        private const string FilenameColumn = "Filename";
        private const string MessageColumn = "Message";
        private const string ModuleColumn = "Module";

        /// <summary>
        /// These two name parameters only; both compare against the EventDateTime column.
        /// </summary>
        private const string StartDateParam = "StartDate";
        private const string EndDateParam = "EndDate";

        /// <summary>
        /// The leading and trailing spaces matter because these pieces are appended straight onto
        /// query text that has no separator of its own.
        /// </summary>
        private const string Where = " where ";
        private const string And = " and ";

        private static readonly ILog Log = LogManager.GetLogger(typeof (SQLActivityLog));
        /// <summary>
        /// Used only for its ConnectStr; the command runner is built from the same string.
        /// </summary>
        private readonly ISqlAccessFactory _sqlAccessFactory;

        private static readonly string AddEventQuery;
        private static readonly string AddEventQueryWithEventTime;
        private static readonly string AddEventQueryWithGlobalID;
        private static readonly string AddEventQueryWithGlobalIDAndEventDtime;
        private static readonly string GetEventByIDQuery;
        private static readonly string GetEventByGlobalIDQuery;
        private static readonly string DeleteEventQuery;
        private static readonly string GetAllEventsQuery;

        private static readonly string DateIsAfterStart;
        private static readonly string DateIsBeforeEnd;
        private static readonly string DeleteEventsInRangeQuery;

        private readonly SqlCommandRunner _commandRunner;

        static SQLActivityLog()
        {
            // These six columns go into every insert. EventID is never inserted, and GlobalID and
            // EventDateTime are added only by the variant queries below.
            var columns = new List<string> {UserNameColumn, EventColumn, ItemIDColumn, FilenameColumn, MessageColumn, ModuleColumn};
            string nameList = String.Join(",", columns.ToArray());
            // For the six columns this gives
            // "@UserName,@Event,@ItemID,@Filename,@Message,@Module", matching nameList position
            // for position.
            string valueList = String.Join(",", columns.Select((s) => "@" + s).ToArray());
            // Appended to each insert in the same batch; scope_identity() returns the identity
            // created in that batch, so the reader gets back the row just inserted.
            string select = "select " + String.Join(",", new[] { EventIDColumn, GlobalIDColumn }) + " from ActivityLog where EventID=scope_identity()";

            AddEventQuery = "insert into ActivityLog (" + nameList + ") values (" + valueList + ");" + select;
            AddEventQueryWithEventTime = "insert into ActivityLog (" + nameList + ",EventDateTime) values (" + valueList + ",@EventDateTime);" + select;
            AddEventQueryWithGlobalID = "insert into ActivityLog (" + nameList + ",GlobalID) values (" + valueList + ",@GlobalID);" + select;
            AddEventQueryWithGlobalIDAndEventDtime = "insert into ActivityLog (" + nameList + ",GlobalID,EventDateTime) values (" + valueList + ",@GlobalID,@EventDateTime);" + select;
            GetEventByIDQuery = "select * from ActivityLog where EventID=@EventID";
            GetEventByGlobalIDQuery = "select * from ActivityLog where GlobalID=@GlobalID";
            DeleteEventQuery = "delete from activitylog where EventID=@EventID";
            GetAllEventsQuery = "select * from activitylog";

            // Both bounds are inclusive: EventDateTime>=@StartDate and EventDateTime<=@EndDate.
            DateIsAfterStart = EventDateColumn + ">=@" + StartDateParam;
            DateIsBeforeEnd = EventDateColumn + "<=@" + EndDateParam;

            // Carries no where clause; DeleteEventsInRangeInternal adds the date conditions, and
            // with no dates it deletes every row.
            DeleteEventsInRangeQuery = "delete from activitylog";
        }

        /// <summary>
        /// Constructs a SQLActivityLog.
        /// </summary>
        /// <param name="sqlAccessFactory">The access factory used to gain SQL access.</param>
        public SQLActivityLog(ISqlAccessFactory sqlAccessFactory)
        {
            _sqlAccessFactory = sqlAccessFactory;
            // Reads sqlAccessFactory.ConnectStr here, so a null factory fails at construction
            // rather than at the first query.
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof (SQLActivityLog)));
        }

        /// <summary>
        /// Retrieves an activity log event from the datastore with a matching id.
        /// Returns null if no matching event is found.
        /// </summary>
        /// <param name="id">The integer identifying id of the event to look for.</param>
        /// <returns>Logged event.  null if the event does not exist in the datastore.</returns>
        public ActivityLogData GetLoggedEventByID(int id)
        {
            return _commandRunner.RunWithRetries(() => GetLoggedEventByIdInternal(id));
        }

        private ActivityLogData GetLoggedEventByIdInternal(int id)
        {
            using (var connection = new SqlConnection(_sqlAccessFactory.ConnectStr))
            {
                connection.Open();
                var sqlCommand = new SqlCommand(GetEventByIDQuery, connection);
                sqlCommand.Parameters.AddWithValue(EventIDColumn, id);
                using (var queryReader = sqlCommand.ExecuteReader())
                {
                    // Only the first matching row is used; with no row the caller gets null.
                    if (queryReader != null && queryReader.Read())
                    {
                        return BuildEvent(queryReader);
                    }
                    return null;
                }
            }
        }

        public ActivityLogData GetEventByGlobalID(Guid id)
        {
            return _commandRunner.RunWithRetries(() => GetEventByGlobalIdInternal(id));
        }

        /// <summary>
        /// Same flow as GetLoggedEventByIdInternal, but the lookup key is the GlobalID column.
        /// </summary>
        private ActivityLogData GetEventByGlobalIdInternal(Guid id)
        {
            using (var connection = new SqlConnection(_sqlAccessFactory.ConnectStr))
            {
                connection.Open();
                var sqlCommand = new SqlCommand(GetEventByGlobalIDQuery, connection);
                sqlCommand.Parameters.AddWithValue(GlobalIDColumn, id);
                using (var queryReader = sqlCommand.ExecuteReader())
                {
                    if (queryReader != null && queryReader.Read())
                    {
                        return BuildEvent(queryReader);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds an activity event to the datastore.
        /// </summary>
        /// <param name="newEvent">The event to add to the datastore.</param>
        public void AddActivity(ActivityLogData newEvent)
        {
            _commandRunner.RunWithRetries(() => AddActivityInternal(newEvent));
        }

        private void AddActivityInternal(ActivityLogData newEvent)
        {
            using (var connection = new SqlConnection(_sqlAccessFactory.ConnectStr))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        string query;
                        // Picks the insert text from two tests. For example, a non-null
                        // EventDateTime with GlobalID equal to Guid.Empty selects
                        // AddEventQueryWithEventTime, and both unset selects AddEventQuery.
                        if (newEvent.EventDateTime != null)
                        {
                            query = Guid.Empty != newEvent.GlobalID ? AddEventQueryWithGlobalIDAndEventDtime : AddEventQueryWithEventTime;
                        }
                        else
                        {
                            query = Guid.Empty != newEvent.GlobalID ? AddEventQueryWithGlobalID : AddEventQuery;
                        }
                        var sqlCommand = new SqlCommand(query, connection, transaction);
                        // These two checks repeat the tests used to choose the query, so each
                        // placeholder in the chosen text gets exactly one parameter; they must
                        // stay in step.
                        if (newEvent.EventDateTime != null)
                        {
                            sqlCommand.Parameters.AddWithValue(EventDateColumn, newEvent.EventDateTime);
                        }
                        if (Guid.Empty != newEvent.GlobalID)
                        {
                            sqlCommand.Parameters.AddWithValue(GlobalIDColumn, newEvent.GlobalID);
                        }
                        // The six always-present columns get a parameter on every path, matching
                        // valueList.
                        sqlCommand.Parameters.AddWithValue(UserNameColumn, DBConvertNullableParam(newEvent.UserName));
                        sqlCommand.Parameters.AddWithValue(EventColumn, DBConvertNullableParam(newEvent.Event));
                        sqlCommand.Parameters.AddWithValue(ItemIDColumn, DBConvertNullableParam(newEvent.ItemID));
                        sqlCommand.Parameters.AddWithValue(FilenameColumn, DBConvertNullableParam(newEvent.Filename));
                        sqlCommand.Parameters.AddWithValue(MessageColumn, DBConvertNullableParam(newEvent.Message));
                        sqlCommand.Parameters.AddWithValue(ModuleColumn, DBConvertNullableParam(newEvent.Module));

                        // Get id out
                        int id;
                        using (var queryReader = sqlCommand.ExecuteReader())
                        {
                            // With no row returned the method leaves without Commit; disposing the
                            // uncommitted transaction rolls it back, and newEvent.ID stays
                            // unchanged.
                            if (queryReader == null || !queryReader.Read()) return;

                            id = (int) queryReader[EventIDColumn];
                            // Overwrites the caller's GlobalID with the stored value, so an event
                            // passed in with Guid.Empty comes back carrying the row's GlobalID.
                            newEvent.GlobalID = (Guid)queryReader[GlobalIDColumn];
                        }

                        // The using block has already closed the reader, which the connection
                        // needs before it can commit. ID is set only after a successful commit.
                        transaction.Commit();
                        newEvent.ID = id;
                    }
                    catch (Exception ex)
                    {
                        // Rolls back, logs, and rethrows a wrapped exception, so the failure
                        // reaches RunWithRetries rather than being swallowed.
                        transaction.Rollback();
                        Log.Error("Error adding activity.", ex);
                        throw SqlDataStoreExceptionFactory.CreateException("Error writing event to datastore.", ex);
                    }
                    finally
                    {
                        // Closes on every path; the outer using disposes the connection as well.
                        connection.Close();
                    }
                }
            }
        }

        public void DeleteEventByID(int id)
        {
            _commandRunner.RunWithRetries(() => DeleteEventByIdInternal(id));
        }

        private void DeleteEventByIdInternal(int id)
        {
            using (var connection = new SqlConnection(_sqlAccessFactory.ConnectStr))
            {
                // An id with no matching row simply deletes nothing and raises no error.
                var command = new SqlCommand(DeleteEventQuery, connection);
                command.Parameters.AddWithValue(EventIDColumn, id);

                connection.Open();
                command.ExecuteScalar();
            }
        }

        public void DeleteEventsInRange(DateTime? startDate, DateTime? endDate)
        {
            _commandRunner.RunWithRetries(() => DeleteEventsInRangeInternal(startDate, endDate));
        }

        private void DeleteEventsInRangeInternal(DateTime? startDate, DateTime? endDate)
        {
            using (var connection = new SqlConnection(_sqlAccessFactory.ConnectStr))
            {
                //construct dynamic query to not check for 
                //dates that are not specified in call parameters
                //i.e. delete-all: date-start null, date-end null
                var sbQueryString = new StringBuilder(DeleteEventsInRangeQuery);
                // The order of appends builds the clause. Start only gives "delete from
                // activitylog where EventDateTime>=@StartDate"; both give "... where
                // EventDateTime>=@StartDate and EventDateTime<=@EndDate"; neither leaves the bare
                // delete of all rows.
                if (startDate.HasValue || endDate.HasValue) sbQueryString.Append(Where);
                if (startDate.HasValue) sbQueryString.Append(DateIsAfterStart);
                if (startDate.HasValue && endDate.HasValue) sbQueryString.Append(And);
                if (endDate.HasValue) sbQueryString.Append(DateIsBeforeEnd);

                var command = new SqlCommand(sbQueryString.ToString(), connection);
                // Parameters are added only for bounds that have values, matching the placeholders
                // appended above.
                if (startDate.HasValue) command.Parameters.AddWithValue(StartDateParam, startDate);
                if (endDate.HasValue) command.Parameters.AddWithValue(EndDateParam, endDate);

                connection.Open();
                command.ExecuteScalar();
            }
        }

        public IEnumerable<ActivityLogData> GetAllEvents()
        {
            // ToArray runs the lazy iterator inside the lambda; without it the query would only
            // run after RunWithRetries had returned, outside its handling.
            return _commandRunner.RunWithRetries(() => GetAllEventsInternal().ToArray());
        }

        private IEnumerable<ActivityLogData> GetAllEventsInternal()
        {
            using (var connection = new SqlConnection(_sqlAccessFactory.ConnectStr))
            {
                connection.Open();

                var command = new SqlCommand(GetAllEventsQuery, connection);
                using (var queryReader = command.ExecuteReader())
                {
                    // Because this is an iterator, the connection and reader stay open until
                    // enumeration ends or the enumerator is disposed.
                    while (queryReader != null && queryReader.Read())
                    {
                        yield return BuildEvent(queryReader);
                    }
                }
            }
        }

        public IEnumerable<ActivityLogData> GetEventsInRange(DateTime? startDate, DateTime? endDate)
        {
            // As with GetAllEvents, ToArray makes the query and the reading of all rows happen
            // inside RunWithRetries.
            return _commandRunner.RunWithRetries(() => GetEventsInRangeInternal(startDate, endDate).ToArray());
        }

        private IEnumerable<ActivityLogData> GetEventsInRangeInternal(DateTime? startDate, DateTime? endDate)
        {
            using (var connection = new SqlConnection(_sqlAccessFactory.ConnectStr))
            {
                connection.Open();

                //construct dynamic query to not check for 
                //dates that are not specified in call parameters
                //i.e. get-all: date-start null, date-end null
                var sbQueryString = new StringBuilder(GetAllEventsQuery);
                // Same clause building as DeleteEventsInRangeInternal, but on the select-all text,
                // so two null dates return every row.
                if (startDate.HasValue || endDate.HasValue) sbQueryString.Append(Where);
                if (startDate.HasValue) sbQueryString.Append(DateIsAfterStart);
                if (startDate.HasValue && endDate.HasValue) sbQueryString.Append(And);
                if (endDate.HasValue) sbQueryString.Append(DateIsBeforeEnd);

                var command = new SqlCommand(sbQueryString.ToString(), connection);
                if (startDate.HasValue) command.Parameters.AddWithValue(StartDateParam, startDate);
                if (endDate.HasValue) command.Parameters.AddWithValue(EndDateParam, endDate);

                using (var queryReader = command.ExecuteReader())
                {
                    while (queryReader != null && queryReader.Read())
                    {
                        yield return BuildEvent(queryReader);
                    }
                }
            }
        }

        /// <summary>
        /// From row data it retrieves specific fields from the column based on column name to
        /// create an ActivityLogData.
        /// </summary>
        /// <param name="dataRecord">IDataRecord object.</param>
        protected ActivityLogData BuildEvent(IDataRecord dataRecord)
        {
            // Expects all nine columns in the record, which the select * queries supply. EventID
            // and GlobalID are cast directly, so a DBNull there would throw InvalidCastException;
            // the other columns go through the SQLEntity conversion helpers.
            return new ActivityLogData
            {
                ID = (int)dataRecord[EventIDColumn],
                GlobalID = (Guid)dataRecord[GlobalIDColumn],
                EventDateTime = ConvertFromDBNull2DateTime(dataRecord[EventDateColumn]),
                UserName = ConvertFromDBNullValue<string>(dataRecord[UserNameColumn]),
                Event = ConvertFromDBNullValue<string>(dataRecord[EventColumn]),
                ItemID = ConvertFromDBNullValue<string>(dataRecord[ItemIDColumn]),
                Filename = ConvertFromDBNullValue<string>(dataRecord[FilenameColumn]),
                Message = ConvertFromDBNullValue<string>(dataRecord[MessageColumn]),
                Module = ConvertFromDBNullValue<string>(dataRecord[ModuleColumn]),
            };
        }
    }
}
