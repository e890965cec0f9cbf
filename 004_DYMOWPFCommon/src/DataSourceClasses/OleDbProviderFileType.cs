/*
 * Holds, fixed in the constructor, one provider's settings for a file type: an id that
 * OleDbFileTypeInfo matches against OleDbFileType ids, the extensions this provider reads, whether
 * a header line is supported, and a string-to-string map of extended properties.
 */
using System.Collections.Generic;

using DYMO.Common;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public class OleDbProviderFileType
	{
		private readonly string _id;
		private readonly IEnumerable<string> _extensions;
		private readonly bool _isHeaderSupported;
		private readonly ImmutableDictionary<string, string> _extendedPropertiesPerExtension;

		public OleDbProviderFileType(string id, IEnumerable<string> extensions, bool isHeaderSupported, ImmutableDictionary<string, string> extendedPropertiesPerExtension)
		{
			_id = id;
			_extensions = extensions;
			_isHeaderSupported = isHeaderSupported;
			_extendedPropertiesPerExtension = extendedPropertiesPerExtension;
		}

		public string Id
		{
			get { return _id; }
		}

		public IEnumerable<string> Extensions
		{
			get { return _extensions; }
		}

		public bool IsHeaderSupported
		{
			get { return _isHeaderSupported; }
		}

		public ImmutableDictionary<string, string> ExtendedPropertiesPerExtension
		{
			get { return _extendedPropertiesPerExtension; }
		}
	}
}
