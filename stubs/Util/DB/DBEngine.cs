// Stand-in for the in-house Util library's local book database (SQLite).
namespace Util.DB
{
    public static class DBEngine
    {
        public static void Init()
        {
        }
    }
}
