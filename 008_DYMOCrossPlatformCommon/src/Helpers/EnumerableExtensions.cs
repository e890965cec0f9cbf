using System.Collections.Generic;

namespace DYMO.CrossPlatform.Common.Helpers
{
	public static class EnumerableExtensions
	{
		public static EnumerableCollection<T> AsEnumerableCollection<T>(this IEnumerable<T> items)
		{
			return new EnumerableCollection<T>(items);
		}

		/// <summary>
		/// Returns the index of a value in an IEnumerable matched using object equality, or -1.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> items, T item)
		{
			int index = 0;
			foreach (T i in items)
			{
				if (EqualityComparer<T>.Default.Equals(i, item))
					return index;
				index++;
			}
			return -1;
		}
	}
}
