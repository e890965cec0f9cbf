using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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

		/// <summary> Equal when the other collection holds equal items in the same order. </summary>
		public override bool Equals(object obj)
		{
			var other = obj as EnumerableCollection<T>;
			return other != null && this.SequenceEqual(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
