/*
 * Resolves an ILayoutManager by scanning the candidates the service locator creates with
 * ILayoutManagerCapabilities metadata and returning the Value of the first match. The overloads
 * differ only in the match rule. A generic or Type argument must equal ManagerType exactly, an XML
 * root name must equal RootName, and an existing manager's type must be assignable to ManagerType.
 * When nothing matches, each overload throws instead of returning null.
 */
using System;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public static class LayoutManagerFactory
    {
        public static T Create<T>() where T : ILayoutManager
        {
            var builder = ServiceLocator.Instance.CreateMany<ILayoutManager, ILayoutManagerCapabilities>().FirstOrDefault(p => p.Metadata.ManagerType == typeof(T));

            if (builder == null)
                throw new ArgumentException(string.Format("Could not find ILayoutManager of type {0}", typeof(T)));

            return (T)builder.Value;
        }

        public static ILayoutManager Create(Type layoutManager)
        {
            var builder = ServiceLocator.Instance.CreateMany<ILayoutManager, ILayoutManagerCapabilities>().FirstOrDefault(p => p.Metadata.ManagerType == layoutManager);

            if (builder == null)
                throw new ArgumentException(string.Format("Could not find ILayoutManager of type {0}", layoutManager));

            return builder.Value;
        }

        /// <summary>
        /// Unlike the other overloads, a miss here raises XmlException rather than
        /// ArgumentException.
        /// </summary>
        public static ILayoutManager Create(string xmlRootName)
        {
            // The comparison is case-sensitive.
            var builder = ServiceLocator.Instance.CreateMany<ILayoutManager, ILayoutManagerCapabilities>().FirstOrDefault(p => p.Metadata.RootName.Equals(xmlRootName));

            if (builder == null)
                throw new XmlException(string.Format("Could not find ILayoutManager of type {0}", xmlRootName));

            return builder.Value;
        }

        public static ILayoutManager Create(ILayoutManager lm)
        {
            // Matches when the registered ManagerType is lm's own type or a base class or
            // interface of it, so the first such candidate in locator order wins when several
            // qualify.
            var builder = ServiceLocator.Instance.CreateMany<ILayoutManager, ILayoutManagerCapabilities>().FirstOrDefault(p => p.Metadata.ManagerType.IsAssignableFrom(lm.GetType()));

            if (builder == null)
                throw new ArgumentException(string.Format("Could not find ILayoutManager of type {0}", lm.GetType()));

            return builder.Value;
        }
    }
}
