/*
 * Reads the server and client settings from the application config once, on the first read of
 * Constant, and exposes them through read-only properties. Missing settings become empty strings.
 * The login and server URLs are built by appending their relative settings to the host.
 */
using System;

namespace DigiBook.LANTEVAN.Utils
{
    class Constants
    {
        private static Constants _config;
        /// <summary>
        /// 获取当前应用程序配置
        /// </summary>
        public static Constants Constant
        {
            get
            {
                // The instance is created lazily on first access. Later reads return the same
                // instance, so config changes made after that point are not seen.
                if (_config == null)
                {
                    _config = new Constants();
                }

                return _config;
            }
        }
        private string host;
        private string loginUrl;
        private string serverUrl;
        private string _CLIENT_ID;
        private string _PRODUCT_ID;
        public Constants()
        {
            this.host = System.Configuration.ConfigurationManager.AppSettings["HostUrl"] ?? "";//获取web.config中属性
            // Normalises the host to a single trailing slash: "a/b//" becomes "a/b/", and an empty
            // setting becomes "/".
            host = host.TrimEnd('/') + "/";
            this.loginUrl = System.Configuration.ConfigurationManager.AppSettings["Login_Url"] ?? "";//获取web.config中属性
            this.serverUrl = System.Configuration.ConfigurationManager.AppSettings["Server_Url"] ?? "";//获取web.config中属性
            this._CLIENT_ID = System.Configuration.ConfigurationManager.AppSettings["CLIENT_ID"] ?? "";//获取web.config中属性
            this._PRODUCT_ID = System.Configuration.ConfigurationManager.AppSettings["PRODUCT_ID"] ?? "";//获取web.config中属性
            this.SDKLoginUrl = System.Configuration.ConfigurationManager.AppSettings["sdk_login_url"] ?? "";//获取web.config中属性
        }

        public string SDKLoginUrl
        {
            get; private set;
        }

        public string Host
        {
            get
            {
                return this.host ?? "";
            }
        }
        public string LoginUrl
        {
            get
            {
                // Plain concatenation: host "a/b/" with Login_Url "login" gives "a/b/login". A
                // relative value that starts with "/" would produce a double slash.
                return this.host + this.loginUrl;
            }
        }
        /// <summary>
        /// (课本应用服务器地址)
        /// </summary>
        public string SERVER_URL
        {
            get
            {
                return this.host + this.serverUrl;
            }
        }
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string CLIENT_ID
        {
            get
            {
                return this._CLIENT_ID;
            }
        }
        /// <summary>
        /// 产品ID
        /// </summary>
        public string PRODUCT_ID
        {
            get
            {
                return this._PRODUCT_ID;
            }
        }

    }
}
