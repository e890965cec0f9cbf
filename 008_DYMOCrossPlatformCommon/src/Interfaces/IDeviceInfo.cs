/*
 * Describes the running device's platform, operating system, OS version and architecture.
 */
using DYMO.CrossPlatform.Common.Helpers;
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
    public interface IDeviceInfo
    {
        EPlatform Platform { get; }

        EOperatingSystem OperatingSystem { get; }

        Version OSVersion { get; }
        EPlatformArch Arch { get; }
    }
}
