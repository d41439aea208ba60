using System.Net.NetworkInformation;

namespace DigiBook.Utils
{
    public static class Internet
    {
        /// <summary>
        /// Whether this machine has a working network connection.
        /// </summary>
        public static bool IsNetworkAlive()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
