/*
 * Pairs a file type with an optional provider and gives the UI a name for the current culture and
 * the extensions to offer. Extensions come from the file type when it is provider-independent,
 * otherwise from the provider's file type with the same id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DYMO.Common;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public class OleDbFileTypeInfo
	{
		private readonly OleDbFileType _fileType;
		private readonly OleDbProviderFileType _providerFileType;
		private readonly OleDbProvider _provider;

		public string Id
		{
			get { return _fileType.Id; }
		}

		public OleDbFileType FileType
		{
			get { return _fileType; }
		}

		public OleDbProvider Provider
		{
			get { return _provider; }
		}

		public string Name
		{
			get { return Tools.GetCultureSpecificName(_fileType.Names, CultureInfo.CurrentCulture); }
		}

		public IEnumerable<string> Extensions
		{
			get { return _fileType.IsProviderIndependent ? _fileType.Extensions : _providerFileType.Extensions; }
		}

		public OleDbFileTypeInfo(OleDbFileType fileType, OleDbProvider provider)
		{
			_fileType = fileType;
			_provider = provider;

			// First throws when the provider has no file type with this id; with no provider the
			// field stays unset, so Extensions then relies on a provider-independent type.
			if (_provider != null)
				_providerFileType = _provider.FileTypes.First(ft => ft.Id == _fileType.Id);
		}
	}
}
