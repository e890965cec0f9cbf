/*
 * Holds read-only descriptions of OLE DB providers and the file types each one handles. For each
 * file type it keeps an identifier, its file extensions, whether a header row is supported, and
 * extended-properties strings keyed by extension. OleDbProvider keeps its file types as given and
 * looks one up by identifier.
 */
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;
using DYMO.CALROREX.Runtime;

using Trace = System.Diagnostics.Trace;

namespace DYMO.CALROREX
{
    public class OleDbProvider
    {
        private readonly string _name;
        /// <summary>
        /// Stored as passed and not copied, so a caller that keeps a mutable collection can still
        /// change what FileTypes yields.
        /// </summary>
        private readonly IEnumerable<OleDbProviderFileType> _fileTypes;

        public string Name { get { return _name; } }

        public IEnumerable<OleDbProviderFileType> FileTypes { get { return _fileTypes; } }

        public OleDbProvider(string name, IEnumerable<OleDbProviderFileType> fileTypes)
        {
            _name = name;
            _fileTypes = fileTypes;
        }

        /// <summary>
        /// Linear search using exact, case-sensitive string equality; returns null when no file
        /// type has that identifier, and the first match when identifiers repeat.
        /// </summary>
        public OleDbProviderFileType GetFileTypeById(string Id)
        {
            return _fileTypes.FirstOrDefault(ft => ft.Id == Id);
        }
    }

    public class OleDbProviderFileType
    {
        private readonly string _id;
        private readonly IEnumerable<string> _extensions;
        private readonly bool _isHeaderSupported;
        private readonly ImmutableDictionary<string, string> _extendedPropertiesPerExtension;

        public OleDbProviderFileType(
            string id,
            IEnumerable<string> extensions,
            bool isHeaderSupported,
            ImmutableDictionary<string, string> extendedPropertiesPerExtension)
        {
            _id = id;
            _extensions = extensions;
            _isHeaderSupported = isHeaderSupported;
            _extendedPropertiesPerExtension = extendedPropertiesPerExtension;
        }

        public string Id { get { return _id; } }

        public IEnumerable<string> Extensions { get { return _extensions; } }

        public bool IsHeaderSupported { get { return _isHeaderSupported; } }

        public ImmutableDictionary<string, string> ExtendedPropertiesPerExtension { get { return _extendedPropertiesPerExtension; } }
    }
}
