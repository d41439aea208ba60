// Stand-in for the BookReader.WPF PDF renderer library: a renderer is not rebuilt here, so
// Init only records that it ran.
namespace BookReader.WPF
{
    public static class Library
    {
        public static bool Initialized { get; private set; }

        public static void Init()
        {
            Initialized = true;
        }
    }
}
