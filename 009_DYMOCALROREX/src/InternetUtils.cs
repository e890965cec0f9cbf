using System.Net.NetworkInformation;

namespace DYMO.Common
{
    /// <summary>
    /// Whether the machine has a network connection (online help or the local help file).
    /// </summary>
    public static class InternetUtils
    {
        public static bool IsInternetConnected()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
