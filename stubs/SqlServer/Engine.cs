// A stand-in for Microsoft SQL Server: runs the statements of one session on the SQLite file of
// its current database and writes their results, counts and errors as TDS tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Runs one session's batches on the SQLite file of its current database. TSql.Split breaks a
    /// batch into statements. Statement handles USE, DECLARE, SET, transaction control, database
    /// DDL and procedure calls itself. Every other statement goes through TSql.Rewrite to the
    /// session's connection, with the batch's variables bound as parameters. Results leave as TDS
    /// tokens through Reply, which holds back each DONE until it knows whether it must set the
    /// more-results bit. The current database, the open transaction, NOCOUNT, the last identity and
    /// the row count live in fields and last across batches; Reset clears some of them.
    /// </summary>
    internal class Engine : IDisposable
    {
        private const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
        private const RegexOptions Ci = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        private readonly Catalog _catalog;
        private SqliteConnection _connection;
        private string _database;
        private bool _inTransaction;
        private long _transactionId;
        private object _lastIdentity = DBNull.Value;
        private long _rowCount;
        private bool _noCount;

        public Engine(Catalog catalog, string database)
        {
            _catalog = catalog;
            Open(database);
        }

        public void Dispose()
        {
            if (_connection != null) _connection.Dispose();
        }

        private void Open(string database)
        {
            string path = _catalog.PathOf(database);
            if (path == null) throw new SqlError(911, "Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
            var connection = new SqliteConnection("Data Source=" + path + ";Version=3;Journal Mode=WAL");
            connection.Open();
            using (var pragma = connection.CreateCommand())
            {
                pragma.CommandText = "PRAGMA busy_timeout=10000; PRAGMA foreign_keys=ON";
                pragma.ExecuteNonQuery();
            }
            if (_connection != null) _connection.Dispose();
            _connection = connection;
            _database = _catalog.List().Select(p => p.Key).FirstOrDefault(n => string.Equals(n, database, StringComparison.OrdinalIgnoreCase)) ?? database;
            _inTransaction = false;
        }

        /// <summary>A pooled connection is reused: undo what the last user left.</summary>
        public void Reset(string loginDatabase)
        {
            if (_inTransaction) Exec("ROLLBACK");
            _inTransaction = false;
            _noCount = false;
            if (!string.Equals(_database, loginDatabase, StringComparison.OrdinalIgnoreCase)) Open(loginDatabase);
        }

        private void Exec(string sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private byte[] TransactionDescriptor()
        {
            return BitConverter.GetBytes(_transactionId);
        }

        public void Begin(Tokens tokens)
        {
            // SQLite refuses a BEGIN inside an open transaction, so a nested BEGIN TRANSACTION
            // here fails with the translated error 50000. SQL Server accepts it and raises
            // @@TRANCOUNT. Likewise, one COMMIT here ends the whole transaction.
            Run(() => Exec("BEGIN"));
            _inTransaction = true;
            _transactionId++;
            tokens.EnvChange(8, TransactionDescriptor(), new byte[0]);
        }

        public void Commit(Tokens tokens)
        {
            if (!_inTransaction) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            Run(() => Exec("COMMIT"));
            _inTransaction = false;
            tokens.EnvChange(9, new byte[0], TransactionDescriptor());
        }

        public void Rollback(Tokens tokens)
        {
            if (!_inTransaction) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            Run(() => Exec("ROLLBACK"));
            _inTransaction = false;
            tokens.EnvChange(10, new byte[0], TransactionDescriptor());
        }

        /// <summary>Runs an action, turning SQLite's errors into SQL Server's.</summary>
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (SqliteException e)
            {
                throw Translate(e);
            }
        }

        private static SqlError Translate(SqliteException e)
        {
            string message = e.Message.Contains("\n") ? e.Message.Substring(e.Message.IndexOf('\n') + 1).Trim() : e.Message;
            Match m;
            if ((m = Regex.Match(message, @"no such table: (?:\w+\.)?(\S+)")).Success) return new SqlError(208, "Invalid object name '" + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(message, @"no such column: (\S+)")).Success) return new SqlError(207, "Invalid column name '" + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(message, @"NOT NULL constraint failed: (\w+)\.(\w+)")).Success)
                return new SqlError(515, "Cannot insert the value NULL into column '" + m.Groups[2].Value + "', table '" + m.Groups[1].Value + "'; column does not allow nulls. INSERT fails.");
            if (message.Contains("UNIQUE constraint failed")) return new SqlError(2627, "Violation of UNIQUE KEY constraint. Cannot insert duplicate key (" + message + ").", 14);
            if (message.Contains("FOREIGN KEY constraint failed")) return new SqlError(547, "The statement conflicted with a FOREIGN KEY constraint (" + message + ").");
            if (message.Contains("syntax error")) return new SqlError(102, "Incorrect syntax (" + message + ").", 15);
            if (message.Contains("database is locked")) return new SqlError(1222, "Lock request time out period exceeded.");
            if (message.Contains("already exists")) return new SqlError(2714, "There is already an object named in the database (" + message + ").");
            return new SqlError(50000, message);
        }

        /// <summary>Runs a batch (or the statement of sp_executesql with its parameters).</summary>
        public void RunBatch(string sql, List<KeyValuePair<string, object>> parameters, Tokens tokens, bool rpc)
        {
            var reply = new Reply(tokens, rpc);
            var variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (parameters != null)
                foreach (var p in parameters) variables[p.Key.TrimStart('@')] = p.Value;
            try
            {
                var literals = new List<string>();
                List<string> statements = TSql.Split(sql, literals);
                // Any error ends the batch here: the remaining statements are skipped and an open
                // transaction stays open. SQL Server ends only the failing statement for many
                // errors, such as constraint violations, and runs the rest.
                for (int i = 0; i < statements.Count; i++)
                {
                    try
                    {
                        Statement(statements[i], literals, variables, reply, i == 0);
                    }
                    catch (SqliteException e)
                    {
                        throw Translate(e);
                    }
                }
                reply.End();
            }
            catch (SqlError e)
            {
                reply.Fail(e);
            }
            catch (Exception e)
            {
                reply.Fail(new SqlError(50000, e.GetType().Name + ": " + e.Message));
            }
        }

        /// <summary>An RPC call of a procedure by name.</summary>
        public void RunProc(string name, List<KeyValuePair<string, object>> parameters, Tokens tokens)
        {
            var reply = new Reply(tokens, true);
            try
            {
                Procedure(name, parameters.Select(p => p.Value is DBNull ? null : Values.ToText(p.Value)).ToList(), reply);
                reply.End();
            }
            catch (SqlError e)
            {
                reply.Fail(e);
            }
        }

        private void Statement(string s, List<string> literals, Dictionary<string, object> variables, Reply reply, bool first)
        {
            string keyword = Regex.Match(s, @"^\w+").Value.ToLowerInvariant();
            string rest = s.Substring(keyword.Length).Trim();
            Match m;
            switch (keyword)
            {
                case "use":
                    UseDatabase(TSql.Name(rest, literals), reply.Tokens);
                    reply.Done(0, -1);
                    return;
                case "declare":
                    foreach (string item in TSql.SplitList(rest))
                    {
                        m = Regex.Match(item, @"^\s*@(\w+)\s+(?:as\s+)?[\w\s(),]*?(?:=\s*([\s\S]+))?$", Ci);
                        if (!m.Success) throw new SqlError(102, "Incorrect syntax near '" + TSql.Unmask(item, literals).Trim() + "'.", 15);
                        // The declared type is matched but ignored. The variable takes whatever
                        // SQLite value the initial expression yields, so DECLARE @n int = '5'
                        // holds the text 5, where SQL Server would convert it to int.
                        variables[m.Groups[1].Value] = m.Groups[2].Success ? Scalar(m.Groups[2].Value, literals, variables) : DBNull.Value;
                    }
                    reply.Done(0, -1);
                    return;
                case "set":
                    if ((m = Regex.Match(rest, @"^@(\w+)\s*=\s*([\s\S]+)$")).Success)
                        variables[m.Groups[1].Value] = Scalar(m.Groups[2].Value, literals, variables);
                    else if ((m = Regex.Match(rest, @"^nocount\s+(on|off)$", Ci)).Success)
                        _noCount = m.Groups[1].Value.ToLowerInvariant() == "on";
                    // Only assignments to a variable and NOCOUNT take effect. Any other SET, such
                    // as XACT_ABORT or a date format, is accepted and does nothing here, unlike in
                    // SQL Server.
                    reply.Done(0, -1);
                    return;
                case "print":
                    // PRINT sends no message. SQL Server returns the text as an informational
                    // message before the DONE; this stub sends only the DONE and does not evaluate
                    // the expression.
                    reply.Done(0, -1);
                    return;
                case "exec":
                case "execute":
                    m = Regex.Match(rest, @"^([\w.\[\]]+)\s*([\s\S]*)$");
                    Procedure(m.Groups[1].Value, ProcArguments(m.Groups[2].Value, literals, variables), reply);
                    return;
                case "create":
                case "drop":
                case "alter":
                    if ((m = Regex.Match(rest, @"^database\s+(\S+)", Ci)).Success)
                    {
                        string name = TSql.Name(m.Groups[1].Value, literals);
                        if (keyword == "create") _catalog.Create(name);
                        else if (keyword == "drop")
                        {
                            if (string.Equals(name, _database, StringComparison.OrdinalIgnoreCase))
                                throw new SqlError(3702, "Cannot drop database \"" + name + "\" because it is currently in use.");
                            _catalog.Drop(name);
                        }
                        else if (_catalog.PathOf(name) == null) throw new SqlError(5011, "User does not have permission to alter database '" + name + "', the database does not exist, or the database is not in a state that allows access checks.", 14);
                        // Only the name after DATABASE is read, and options after it, such as a
                        // collation or a file list, are ignored. ALTER DATABASE changes nothing
                        // once the database is found to exist.
                        reply.Done(0, -1);
                        return;
                    }
                    break;
                case "begin":
                case "commit":
                case "rollback":
                    if (keyword != "begin" || Regex.IsMatch(rest, @"^tran(saction)?\b", Ci))
                    {
                        if (keyword == "begin") Begin(reply.Tokens);
                        else if (keyword == "commit") Commit(reply.Tokens);
                        else Rollback(reply.Tokens);
                        reply.Done(0, -1);
                        return;
                    }
                    break;
                default:
                    if (first && keyword.StartsWith("sp_", StringComparison.Ordinal))
                    {
                        Procedure(keyword, ProcArguments(rest, literals, variables), reply);
                        return;
                    }
                    break;
            }
            if (keyword == "select" && (m = Regex.Match(rest, @"^@(\w+)\s*=(?!=)")).Success)
            {
                SelectInto(s, literals, variables, reply);
                return;
            }
            Query(s, keyword, literals, variables, reply);
        }

        private List<string> ProcArguments(string masked, List<string> literals, Dictionary<string, object> variables)
        {
            if (masked.Trim().Length == 0) return new List<string>();
            return TSql.SplitList(masked).Select(a =>
            {
                string value = Regex.Replace(a, @"^\s*@\w+\s*=", "").Trim();
                object v;
                if (value.StartsWith("@") && variables.TryGetValue(value.Substring(1), out v)) return v is DBNull ? null : Values.ToText(v);
                return TSql.Name(value, literals);
            }).ToList();
        }

        private void Procedure(string name, List<string> args, Reply reply)
        {
            name = Regex.Replace(name, @"[\[\]]", "");
            name = name.Substring(name.LastIndexOf('.') + 1).ToLowerInvariant();
            switch (name)
            {
                case "sp_databases":
                    var columns = new List<Column>
                    {
                        new Column { Name = "DATABASE_NAME", Kind = Kind.String },
                        new Column { Name = "DATABASE_SIZE", Kind = Kind.Int },
                        new Column { Name = "REMARKS", Kind = Kind.String }
                    };
                    var databases = _catalog.List();
                    reply.Before();
                    reply.Tokens.ColumnMetadata(columns);
                    foreach (var db in databases) reply.Tokens.Row(columns, new object[] { db.Key, (int)db.Value, null });
                    reply.Done(CmdSelect, databases.Count);
                    return;
                case "sp_detach_db":
                    if (args.Count == 0 || args[0] == null) throw new SqlError(201, "Procedure or function 'sp_detach_db' expects parameter '@dbname', which was not supplied.");
                    if (string.Equals(args[0], _database, StringComparison.OrdinalIgnoreCase))
                        throw new SqlError(3703, "Cannot detach the database '" + args[0] + "' because it is currently in use.");
                    // Only a database added through Catalog.Attach can be detached. A database
                    // whose file is in the data folder gets error 3703 from Catalog.Detach, while
                    // SQL Server detaches any user database that is not in use.
                    _catalog.Detach(args[0]);
                    reply.Done(0, -1);
                    return;
                // Only these two procedures exist here. Every other stored procedure name gives
                // error 2812, including SQL Server's other system procedures.
                default:
                    throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            }
        }

        private void UseDatabase(string name, Tokens tokens)
        {
            string old = _database;
            if (_catalog.PathOf(name) == null)
                throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            if (_inTransaction) Exec("ROLLBACK");
            Open(name);
            tokens.EnvChange(1, _database, old);
        }

        /// <summary>select @a = x, @b = y from ...: the last row's values go into the variables.</summary>
        private void SelectInto(string s, List<string> literals, Dictionary<string, object> variables, Reply reply)
        {
            int from = TSql.FindTopLevel(s, "from");
            string list = from < 0 ? s.Substring(6) : s.Substring(6, from - 6);
            var names = new List<string>();
            var expressions = new List<string>();
            foreach (string item in TSql.SplitList(list))
            {
                Match m = Regex.Match(item, @"^\s*@(\w+)\s*=([\s\S]+)$");
                if (!m.Success) throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 15);
                names.Add(m.Groups[1].Value);
                expressions.Add(m.Groups[2].Value);
            }
            var result = Execute("select " + string.Join(",", expressions) + " " + (from < 0 ? "" : s.Substring(from)), literals, variables);
            if (result.Rows.Count > 0)
                for (int i = 0; i < names.Count; i++) variables[names[i]] = result.Rows[result.Rows.Count - 1][i];
            _rowCount = result.Rows.Count;
            reply.Done(CmdSelect, _noCount ? -1 : result.Rows.Count);
        }

        private object Scalar(string maskedExpression, List<string> literals, Dictionary<string, object> variables)
        {
            var result = Execute("select " + maskedExpression, literals, variables);
            return result.Rows.Count > 0 ? result.Rows[0][0] : DBNull.Value;
        }

        private void Query(string s, string keyword, List<string> literals, Dictionary<string, object> variables, Reply reply)
        {
            var result = Execute(s, literals, variables);
            if (result.Columns != null)
            {
                reply.Before();
                reply.Tokens.ColumnMetadata(result.Columns);
                foreach (object[] row in result.Rows) reply.Tokens.Row(result.Columns, row);
                _rowCount = result.Rows.Count;
                reply.Done(CmdSelect, _noCount ? -1 : result.Rows.Count);
                return;
            }
            _rowCount = result.Affected;
            ushort command = keyword == "insert" ? CmdInsert : keyword == "update" ? CmdUpdate : keyword == "delete" ? CmdDelete : (ushort)0;
            if (keyword == "insert" && result.Affected > 0) RememberIdentity(s);
            reply.Done(command, command == 0 || _noCount ? -1 : result.Affected);
        }

        /// <summary>scope_identity(): the last value given to an identity column in this session.</summary>
        private void RememberIdentity(string s)
        {
            Match table = Regex.Match(TSql.Rewrite(s), @"^\s*insert\s+into\s+\[?(\w+)\]?", Ci);
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = "select last_insert_rowid() from sqlite_sequence where name = @t collate nocase";
                    command.Parameters.Add(new SqliteParameter("@t", table.Groups[1].Value));
                    object id = command.ExecuteScalar();
                    if (id != null) _lastIdentity = id;
                }
            }
            catch (SqliteException)
            {
                // no table has an identity column yet
            }
        }

        private class Result
        {
            public List<Column> Columns;
            public readonly List<object[]> Rows = new List<object[]>();
            public long Affected;
        }

        private Result Execute(string masked, List<string> literals, Dictionary<string, object> variables)
        {
            string rewritten = TSql.Rewrite(masked);
            var result = new Result();
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = TSql.Unmask(rewritten, literals);
                var bound = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match p in Regex.Matches(rewritten, @"(?<![\w@])@(\w+)"))
                {
                    string name = p.Groups[1].Value;
                    if (!bound.Add(name)) continue;
                    object value;
                    if (name == "__identity") value = _lastIdentity;
                    else if (name == "__rowcount") value = _rowCount;
                    else if (name == "__dbname") value = _database;
                    else if (!variables.TryGetValue(name, out value)) throw new SqlError(137, "Must declare the scalar variable \"@" + name + "\".", 15);
                    command.Parameters.Add(new SqliteParameter("@" + name, Values.ToSqlite(value)));
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.FieldCount == 0)
                    {
                        result.Affected = reader.RecordsAffected;
                        return result;
                    }
                    var declared = new string[reader.FieldCount];
                    for (int i = 0; i < declared.Length; i++) declared[i] = reader.GetDataTypeName(i) ?? "";
                    while (reader.Read())
                    {
                        var row = new object[declared.Length];
                        for (int i = 0; i < row.Length; i++) row[i] = reader.GetValue(i);
                        result.Rows.Add(row);
                    }
                    result.Columns = declared.Select((d, i) => MakeColumn(reader.GetName(i), d, result.Rows.Select(r => r[i]).Where(v => v != null && !(v is DBNull)).ToList())).ToList();
                }
            }
            return result;
        }

        /// <summary>The TDS type of a result column: from its declared type, else from its values.</summary>
        private static Column MakeColumn(string name, string declared, List<object> values)
        {
            string d = Regex.Replace(declared.ToLowerInvariant(), @"\(.*$", "").Trim();
            Kind kind;
            if (d == "bigint") kind = Kind.BigInt;
            else if (d == "smallint") kind = Kind.SmallInt;
            else if (d == "tinyint") kind = Kind.TinyInt;
            else if (d.Contains("int")) kind = Kind.Int;
            else if (d == "bit" || d == "bool" || d == "boolean") kind = Kind.Bit;
            else if (d == "float" || d == "real" || d == "double" || d == "decimal" || d == "numeric" || d == "money") kind = Kind.Float;
            else if (d.StartsWith("datetime") || d == "date" || d == "smalldatetime") kind = Kind.DateTime;
            else if (d == "uniqueidentifier") kind = Kind.Guid;
            else if (d.Contains("binary") || d == "image" || d == "blob") kind = Kind.Binary;
            else if (d.Length > 0) kind = Kind.String;
            else if (values.Count == 0) kind = Kind.Int;
            else if (values.All(v => v is long || v is int))
                kind = values.All(v => Convert.ToInt64(v) >= int.MinValue && Convert.ToInt64(v) <= int.MaxValue) ? Kind.Int : Kind.BigInt;
            else if (values.All(v => v is long || v is int || v is double)) kind = Kind.Float;
            else if (values.All(v => v is byte[])) kind = Kind.Binary;
            else if (values.All(v => v is bool)) kind = Kind.Bit;
            else if (values.All(v => v is DateTime)) kind = Kind.DateTime;
            else if (values.All(v => v is Guid)) kind = Kind.Guid;
            else kind = Kind.String;
            bool max = kind == Kind.String ? values.Any(v => Values.ToText(v).Length > 4000) : kind == Kind.Binary && values.Any(v => Values.ToBytes(v).Length > 8000);
            return new Column { Name = name ?? "", Kind = kind, Max = max };
        }

        /// <summary>Holds back each DONE until it is known whether more results follow.</summary>
        private class Reply
        {
            public readonly Tokens Tokens;
            private readonly bool _rpc;
            private bool _pending;
            private ushort _status, _command;
            private long _count;

            public Reply(Tokens tokens, bool rpc)
            {
                Tokens = tokens;
                _rpc = rpc;
            }

            private void Flush(bool more)
            {
                if (!_pending) return;
                Tokens.Done(_rpc ? Tokens.DoneInProc : Tokens.Done_, (ushort)(_status | (more ? 1 : 0)), _command, _count);
                _pending = false;
            }

            public void Before()
            {
                Flush(true);
            }

            /// <summary>A statement ended; a negative count sends none.</summary>
            public void Done(ushort command, long count)
            {
                Flush(true);
                _pending = true;
                _status = (ushort)(count >= 0 ? 0x10 : 0);
                _command = command;
                _count = Math.Max(count, 0);
            }

            public void End()
            {
                if (_rpc)
                {
                    Flush(true);
                    Tokens.ReturnStatus(0);
                    Tokens.Done(Tokens.DoneProc, 0, 0, 0);
                }
                else if (_pending) Flush(false);
                else Tokens.Done(Tokens.Done_, 0, 0, 0);
            }

            public void Fail(SqlError e)
            {
                Flush(true);
                Tokens.Error(e.Number, e.Class, e.Message);
                Tokens.Done(_rpc ? Tokens.DoneProc : Tokens.Done_, 2, 0, 0);
            }
        }
    }
}
