using System.Collections.Generic;

namespace DigiBook
{
    /// <summary>
    /// The filter chosen in a BookOptionForm; an empty value means any.
    /// </summary>
    public class BookOptionInfo
    {
        /// <summary>Publisher.</summary>
        public string Fuzzy { get; set; } = "";
        /// <summary>Period (semester).</summary>
        public string Section { get; set; } = "";
        public string Grade { get; set; } = "";
        public string Subject { get; set; } = "";
    }

    public enum OpitonMode
    {
        Store,
    }

    /// <summary>
    /// The store's filter reply: Data.Filtrate holds a FiltrateData as JSON text.
    /// </summary>
    public class BookPagesPress
    {
        public BookPagesPressData Data { get; set; }
    }

    public class BookPagesPressData
    {
        public string Filtrate { get; set; }
    }

    public class FiltrateData
    {
        public List<string> Presses { get; set; }
        public List<AssociationsItem> Associations { get; set; }
    }

    /// <summary>
    /// A section with its classes (grades) and their subjects.
    /// </summary>
    public class AssociationsItem
    {
        public string Grade { get; set; }
        public List<AssociationsClass> Classes { get; set; }
    }

    public class AssociationsClass
    {
        public string ClassName { get; set; }
        public List<string> Subjects { get; set; }
    }
}
