/*
 * Reads the embedded schemas named "DYMO.Label.Framework.Resources." plus the file name. Each
 * property access reads the resource again and returns a new array.
 */
using System.IO;

namespace DYMO.Label.Framework.Resources
{
    /// <summary>
    /// The schemas embedded in the assembly.
    /// </summary>
    internal static class Resources
    {
        internal static byte[] TextMarkupXsd { get { return Read("TextMarkup.xsd"); } }

        internal static byte[] PrintersInfoXsd { get { return Read("PrintersInfo.xsd"); } }

        private static byte[] Read(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("DYMO.Label.Framework.Resources." + name))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }
    }
}
