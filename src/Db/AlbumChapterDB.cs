/*
 * Stores and queries chapter records of an album in the SQLite table album_chapter, one row per
 * AlbumChapter with its page range, type and its download, selection and exception flags. The
 * static constructor creates the table and adds the exception column when it is missing, so the
 * public methods can rely on the full schema once the class is first touched. Each public method
 * opens its own connection from Common._connStr and binds parameters to one of the fixed SQL
 * strings. Each public method also catches every exception, logs it and returns false, null or an
 * empty list instead of throwing. Boolean properties are written and read as the integers 0 and 1.
 */
using DigiBook.Entity;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace DigiBook.Db
{
    public class AlbumChapterDB
    {
        /// <summary>
        /// Shared by all methods to record the exceptions they swallow.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Book.Db.AlbumChapterDB");
        /// <summary>
        /// Page numbers, chapter_no and the three flags are integers, with the flags holding 0 or
        /// 1, and the other columns are text. exception defaults to 0, so a row inserted without it
        /// reads as not failed. No primary key or unique constraint is declared, so the same id can
        /// be stored more than once.
        /// </summary>
        private static readonly string _createTableSql = "create table if not exists album_chapter (id text, parent_id text, chapter_type text, book_id text, name text, status text, is_deleted text, start_page int, end_page int, chapter_no int, downloaded int, selected int, exception int default 0)";
        private static readonly string _addSql = "insert into album_chapter (id, parent_id, chapter_type, book_id, name, status, is_deleted, start_page, end_page, chapter_no, downloaded, selected, exception) values (@id, @parent_id, @chapter_type, @book_id, @name, @status, @is_deleted, @start_page, @end_page, @chapter_no, @downloaded, @selected, @exception)";
        private static readonly string _selectByBookIdSql = "select id, parent_id, chapter_type, book_id, name, status, is_deleted, start_page, end_page, chapter_no, downloaded, selected, exception from album_chapter where book_id = @book_id";
        /// <summary>
        /// Both bounds are inclusive: a chapter with start_page 5 and end_page 9 matches pages 5
        /// through 9 but not page 10.
        /// </summary>
        private static readonly string _selectByTypePageSql = "select id, parent_id, chapter_type, book_id, name, status, is_deleted, start_page, end_page, chapter_no, downloaded, selected, exception from album_chapter where end_page >= @page AND start_page <= @page AND chapter_type = @chapter_type AND book_id = @book_id";
        /// <summary>
        /// Picks chapters of one book that are selected (selected = 1) and not yet downloaded
        /// (downloaded = 0).
        /// </summary>
        private static readonly string _selectIdUndownloadSql = "select id from album_chapter where book_id = @book_id AND downloaded = 0 AND selected = 1";
        private static readonly string _updateDownloadedSql = "update album_chapter set downloaded=@downloaded where id=@id";
        /// <summary>
        /// Updates every selected chapter of one book at once, whatever its current downloaded
        /// value.
        /// </summary>
        private static readonly string _updateSelectDownloadedSql = "update album_chapter set downloaded=@downloaded where selected=1 AND book_id=@book_id";
        private static readonly string _updateSelectedSql = "update album_chapter set selected=@selected where id=@id";
        /// <summary>
        /// Only sets the flag; the statement takes no value to write.
        /// </summary>
        private static readonly string _updateExceptionSql = "update album_chapter set exception=1 where id=@id";
        private static readonly string _deleteByBookIdSql = "delete from album_chapter where book_id = @book_id";
        /// <summary>
        /// Runs once, before the first member of the class is used, so the table exists before any
        /// query. A failure is logged by createTable and not rethrown, and later calls then fail
        /// and log on their own.
        /// </summary>
        static AlbumChapterDB()
        {
            createTable();
        }

        /// <summary>
        /// "create table if not exists" leaves an existing table untouched, so this is harmless on
        /// every start.
        /// </summary>
        private static void createTable()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    new SQLiteCommand(_createTableSql)
                    {
                        Connection = conn
                    }.ExecuteNonQuery();

                    // Upgrade needs the open connection, so it runs inside the using block.
                    Upgrade(conn);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);

            }
        }

        /// <summary>
        /// Brings an existing table up to the current schema by adding the exception column. A
        /// table just created from _createTableSql already has it, so the check returns early.
        /// </summary>
        private static void Upgrade(SQLiteConnection conn)
        {
            if (CheckColumeExists(conn, "album_chapter", "exception") == true)
            {
                return;
            }   
            // The new column gets default 0, so rows already stored read as not failed.
            new SQLiteCommand("ALTER TABLE album_chapter ADD  exception int default 0;")
            {
                Connection = conn
            }.ExecuteNonQuery();
        }
        /// <summary>
        /// 指定表的列是否存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columeName">列名</param>
        /// <returns></returns>
        private static bool CheckColumeExists(SQLiteConnection conn, string tableName, string columeName)
        {
            // Looks up the table's stored CREATE statement in sqlite_master and tests it with LIKE
            // '%name%', so any occurrence of the name within that text counts. SQLite rewrites the
            // stored statement after ALTER TABLE ADD, so added columns are found too.
            SQLiteCommand cmd = new SQLiteCommand("select * from sqlite_master where name = @table_name and sql like @colume_name")
            {
                Connection = conn
            };
            cmd.Parameters.Add(new SQLiteParameter("@table_name", tableName));
            cmd.Parameters.Add(new SQLiteParameter("@colume_name", "%" + columeName + "%"));
            DataSet ds = new DataSet();
            SQLiteDataAdapter sqlAdapter = new SQLiteDataAdapter(cmd);
            sqlAdapter.Fill(ds);
            sqlAdapter.Dispose();
            // True only when the query returned at least one row, meaning the table's definition
            // mentions the column.
            return ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// Inserts one chapter and returns true only when ExecuteNonQuery reports exactly one
        /// inserted row. Any exception, such as a connection that cannot be opened, is logged and
        /// reported as false.
        /// </summary>
        public static bool Add(AlbumChapter data)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_addSql);
                    cmd.Parameters.Add(new SQLiteParameter("@id", data.Id));
                    cmd.Parameters.Add(new SQLiteParameter("@parent_id", data.ParentId));
                    cmd.Parameters.Add(new SQLiteParameter("@chapter_type", data.ChapterType));
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", data.BookId));
                    cmd.Parameters.Add(new SQLiteParameter("@name", data.Name));
                    cmd.Parameters.Add(new SQLiteParameter("@status", data.Status));
                    cmd.Parameters.Add(new SQLiteParameter("@is_deleted", data.IsDeleted));
                    cmd.Parameters.Add(new SQLiteParameter("@start_page", data.StartPage));
                    cmd.Parameters.Add(new SQLiteParameter("@end_page", data.EndPage));
                    cmd.Parameters.Add(new SQLiteParameter("@chapter_no", data.ChapterNo));
                    // Flags are stored as 1 or 0 so the integer comparisons in the select and
                    // update statements match them.
                    cmd.Parameters.Add(new SQLiteParameter("@downloaded", data.Downloaded ? 1 : 0));
                    cmd.Parameters.Add(new SQLiteParameter("@selected", data.Selected ? 1 : 0));
                    cmd.Parameters.Add(new SQLiteParameter("@exception", data.Exceptioned ? 1 : 0));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts all chapters in one transaction, so either every row is committed or none is.
        /// The first insert that does not write exactly one row, or that throws, rolls back all
        /// earlier inserts and returns false. An empty array commits nothing and returns true. A
        /// null array throws inside the inner try and is reported as false.
        /// </summary>
        public static bool Adds(AlbumChapter[] datas)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteTransaction tran = conn.BeginTransaction();
                    try
                    {
                        foreach (AlbumChapter data in datas)
                        {
                            SQLiteCommand cmd = new SQLiteCommand(_addSql);
                            cmd.Parameters.Add(new SQLiteParameter("@id", data.Id));
                            cmd.Parameters.Add(new SQLiteParameter("@parent_id", data.ParentId));
                            cmd.Parameters.Add(new SQLiteParameter("@chapter_type", data.ChapterType));
                            cmd.Parameters.Add(new SQLiteParameter("@book_id", data.BookId));
                            cmd.Parameters.Add(new SQLiteParameter("@name", data.Name));
                            cmd.Parameters.Add(new SQLiteParameter("@status", data.Status));
                            cmd.Parameters.Add(new SQLiteParameter("@is_deleted", data.IsDeleted));
                            cmd.Parameters.Add(new SQLiteParameter("@start_page", data.StartPage));
                            cmd.Parameters.Add(new SQLiteParameter("@end_page", data.EndPage));
                            cmd.Parameters.Add(new SQLiteParameter("@chapter_no", data.ChapterNo));
                            cmd.Parameters.Add(new SQLiteParameter("@downloaded", data.Downloaded ? 1 : 0));
                            cmd.Parameters.Add(new SQLiteParameter("@selected", data.Selected ? 1 : 0));
                            cmd.Parameters.Add(new SQLiteParameter("@exception", data.Exceptioned ? 1 : 0));
                            cmd.Connection = conn;
                            if (cmd.ExecuteNonQuery() != 1)
                            {
                                tran.Rollback();
                                return false;
                            }
                        }
                        // Reached only when every insert reported one affected row.
                        tran.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Undoes the inserts already made in this call before reporting failure.
                        tran.Rollback();
                        logger.Error(ex);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the inner try, such as opening the connection or
                // beginning the transaction, where no transaction is pending.
                logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true when at least one row carries the given book id. It loads every matching
        /// row through _selectByBookIdSql only to count them.
        /// </summary>
        public static bool ExistByBookId(string bookId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_selectByBookIdSql) { Connection = conn };
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    DataSet ds = new DataSet();
                    SQLiteDataAdapter sqlAdapter = new SQLiteDataAdapter(cmd);
                    sqlAdapter.Fill(ds);
                    sqlAdapter.Dispose();
                    if (ds.Tables.Count <= 0)
                    {
                        return false;
                    }
                    if (ds.Tables[0].Rows.Count <= 0)
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        #region update

        /// <summary>
        /// Sets the downloaded flag of the chapter with this id. The result is true only when
        /// exactly one row changed, so an unknown id gives false. An id stored in two rows also
        /// gives false, even though both rows are updated.
        /// </summary>
        public static bool UpdateDownloadedById(string id, bool downloaded)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_updateDownloadedSql);
                    cmd.Parameters.Add(new SQLiteParameter("@id", id));
                    cmd.Parameters.Add(new SQLiteParameter("@downloaded", downloaded ? 1 : 0));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 下载知识精讲- 根据专辑编号
        /// </summary>
        /// <param name="book_id"></param>
        /// <param name="downloaded"></param>
        /// <returns></returns>
        public static bool UpdateSelectedDownloadedById(string book_id, bool downloaded)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_updateSelectDownloadedSql);
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", book_id));
                    cmd.Parameters.Add(new SQLiteParameter("@downloaded", downloaded ? 1 : 0));
                    cmd.Connection = conn;
                    // Any number of updated rows counts as success. A book with no selected
                    // chapters updates 0 rows and returns false.
                    return cmd.ExecuteNonQuery() >= 1;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Sets or clears the selection flag of one chapter. That flag decides whether
        /// GetSelectedUndownloadIds and UpdateSelectedDownloadedById include the chapter. The
        /// result is true only when exactly one row changed.
        /// </summary>
        public static bool UpdateSelectedById(string id, bool selected)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_updateSelectedSql);
                    cmd.Parameters.Add(new SQLiteParameter("@id", id));
                    cmd.Parameters.Add(new SQLiteParameter("@selected", selected ? 1 : 0));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns the ids of this book's chapters that are selected and not yet downloaded. The
        /// list starts empty and is returned as is on errors, so an empty result does not tell a
        /// finished book from a failed query.
        /// </summary>
        public static List<string> GetSelectedUndownloadIds(string bookId)
        {
            List<string> ids = new List<string>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_selectIdUndownloadSql) { Connection = conn };
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    DataSet ds = new DataSet();
                    SQLiteDataAdapter sqlAdapter = new SQLiteDataAdapter(cmd);
                    sqlAdapter.Fill(ds);
                    sqlAdapter.Dispose();
                    if (ds.Tables.Count <= 0)
                    {
                        return ids;
                    }
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        ids.Add(Common.toString(row, "id"));
                    }
                    return ids;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return ids;
            }
        }

        /// <summary>
        /// Removes all chapters of the book and returns true when at least one row was deleted. A
        /// book with no stored chapters therefore gives false even though nothing failed.
        /// </summary>
        public static bool DeleteByBookId(string bookId)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_deleteByBookIdSql) { Connection = conn };
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Finds the one chapter of the given type in this book whose inclusive page range contains
        /// page.
        /// </summary>
        public static AlbumChapter GetByTypePage(string bookId, string chapterType, int page)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_selectByTypePageSql) { Connection = conn };
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    cmd.Parameters.Add(new SQLiteParameter("@page", page));
                    cmd.Parameters.Add(new SQLiteParameter("@chapter_type", chapterType));
                    DataSet ds = new DataSet();
                    SQLiteDataAdapter sqlAdapter = new SQLiteDataAdapter(cmd);
                    sqlAdapter.Fill(ds);
                    sqlAdapter.Dispose();
                    if (ds.Tables.Count <= 0)
                    {
                        return null;
                    }
                    // Zero matches and several matches both yield null. With two chapters of the
                    // same type covering pages 1–10 and 8–12, page 9 returns null while page 11
                    // returns the second chapter.
                    if (ds.Tables[0].Rows.Count != 1)
                    {
                        return null;
                    }
                    DataRow row = ds.Tables[0].Rows[0];
                    AlbumChapter data = new AlbumChapter();
                    data.Id = Common.toString(row, "id");
                    data.ParentId = Common.toString(row, "parent_id");
                    data.ChapterType = Common.toString(row, "chapter_type");
                    data.BookId = Common.toString(row, "book_id");
                    data.Name = Common.toString(row, "name");
                    data.Status = Common.toString(row, "status");
                    data.IsDeleted = Common.toString(row, "is_deleted");

                    // toInt falls back to 0 for a NULL or non-numeric value, while toBool falls
                    // back to true. A NULL downloaded, selected or exception column therefore
                    // reads as true.
                    data.StartPage = Common.toInt(row, "start_page");
                    data.EndPage = Common.toInt(row, "end_page");
                    data.ChapterNo = Common.toInt(row, "chapter_no");
                    data.Downloaded = Common.toBool(row, "downloaded");
                    data.Selected = Common.toBool(row, "selected");
                    data.Exceptioned = Common.toBool(row, "exception");
                    return data;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Loads every chapter of the book. The query has no ORDER BY, so the list order is not
        /// tied to chapter_no or to page order.
        /// </summary>
        public static List<AlbumChapter> GetByBookId(string bookId)
        {
            List<AlbumChapter> datas = new List<AlbumChapter>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_selectByBookIdSql) { Connection = conn };
                    cmd.Parameters.Add(new SQLiteParameter("@book_id", bookId));
                    DataSet ds = new DataSet();
                    SQLiteDataAdapter sqlAdapter = new SQLiteDataAdapter(cmd);
                    sqlAdapter.Fill(ds);
                    sqlAdapter.Dispose();
                    if (ds.Tables.Count <= 0)
                    {
                        return datas;
                    }
                    if (ds.Tables[0].Rows.Count <= 0)
                    {
                        return datas;
                    }
                    // The column-to-property mapping here repeats the one in GetByTypePage, so a
                    // column added to the table has to be read in both places.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        AlbumChapter data = new AlbumChapter();
                        data.Id = Common.toString(row, "id");
                        data.ParentId = Common.toString(row, "parent_id");
                        data.ChapterType = Common.toString(row, "chapter_type");
                        data.BookId = Common.toString(row, "book_id");
                        data.Name = Common.toString(row, "name");
                        data.Status = Common.toString(row, "status");
                        data.IsDeleted = Common.toString(row, "is_deleted");

                        data.StartPage = Common.toInt(row, "start_page");
                        data.EndPage = Common.toInt(row, "end_page");
                        data.ChapterNo = Common.toInt(row, "chapter_no");
                        data.Downloaded = Common.toBool(row, "downloaded");
                        data.Selected = Common.toBool(row, "selected");
                        data.Exceptioned = Common.toBool(row, "exception");
                        datas.Add(data);
                    }
                    return datas;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return datas;
            }
        }
        #region exception
        /// <summary>
        /// Marks one chapter as failed by setting exception to 1, which GetByBookId and
        /// GetByTypePage return as Exceptioned. The result is true only when exactly one row
        /// changed.
        /// </summary>
        public static bool UpdateExceptioned(string id)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common._connStr))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(_updateExceptionSql);
                    cmd.Parameters.Add(new SQLiteParameter("@id", id));
                    cmd.Connection = conn;
                    return cmd.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
        #endregion
    }
}
