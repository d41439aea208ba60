// Stand-in for the in-house Util library: the books of the local book database.
using System;
using System.Collections.Generic;
using System.Data;
using Util.DB.Entity;

namespace Util.DB
{
    public class BookDao
    {
        private const string Columns = "b.uuid, b.book_name, b.issue_version, b.publisher, b.period, b.subject, b.grade, b.cover, b.last_update_time";

        public bool Exist(string bookId, out string msg)
        {
            long count = 0;
            return DBEngine.Run(conn => count = DBEngine.Scalar(conn, "select count(*) from book where uuid = @uuid", "@uuid", bookId), out msg)
                && count > 0;
        }

        public bool Get(string bookId, out Book book, out string msg)
        {
            List<Book> found = null;
            book = null;
            if (!DBEngine.Run(conn => found = DBEngine.Query(conn, "select " + Columns + " from book b where b.uuid = @uuid", Read, "@uuid", bookId), out msg))
            {
                return false;
            }
            if (found.Count == 0)
            {
                msg = "book " + bookId + " not found";
                return false;
            }
            book = found[0];
            return true;
        }

        public bool Delete(Book book, out string msg)
        {
            return DBEngine.Run(conn => DBEngine.Execute(conn, "delete from book where uuid = @uuid", "@uuid", book.Uuid), out msg);
        }

        public bool Insert(Book book, out string msg)
        {
            return DBEngine.Run(conn => DBEngine.Execute(conn,
                "insert into book (uuid, book_name, issue_version, publisher, period, subject, grade, cover, last_update_time) values (@uuid, @book_name, @issue_version, @publisher, @period, @subject, @grade, @cover, @last_update_time)",
                "@uuid", book.Uuid, "@book_name", book.BookName, "@issue_version", book.IssueVersion, "@publisher", book.Publisher,
                "@period", book.Period, "@subject", book.Subject, "@grade", book.Grade, "@cover", book.Cover, "@last_update_time", book.LastUpdateTime), out msg);
        }

        /// <summary>
        /// The books on a user's shelf, most recently updated first; page counts from 1.
        /// </summary>
        public bool ListByUser(string userId, int page, int size, out PageResult<Book> result, out string msg)
        {
            List<Book> found = null;
            result = null;
            if (!DBEngine.Run(conn => found = DBEngine.Query(conn,
                "select " + Columns + " from book b join user_book ub on ub.book_id = b.uuid where ub.user_id = @user_id order by ub.last_update_time desc limit @size offset @offset",
                Read, "@user_id", userId, "@size", size, "@offset", (page - 1) * size), out msg))
            {
                return false;
            }
            result = new PageResult<Book> { Records = found };
            return true;
        }

        private static Book Read(IDataRecord r)
        {
            return new Book
            {
                Uuid = r["uuid"] as string,
                BookName = r["book_name"] as string,
                IssueVersion = r["issue_version"] as string,
                Publisher = r["publisher"] as string,
                Period = r["period"] as string,
                Subject = r["subject"] as string,
                Grade = r["grade"] as string,
                Cover = r["cover"] as string,
                LastUpdateTime = Convert.ToInt64(r["last_update_time"])
            };
        }
    }
}
