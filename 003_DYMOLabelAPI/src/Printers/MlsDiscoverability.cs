/*
 * Discoverability levels for a printer: general, limited, or off.
 */
namespace DYMO.LabelAPI.Printers
{
    public enum MlsDiscoverability
    {
        General,
        Limited,
        Off
    }
}
