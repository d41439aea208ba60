/*
 * Stores book notes and resources in a SQLite table named res and maps its rows to JSResData. The
 * static constructor builds the SQL texts, takes the connection string from Common and creates the
 * table before any other member runs. The static methods open a fresh connection per call and
 * report failure by logging and returning false, an empty list or null instead of throwing. The
 * class also derives from Filter, so NewFilter yields a builder whose Select appends its
 * conditions to a full-table SELECT. SaveCustomData and LoadCustomData work on a separate database
 * file with a table the caller defines.
 */
using DigiBook.Entity;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Common = DigiBook.Db.Common;

namespace DigiBook.Db
{
    public class JSResDataDB : Filter
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Book.MELNETOR.Db.ResDB");

        private static readonly string _createTableSql;
        private static readonly string _addNoteSql;
        private static readonly string _deleteByBookIdSql;
        private static readonly string _deleteByBookIdAndTypeIdSql;
        private static readonly string _selectSql;
        private static readonly string _getByIdSql;
        private static readonly string _listByBookIdPageSql;
        private static readonly string _listByBookIdPageRangeSql;

        private static readonly string _selectByBookIdSql;
        private static string _connStr;
        static JSResDataDB()
        {
            // Column id holds JSResData.TypeId; every reader and both insert paths rely on these
            // column names.
            _createTableSql = "create table if not exists res (id text, book_id text, type int, page int, x text, y text, notation text, url text, origin_url text, move int, count int)";
            _addNoteSql = "insert into res (id, book_id, type, page, x, y, notation, url, origin_url, move, count) values (@id, @book_id, @type, @page, @x, @y, @notation, @url, @origin_url, @move, @count)";
            _deleteByBookIdSql = "delete from res where book_id = @book_id";
            _deleteByBookIdAndTypeIdSql = "delete from res where book_id = @book_id and id = @id";
            _selectSql = "SELECT id, book_id, type, page, x, y, notation, url, origin_url, move, count FROM res";
            _getByIdSql = "select id, book_id, type, page, x, y, notation, url, origin_url, move, count from res where id = @id";
            _listByBookIdPageSql = "select id, book_id, type, page, x, y, notation, url, origin_url, move, count from res where book_id = @book_id and page = @page";
            _listByBookIdPageRangeSql = "select id, book_id, type, page, x, y, notation, url, origin_url, move, count from res where book_id = @book_id and page BETWEEN @pageStart AND @pageEnd";


            _selectByBookIdSql = "select id, book_id, type, page, x, y, notation, url, origin_url, move, count from res where book_id = @book_id";
            _connStr = Common._connStr;
            // Running here means the table exists, or the failure has been logged, before any
            // query of this class runs.
            createTable();
        }

        private static void createTable()
        {
            string cmdText = _createTableSql;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(cmdText);
                    cmd.Connection = conn;
                    // 不管表是否存在 都执行一次创建表
                    cmd.ExecuteNonQuery();

                    //更新本地数据表
                    bool hasOriginUrl = IsFieldExist(cmd, "res", "origin_url");
                    // A res table lacking origin_url is dropped and recreated from the same
                    // statement, so all its existing rows are discarded.
                    if (!hasOriginUrl)
                    {
                        cmd.CommandText = "DROP TABLE res;";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = cmdText;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors are only logged; the type still initializes, and later calls fail on
                // their own and log again.
                logger.Error(e);
            }
        }


        /// <summary>
        /// Reports whether fieldName appears anywhere in the table's stored CREATE statement. This
        /// is a substring test: a name contained inside another column name also counts as present.
        /// If the table is missing the result is false; if the lookup throws, so does this, and
        /// the table is kept.
        /// </summary>
        private static bool IsFieldExist(SQLiteCommand cmd, string tableName, string fieldName)
        {
            string cmdText = "select sql from sqlite_master where type = 'table' and name = '{0}'";
            cmdText = string.Format(cmdText, tableName);
            string ret = null;
            try
            {
                cmd.CommandText = cmdText;
                DataSet ds = new DataSet();
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
                adapter.Fill(ds);
                adapter.Dispose();
                ret = Common.toString(ds.Tables[0].Rows[0], "sql", "");
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                throw;
            }

            if (ret != null && ret.Contains(fieldName))
                return true;
            else
                return false;
        }

