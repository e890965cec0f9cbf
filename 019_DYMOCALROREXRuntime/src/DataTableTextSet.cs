/*
 * Exposes the rows of a DataView as a sequence of text records, where each record maps a key to an
 * IText value. The Enumerator walks the view's row indices and hands out TextRecord objects. Each
 * record holds only the set and a row index, so values are read from the view only when a key is
 * looked up or the record is enumerated. When a formatting delegate is given, it produces every
 * value. Otherwise the optional column mapping turns keys into DataSetColumn names, or keys are
 * used directly as column names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace DYMO.CALROREX.Runtime
{
	public class DataTableTextSet : IEnumerable<ITextRecord>
	{
		/// <summary>
		/// Receives the row and the requested key (the SourceColumn when enumerating through a
		/// mapping) and returns the text for it.
		/// </summary>
		public delegate IText TextFormattingDelegate(DataRowView dataRowView, string targetName);

		private readonly DataView _dataView;
		private readonly DataColumnMappingCollection _mapping;
		private readonly TextFormattingDelegate _textFormatting;

		public DataTableTextSet(DataView dataView, DataColumnMappingCollection mapping, TextFormattingDelegate textFormatting)
		{
			// Only the view is required; the mapping and the formatting delegate may both be null.
			if (dataView == null)
			{
				throw new ArgumentNullException("dataView");
			}

			_dataView = dataView;
			_mapping = mapping;
			_textFormatting = textFormatting;
		}

		IEnumerator<ITextRecord> IEnumerable<ITextRecord>.GetEnumerator()
		{
			return new Enumerator(this);
		}

		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable<ITextRecord>)this).GetEnumerator();
		}

		/// <summary>
		/// Stores just a row position, so lookups read whatever row the view holds at that index at
		/// lookup time.
		/// </summary>
		private class TextRecord : ITextRecord, IEnumerable<KeyValuePair<string, IText>>
		{
			private readonly DataTableTextSet _textSet;
			private readonly int _rowIndex;

			public TextRecord(DataTableTextSet textSet, int rowIndex)
			{
				_textSet = textSet;
				_rowIndex = rowIndex;
			}

			public IText this[string key]
			{
				get
				{
					// The formatting delegate takes precedence, so neither the mapping nor column
					// existence is checked in this branch.
					if (_textSet._textFormatting != null)
					{
						return _textSet._textFormatting(_textSet._dataView[_rowIndex], key);
					}
					else
					{
						string columnName = key;
						if (_textSet._mapping != null)
						{
							// With a mapping, only mapped keys resolve: a key "Name" mapped to
							// column "FullName" reads FullName, while an unmapped key returns
							// null.
							if (_textSet._mapping.Contains(key))
							{
								columnName = _textSet._mapping[key].DataSetColumn;
							}
							else
							{
								//If there is no map value, mark this key as non existent.
								columnName = string.Empty;
							}
						}

						if (string.IsNullOrEmpty(columnName))
						{
							return null;
						}

						// A key that names no column in the table yields null instead of throwing.
						if (_textSet._dataView.Table.Columns.Contains(columnName))
						{
							return new SimpleText(_textSet._dataView[_rowIndex][columnName].ToString(), null);
						}
					}

					return null;
				}
			}

			private IEnumerable<KeyValuePair<string, IText>> Enum()
			{
				if (_textSet._mapping == null)
				{
					foreach (DataColumn column in _textSet._dataView.Table.Columns)
					{
						string columnName=column.ColumnName;
						if (_textSet._textFormatting != null)
						{
							yield return new KeyValuePair<string, IText>(
								columnName,
								_textSet._textFormatting(_textSet._dataView[_rowIndex], columnName)
							);
						}
						else
						{
							yield return new KeyValuePair<string, IText>(
								columnName,
								new SimpleText(_textSet._dataView[_rowIndex][columnName].ToString(), null)
							);
						}
					}
				}
				else
				{
					// Entries are keyed by SourceColumn, and mapped columns missing from the table
					// are skipped unless a formatter is set.
					foreach (DataColumnMapping map in _textSet._mapping)
					{
						string columnName = map.DataSetColumn;
						if (_textSet._textFormatting != null)
						{
							yield return new KeyValuePair<string, IText>(
								map.SourceColumn,
								_textSet._textFormatting(_textSet._dataView[_rowIndex], map.SourceColumn)
							);
						}
						else if (_textSet._dataView.Table.Columns.Contains(columnName))
						{
							yield return new KeyValuePair<string, IText>(
								map.SourceColumn,
								new SimpleText(_textSet._dataView[_rowIndex][columnName].ToString(), null)
							);
						}
					}
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<KeyValuePair<string, IText>>)this).GetEnumerator();
			}

			public IEnumerator<KeyValuePair<string, IText>> GetEnumerator()
			{
				return this.Enum().GetEnumerator();
			}
		}

		private class Enumerator : IEnumerator<ITextRecord>
		{
			private DataTableTextSet _textSet;
			/// <summary>
			/// Starts before the first row, so MoveNext must be called before Current.
			/// </summary>
			private int _rowIndex = -1;

			public Enumerator(DataTableTextSet textSet)
			{
				_textSet = textSet;
			}

			ITextRecord IEnumerator<ITextRecord>.Current
			{
				get
				{
					// Throws if Current is read before the first MoveNext or after MoveNext has
					// returned false.
					if (_rowIndex < 0 || _rowIndex >= _textSet._dataView.Count)
						throw new InvalidOperationException();
					// Each read of Current creates a new record object.
					return new TextRecord(this._textSet, _rowIndex);
				}
			}

			public void Dispose()
			{
				// Clears the reference, so the enumerator cannot be used after disposal.
				_textSet = null;
			}

			public bool MoveNext()
			{
				return ++_rowIndex < _textSet._dataView.Count;
			}

			public void Reset()
			{
				_rowIndex = -1;
			}

			public object Current
			{
				get
				{
					return ((IEnumerator<ITextRecord>)this).Current;
				}
			}
		}
	}
}
