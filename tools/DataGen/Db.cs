using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace DataGen
{
    /// <summary>
    /// One data file being written: a new SQLite file under a temporary name, filled in a single
    /// transaction with prepared inserts, and renamed to its real name by Finish. A run that stops
    /// early leaves no file under the real name, so the next build makes it again.
    /// </summary>
    sealed class Db : IDisposable
    {
        readonly string path, tmp;
        readonly SqliteConnection con;

        public static bool Missing(string dir, string name)
        {
            return !File.Exists(Path.Combine(dir, name));
        }

        public Db(string dir, string name)
        {
            path = Path.Combine(dir, name);
            tmp = path + "." + Environment.ProcessId + ".tmp";
            File.Delete(tmp);
            con = new SqliteConnection("Data Source=" + tmp + ";Pooling=False");
            con.Open();
            Execute("PRAGMA journal_mode=OFF");
            Execute("PRAGMA synchronous=OFF");
            Execute("BEGIN");
        }

        public void Execute(string sql)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the table from column definitions such as "DateId TEXT PRIMARY KEY" and returns
        /// the prepared insert of one row, whose parameters follow the column order.
        /// </summary>
        public SqliteCommand Table(string table, params string[] columns)
        {
            Execute("CREATE TABLE " + table + " (" + string.Join(", ", columns) + ")");
            var cmd = con.CreateCommand();
            cmd.CommandText = "INSERT INTO " + table + " VALUES (" +
                string.Join(", ", columns.Select((c, i) => "$p" + i)) + ")";
            for (int i = 0; i < columns.Length; i++)
            {
                cmd.Parameters.Add(new SqliteParameter("$p" + i, null));
            }
            cmd.Prepare();
            return cmd;
        }

        public static void Row(SqliteCommand insert, params object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                insert.Parameters[i].Value = values[i] ?? DBNull.Value;
            }
            insert.ExecuteNonQuery();
        }

        public void Finish()
        {
            Execute("COMMIT");
            con.Close();
            File.Move(tmp, path, true);
            Console.WriteLine("DataGen: wrote {0} ({1:F1} MB)", Path.GetFileName(path), new FileInfo(path).Length / 1048576.0);
        }

        public void Dispose()
        {
            con.Dispose();
            File.Delete(tmp);
        }
    }
}
