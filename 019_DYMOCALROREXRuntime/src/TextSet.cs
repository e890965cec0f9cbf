using System.Collections;
using System.Collections.Generic;

namespace DYMO.CALROREX.Runtime
{
	/// <summary>
	/// A text set is an ordered collection of text records - <see cref="ITextRecord"/>
	/// </summary>
	public class TextSet : IEnumerable<ITextRecord>
	{
		/// <summary>
		/// Records keep insertion order, and one record may appear more than once.
		/// </summary>
		readonly List<ITextRecord> _records;

		public List<ITextRecord> Records
		{
			get { return _records; }
		}

		/// <summary>
		/// Text set constructor
		/// </summary>
		public TextSet()
		{
			_records = new List<ITextRecord>();
		}

		IEnumerator<ITextRecord> IEnumerable<ITextRecord>.GetEnumerator()
		{
			return _records.GetEnumerator();
		}

		/// <summary>
		/// Delegates to the generic enumerator, so both give records in list order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable<ITextRecord>)this).GetEnumerator();
		}
	}
}
