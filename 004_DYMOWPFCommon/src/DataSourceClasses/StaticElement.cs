using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.DataSourceClasses
{
	/// <summary>
	/// A data field shown inside a map edit box as one block with the field's name; its mapping
	/// item is the field in its text style.
	/// </summary>
	public class StaticElement : UserControl, IMapElement
	{
		protected TextBlock _staticBlock;
		protected string _fieldname;
		private string _content;
		private TextStyle _textStyle;

		public StaticElement()
		{
			_fieldname = string.Empty;
			_content = string.Empty;
			_staticBlock = new TextBlock { Padding = new System.Windows.Thickness(2, 0, 2, 0), Background = Brushes.LightGray };
			Content = _staticBlock;
		}

		public MapElementType ElementType
		{
			get { return MapElementType.StaticElement; }
		}

		public string FieldName
		{
			get { return _fieldname; }
			set { _fieldname = value; }
		}

		/// <summary>
		/// The text shown in the block.
		/// </summary>
		public string Data
		{
			get { return _content; }
			set
			{
				_content = value;
				_staticBlock.Text = value;
			}
		}

		public TextStyle TextStyle
		{
			get { return _textStyle; }
			set
			{
				_textStyle = value;
				if (value != null && value.FontInfo != null)
				{
					_staticBlock.FontFamily = value.FontInfo.FontFamily;
					_staticBlock.FontSize = value.FontInfo.Size;
				}
			}
		}

		public virtual DataMappingItem MappingItem
		{
			get { return new DataMappingFieldItem(_fieldname, _textStyle); }
		}

		public virtual object Clone()
		{
			return new StaticElement { FieldName = FieldName, Data = Data, TextStyle = TextStyle };
		}
	}

	/// <summary>
	/// A space between fields, shown as a bullet.
	/// </summary>
	public class SpaceStaticElement : StaticElement
	{
		public const string SpaceFieldName = "\u2022";

		public SpaceStaticElement()
		{
			_staticBlock.Background = Brushes.Transparent;
			FieldName = SpaceFieldName;
			Data = SpaceFieldName;
		}

		public override object Clone()
		{
			return new SpaceStaticElement { TextStyle = TextStyle };
		}
	}
}
