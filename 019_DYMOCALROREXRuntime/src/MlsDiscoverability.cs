/*
 * Lists three discoverability levels, explicitly numbered 0 to 2.
 */
namespace DYMO.CALROREX.Runtime
{
    public enum MlsDiscoverability
    {
        General = 0,
        Limited = 1,
        Off = 2,
    }
}
