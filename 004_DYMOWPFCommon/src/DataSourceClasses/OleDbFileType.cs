/*
 * Holds one data file type's id, culture-keyed names, own extension list and two flags, all fixed
 * in the constructor. When IsProviderIndependent is true, OleDbFileTypeInfo takes extensions from
 * here; otherwise it takes them from the provider's matching file type.
 */
using System.Collections.Generic;

using DYMO.Common;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public class OleDbFileType
	{
		private readonly string _id;
		private readonly bool _isProviderIndependent;
		private readonly bool _isOneTablePerFile;
		private readonly IEnumerable<string> _extensions;
		private readonly ImmutableDictionary<string, string> _names;

		public ImmutableDictionary<string, string> Names
		{
			get
			{
				return _names;
			}
		}

		public string Id
		{
			get
			{
				return _id;
			}
		}

		public bool IsProviderIndependent
		{
			get
			{
				return _isProviderIndependent;
			}
		}
		
		public bool IsOneTablePerFile
		{
			get
			{
				return _isOneTablePerFile;
			}
		}

		public IEnumerable<string> Extensions
		{
			get
			{
				return _extensions;
			}
		}

		public OleDbFileType(string id, bool isProviderIndependent, IEnumerable<string> extensions, ImmutableDictionary<string, string> names, bool isOneTablePerFile)
		{
			_id = id;
			_isProviderIndependent = isProviderIndependent;
			// The sequence is kept as given, so later changes to the caller's collection show
			// through Extensions.
			_extensions = extensions;
			_names = names;
			_isOneTablePerFile = isOneTablePerFile;
		}
	}
}
