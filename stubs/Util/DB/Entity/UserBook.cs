// Stand-in for the in-house Util library: a book on a user's shelf in the local book database.
namespace Util.DB.Entity
{
    public class UserBook
    {
        public string UserId { get; set; }
        public string BookId { get; set; }
        public long LastUpdateTime { get; set; }
    }
}
