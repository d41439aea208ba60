// Stand-in for the in-house Util library: a chapter of a book in the local book database.
namespace Util.DB.Entity
{
    public class Chapter
    {
        public string Uuid { get; set; }
        public string BookId { get; set; }
        public string Name { get; set; }
        public int StartPage { get; set; }
        public int EndPage { get; set; }
    }
}
