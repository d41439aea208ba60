using DigiBook.Entity;
using System;
using System.IO;

namespace DigiBook.Tests
{
    /// <summary>
    /// One download folder for the whole test run: the stores fix their database file on first use.
    /// </summary>
    public static class TestEnv
    {
        public static readonly string DownloadDir = Path.Combine(Path.GetTempPath(), "digibook-tests-" + Guid.NewGuid().ToString("N"));

        static TestEnv()
        {
            Directory.CreateDirectory(DownloadDir);
            GlobalData.SetBookDownloadPath(DownloadDir);
        }

        public static void Init()
        {
        }
    }
}
