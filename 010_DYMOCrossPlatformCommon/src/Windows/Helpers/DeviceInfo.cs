/*
 * Reports a fixed desktop Windows identity, plus the running operating system's version and
 * bitness, through IDeviceInfo.
 */
#region

using System;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

#endregion

namespace DYMO.CrossPlatform.Common.Windows.Helpers
{
    [DYMOExport(typeof (IDeviceInfo), true)]
    public class DeviceInfo : IDeviceInfo
    {
        #region IDeviceInfo Members

        public EPlatform Platform
        {
            get { return EPlatform.Desktop; }
        }

        public EOperatingSystem OperatingSystem
        {
            get { return EOperatingSystem.Windows; }
        }

        public Version OSVersion
        {
            get { return Environment.OSVersion.Version; }
        }

        /// <summary>
        /// Reflects the operating system rather than the process: a 32-bit process on 64-bit
        /// Windows still reports x64. FileLoader, by contrast, picks its folder by process bitness.
        /// </summary>
        public EPlatformArch Arch
        {
            get { return Environment.Is64BitOperatingSystem ? EPlatformArch.x64 : EPlatformArch.x32; }
        }

        #endregion
    }
}
