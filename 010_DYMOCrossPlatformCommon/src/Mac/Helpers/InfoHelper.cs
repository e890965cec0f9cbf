/*
 * Supplies version and name information, with the version taken from the assembly holding this
 * class and the name from the current app domain.
 */
using System;
using System.Reflection;

using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Mac.Helpers
{
	[DYMOExport(typeof(IInfoHelper), true)]
	public class InfoHelper : IInfoHelper
	{
		public Version Version
		{
			get
			{
				// GetExecutingAssembly yields the assembly containing InfoHelper, not necessarily
				// the entry application.
				return Assembly.GetExecutingAssembly().GetName().Version;
			}
		}

		public string ApplicationName
		{
			get
			{
				return AppDomain.CurrentDomain.FriendlyName;
			}
		}
	}
}
