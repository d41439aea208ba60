/*
 * Holds the SQLite database location and the row-reading helpers used by the table classes. Any
 * access to a member first builds the file path under the user's book cache directory. The static
 * constructor then creates an empty database file if none exists, so the first connection opened
 * with _connStr finds the file. Each helper reads one column of a DataRow and returns a default
 * when the row is null or the value cannot be converted.
 */
using DigiBook.Entity;
using NLog;
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace DigiBook.Db
{
    public static class Common
    {
        public static NLog.Logger logger = NLog.LogManager.GetLogger("Book.GEP.Db.Common");
        public static readonly string _dbFile = Path.Combine(DigiBook.Entity.GlobalData.UserBookCacheDir, "bookdb.db");
        public static readonly string _connStr = "Data Source=" + _dbFile + "; Version=3;";

        static Common()
        {
            if (!File.Exists(_dbFile))
            {
                SQLiteConnection.CreateFile(_dbFile);
            }
        }

        public static string toString(DataRow row, string columeName, string defaultValue = "")
        {
            if (row == null || columeName == "")
            {
                return defaultValue;
            }
            if (row[columeName] == null)
            {
                return defaultValue;
            }
            return row[columeName].ToString();
        }
        public static int toInt(DataRow row, string columeName, int defaultValue = 0)
        {
            if (row == null || columeName == "")
            {
                return defaultValue;
            }
            if (row[columeName] == null)
            {
                return defaultValue;
            }
            int data = 0;
            if (int.TryParse(row[columeName].ToString(), out data))
            {
                return data;
            }
            return defaultValue;
        }
        /// <summary>
        /// Any parsed nonzero integer is true and 0 is false. A NULL column arrives as DBNull,
        /// whose text does not parse as an integer, so it returns the default, true.
        /// </summary>
        public static bool toBool(DataRow row, string columeName, bool defaultValue = true)
        {
            if (row == null || columeName == "")
            {
                return defaultValue;
            }
            if (row[columeName] == null)
            {
                return defaultValue;
            }
            int data = 0;
            if (int.TryParse(row[columeName].ToString(), out data))
            {
                if (data == 0)
                {
                    return false;
                }
                return true;
            }
            return defaultValue;
        }
    }
}
