/*
 * Asks the version service for the newest version matching this build. It sends terminalType PC
 * and the executing assembly's version, without the user's token, and parses the reply text into
 * VersionCheck.Version.
 */
using DigiBook.Models.Commodity.Book;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace DigiBook.Utils
{
    public static class HttpUtils
    {
        private static Logger logger = LogManager.GetLogger("HttpUtils");

        /// <summary>
        /// The newest version for this program's version (short reply), or null.
        /// </summary>
        public static VersionCheck.Version GetVersionNo()
        {
            try
            {
                string text = HttpReq.GetRequest(ConfigurationManager.AppSettings["VersionNoUrl"], null, new Dictionary<string, string>
                {
                    { "terminalType", "PC" },
                    { "version", Assembly.GetExecutingAssembly().GetName().Version.ToString() }
                }, false);
                // No reply, or an empty one, gives null. Parse errors are caught below and also
                // give null.
                return string.IsNullOrEmpty(text) ? null : JsonConvert.DeserializeObject<VersionCheck.Version>(text);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }
    }
}
