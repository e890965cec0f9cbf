using System.Collections.Generic;
using System.Collections.ObjectModel;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// Observable list handed out by the library wherever a collection with change notifications is returned.
	/// </summary>
	public class EnumerableCollection<T> : ObservableCollection<T>, IEnumerableCollection<T>
	{
		public EnumerableCollection()
		{
		}

		public EnumerableCollection(IEnumerable<T> collection)
			: base(collection)
		{
		}

		public void AddRange(IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				Add(item);
			}
		}
	}
}
