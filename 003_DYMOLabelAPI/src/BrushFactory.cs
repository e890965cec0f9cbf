/*
 * Looks up brush instances registered with the service locator by checking each registration's
 * metadata: either its brush type against the generic argument or its root name against a string.
 * The first match is returned, and an ArgumentException is thrown when nothing matches.
 */
using System;
using System.Linq;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public static class BrushFactory
    {
        public static T CreateBrush<T>() where T : IDYMOBrush
        {
            // BrushType must equal typeof(T) exactly, so a brush registered under a derived type
            // does not match a request for its base type.
            var requestedservice = ServiceLocator.Instance.CreateMany<IDYMOBrush, IBrushCapabilities>().Where(p => p.Metadata.BrushType == typeof(T)).FirstOrDefault();

            if (requestedservice == null)
            {
                throw new ArgumentException(string.Format("Could not find IDYMOBrush of type {0}", typeof(T).ToString()));
            }

            return (T)requestedservice.Value;
        }

        public static IDYMOBrush CreateFromRootName(string rootName)
        {
            var requestedservice = ServiceLocator.Instance.CreateMany<IDYMOBrush, IBrushCapabilities>().Where(p => p.Metadata.RootName.Equals(rootName)).FirstOrDefault();

            if (requestedservice == null)
            {
                throw new ArgumentException(string.Format("Could not find IDYMOBrush of type {0}", rootName));
            }

            return requestedservice.Value;
        }
    }
}
