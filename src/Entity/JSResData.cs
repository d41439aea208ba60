namespace DigiBook.Entity
{
    /// <summary>
    /// One resource a page script placed on a book page (row of the res table).
    /// </summary>
    public class JSResData
    {
        public string TypeId { get; set; }
        public string BookId { get; set; }
        public int Type { get; set; }
        public int Page { get; set; }
        public string X { get; set; }
        public string Y { get; set; }
        public string Notation { get; set; }
        public string Url { get; set; }
        public string OriginUrl { get; set; }
        public bool Move { get; set; }
        public int Count { get; set; }
    }
}
