/*
 * Contracts for mapping a source text record to text data for a target field, and a visitor with
 * one method per mapping item kind: text, new line and field.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.DataSourceClasses
{
	#region IDataMapping
	/// <summary>
	/// IDataMapping
	/// </summary>
	public interface IDataMapping
	{
		#region Properties
		string TargetFieldName { get; }
		DataMappingList Items { get; }
		#endregion Properties
		
		#region Methods
		/// <summary>
		/// Produces the text data from one source record.
		/// </summary>
		TextData Map(ITextRecord sourceRecord);
		#endregion Methods
	}
	#endregion IDataMapping
	
	#region IDataMappingVisitor
	/// <summary>
	/// IDataMappingVisitor
	/// </summary>
	public interface IDataMappingVisitor
	{
		#region Methods
		void VisitText(IDataMappingTextItem textItem);
		void VisitNewLine(IDataMappingNewLineItem newLineItem);
		void VisitField(IDataMappingFieldItem fieldItem);
		#endregion Methods
	}
	#endregion IDataMappingVisitor
}
