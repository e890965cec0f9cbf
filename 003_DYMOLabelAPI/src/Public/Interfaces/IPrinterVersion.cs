/*
 * Returns the printer's version details as a VersionInfo.
 */
using DYMO.LabelAPI.Public.CommonClasses;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IPrinterVersion
    {
        VersionInfo GetVersionInfo();
    }
}
