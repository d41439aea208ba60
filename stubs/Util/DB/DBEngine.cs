// Stand-in for the in-house Util library's local book database (SQLite).
namespace Util.DB.Entity { public class PageResult<T> { public System.Collections.Generic.List<T> Records {get;set;} } }
namespace Util.DB
{
    public static class DBEngine
    {
        public class BD { public bool ListByUser(string u, int p, int s, out Util.DB.Entity.PageResult<Util.DB.Entity.Book> r, out string m){r=null;m="";return false;} }
        public static BD BookDao = new BD();
        public static void Init()
        {
        }
    }
}
