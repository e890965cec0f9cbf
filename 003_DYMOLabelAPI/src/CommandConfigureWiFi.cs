using System;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// This command is used to Configure and enable the Wi-Fi network connection for DYMO LabelWriter printers with onboard Wi-Fi support.
    /// </summary>
    internal sealed class CommandConfigureWiFi : BaseCommand
    {
        /// <summary>
        /// Fixed frame of 106 bytes: six leader bytes, one network-type byte at 6, then zero-filled
        /// fields for SSID at 7, user at 40 and password at 73.
        /// </summary>
        int REQUESTLENGTH = 106;
        int STARTNETWORKTYPE = 6;
        int STARTSSID = 7;
        int STARTUSER = 40;
        int STARTPASSWORD = 73;
        /// <summary>
        /// Leader written at offset 0 of every frame; the network-type byte follows right after it,
        /// at index 6.
        /// </summary>
        readonly byte[] _leaderBytes = new byte[] { (byte)0x1b, (byte)0x57, (byte)0x68, (byte)0x01, (byte)0x0B, (byte)0x30 };
        readonly byte MSCHAPV2=0x02, WPA2 = 0x01;
        
        /// <summary>
        /// Provides GET SET wifi configuration parameters which can be bassed to the printer.
        /// </summary>
        public WiFiConfigParameters WiFiConfigParameters { get; set; }

        /// <summary>
        /// Expected maximum length of the response, if no response expected return 0
        /// </summary>
        public override int ResponseLength
        { get { return 0; } }

        /// <summary>
        /// Extend this class to create a custom printer command
        /// </summary>
        public override byte[] GetRawCommandData()
        {
            byte[] configParams;
            configParams = new byte[REQUESTLENGTH];
            _leaderBytes.CopyTo(configParams, 0); 

            // Any security type other than MSCHAPV2 is sent as WPA2.
            if (WiFiConfigParameters.SecurityType == EWiFiSecurityType.MSCHAPV2)
            {
                configParams[STARTNETWORKTYPE] = MSCHAPV2;
            }
            else
            {
                configParams[STARTNETWORKTYPE] = WPA2;
            }

            // Array.CopyTo throws if the encoded text runs past the end of the frame, and nothing
            // here caps a field at its slot. SSID and user each get 33 bytes before the next
            // field; longer text overwrites the following field. A null SSID, Username or Passcode
            // throws from GetBytes.
            System.Text.Encoding.UTF8.GetBytes(WiFiConfigParameters.SSID).CopyTo(configParams, STARTSSID);
            System.Text.Encoding.UTF8.GetBytes(WiFiConfigParameters.Username).CopyTo(configParams, STARTUSER);
            System.Text.Encoding.UTF8.GetBytes(WiFiConfigParameters.Passcode).CopyTo(configParams, STARTPASSWORD);

            return configParams;
        }

        /// <summary>
        /// This command produces no result.
        /// </summary>
        public override CommandResult GetResult(byte[] resultBytes)
        {
            // ResponseLength is 0, so the processors never call this and build an empty result
            // instead.
            return null;     
        }
    }
}
