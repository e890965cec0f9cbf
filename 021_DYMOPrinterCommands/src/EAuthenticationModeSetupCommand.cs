/*
 * Wireless security mode codes 0 to 6, ranging from open through WPA3.
 */
namespace DYMO.PrinterCommands
{
    public enum EAuthenticationModeSetupCommand
    {
        Open      = 0x00,
        WPA_PSK   = 0x01,
        WPA_Cert  = 0x02,
        WPA2_PSK  = 0x03,
        WPA2_Cert = 0x04,
        WPA3_SAE  = 0x05,
        WPA3_AUTH = 0x06
    }
}
