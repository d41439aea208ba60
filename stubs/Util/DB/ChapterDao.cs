// Stand-in for the in-house Util library: the chapters of the local book database.
using System;
using System.Collections.Generic;
using System.Data;
using Util.DB.Entity;

namespace Util.DB
{
    public class ChapterDao
    {
        public bool DeleteByBook(string bookId, out string msg)
        {
            return DBEngine.Run(conn => DBEngine.Execute(conn, "delete from chapter where book_id = @book_id", "@book_id", bookId), out msg);
        }

        public bool ListByBook(string bookId, out List<Chapter> result, out string msg)
        {
            List<Chapter> found = null;
            bool ok = DBEngine.Run(conn => found = DBEngine.Query(conn,
                "select uuid, book_id, name, start_page, end_page from chapter where book_id = @book_id order by start_page",
                Read, "@book_id", bookId), out msg);
            result = found;
            return ok;
        }

        public bool Inserts(Chapter[] items, out string msg)
        {
            return DBEngine.RunInTransaction(conn =>
            {
                foreach (Chapter c in items)
                {
                    DBEngine.Execute(conn, "insert into chapter (uuid, book_id, name, start_page, end_page) values (@uuid, @book_id, @name, @start_page, @end_page)",
                        "@uuid", c.Uuid, "@book_id", c.BookId, "@name", c.Name, "@start_page", c.StartPage, "@end_page", c.EndPage);
                }
            }, out msg);
        }

        private static Chapter Read(IDataRecord r)
        {
            return new Chapter
            {
                Uuid = r["uuid"] as string,
                BookId = r["book_id"] as string,
                Name = r["name"] as string,
                StartPage = Convert.ToInt32(r["start_page"]),
                EndPage = Convert.ToInt32(r["end_page"])
            };
        }
    }
}
