/*
 * Supplies XML schema imports and includes from an assembly's embedded resources rather than from
 * the location a URI names.
 */
using System;
using System.Xml;
using System.Linq;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.Services
{
    public class EmbeddedResourceResolver : XmlUrlResolver
    {
        Assembly _assembly;
        string _resourcePath;

        public EmbeddedResourceResolver(Assembly assembly, string resourcePath)
        {
            _assembly = assembly;
            _resourcePath = resourcePath;
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            // Only the URI's last segment counts: assembly A, path P and a URI ending in x.xsd
            // give resource A.P.x.xsd.
            return _assembly.GetManifestResourceStream($"{_assembly.GetName().Name}.{_resourcePath}.{absoluteUri.Segments[absoluteUri.Segments.Count() - 1]}");
        }
    }
}
