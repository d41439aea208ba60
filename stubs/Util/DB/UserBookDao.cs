// Stand-in for the in-house Util library: the books on each user's shelf in the local book database.
using System;
using System.Collections.Generic;
using System.Data;
using Util.DB.Entity;

namespace Util.DB
{
    public class UserBookDao
    {
        public bool Exist(string userId, string bookId, out string msg)
        {
            long count = 0;
            return DBEngine.Run(conn => count = DBEngine.Scalar(conn, "select count(*) from user_book where user_id = @user_id and book_id = @book_id",
                "@user_id", userId, "@book_id", bookId), out msg) && count > 0;
        }

        public bool ListByUserIdAndBookIds(string userId, List<string> bookIds, out List<UserBook> result, out string msg)
        {
            List<object> args = new List<object> { "@user_id", userId };
            List<string> names = new List<string>();
            for (int i = 0; i < bookIds.Count; i++)
            {
                names.Add("@book_id" + i);
                args.Add("@book_id" + i);
                args.Add(bookIds[i]);
            }
            List<UserBook> found = null;
            bool ok = DBEngine.Run(conn => found = DBEngine.Query(conn,
                "select user_id, book_id, last_update_time from user_book where user_id = @user_id and book_id in (" + string.Join(", ", names) + ")",
                Read, args.ToArray()), out msg);
            result = found;
            return ok;
        }

        public bool Inserts(UserBook[] items, out string msg)
        {
            return DBEngine.RunInTransaction(conn =>
            {
                foreach (UserBook ub in items)
                {
                    DBEngine.Execute(conn, "insert into user_book (user_id, book_id, last_update_time) values (@user_id, @book_id, @last_update_time)",
                        "@user_id", ub.UserId, "@book_id", ub.BookId, "@last_update_time", ub.LastUpdateTime);
                }
            }, out msg);
        }

        private static UserBook Read(IDataRecord r)
        {
            return new UserBook
            {
                UserId = r["user_id"] as string,
                BookId = r["book_id"] as string,
                LastUpdateTime = Convert.ToInt64(r["last_update_time"])
            };
        }
    }
}
