namespace DYMO.LabelAPI
{
    /// <summary>
    /// The structure of response data of Get WiFi configuration Status.
    /// </summary>
    internal sealed class CommandConfigureWiFiStatusResult : CommandResult
    {
        public string IPAddress { get; set; }
        public bool ConnectedToNetwork { get;private set; }

        public override void SetRawBytes(byte[] rawBytes)
        {
            IPAddress = "";
            // Only byte 7 is inspected; 0x02 means connected. IPAddress is always left empty and
            // never parsed.
            ConnectedToNetwork = rawBytes[7] == 0x02;
        }
    }
}
