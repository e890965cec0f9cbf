/*
 * Holds a device's hardware revision, firmware revision and product ID as an immutable object.
 * Extension methods build it from the two version command results. The first calls ToString on its
 * revisions. The second passes its revision values through unchanged.
 */
namespace DYMO.LabelAPI.Public.CommonClasses
{
    /// <summary>
    /// DTO for command results and LW protocol versions.
    /// </summary>
    public class VersionInfo
    {
        public string HardwareRevision { get; private set; }
        public string FirmwareRevision { get; private set; }
        /// <summary>
        /// Only the constructor assigns these properties; their setters are private.
        /// </summary>
        public int ProductID { get; private set; }

        public VersionInfo(string hardwareRev, string firmwareRev, int prodId)
        {
            HardwareRevision = hardwareRev;
            FirmwareRevision = firmwareRev;
            ProductID = prodId;
        }
    }


    public static class VersionInfoHelpers
    {
        /// <summary>
        /// Converts to VersionInfo DTO class
        /// </summary>
        internal static VersionInfo AsVersionInfo(this CommandResultVersion crv)
        {
            return new VersionInfo(crv.HardwareRevision.ToString(), crv.FirmwareRevision.ToString(), crv.ProductID);
        }

        internal static VersionInfo AsVersionInfo(this CommandResultVersionLW crv)
        {
            return new VersionInfo(crv.HardwareRevision, crv.FirmwareRevision, crv.ProductID);
        }
    }
}
