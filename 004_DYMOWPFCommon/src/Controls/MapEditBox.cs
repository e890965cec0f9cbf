using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// A rich text box that edits a data mapping: typed text, line breaks and data fields shown as
	/// static elements. ContainsData and ContainsFieldData follow the content.
	/// </summary>
	public class MapEditBox : RichTextBox
	{
		public static readonly DependencyProperty CurrentFontInfoProperty =
			DependencyProperty.Register("CurrentFontInfo", typeof(FontInfo), typeof(MapEditBox));

		public static readonly DependencyProperty ContainsDataProperty =
			DependencyProperty.Register("ContainsData", typeof(bool?), typeof(MapEditBox),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty ContainsFieldDataProperty =
			DependencyProperty.Register("ContainsFieldData", typeof(bool?), typeof(MapEditBox),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public MapEditBox()
		{
			TextChanged += (s, e) => RefreshText();
		}

		public FontInfo CurrentFontInfo
		{
			get { return (FontInfo)GetValue(CurrentFontInfoProperty); }
			set { SetValue(CurrentFontInfoProperty, value); }
		}

		public bool? ContainsData
		{
			get { return (bool?)GetValue(ContainsDataProperty); }
			set { SetValue(ContainsDataProperty, value); }
		}

		public bool? ContainsFieldData
		{
			get { return (bool?)GetValue(ContainsFieldDataProperty); }
			set { SetValue(ContainsFieldDataProperty, value); }
		}

		/// <summary>
		/// The paragraph holding the content; one is added to an empty document.
		/// </summary>
		public Paragraph FirstParagraph
		{
			get
			{
				Paragraph paragraph = Document.Blocks.FirstBlock as Paragraph;
				if (paragraph == null)
				{
					paragraph = new Paragraph();
					Document.Blocks.Add(paragraph);
				}
				return paragraph;
			}
		}

		/// <summary>
		/// The plain text of the content.
		/// </summary>
		public string Text
		{
			get { return new TextRange(Document.ContentStart, Document.ContentEnd).Text; }
		}

		/// <summary>
		/// The content as mapping items, in order: text runs, line breaks and static elements.
		/// </summary>
		public IEnumerable<DataMappingItem> MappedItems
		{
			get
			{
				List<DataMappingItem> items = new List<DataMappingItem>();
				foreach (Inline inline in FirstParagraph.Inlines)
				{
					if (inline is Run)
					{
						if (((Run)inline).Text.Length > 0)
							items.Add(new DataMappingTextItem(new TextData(((Run)inline).Text)));
					}
					else if (inline is LineBreak)
						items.Add(new DataMappingNewLineItem());
					else if (inline is InlineUIContainer && ((InlineUIContainer)inline).Child is StaticElement)
						items.Add(((StaticElement)((InlineUIContainer)inline).Child).MappingItem);
				}
				return items;
			}
		}

		public void ClearContent()
		{
			FirstParagraph.Inlines.Clear();
		}

		public void AddMappingItem(DataMappingItem item)
		{
			if (item is DataMappingFieldItem)
			{
				DataMappingFieldItem field = (DataMappingFieldItem)item;
				AddStaticElement(new StaticElement { FieldName = field.FieldName, Data = field.FieldName, TextStyle = field.FieldStyle });
			}
			else if (item is DataMappingNewLineItem)
				FirstParagraph.Inlines.Add(new LineBreak());
			else if (item is DataMappingTextItem && ((DataMappingTextItem)item).Text != null)
				FirstParagraph.Inlines.Add(new Run(((DataMappingTextItem)item).Text.Text));
		}

		public void AddStaticElement(StaticElement element)
		{
			FirstParagraph.Inlines.Add(new InlineUIContainer(element));
		}

		/// <summary>
		/// Replaces the content with the items of map.
		/// </summary>
		public void ApplyMapping(DataMapping map)
		{
			ClearContent();
			foreach (DataMappingItem item in map.Items)
				AddMappingItem(item);
		}

		/// <summary>
		/// Updates ContainsData and ContainsFieldData from the content.
		/// </summary>
		public void RefreshText()
		{
			List<DataMappingItem> items = MappedItems.ToList();
			ContainsData = items.Count > 0;
			ContainsFieldData = items.Any(i => i is DataMappingFieldItem);
		}

		/// <summary>
		/// Lets go of the bindings before the box is removed, so they no longer write back.
		/// </summary>
		public void PrepareForDeletion()
		{
			BindingOperations.ClearAllBindings(this);
		}
	}
}
