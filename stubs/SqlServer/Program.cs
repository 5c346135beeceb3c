// A stand-in for Microsoft SQL Server: a small TDS server on 127.0.0.1 that keeps one SQLite
// file per database name and runs each batch and each parameterised RPC on it, with the few
// T-SQL rewrites the project's SQL needs (see TSql.cs).
// Start: mono SqlServer.exe --port N --data DIR [--create NAME=SCRIPT.sql ...]
// (--create makes database NAME from a T-SQL script when the server has none of that name, as an
// administrator would run the script with sqlcmd.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 1433;
            string data = ".";
            var creates = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--create") creates.Add(args[i + 1]);
            }
            Functions.Register();
            var catalog = new Catalog(Path.GetFullPath(data));
            foreach (string create in creates)
            {
                string[] nameAndScript = create.Split(new[] { '=' }, 2);
                if (catalog.PathOf(nameAndScript[0]) != null) continue;
                catalog.Create(nameAndScript[0]);
                using (var engine = new Engine(catalog, nameAndScript[0]))
                    engine.RunBatch(File.ReadAllText(nameAndScript[1]), null, new Tokens(), false);
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL stand-in listening on 127.0.0.1:" + port + ", data in " + catalog.Dir);
            int spid = 51;
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var session = new TdsSession(client, catalog, Interlocked.Increment(ref spid));
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>The server's databases: DIR/NAME.sqlite, plus files attached by a login.</summary>
    internal class Catalog
    {
        public readonly string Dir;
        private readonly Dictionary<string, string> _attached = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Catalog(string dir)
        {
            Dir = dir;
            Directory.CreateDirectory(dir);
            if (PathOf("master") == null) Create("master");
        }

        /// <summary>The file of a database, or null when the server has none of that name.</summary>
        public string PathOf(string name)
        {
            lock (_attached)
            {
                string path;
                if (_attached.TryGetValue(name, out path)) return path;
            }
            return Directory.GetFiles(Dir, "*.sqlite")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        public void Create(string name)
        {
            if (PathOf(name) != null) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
            File.WriteAllBytes(Path.Combine(Dir, name + ".sqlite"), new byte[0]);
        }

        public void Drop(string name)
        {
            string path = PathOf(name);
            if (path == null) throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            lock (_attached) _attached.Remove(name);
            if (path.StartsWith(Dir, StringComparison.Ordinal))
                foreach (string suffix in new[] { "", "-wal", "-shm" }) File.Delete(path + suffix);
        }

        public void Attach(string name, string file)
        {
            if (!File.Exists(file)) throw new SqlError(5120, "Unable to open the physical file \"" + file + "\".");
            lock (_attached) _attached[name] = Path.GetFullPath(file);
        }

        public void Detach(string name)
        {
            if (PathOf(name) == null) throw new SqlError(15010, "The database '" + name + "' does not exist. Supply a valid database name.");
            lock (_attached)
                if (!_attached.Remove(name))
                    throw new SqlError(3703, "Cannot detach the database '" + name + "' because it is not attached.");
        }

        /// <summary>Name and size in KB of every database.</summary>
        public List<KeyValuePair<string, long>> List()
        {
            var list = Directory.GetFiles(Dir, "*.sqlite").Select(f => new KeyValuePair<string, long>(Path.GetFileNameWithoutExtension(f), new FileInfo(f).Length / 1024)).ToList();
            lock (_attached)
                list.AddRange(_attached.Select(a => new KeyValuePair<string, long>(a.Key, File.Exists(a.Value) ? new FileInfo(a.Value).Length / 1024 : 0)));
            return list.OrderBy(p => p.Key, StringComparer.OrdinalIgnoreCase).ToList();
        }
    }

    /// <summary>An error that goes back to the client as an ERROR token.</summary>
    internal class SqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;

        public SqlError(int number, string message, byte cls = 16) : base(message)
        {
            Number = number;
            Class = cls;
        }
    }
}
