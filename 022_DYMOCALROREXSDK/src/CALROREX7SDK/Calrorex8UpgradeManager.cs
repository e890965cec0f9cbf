using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Carries the user settings of an earlier CALROREX 8 version over to the current one.
    /// </summary>
    internal static class Calrorex8UpgradeManager
    {
        public static void Upgrade()
        {
            Settings.Default.Upgrade();
            Settings.Default.Save();
        }
    }
}
