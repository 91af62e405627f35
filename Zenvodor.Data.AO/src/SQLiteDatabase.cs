/*
 * One SQLite connection with a single reused command and reader carries every operation. Open
 * builds the connection from the file name, and the query and write methods return early until it
 * is open. NonQuery, Query and the string Insert go through Execute, which formats the SQL and
 * picks a reader or a non-query by its leading word. Query copies rows into SQLiteResults keyed by
 * column name. The parameterized Insert and Update clear and refill the shared command's
 * parameters on every call.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

namespace Zenvodor.Data.AO
{
    /***********************************************
     * Basic SQLite operations wrapper             *
     * ------------------------------------------- *
     * Given the filename, it creates the database *
     * and prepares all necessary objects          *
     ***********************************************/
    public class SQLiteDatabase
    {
        private SQLiteConnection connection = null;
        /// <summary>
        /// Shared by all calls; each call overwrites its text and, for Insert and Update, its
        /// parameters.
        /// </summary>
        private SQLiteCommand command = null;
        /// <summary>
        /// Reader of the last SELECT; Execute closes it before running anything new, and Query
        /// closes it when done.
        /// </summary>
        private SQLiteDataReader reader = null;

        private string fileName;
        private bool isLoaded;

        public SQLiteDatabase()
        { }

        public SQLiteDatabase(string fileName)
        {
            this.fileName = fileName;
        }

        public string FileName
        {
            get { return fileName; }
        }

        public bool IsLoaded
        {
            get { return isLoaded; }
        }

        // Open database/file
        public void Open()
        {
            Open(false);
        }

        public void Open(string fileName)
        {
            this.fileName = fileName;
            Open(false);
        }

        public void Open(string fileName, bool failIfMissing)
        {
            this.fileName = fileName;
            Open(failIfMissing);
        }

        public void Open(bool failIfMissing)
        {
            // With FailIfMissing false, a missing file is created. IsLoaded and the command are
            // set only once the connection reports Open, and until then the query methods return
            // early. A connection this instance already holds is closed first, so opening again,
            // e.g. another file, releases the previous one.
            Close();
            connection = new SQLiteConnection(string.Format("Data Source={0}; Version=3; FailIfMissing={1};", fileName, failIfMissing));
            connection.Open();
            if (connection.State == System.Data.ConnectionState.Open)
            {
                command = connection.CreateCommand();
                isLoaded = true;
            }
        }

        // Close database/file
        public void Close()
        {
            // Disposed in reverse dependency order: reader, then command, then connection.
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
                reader = null;
            }

            if (command != null)
            {
                command.Dispose();
                command = null;
            }

            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
                connection = null;
            }

            isLoaded = false;
        }

        // Transactions
        public void StartTransaction()
        {
            NonQuery("BEGIN TRANSACTION;");
        }

        public void CommitTransaction()
        {
            NonQuery("COMMIT TRANSACTION;");
        }

        public void RollbackTransaction()
        {
            NonQuery("ROLLBACK TRANSACTION;");
        }

        public void Optimize()
        {
            NonQuery("VACUUM;");
        }

        // Non queries
        public void NonQuery(string sql, params object[] args)
        {
            Execute(sql, args);
        }

        /*************
         * Inserters *
         *************/
        public void Insert(string table, params string[] args)
        {
            // Values are escaped and wrapped in quotes: ("t", "a", "b'c") gives INSERT INTO t
            // VALUES('a', 'b''c'); string.Join writes a null value as empty text, so it lands as
            // ''.
            NonQuery(string.Format("INSERT INTO {0} VALUES('{1}');", table, string.Join("', '", Array.ConvertAll(args, arg => arg == null ? null : Escape(arg)))));
        }

        public int Insert(string table, params SQLiteArgument[] args)
        {
            // Returns -1 for no arguments or an unopened database, otherwise the new row's id.
            if (args == null || args.Length == 0)
                return -1;

            if (command == null)
                return -1;

            List<string> fields = new List<string>();
            List<string> values = new List<string>();

            command.Parameters.Clear();
            foreach (SQLiteArgument arg in args)
            {
                fields.Add(arg.Name);
                values.Add(":" + arg.Name);

                SQLiteParameter p = new SQLiteParameter(arg.Name, arg.Type);
                p.Value = arg.Value;
                command.Parameters.Add(p);
            }

            // Each name is both the column and a :name placeholder; owner and key give INSERT INTO
            // t (owner, key) VALUES(:owner, :key), followed by a SELECT of last_insert_rowid()
            // whose value ExecuteScalar returns.
            command.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES({2}); SELECT last_insert_rowid();",
                table, string.Join(", ", fields.ToArray()), string.Join(", ", values.ToArray()));

            object result = command.ExecuteScalar();
            if (result == null)
                return -1;
            return Convert.ToInt32(result);
        }

        /***********
         * Updates *
         ***********/
        public void Update(string table, params SQLiteArgument[] args)
        {
            if (args == null || args.Length == 0)
                return;

            if (command == null)
                return;

            List<string> fields = new List<string>();
            List<string> values = new List<string>();

            command.Parameters.Clear();
            foreach (SQLiteArgument arg in args)
            {
                fields.Add(arg.Name);
                values.Add(":" + arg.Name);

                SQLiteParameter p = new SQLiteParameter(arg.Name, arg.Type);
                p.Value = arg.Value;
                command.Parameters.Add(p);
            }

            // SQLite's REPLACE deletes any row that clashes on a unique or primary key and then
            // inserts the new one, so this both inserts and overwrites.
            command.CommandText = string.Format("REPLACE INTO {0} ({1}) VALUES({2});",
                table, string.Join(", ", fields.ToArray()), string.Join(", ", values.ToArray()));

            command.ExecuteNonQuery();
        }

        public SQLiteResults Query(string sql, params object[] args)
        {
            if (command == null)
                return null;

            SQLiteResults results = new SQLiteResults();
            int fCount, i;

            // The lock serializes threads that query through this instance, since they share one
            // command and reader.
            lock (command)
            {
                // sql must begin with SELECT so that Execute opens a reader for the loop below.
                Execute(sql, args);
                fCount = reader.FieldCount;
                while (reader.Read())
                {
                    SQLiteResult result = new SQLiteResult();
                    for (i = 0; i < fCount; i++)
                    {
                        string fName = reader.GetName(i);
                        object value = reader.GetValue(i);

                        result.Add(fName, value);
                    }
                    results.Add(result);
                }
                reader.Close();
            }

            return results;
        }

        public SQLiteResult QuerySingle(string sql, params object[] args)
        {
            SQLiteResults results = Query(sql, args);
            // No connection and no rows both give an empty result, so callers test Count; any rows
            // after the first are dropped.
            if (results == null || results.Count <= 0)
                return new SQLiteResult();

            return results[0];
        }

        public static string Escape(string str)
        {
            // Doubles single quotes and drops NUL characters for use inside a single-quoted
            // literal, so it's becomes it''s.
            return str.Replace("'", "''")
                    .Replace("\0", "");
        }

        private void Execute(string sql, params object[] args)
        {
            // A command cannot start a new statement while its previous reader is still open.
            if (reader != null && !reader.IsClosed)
                reader.Close();

            if (command == null)
                return;

            // Arguments are spliced in with string.Format, so with arguments any literal brace in
            // the SQL text must be doubled. SQL without arguments, such as the finished SQL that
            // Insert builds, is taken as it is.
            command.CommandText = args.Length == 0 ? sql : string.Format(sql, args);
            // Only text whose first six non-blank characters read SELECT, in any case, gets a
            // reader; anything else, such as text starting with WITH, runs as a non-query. Trimmed
            // text shorter than six characters makes Substring throw.
            if (sql.Trim().Substring(0, 6).ToUpper() == "SELECT")
                reader = command.ExecuteReader();
            else
                command.ExecuteNonQuery();
        }
    }
}
