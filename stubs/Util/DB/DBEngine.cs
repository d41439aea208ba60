// Stand-in for the in-house Util library's local book database (SQLite).
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Util.DB
{
    public static class DBEngine
    {
        private static Logger logger = LogManager.GetLogger("Util.DB.DBEngine");
        private const string DbFileName = "digibook.db";
        private static readonly string[] createSqls =
        {
            "create table if not exists book (uuid text primary key, book_name text, issue_version text, publisher text, period text, subject text, grade text, cover text, last_update_time integer not null default 0)",
            "create table if not exists chapter (uuid text primary key, book_id text, name text, start_page integer not null default 0, end_page integer not null default 0)",
            "create table if not exists user_chapter (user_id text, book_id text, chapter_id text, primary key (user_id, chapter_id))",
            "create table if not exists user_book (user_id text, book_id text, last_update_time integer not null default 0, primary key (user_id, book_id))",
            "create table if not exists bury_record_book (user_id text, book_id text, last_update_time integer not null default 0)",
        };

        /// <summary>
        /// The folder of the database file; the program sets it to its download folder before Init.
        /// </summary>
        public static string DbFolder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users");

        public static BookDao BookDao { get; } = new BookDao();
        public static UserBookDao UserBookDao { get; } = new UserBookDao();
        public static ChapterDao ChapterDao { get; } = new ChapterDao();
        public static UserChapterDao UserChapterDao { get; } = new UserChapterDao();
        public static BuryRecordBookDao BuryRecordBookDao { get; } = new BuryRecordBookDao();

        /// <summary>
        /// Creates the database file in DbFolder and its tables when missing.
        /// </summary>
        public static void Init()
        {
            Directory.CreateDirectory(DbFolder);
            string msg;
            if (!Run(conn =>
            {
                foreach (string sql in createSqls)
                {
                    Execute(conn, sql);
                }
            }, out msg))
            {
                throw new InvalidOperationException(msg);
            }
        }

        /// <summary>
        /// Runs work on an open connection; a failure is logged and given back in msg.
        /// </summary>
        internal static bool Run(Action<SQLiteConnection> work, out string msg)
        {
            msg = "";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(DbFolder, DbFileName) + "; Version=3;"))
                {
                    conn.Open();
                    work(conn);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs work inside one transaction.
        /// </summary>
        internal static bool RunInTransaction(Action<SQLiteConnection> work, out string msg)
        {
            return Run(conn =>
            {
                using (SQLiteTransaction tx = conn.BeginTransaction())
                {
                    work(conn);
                    tx.Commit();
                }
            }, out msg);
        }

        /// <summary>
        /// nameValues: parameter name, value, name, value, ...
        /// </summary>
        internal static int Execute(SQLiteConnection conn, string sql, params object[] nameValues)
        {
            using (SQLiteCommand cmd = CreateCommand(conn, sql, nameValues))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        internal static List<T> Query<T>(SQLiteConnection conn, string sql, Func<IDataRecord, T> map, params object[] nameValues)
        {
            List<T> result = new List<T>();
            using (SQLiteCommand cmd = CreateCommand(conn, sql, nameValues))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(map(reader));
                }
            }
            return result;
        }

        internal static long Scalar(SQLiteConnection conn, string sql, params object[] nameValues)
        {
            using (SQLiteCommand cmd = CreateCommand(conn, sql, nameValues))
            {
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        private static SQLiteCommand CreateCommand(SQLiteConnection conn, string sql, object[] nameValues)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                cmd.Parameters.Add(new SQLiteParameter((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value));
            }
            return cmd;
        }
    }
}
