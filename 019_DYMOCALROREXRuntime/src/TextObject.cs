using DYMO.Common;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{
	/// <summary>
	/// Represents a character placeholder for text that have to be printed in specific format.
	/// Also if there is a widget with same name within design, text will be copied to label during runtime
	/// via <see cref="TextObjectProcessor"/>
	/// </summary>
	/// <seealso cref="TextObject"/>
	[SerializationName("TextObject")]
	public class TextObject : TextBasedObject, IStyledTextInplaceEditable, IEquatable<TextObject>
	{
		const string StyledTextTag = "StyledText";

		TextStyle _defaultTextStyleOverride;

		/// <summary>
		/// Constructor for TextObject with StyledText.
		/// </summary>
		public TextObject(string name, StyledText styledText)
			: base(name)
		{
			textBlock.StyledText = styledText;
		}

		public TextObject(string name, TextAlignment horizontalAlignment, TextVerticalAlignment verticalAlignment,
						  TextFitMode fitMode, bool useFullFontHeight, bool verticalized, StyledText styledText)
			: base(name, horizontalAlignment, verticalAlignment, fitMode, useFullFontHeight, verticalized)
		{
			textBlock.StyledText = styledText;
		}

		/// <summary>
		/// Constructor for empty TextObject
		/// </summary>
		public TextObject()
			: base("")
		{
		}

		/// <summary>
		/// Constructor for empty TextObject with specified name.
		/// </summary>
		public TextObject(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Constructor for empty TextObject with linkedWidgetName.
		/// </summary>
		public TextObject(string name, string linkedWidgetName)
			: base(name)
		{
			LinkedObjectName = linkedWidgetName;
		}

		/// <summary>
		/// Constructor for empty TextObject with backgroundColor, foregroundColor and linkedWidgetName.
		/// </summary>
		public TextObject(string name, Color backgroundColor, Color foregroundColor, string linkedWidgetName)
			: base(name)
		{
			BackgroundColor = backgroundColor;
			ForegroundColor = foregroundColor;

			LinkedObjectName = linkedWidgetName;
		}

		public TextObject(string name, Color backgroundColor, Color foregroundColor, string linkedWidgetName,
						  StyledText styledText, TextAlignment horizontalAlignment, TextVerticalAlignment verticalAlignment, TextFitMode textFitMode, bool useFullFontHeight, bool isVertical)
			: base(name)
		{
			BackgroundColor = backgroundColor;
			ForegroundColor = foregroundColor;

			LinkedObjectName = linkedWidgetName;
			textBlock.StyledText = styledText;
			textBlock.HorizontalAlignment = horizontalAlignment;
			textBlock.VerticalAlignment = verticalAlignment;
			textBlock.FitMode = textFitMode;
			textBlock.UseFullFontHeight = useFullFontHeight;
			textBlock.Verticalized = isVertical;
		}

		/// <summary>
		/// Constructor for TextObject with StyledText.
		/// </summary>
		public TextObject(StyledText styledText)
			: base("")
		{
			textBlock.StyledText = styledText;
		}

		/// <summary>
		/// Constructor for TextObject for deserialization.
		/// </summary>
		public TextObject(XmlRetriever xmlRetriever) : base(xmlRetriever)
		{
			// Fit mode is rechecked after loading because the stored scaling setting may not suit
			// the loaded text.
			textBlock.StyledText = new StyledText(xmlRetriever.AsAttributedString<TextStyle>(StyledTextTag, TextStyle.Deserialize));
			textBlock.handleFitmode();
		}

		public override void Serialize(XmlComposer xmlComposer)
		{
			base.Serialize(xmlComposer);
			xmlComposer.Add(StyledTextTag, textBlock.StyledText, TextStyle.Compose);
		}

		protected override LabelObject CloneWidget()
		{
			// StyledText is passed by reference, so the clone and the source share the same
			// instance; only the style override is cloned.
			var textObject = new TextObject(Name, HorizontalAlignment, VerticalAlignment, FitMode, UseFullFontHeight, Verticalized, this.StyledText);

			if (DefaultTextStyleOverride == null)
				textObject.DefaultTextStyleOverride = null;
			else
				textObject.DefaultTextStyleOverride = DefaultTextStyleOverride.Clone() as TextStyle;

			textObject.IsOverFlow = IsOverFlow;
			textObject.IsAutoLayout = IsAutoLayout;
			return textObject;
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
		/// </returns>
		public bool Equals(TextObject other)
		{
			if (other == null)
				return false;

			// Null is never equal; otherwise both the base fields and the text block must match.
			return EqualsBase(other) && textBlock.Equals(other.textBlock);
		}

		/// <summary>
		/// Gets or sets value of type <see cref="IText"/>
		/// </summary>
		[XmlIgnore]
		public override IText TextData
		{
			get
			{
				return new TextData(textBlock.StyledText);
			}

			set
			{
				// A null value is ignored and raises no change notification.
				if (value == null)
					return;

				if (value.StyledText != null)
					textBlock.StyledText = value.StyledText;
				else
					textBlock.StyledText = new StyledText(value.Text, GetFirstTextStyle());

				OnPropertyChanged("TextData");
			}
		}

		/// <summary>
		/// Gets or sets value of type <see cref="object"/>
		/// </summary>
		[XmlIgnore]
		public override object Data
		{
			get { return this.TextData; }
			// Any object is accepted; it is turned into text through GetTextData, and null becomes
			// a null IText, which the TextData setter ignores.
			set { this.TextData = GetTextData(value); }
		}

		internal static IText GetTextData(object value)
		{
			IText data = null;
			var textData = value as IText;
			// IText is checked before StyledText, so an object implementing both is used as is.
			if (textData != null) //covers TextData, SimpleText and CompositeText
			{
				data = textData;
			}
			else
			{
				var styledText = value as StyledText;
				if (styledText != null)
				{
					data = new TextData(styledText);
				}
				else
				{
					if (value != null)
						data = new TextData(value.ToString());
				}
			}
			return data;
		}

		#region Interface implementation

		/// <summary>
		/// Gets or sets StyledText value
		/// </summary>
		[XmlElement(Order = 0)]
		public StyledText StyledText
		{
			get { return textBlock.StyledText; }
			set
			{
				// Assigning null over empty styled text, or null over null, is treated as no
				// change and raises no notification.
				bool needChanged = true;

				//avoid unnecessary change when the old value is empty style text and the new one is null
				if (textBlock.StyledText != null)
				{
					if (textBlock.StyledText.Equals(value))
						needChanged = false;
					else if (textBlock.StyledText.Length == 0 && value == null)
						needChanged = false;
				}
				else if (value == null)
				{
					needChanged = false;
				}

				if (needChanged)
				{
					textBlock.StyledText = value;
					OnPropertyChanged(StyledTextTag);
				}

				//If for any reason there is wrong scaling setting
				textBlock.handleFitmode();
			}
		}

		[XmlIgnore]
		public IDymoTextBlock DymoTextBlock
		{
			get
			{
				return textBlock;
			}
			set
			{
				// Copied property by property through the setters so each raises its own
				// notification; the given block itself is not kept, and null throws.
				StyledText = value.StyledText;
				HorizontalAlignment = value.HorizontalAlignment;
				VerticalAlignment = value.VerticalAlignment;
				FitMode = value.FitMode;
				UseFullFontHeight = value.UseFullFontHeight;
				Verticalized = value.Verticalized;
				OnPropertyChanged("DymoTextBlock");
			}
		}

		[XmlIgnore]
		public TextStyle DefaultTextStyle
		{
			get
			{
				// Without an override a new style is built on every call from the default font and
				// the current foreground colour.
				if (DefaultTextStyleOverride == null)
					return new TextStyle(CALROREXDefaults.LabelObjectFont, ForegroundColor);

				return DefaultTextStyleOverride;
			}
		}

		[XmlIgnore]
		public IEnumerable<TextStyle> LineStylesOnPaste
		{
			get { return null; }
		}

		[XmlIgnore]
		public TextStyle DefaultTextStyleOverride
		{
			get { return _defaultTextStyleOverride; }
			set { _defaultTextStyleOverride = value; }
		}

		public Rect GetEditAreaBounds(Rect bounds, Resolution targetDeviceResolution, FlowDirection flowDir)
		{
			return bounds;
		}

		#endregion
	}
}
