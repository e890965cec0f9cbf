/*
 * Discovery scopes, from single transports or platforms up to All.
 */
namespace DYMO.CrossPlatform.Common.Enums
{
    public enum EDiscoveryType
    {
        Bluetooth,
        BLE,
        Network,
        Windows,
        Mac,
        Web,
        All,
    }
}
