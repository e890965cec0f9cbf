/*
 * Covariant read-only collection with an indexer, Count and Clear that reports both collection and
 * property changes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IEnumerableCollection< out T > : IEnumerable< T >, INotifyCollectionChanged, INotifyPropertyChanged
	{
		T this[ int position ] { get; }

		int Count { get; }

		void Clear();
	}
}
