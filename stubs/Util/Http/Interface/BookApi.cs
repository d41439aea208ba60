// Stand-in for the in-house Util library: the book service client (version information).
using System;
using System.Configuration;
using System.Reflection;

namespace Util.Http.Interface
{
    public class BookApi
    {
        /// <summary>
        /// The newest version for this program's version, as the service's JSON text.
        /// </summary>
        public bool GetVersionInfo(ref string json)
        {
            return Fetch("/versionInfo", ref json);
        }

        /// <summary>
        /// The versions to upgrade through from this program's version, as the service's JSON text.
        /// </summary>
        public bool GetVersionInfoNew(ref string json)
        {
            return Fetch("/versionInfoNew", ref json);
        }

        private static bool Fetch(string path, ref string json)
        {
            // Agent is filled by a task the program starts at launch; until then the version is read here.
            string version = SystemHelper.Agent.Version ?? (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
            string url = ConfigurationManager.AppSettings["BookUrl"] + path + "?terminalType=PC&version=" + Uri.EscapeDataString(version);
            string text = HttpEngine.Send("IGNORE_AUTH_HEADER", "GET", url, null, null, null, out int status);
            if (status != 200 || string.IsNullOrEmpty(text))
            {
                return false;
            }
            json = text;
            return true;
        }
    }
}