        private static string QuoteName(string name)
        {
            // Wraps an identifier in double quotes and doubles embedded quotes, e.g. my"t becomes
            // "my""t", so SQLite reads the whole name as one identifier.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 新增笔记纪录
        /// </summary>
        /// <param name="resData"></param>
        /// <returns>返回成功或失败.</returns>
        public static bool Add(JSResData resData)
        {
            // Column id receives TypeId; success means exactly one inserted row.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_addNoteSql);
                    cmd.Parameters.Add(new SQLiteParameter("@id", resData.TypeId));
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", resData.BookId));
                    cmd.Parameters.Add(new SQLiteParameter("@type", resData.Type));
                    cmd.Parameters.Add(new SQLiteParameter("@page", resData.Page));
                    cmd.Parameters.Add(new SQLiteParameter("@x", resData.X));
                    cmd.Parameters.Add(new SQLiteParameter("@y", resData.Y));
                    cmd.Parameters.Add(new SQLiteParameter("@notation", resData.Notation));
                    cmd.Parameters.Add(new SQLiteParameter("@url", resData.Url));
                    cmd.Parameters.Add(new SQLiteParameter("@origin_url", resData.OriginUrl));
                    cmd.Parameters.Add(new SQLiteParameter("@move", resData.Move));
                    cmd.Parameters.Add(new SQLiteParameter("@count", resData.Count));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() == 1;
                }
            }
            catch (System.Exception e)
            {
                if(!string.IsNullOrWhiteSpace(resData.Url))
                {
                    try
                    {
                        System.IO.File.Delete(resData.Url.StartsWith("file:///") ? resData.Url.Substring("file:///".Length) : resData.Url);
                    }
                    catch (System.Exception ex)
                    {
                        logger.Error(ex);
                    }
                }
                logger.Error(e);
                return false;
            }
        }

        public static bool Adds(List<JSResData> resDatas)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    // All rows share one transaction, so either every insert is committed or none
                    // is.
                    SQLiteTransaction transaction = conn.BeginTransaction();
                    try
                    {
                        foreach (JSResData resData in resDatas)
                        {
                            SQLiteCommand cmd = new SQLiteCommand(_addNoteSql);
                            cmd.Parameters.Add(new SQLiteParameter("@id", resData.TypeId));
                            cmd.Parameters.Add(new SQLiteParameter("@book_id", resData.BookId));
                            cmd.Parameters.Add(new SQLiteParameter("@type", resData.Type));
                            cmd.Parameters.Add(new SQLiteParameter("@page", resData.Page));
                            cmd.Parameters.Add(new SQLiteParameter("@x", resData.X));
                            cmd.Parameters.Add(new SQLiteParameter("@y", resData.Y));
                            cmd.Parameters.Add(new SQLiteParameter("@notation", resData.Notation));
                            cmd.Parameters.Add(new SQLiteParameter("@url", resData.Url));
                            cmd.Parameters.Add(new SQLiteParameter("@origin_url", resData.OriginUrl));
                            cmd.Parameters.Add(new SQLiteParameter("@move", resData.Move));
                            cmd.Parameters.Add(new SQLiteParameter("@count", resData.Count));
                            cmd.Connection = conn;
                            // A statement that does not insert exactly one row rolls back the
                            // whole batch; an empty list commits nothing and returns true.
                            if (cmd.ExecuteNonQuery() != 1)
                            {
                                transaction.Rollback();
                                return false;
                            }
                        }
                        transaction.Commit();
                        return true;
                    }
                    catch (System.Exception e)
                    {
                        // Insert errors roll back here; the outer catch covers failures while
                        // opening the connection or starting the transaction.
                        transaction.Rollback();
                        logger.Error(e);
                        return false;
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Returns the notes of one book on one page; on error it logs and returns an empty list,
        /// which looks the same as having no rows.
        /// </summary>
        public static List<JSResData> ListByBookIdPage(string bookId, int page)
        {
            try
            {
                List<JSResData> list = new List<JSResData>();
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(conn);
                    cmd.CommandText = _listByBookIdPageSql;
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    cmd.Parameters.Add(new SQLiteParameter("@page", page));

                    DataSet ds = new DataSet();
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(ds);
                    adapter.Dispose();
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // Each column goes through a Common helper with a fallback value: move
                        // falls back to true, numbers to 0 and texts to empty.
                        JSResData jsResData = new JSResData();
                        jsResData.TypeId = Common.toString(row, "id", "");
                        jsResData.BookId = Common.toString(row, "book_id", "");
                        jsResData.Type = Common.toInt(row, "type", 0);
                        jsResData.Notation = Common.toString(row, "notation", "");
                        jsResData.Page = Common.toInt(row, "page", 0);
                        jsResData.X = Common.toString(row, "x", "");
                        jsResData.Y = Common.toString(row, "y", "");
                        jsResData.Move = Common.toBool(row, "move", true);
                        jsResData.Count = Common.toInt(row, "count", 0);
                        jsResData.Url = Common.toString(row, "url", "");
                        jsResData.OriginUrl = Common.toString(row, "origin_url", "");
                        list.Add(jsResData);
                    }

                    return list;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return new List<JSResData>();
            }
        }

        /// <summary>
        /// BETWEEN includes both ends, so pageStart 3 and pageEnd 5 return pages 3, 4 and 5; if
        /// pageStart exceeds pageEnd no row matches.
        /// </summary>
        public static List<JSResData> ListByBookIdPageRange(string bookId, int pageStart, int pageEnd)
        {
            try
            {
                List<JSResData> list = new List<JSResData>();
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(conn);
                    cmd.CommandText = _listByBookIdPageRangeSql;
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    cmd.Parameters.Add(new SQLiteParameter("@pageStart", pageStart));
                    cmd.Parameters.Add(new SQLiteParameter("@pageEnd", pageEnd));

                    DataSet ds = new DataSet();
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(ds);
                    adapter.Dispose();
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        JSResData jsResData = new JSResData();
                        jsResData.TypeId = Common.toString(row, "id", "");
                        jsResData.BookId = Common.toString(row, "book_id", "");
                        jsResData.Type = Common.toInt(row, "type", 0);
                        jsResData.Notation = Common.toString(row, "notation", "");
                        jsResData.Page = Common.toInt(row, "page", 0);
                        jsResData.X = Common.toString(row, "x", "");
                        jsResData.Y = Common.toString(row, "y", "");
                        jsResData.Move = Common.toBool(row, "move", true);
                        jsResData.Count = Common.toInt(row, "count", 0);
                        jsResData.Url = Common.toString(row, "url", "");
                        jsResData.OriginUrl = Common.toString(row, "origin_url", "");
                        list.Add(jsResData);
                    }

                    return list;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return new List<JSResData>();
            }
        }

        /// <summary>
        /// Reads all columns of res with the filter's text appended; it is reached through Select.
        /// </summary>
        private List<JSResData> ListByFilter(Filter filter)
        {
            try
            {
                List<JSResData> resDatas = new List<JSResData>();
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    // Where is called here, so callers only add conditions: NewFilter().And("page
                    // = 2").Select() runs the SELECT with WHERE page = 2, and with no conditions
                    // the whole table is read.
                    SQLiteCommand cmd = new SQLiteCommand(_selectSql + filter.Where().ToString());
                    cmd.Connection = conn;
                    DataSet ds = new DataSet();
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(ds);
                    adapter.Dispose();
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        JSResData jsResData = new JSResData();
                        jsResData.TypeId = Common.toString(row, "id", "");
                        jsResData.BookId = Common.toString(row, "book_id", "");
                        jsResData.Type = Common.toInt(row, "type", 0);
                        jsResData.Notation = Common.toString(row, "notation", "");
                        jsResData.Page = Common.toInt(row, "page", 0);
                        jsResData.X = Common.toString(row, "x", "");
                        jsResData.Y = Common.toString(row, "y", "");
                        jsResData.Move = Common.toBool(row, "move", true);
                        jsResData.Count = Common.toInt(row, "count", 0);
                        jsResData.Url = Common.toString(row, "url", "");
                        jsResData.OriginUrl = Common.toString(row, "origin_url", "");
                        resDatas.Add(jsResData);
                    }
                    return resDatas;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return new List<JSResData>();
            }
            finally
            {
                // End runs on success and on failure, so the filter is empty after every Select
                // and every Exist.
                filter?.End();
            }
        }

        /// <summary>
        /// The filter passed is this instance, so the conditions chained on it are the ones
        /// queried.
        /// </summary>
        public override List<JSResData> Select()
        {
            return ListByFilter(this);
        }

        /// <summary>
        /// Each call returns a new, empty builder.
        /// </summary>
        public static Filter NewFilter()
        {
            return new JSResDataDB();
        }

        /// <summary>
        /// Returns every note of the book in no specified order, or an empty list after a logged
        /// error.
        /// </summary>
        public static List<JSResData> GetByBookId(string bookId)
        {
            try
            {
                List<JSResData> resDatas = new List<JSResData>();
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_selectByBookIdSql);
                    cmd.Connection = conn;
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    DataSet ds = new DataSet();
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(ds);
                    adapter.Dispose();
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        JSResData jsResData = new JSResData();
                        jsResData.TypeId = Common.toString(row, "id", "");
                        jsResData.BookId = Common.toString(row, "book_id", "");
                        jsResData.Type = Common.toInt(row, "type", 0);
                        jsResData.Notation = Common.toString(row, "notation", "");
                        jsResData.Page = Common.toInt(row, "page", 0);
                        jsResData.X = Common.toString(row, "x", "");
                        jsResData.Y = Common.toString(row, "y", "");
                        jsResData.Move = Common.toBool(row, "move", true);
                        jsResData.Count = Common.toInt(row, "count", 0);
                        jsResData.Url = Common.toString(row, "url", "");
                        jsResData.OriginUrl = Common.toString(row, "origin_url", "");
                        resDatas.Add(jsResData);
                    }
                    return resDatas;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return new List<JSResData>();
            }
        }

        public static JSResData GetById(string id)
        {
            try
            {
                JSResData data = new JSResData();
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_getByIdSql);
                    cmd.Connection = conn;
                    cmd.Parameters.Add(new SQLiteParameter("@id", id));
                    var ds = new DataSet();
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(ds);
                    adapter.Dispose();
                    // Zero matches and duplicate ids both return null, as does any error; only a
                    // single matching row is mapped.
                    if (ds.Tables[0].Rows.Count != 1)
                    {
                        return null;
                    }
                    var row = ds.Tables[0].Rows[0];
                    data = new JSResData
                    {
                        TypeId = Common.toString(row, "id", ""),
                        BookId = Common.toString(row, "book_id", ""),
                        Type = Common.toInt(row, "type", 0),
                        Notation = Common.toString(row, "notation", ""),
                        Page = Common.toInt(row, "page", 0),
                        X = Common.toString(row, "x", ""),
                        Y = Common.toString(row, "y", ""),
                        Move = Common.toBool(row, "move", true),
                        Count = Common.toInt(row, "count", 0),
                        Url = Common.toString(row, "url", ""),
                        OriginUrl = Common.toString(row, "origin_url", ""),
                    };
                }
                return data;
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return null;
            }
        }
        /// <summary>
        /// True when at least one row was removed; a book with no notes gives false, the same as an
        /// error.
        /// </summary>
        public static bool DeleteByBookId(string bookId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_deleteByBookIdSql);
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Removes rows matching both book and id; if the id is stored more than once, every
        /// matching row goes.
        /// </summary>
        public static bool DeleteByBookIdAndTypeId(string bookId, string typeid)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_deleteByBookIdAndTypeIdSql);
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    cmd.Parameters.Add(new SQLiteParameter("@id", typeid));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Only x and y are written; the row is matched by bookId and data.TypeId, and every other
        /// field of data is ignored, including data.BookId.
        /// </summary>
        public static bool UpdateByBookId(string bookId, JSResData data)
        {
            try
            {
                string sql = "update res set x = @x, y = @y where book_id = @book_id and id = @id";
                using (SQLiteConnection conn = new SQLiteConnection(_connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql);
                    cmd.Parameters.Add(new SQLiteParameter("@x", data.X));
                    cmd.Parameters.Add(new SQLiteParameter("@y", data.Y));
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    cmd.Parameters.Add(new SQLiteParameter("@id", data.TypeId));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return false;
            }
        }


        /// <summary>
        /// Creates, if absent, a table with an id column plus one column per sqltable entry in the
        /// database file at path, then inserts each dictionary of sqlParams as a row in one
        /// transaction. It returns false for an empty sqltable, an empty path or any failure; a
        /// blank table name throws before anything is opened.
        /// </summary>
        public static bool SaveCustomData(string path, Dictionary<string, string> sqltable, List<Dictionary<string, object>> sqlParams, string TableName = "ExportTool")
        {
            // 检查入参
            if (string.IsNullOrWhiteSpace(TableName))
            {
                throw new System.ArgumentNullException("表名不能为空");
            }
            if (sqltable.Count == 0 || path == string.Empty)
            {
                return false;
            }
            List<string> allFields = new List<string>();
            try
            {
                // 获取数据库连接字符串
                string connStr = "Data Source=" + path + "; Password=<database-password>; Version=3;";
                // 动态创建数据表

                string createSql = "create table if not exists " + QuoteName(TableName) + " (id TEXT";

                foreach (KeyValuePair<string, string> keyValuePair in sqltable)
                {
                    // Trimmed keys later form the insert column list and the parameter names.
                    allFields.Add(keyValuePair.Key.Trim());
                    // Key and value go into the statement as written, name then type:
                    // {"name":"TEXT","age":"INT"} gives create table if not exists "ExportTool"
                    // (id TEXT, name TEXT, age INT).
                    createSql += string.Format(", {0} {1}", keyValuePair.Key, keyValuePair.Value);
                }
                createSql += ")";

                using (SQLiteConnection sqliteConnection = new SQLiteConnection(connStr))
                {
                    sqliteConnection.Open();
                    SQLiteCommand createCmd = new SQLiteCommand(createSql);
                    createCmd.Connection = sqliteConnection;
                    int exeRet = createCmd.ExecuteNonQuery();
                    // With no rows to insert, the created table is the whole result. SQLite
                    // reports 0 rows for a CREATE, so the count is not the measure.
                    if (sqlParams == null || sqlParams.Count <= 0)
                    {
                        return exeRet >= 0;
                    }
                    // Closed before the insert phase opens a second connection on the same file.
                    sqliteConnection.Close();
                }

                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    SQLiteTransaction transaction = conn.BeginTransaction();
                    // For fields name and age this is insert into "ExportTool"(id, name,
                    // age)values (@id, @name, @age); row dictionaries bind to these names through
                    // their keys.
                    string sql = "insert into " + QuoteName(TableName) + "(id, " + string.Join(", ", allFields) + ")values (@id, @" + string.Join(", @", allFields) + ")";
                    try
                    {
                        foreach (Dictionary<string, object> keyValues in sqlParams)
                        {
                            SQLiteCommand cmd = new SQLiteCommand(sql);
                            // The id is the hash code of the current UTC time, written as text.
                            cmd.Parameters.Add(new SQLiteParameter("@id", System.DateTime.UtcNow.GetHashCode().ToString()));
                            foreach (KeyValuePair<string, object> keyValuePair in keyValues)
                            {
                                // Each key of the row dictionary becomes a parameter by prefixing
                                // @.
                                cmd.Parameters.Add(new SQLiteParameter("@" + keyValuePair.Key, keyValuePair.Value));
                            }
                            cmd.Connection = conn;
                            // A statement that does not insert exactly one row rolls back every
                            // row of this call.
                            if (cmd.ExecuteNonQuery() != 1)
                            {
                                transaction.Rollback();
                                return false;
                            }
                        }
                        transaction.Commit();
                        return true;
                    }
                    catch (System.Exception e)
                    {
                        transaction.Rollback();
                        logger.Error(e);
                        return false;
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return false;
            }
        }


        /// <summary>
        /// 数据库文件的数据读取
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="fields">字段名称</param>
        /// <param name="TableName">表格名称</param>
        /// <returns>一行数据读取返回的数据</returns>
        public static List<Dictionary<string, object>> LoadCustomData(string path, List<string> fields, string TableName = "ExportTool")
        {
            // 检查入参
            if (string.IsNullOrWhiteSpace(TableName))
            {
                throw new System.ArgumentNullException("表名不能为空");
            }
            // Returns one dictionary per table row holding only the requested fields; null comes
            // back for empty fields, an empty path or any failure, an empty list for a table
            // without rows, and a blank table name throws.
            if (fields.Count == 0 || path == string.Empty)
            {
                return null;
            }
            try
            {
                // 获取数据库连接字符串
                string connStr = "Data Source=" + path + "; Password=<database-password>; Version=3;";

                // All columns are read; the projection to fields happens in the loop below.
                string readSql = "SELECT * FROM " + QuoteName(TableName);

                using (SQLiteConnection sqliteConnection = new SQLiteConnection(connStr))
                {
                    sqliteConnection.Open();
                    SQLiteCommand readCmd = new SQLiteCommand(readSql);
                    readCmd.Connection = sqliteConnection;
                    DataSet ds = new DataSet();
                    var adapter = new SQLiteDataAdapter(readCmd);
                    adapter.Fill(ds);
                    adapter.Dispose();
                    List<Dictionary<string, object>> allDicData = new List<Dictionary<string, object>>();
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        Dictionary<string, object> item = new Dictionary<string, object>();
                        fields.ForEach((field) =>
                        {
                            // A field absent from the table makes the indexer throw, and a field
                            // listed twice makes Add throw; the catch turns both into null. NULL
                            // column values arrive as DBNull.Value.
                            item.Add(field, row[field]);
                        });
                        allDicData.Add(item);
                    }
                    return allDicData;
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e);
                return null;
            }
        }
    }
}
