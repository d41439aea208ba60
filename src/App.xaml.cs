using System.Windows;

namespace DigiBook
{
    public partial class App : Application
    {
        /// <summary>
        /// Sent by a second instance to the running window to bring it forward.
        /// </summary>
        public const int MSG_ACTIVEWIN = 0x0400 + 100;
        public const string MessageWinName = "DigiBook";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
        }
    }
}
