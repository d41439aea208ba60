// Stand-in for the in-house Util library: one page of a database query.
using System.Collections.Generic;

namespace Util.DB.Entity
{
    public class PageResult<T>
    {
        public List<T> Records { get; set; } = new List<T>();
    }
}
