// Stand-in for the in-house Util library: the chapters each user has in the local book database.
using System.Collections.Generic;
using System.Data;
using Util.DB.Entity;

namespace Util.DB
{
    public class UserChapterDao
    {
        public bool ListByUserAndBook(string userId, string bookId, out List<UserChapter> result, out string msg)
        {
            List<UserChapter> found = null;
            bool ok = DBEngine.Run(conn => found = DBEngine.Query(conn,
                "select user_id, book_id, chapter_id from user_chapter where user_id = @user_id and book_id = @book_id",
                Read, "@user_id", userId, "@book_id", bookId), out msg);
            result = found;
            return ok;
        }

        public bool Inserts(UserChapter[] items, out string msg)
        {
            return DBEngine.RunInTransaction(conn =>
            {
                foreach (UserChapter uc in items)
                {
                    DBEngine.Execute(conn, "insert into user_chapter (user_id, book_id, chapter_id) values (@user_id, @book_id, @chapter_id)",
                        "@user_id", uc.UserId, "@book_id", uc.BookId, "@chapter_id", uc.ChapterId);
                }
            }, out msg);
        }

        private static UserChapter Read(IDataRecord r)
        {
            return new UserChapter
            {
                UserId = r["user_id"] as string,
                BookId = r["book_id"] as string,
                ChapterId = r["chapter_id"] as string
            };
        }
    }
}
