/*
 * Reports fixed device facts for the Mac build, namely desktop platform, macOS and ARM64
 * architecture, while the OS version is read from the running environment.
 */
using System;

using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.CrossPlatform.Common.Mac.Helpers
{
	[DYMOExport(typeof(IDeviceInfo), true)]
	public class DeviceInfo : IDeviceInfo
	{
		public EPlatform Platform
		{
			get
			{
				return EPlatform.Desktop;
			}
		}

		public EOperatingSystem OperatingSystem
		{
			get
			{
				return EOperatingSystem.MacOS;
			}
		}

		public Version OSVersion
		{
			get
			{
				return Environment.OSVersion.Version;
			}
		}

		public EPlatformArch Arch
		{
			get 
			{ 
				// Constant value, with no runtime check of the processor.
				return EPlatformArch.ARM64;
			}
		}
	}
}
