// Stand-in for the in-house Util library: a chapter a user has in the local book database.
namespace Util.DB.Entity
{
    public class UserChapter
    {
        public string UserId { get; set; }
        public string BookId { get; set; }
        public string ChapterId { get; set; }
    }
}
