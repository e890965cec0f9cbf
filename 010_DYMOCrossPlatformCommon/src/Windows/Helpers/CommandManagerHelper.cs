/*
 * Forwards command requery requests and the RequerySuggested event to WPF's static CommandManager,
 * so callers depend only on ICommandManagerHelper.
 */
#region

using System;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

#endregion

namespace DYMO.CrossPlatform.Common.Windows.Helpers
{
    [DYMOExport(typeof (ICommandManagerHelper))]
    public class CommandManagerHelper : ICommandManagerHelper
    {
        public void InvalidateRequerySuggested()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Handlers are attached directly to CommandManager, which holds them weakly, so
        /// subscribers must keep their own reference.
        /// </summary>
        public event EventHandler RequerySuggested
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
