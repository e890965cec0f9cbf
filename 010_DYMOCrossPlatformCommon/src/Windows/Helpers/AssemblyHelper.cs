/*
 * Resolves the assembly that defines a given type, behind the IAssemblyHelper export.
 */
#region

using System.Reflection;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

#endregion

namespace DYMO.CrossPlatform.Common.Windows.Helpers
{
    /// <summary>
    /// Exported as a singleton.
    /// </summary>
    [DYMOExport(typeof (IAssemblyHelper), true)]
    public class AssemblyHelper : IAssemblyHelper
    {
        public Assembly AssemblyForType(System.Type t)
        {
            // A null type throws a NullReferenceException here instead of returning null.
            return t.Assembly;
        }
    }
}
