/*
 * Names an OLE DB provider and the file types it handles; GetFileTypeById returns the first file
 * type whose id matches exactly, or null when none does.
 */
using System.Collections.Generic;
using System.Linq;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public class OleDbProvider
	{
		private readonly string _name;
		private readonly IEnumerable<OleDbProviderFileType> _fileTypes;

		public string Name
		{
			get { return _name; }
		}

		public IEnumerable<OleDbProviderFileType> FileTypes
		{
			get { return _fileTypes; }
		}

		public OleDbProvider(string name, IEnumerable<OleDbProviderFileType> fileTypes)
		{
			_name = name;
			_fileTypes = fileTypes;
		}

		public OleDbProviderFileType GetFileTypeById(string Id)
		{
			return _fileTypes.FirstOrDefault(ft => ft.Id == Id);
		}

	}
}
