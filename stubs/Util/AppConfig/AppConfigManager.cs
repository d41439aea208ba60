// Stand-in for the in-house Util library: the program's settings read from App.config.
using System.Configuration;

namespace Util.AppConfig
{
    public static class AppConfigManager
    {
        public class Settings
        {
            /// <summary>
            /// The page shown when the teaching application is restricted for the user.
            /// </summary>
            public string TechAppRectrictedPage { get; } = ConfigurationManager.AppSettings["TechAppRectrictedPage"];
        }

        public static Settings AppConfig { get; } = new Settings();
    }
}
