// Stand-in for the in-house Util library: the usage records of books in the local book database.
using Util.DB.Entity;

namespace Util.DB
{
    public class BuryRecordBookDao
    {
        public bool Inserts(BuryRecordBook[] items, out string msg)
        {
            return DBEngine.RunInTransaction(conn =>
            {
                foreach (BuryRecordBook brb in items)
                {
                    DBEngine.Execute(conn, "insert into bury_record_book (user_id, book_id, last_update_time) values (@user_id, @book_id, @last_update_time)",
                        "@user_id", brb.UserId, "@book_id", brb.BookId, "@last_update_time", brb.LastUpdateTime);
                }
            }, out msg);
        }
    }
}
