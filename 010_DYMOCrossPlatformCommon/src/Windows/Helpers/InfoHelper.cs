/*
 * Supplies version and name information about the running code through IInfoHelper.
 */
using System;
using System.Reflection;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Windows.Helpers
{
    [DYMOExport(typeof (IInfoHelper), true)]
    public class InfoHelper : IInfoHelper
    {
        public Version Version
        {
            // Uses the assembly that contains InfoHelper, not the application's entry assembly.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public string ApplicationName
        {
            get { return AppDomain.CurrentDomain.FriendlyName; }
        }
    }
}
