using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.DataSourceClasses
{
	/// <summary>
	/// One item of a data mapping: literal text, a line break or a data field. A visitor gets
	/// the item by its kind.
	/// </summary>
	public interface IDataMappingItem
	{
		void Visit(IDataMappingVisitor visitor);
	}

	/// <summary>
	/// Literal text of a data mapping.
	/// </summary>
	public interface IDataMappingTextItem : IDataMappingItem
	{
		TextData Text { get; }
	}

	/// <summary>
	/// A line break in a data mapping.
	/// </summary>
	public interface IDataMappingNewLineItem : IDataMappingItem
	{
	}

	/// <summary>
	/// A data field of a data mapping, written in its own style.
	/// </summary>
	public interface IDataMappingFieldItem : IDataMappingItem
	{
		string FieldName { get; }

		TextStyle FieldStyle { get; }
	}
}
