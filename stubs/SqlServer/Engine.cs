// SqlServerStub (stand-in for SQL Server, not part of the product): runs the statements of a batch
// on SQLite (one file per catalog, created from the schema script when missing) and does the work of
// USE, SET NOCOUNT, IF EXISTS, sp_addumpdevice/sp_dropdevice (master.dbo.sysdevices), BACKUP/RESTORE
// DATABASE (a copy of the catalog's SQLite file to/from the device path), ALTER DATABASE
// SINGLE_USER/MULTI_USER and SqlTransaction's begin, commit and rollback.
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    static class Engine
    {
        public static string DataDir, SchemaPath;
        public static readonly object Gate = new object();
        public static readonly List<DbSession> Sessions = new List<DbSession>();
        public static readonly Dictionary<string, DbSession> SingleUser = new Dictionary<string, DbSession>(StringComparer.OrdinalIgnoreCase);

        public static string FileOf(string catalog)
        {
            return Path.GetFullPath(Path.Combine(DataDir, catalog.ToLowerInvariant() + ".db"));
        }

        public static bool IsMaster(string catalog) { return string.Equals(catalog, "master", StringComparison.OrdinalIgnoreCase); }

        public static SqliteConnection Open(string catalog)
        {
            string file = FileOf(catalog);
            // SQL Server refuses to open a database that does not exist. Here, unlike SQL Server,
            // any catalog other than master is created from the schema script on first use, and
            // master itself is an empty in-memory database with the master file attached for
            // sysdevices.
            bool create = !IsMaster(catalog) && !File.Exists(file);
            SqliteConnection c = new SqliteConnection("Data Source=" + (IsMaster(catalog) ? ":memory:" : file) + ";Version=3");
            c.Open();
            try
            {
                Run(c, "ATTACH DATABASE '" + FileOf("master").Replace("'", "''") + "' AS master");
                Run(c, "CREATE TABLE IF NOT EXISTS master.sysdevices (name nvarchar(128) COLLATE NOCASE PRIMARY KEY, phyname nvarchar(260))");
                if (create && SchemaPath != null)
                {
                    Run(c, "BEGIN");
                    foreach (List<Tok> st in TSql.Split(TSql.Lex(File.ReadAllText(SchemaPath))))
                    {
                        List<Tok> d = TSql.Ddl(st);
                        if (d != null) Run(c, TSql.Translate(d, "NULL"));
                    }
                    Run(c, "COMMIT");
                }
            }
            catch
            {
                c.Dispose();
                if (create) File.Delete(file);
                throw;
            }
            return c;
        }

        static void Run(SqliteConnection c, string sql)
        {
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }
    }

    sealed class DbSession
    {
        public string Catalog;
        string login;
        SqliteConnection conn;
        bool nocount;
        string identity = "NULL";

        SqliteConnection Conn
        {
            get
            {
                if (conn == null) conn = Engine.Open(Catalog);
                return conn;
            }
        }

        public void Use(string name)
        {
            CheckSingleUser(name);
            SqliteConnection c = Engine.Open(name);
            if (conn != null) conn.Dispose();
            conn = c;
            Catalog = name;
            if (login == null) login = name;
            if (!Engine.Sessions.Contains(this)) Engine.Sessions.Add(this);
        }

        // A pooled connection taken again (RESETCONNECTION): back to the login's catalog and options.
        public void Reset()
        {
            nocount = false;
            if (Catalog != login) Use(login);
        }

        public void Close()
        {
            if (conn != null) conn.Dispose();
            conn = null;
            Engine.Sessions.Remove(this);
        }

        void CheckSingleUser(string name)
        {
            DbSession owner;
            if (!Engine.SingleUser.TryGetValue(name, out owner)) return;
            if (owner != this && Engine.Sessions.Contains(owner))
                throw new SqlError(924, "Database '" + name + "' is already open and can only have one user at a time.");
            Engine.SingleUser[name] = this;
        }

        public void Execute(string sql, IDictionary<string, object> prm, TdsSession.Out w)
        {
            try
            {
                foreach (List<Tok> st in TSql.Split(TSql.Lex(sql ?? ""))) Statement(st, prm, w);
            }
            catch (Exception e)
            {
                SqlError se = e as SqlError;
                string m = e.Message.Replace("SQLite error\n", "");
                // SQL Server reports each failure under its own number. Here the number is guessed
                // from the SQLite message text and every error has severity 16. A constraint
                // failure is always 547, where SQL Server gives 2627 for a primary key or unique
                // violation.
                w.Error(se != null ? se.Number : m.Contains("no such table") ? 208 : m.Contains("no such column") ? 207
                    : m.Contains("syntax error") ? 102 : m.Contains("constraint") ? 547 : 50000, 16, m);
                w.Done(2, 0, false);
            }
        }

        // Transaction manager request of SqlTransaction: 5 begin, 7 commit, 8 rollback; others only answered.
        public void Transaction(int request, TdsSession.Out w)
        {
            string sql = request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : null;
            try
            {
                if (sql != null)
                {
                    using (SqliteCommand cmd = Conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                    }
                    w.EnvChangeTransaction((byte)(request == 5 ? 8 : request == 7 ? 9 : 10));
                }
                w.Done(0, 0, false);
            }
            catch (Exception e)
            {
                w.Error(3902, 16, e.Message);
                w.Done(2, 0, false);
            }
        }

        void Statement(List<Tok> t, IDictionary<string, object> prm, TdsSession.Out w)
        {
            string b = t.Count > 1 ? t[1].Up : "";
            switch (t[0].Up)
            {
                case "SET":
                    // Only NOCOUNT is kept; any other SET option is accepted without effect, while
                    // SQL Server applies it.
                    if (b == "NOCOUNT") nocount = t[2].Is("ON");
                    return;
                case "USE":
                    string old = Catalog;
                    Use(TSql.Name(t[1]));
                    w.EnvChange(1, Catalog, old);
                    w.Done(0, 0, false);
                    return;
                // Only the form IF [NOT] EXISTS (query) statement is run, with no ELSE, whereas
                // SQL Server takes any condition and an ELSE branch.
                case "IF":
                    bool not = t[1].Is("NOT");
                    int open = not ? 3 : 2, close = TSql.Match(t, open);
                    if (Exists(t.GetRange(open + 1, close - open - 1), prm) != not && close + 1 < t.Count)
                        Statement(t.GetRange(close + 1, t.Count - close - 1), prm, w);
                    return;
                case "EXEC":
                case "EXECUTE":
                    Exec(t, prm, w);
                    return;
                case "BACKUP":
                    // SQL Server's BACKUP adds a backup set to the device unless told to overwrite
                    // it. This copy always replaces the device file, and a catalog that does not
                    // exist yet is first created rather than refused.
                    string db = TSql.Name(t[2]), file = Engine.FileOf(db);
                    if (!File.Exists(file)) Engine.Open(db).Dispose();
                    Copy(file, Device(t[4]), 3201);
                    w.Done(0, 0, false);
                    return;
                case "RESTORE":
                    Restore(TSql.Name(t[2]), Device(t[4]));
                    w.Done(0, 0, false);
                    return;
                case "ALTER":
                    if (b != "DATABASE") break;
                    string name = TSql.Name(t[2]);
                    if (t[4].Is("SINGLE_USER"))
                    {
                        CheckSingleUser(name);
                        Engine.SingleUser[name] = this;
                        Release(name, false);
                    }
                    else if (t[4].Is("MULTI_USER")) Engine.SingleUser.Remove(name);
                    w.Done(0, 0, false);
                    return;
            }
            Query(t, prm, w);
        }

        void Query(List<Tok> t, IDictionary<string, object> prm, TdsSession.Out w)
        {
            if (!Engine.IsMaster(Catalog)) CheckSingleUser(Catalog);
            using (SqliteCommand cmd = Command(t, prm))
            {
                List<Column> cols = new List<Column>();
                List<object[]> rows = new List<object[]>();
                int changed;
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        object[] row = new object[r.FieldCount];
                        r.GetValues(row);
                        rows.Add(row);
                    }
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        // SQLite names an expression without alias by its text, SQL Server leaves it unnamed.
                        string name = r.GetName(i);
                        if (!System.Text.RegularExpressions.Regex.IsMatch(name, "^[A-Za-z_@#][A-Za-z0-9_@#$]*$")) name = "";
                        cols.Add(new Column { Name = name, Type = Type(r.GetDataTypeName(i), rows, i) });
                    }
                    r.Close();
                    changed = r.RecordsAffected;
                }
                if (cols.Count > 0) w.Rows(cols, rows, !nocount);
                else w.Done(0, changed, !nocount);
            }
            if (t[0].Is("INSERT"))
            {
                // @@IDENTITY: the key made by the last INSERT into a table with an identity column, else NULL.
                string table = TSql.Name(t[t[1].Is("INTO") ? 2 : 1]);
                identity = Scalar("SELECT count(*) FROM sqlite_master WHERE name = @t COLLATE NOCASE AND sql LIKE '%AUTOINCREMENT%'", table).ToString() == "1"
                    ? Scalar("SELECT last_insert_rowid()", null).ToString() : "NULL";
            }
        }

        SqliteCommand Command(List<Tok> t, IDictionary<string, object> prm)
        {
            SqliteCommand cmd = Conn.CreateCommand();
            cmd.CommandText = TSql.Translate(t, identity);
            if (prm != null)
                foreach (KeyValuePair<string, object> p in prm)
                    cmd.Parameters.Add(new SqliteParameter(p.Key, p.Value is bool ? (object)((bool)p.Value ? 1L : 0L) : p.Value));
            return cmd;
        }

        object Scalar(string sql, string t)
        {
            using (SqliteCommand cmd = Conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Parameters.Add(new SqliteParameter("@t", t));
                return cmd.ExecuteScalar();
            }
        }

        bool Exists(List<Tok> t, IDictionary<string, object> prm)
        {
            using (SqliteCommand cmd = Command(t, prm))
            using (SqliteDataReader r = cmd.ExecuteReader())
                return r.Read();
        }

        // Wire type of a result column: by the declared column type, else by the values.
        static Wire Type(string decl, List<object[]> rows, int i)
        {
            string d = (decl ?? "").ToLowerInvariant();
            object v = null;
            foreach (object[] row in rows)
                if (!(row[i] is DBNull) && (v == null || row[i] is string && ((string)row[i]).Length > 4000)) v = row[i];
            bool longText = v is string && ((string)v).Length > 4000;
            // Any other declared type, such as datetime, float or decimal, falls through to
            // nvarchar, so such columns reach the client as text rather than in the typed form SQL
            // Server sends.
            if (d.Length == 0) d = v is bool ? "bit" : v == null || v is long ? "int" : v is byte[] ? "image" : v is Guid ? "uniqueidentifier" : "nvarchar";
            if (d.Contains("bit")) return Wire.Bit;
            if (d.Contains("int")) return Wire.Int;
            if (d.Contains("image")) return Wire.Image;
            if (d.Contains("uniqueidentifier")) return Wire.Guid;
            return d.Contains("text") || longText ? Wire.NText : Wire.NVarChar;
        }

        void Exec(List<Tok> t, IDictionary<string, object> prm, TdsSession.Out w)
        {
            int i = 1;
            while (i + 1 < t.Count && t[i + 1].Text == ".") i += 2;
            string proc = TSql.Name(t[i]).ToLowerInvariant();
            List<object> args = new List<object>();
            for (i++; i < t.Count; i++)
                if (t[i].Text != ",") args.Add(Literal(t[i], prm));
            // Only the two dump-device procedures exist here, and any other procedure gets 2812,
            // where SQL Server would run it. As in SQL Server, sp_addumpdevice takes the device
            // type first, but the type is not checked.
            if (proc != "sp_addumpdevice" && proc != "sp_dropdevice")
                throw new SqlError(2812, "Could not find stored procedure '" + proc + "'.");
            bool add = proc == "sp_addumpdevice";
            string device = args[add ? 1 : 0].ToString();
            bool exists = DevicePath(device) != null;
            if (exists == add)
                throw new SqlError(add ? 15026 : 15012, "Device '" + device + (add ? "' already exists." : "' does not exist."));
            using (SqliteCommand cmd = Conn.CreateCommand())
            {
                cmd.CommandText = add ? "INSERT INTO master.sysdevices (name, phyname) VALUES (@n, @p)" : "DELETE FROM master.sysdevices WHERE name = @n";
                cmd.Parameters.Add(new SqliteParameter("@n", device));
                cmd.Parameters.Add(new SqliteParameter("@p", add ? args[2] : null));
                cmd.ExecuteNonQuery();
            }
            w.Done(0, 0, false);
        }

        static object Literal(Tok t, IDictionary<string, object> prm)
        {
            object v;
            if (t.Text.StartsWith("@")) return prm != null && prm.TryGetValue(t.Text, out v) ? v : DBNull.Value;
            return TSql.Name(t);
        }

        string DevicePath(string device)
        {
            using (SqliteCommand cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "SELECT phyname FROM master.sysdevices WHERE name = @n";
                cmd.Parameters.Add(new SqliteParameter("@n", device));
                return cmd.ExecuteScalar() as string;
            }
        }

        string Device(Tok t)
        {
            string path = DevicePath(TSql.Name(t));
            if (path == null) throw new SqlError(3206, "No entry in sysdevices for backup device '" + TSql.Name(t) + "'. Update sysdevices and rerun statement.");
            return path;
        }

        static void Copy(string from, string to, int number)
        {
            try { File.Copy(from, to, true); }
            catch (Exception e) { throw new SqlError(number, "Cannot open backup device '" + (number == 3201 ? to : from) + "'. " + e.Message); }
        }

        // RESTORE ... REPLACE: the catalog's file becomes the device's copy; open handles on it are dropped.
        void Restore(string name, string path)
        {
            if (string.Equals(Catalog, name, StringComparison.OrdinalIgnoreCase))
                throw new SqlError(3102, "RESTORE cannot process database '" + name + "' because it is in use by this session.");
            CheckSingleUser(name);
            byte[] head = new byte[16];
            if (File.Exists(path))
                using (FileStream f = File.OpenRead(path)) f.Read(head, 0, 16);
            if (System.Text.Encoding.ASCII.GetString(head) != "SQLite format 3\0")
                throw new SqlError(3201, "Cannot open backup device '" + path + "'. The media family is incorrectly formed.");
            Release(name, true);
            Copy(path, Engine.FileOf(name), 3201);
            Engine.SingleUser.Remove(name);
        }

        // Drops the SQLite handles other sessions (or, for a restore, all sessions) hold on a catalog.
        void Release(string name, bool all)
        {
            foreach (DbSession s in Engine.Sessions)
                if ((all || s != this) && string.Equals(s.Catalog, name, StringComparison.OrdinalIgnoreCase) && s.conn != null)
                {
                    s.conn.Dispose();
                    s.conn = null;
                }
        }
    }
}
