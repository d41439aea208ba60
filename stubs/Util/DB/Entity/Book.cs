// Stand-in for the in-house Util library: a book of the local book database.
namespace Util.DB.Entity
{
    public class Book
    {
        public string Uuid { get; set; }
        public string BookName { get; set; }
        public string IssueVersion { get; set; }
        public string Publisher { get; set; }
        public string Period { get; set; }
        public string Subject { get; set; }
        public string Grade { get; set; }
        /// <summary>Address of the cover image.</summary>
        public string Cover { get; set; }
        public long LastUpdateTime { get; set; }
    }
}
