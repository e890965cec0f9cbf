/*
 * Plain settable holder for WiFi setup values: the security type, network name, user name and
 * passcode, with no checks on any of them.
 */
namespace DYMO.LabelAPI
{
    public class WiFiConfigParameters
    {
        public EWiFiSecurityType SecurityType
        {
            get;
            set;
        }
        public string SSID
        {
            get;
            set;
        }
        public string Username
        {
            get;
            set;
        }
        public string Passcode
        {
            get;
            set;
        }
    }
}
