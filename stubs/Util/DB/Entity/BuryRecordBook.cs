// Stand-in for the in-house Util library: a usage record of a user's book (kept for statistics).
namespace Util.DB.Entity
{
    public class BuryRecordBook
    {
        public string UserId { get; set; }
        public string BookId { get; set; }
        public long LastUpdateTime { get; set; }
    }
}
