// Stand-in for the in-house DGBusinessContext library: the keys the program asks for, read
// from App.config. The values there are stand-in values of this build, not the product's keys.
using System.Configuration;

namespace DGBusinessContext
{
    public static class SecurContext
    {
        public static string GetPdfKey()
        {
            return ConfigurationManager.AppSettings["PdfKey"];
        }

        public static string GetAccAesKey()
        {
            return ConfigurationManager.AppSettings["AccAesKey"];
        }

        public static string GetAccAesIV()
        {
            return ConfigurationManager.AppSettings["AccAesIV"];
        }
    }
}
