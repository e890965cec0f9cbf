using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
namespace DYMO.LabelAPI
{
    /// <summary>
    /// Text label object
    /// </summary>
    [DYMOLabelObjectExport(typeof(ILabelObject), TEXT_OBJECT, typeof(ITextObject), typeof(LabelObjectNameLoc), "Text", "text", 10)]
    public class TextObject : BaseLabelObject, ITextObject
    {
        #region const

        /// <summary>
        /// The export attribute uses this name, and it is also the element name when saving.
        /// </summary>
        private const string TEXT_OBJECT = "TextObject";
        private const string NAME = "Name";
        private const string HORIZONTAL_ALIGNMENT = "HorizontalAlignment";
        private const string VERTICAL_ALIGNMENT = "VerticalAlignment";
        private const string FIT_MODE = "FitMode";
        private const string IS_VERTICAL = "IsVertical";
        #endregion

        #region INTERNAL_VARIABLES

        /// <summary>
        /// Formatted text delegate
        /// </summary>
        private DYMOFormattedText _formattedText;

        /// <summary>
        /// Is the text vertial flag
        /// </summary>
        private bool _isVertical;
        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="TextObject" /> class.
        /// </summary>
        public TextObject()
        {
            // The parameterless constructor has no formatted text yet, so the property-change hook
            // does nothing until one is assigned.
            HookChangeEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextObject" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="text">The text.</param>
        /// <param name="layout">The layout.</param>
        /// <param name="isCloning">Is the item being called from the clone method</param>
        public TextObject(string name, DYMOFormattedText text, ObjectLayout layout, bool isCloning = false)
            : base(name, layout)
        {
            // IsCloning is set first so that the layout and size changes made while building a
            // clone do not recompute the auto-fit font size.
            IsCloning = isCloning;
            // FitMode is set before FormattedText exists, so the setter finds no text and this
            // line has no effect.
            FitMode = ETextFitMode.AlwaysFit;
            FormattedText = text;
            HookChangeEvents();
        }

        #endregion

        #region OVERRIDES

        /// <summary>
        /// Renders the specified DC.
        /// </summary>
        /// <param name="dc">The DC.</param>
        /// <param name="size">The size.</param>
        public override void Render(IDrawingContext dc, DYMOSize size)
        {
            // Only the background is passed in, because the text colour lives in the spans, and
            // the FillBrush setter pushes it into them.
            dc.DrawText(new TextDrawingParameters(FormattedText, size, BackgroundBrush));
        }

        /// <summary>
        /// Gets or sets the solid color brush used to fill the object.
        /// </summary>
        /// <value></value>
        public override IDYMOBrush FillBrush
        {
            get
            {
                return base.FillBrush;
            }
            set
            {
                if (FormattedText != null)
                {
                    // The brush is pushed into the formatted text first so the spans match the
                    // object's fill. With no text yet, only the base value is stored.
                    FormattedText.SetFillBrush(value);
                }

                base.FillBrush = value;
            }
        }


        /// <summary>
        /// Get if this Label Object has a valid render
        /// </summary>
        /// <value></value>
        public override bool IsValidRender
        {
            get
            {
                return CheckValidation();
            }
        }

        /// <summary>
        /// Gets the size of the desired.
        /// </summary>
        /// <param name="maxSize">Maximum size.</param>
        /// <returns></returns>
        public override DYMOSize GetDesiredSize(DYMOSize maxSize)
        {
            if (FormattedText != null)
            {
                bool isVertical = false;

                // we need to check if we rotate for 90 or 270, because we need to swap height with width in this case!
                if ((Rotation == ERotation.Rotation90) || (Rotation == ERotation.Rotation270))
                {
                    isVertical = true;
                }

                // BorderThickness is in points and is converted to inches by dividing by 72, once
                // for each side. For example, a 3 pt border takes off 6/72, about 0.083 inch, from
                // each dimension.
                DYMOSize adjustedMaxSize = new DYMOSize(maxSize.Width - Margin.Left - Margin.Right - (2f * BorderThickness / 72f),
                    maxSize.Height - Margin.Top - Margin.Bottom - (2f * BorderThickness / 72f));

                // GetOptimalSize returns points, which are converted back to inches before the
                // margins and border are added again.
                DYMOSize sizeFromFonts = FormattedText.GetOptimalSize(adjustedMaxSize, isVertical).ToInchesFromPoint();

                sizeFromFonts = new DYMOSize(sizeFromFonts.Width + Margin.Left + Margin.Right + (2f * BorderThickness / 72f),
                    sizeFromFonts.Height + Margin.Top + Margin.Bottom + (2f * BorderThickness / 72f));

                return sizeFromFonts;
            }

            // With no text, the desired size is empty rather than maxSize.
            return new DYMOSize();
        }

        /// <summary>
        /// Called when [size changed].
        /// </summary>
        /// <param name="newSize">The new size.</param>
        protected override void OnSizeChanged(DYMOSize newSize)
        {
            // Skipped while cloning so the copied font sizes are kept and not recomputed for an
            // intermediate layout.
            if ((FormattedText != null) && (newSize != null) && (!IsCloning))
            {
                FormattedText.UpdateAutoFitFontSize(newSize);
            }
        }
        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets or sets the formatted text.
        /// </summary>
        /// <value>The formatted text.</value>
        public DYMOFormattedText FormattedText
        {
            get { return _formattedText; }
            set
            {
                // The handler is always unhooked and then hooked again, so it stays attached
                // exactly once even when the same text is assigned again.
                if (_formattedText != null)
                {
                    _formattedText.FormattedTextChanged -= FormattedTextChanged;
                }

                // Assigning text that is equal to the current one keeps the existing instance and
                // raises no change.
                if (_formattedText == null || !_formattedText.Equals(value))
                {
                    _formattedText = value;
                    OnContentChanged(null, "FormattedText");
                }

                if (_formattedText != null)
                {
                    _formattedText.FormattedTextChanged += FormattedTextChanged;
                }
            }
        }

        protected virtual void FormattedTextChanged(object sender, DYMOFormattedTextChangedEventArgs e)
        {
            OnContentChanged(e, "FormattedText");
        }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        /// <value>The horizontal alignment.</value>
        public virtual EHorizAlignment HorizontalAlignment
        {
            get
            {
                if (FormattedText != null)
                {
                    return FormattedText.HorizontalAlignment;
                }

                // These defaults are only returned while no formatted text exists. Setters called
                // then are ignored.
                return EHorizAlignment.Center;
            }
            set
            {
                if ((FormattedText != null) && FormattedText.HorizontalAlignment != value)
                {
                    FormattedText.HorizontalAlignment = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        /// <value>The vertical alignment.</value>
        public virtual EVertAlignment VerticalAlignment
        {
            get
            {
                if (FormattedText != null)
                {
                    return FormattedText.VerticalAlignment;
                }

                return EVertAlignment.Middle;
            }
            set
            {
                if ((FormattedText != null) && FormattedText.VerticalAlignment != value)
                {
                    FormattedText.VerticalAlignment = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the fit mode - None, shrink or neither.
        /// </summary>
        /// <value>The fit mode.</value>
        public ETextFitMode FitMode
        {
            get
            {
                if (FormattedText != null)
                {
                    return FormattedText.FitMode;
                }

                return ETextFitMode.None;
            }
            set
            {
                if ((FormattedText != null) && (FormattedText.FitMode != value))
                {
                    FormattedText.FitMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is vertical.
        /// </summary>
        /// <value><c>true</c> if this instance is vertical; otherwise, <c>false</c>.</value>
        public bool IsVertical
        {
            // The formatted text is the source of truth. This getter throws while FormattedText is
            // null.
            get { return FormattedText.IsVertical; }
            set
            {
                // The second test also catches the case where the formatted text was changed
                // directly and now differs from the cached flag.
                if (value != _isVertical || value != FormattedText.IsVertical)
                {
                    _isVertical = value;

                    // Changes are suppressed while the inner text is updated, so only the single
                    // IsVertical change below is raised.
                    IgnoreChanges = true;
                    FormattedText.IsVertical = value;
                    IgnoreChanges = false;

                    OnContentChanged(null, IS_VERTICAL);
                }
            }
        }

        #endregion

        #region OVERRIDES

        /// <summary>
        /// Returns new instance of the given label object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            DYMOFormattedText newText = (DYMOFormattedText)FormattedText.Clone();
            ObjectLayout newLayout = (ObjectLayout)Layout.Clone();

            TextObject textObject = new TextObject(Name, newText, newLayout);
            // IsCloning is raised again after the constructor, because the constructor sets it
            // from its default false argument, and it stays raised until CloneHelper has copied
            // the layout.
            textObject.IsCloning = true;
            // Setting IsVertical on the copy also updates the cloned text's flag.
            textObject.IsVertical = IsVertical;

            CloneHelper(textObject);
            textObject.IsCloning = false;

            return textObject;
        }

        /// <summary>
        /// Sets the source of the column used in mapping
        /// </summary>
        /// <param name="dataTable">External data table</param>
        /// <param name="rowIndex">Data row index</param>
        public void MapData(DataTable dataTable, int rowIndex)
        {
            foreach (DataMappingTextSpan span in FormattedText.AllTextSpans.OfType<DataMappingTextSpan>())
            {
                span.UpdateText(dataTable, rowIndex);
            }
        }

        /// <summary>
        /// Gets the mapped columns in the label object.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetMappedColumns()
        {
            return FormattedText.AllTextSpans.OfType<DataMappingTextSpan>().Select(p => p.ColumnName).Distinct();
        }

        public void AddMapping(string columnName)
        {
            try
            {
                DataMappingTextSpan mapping = new DataMappingTextSpan(columnName, ETextFitMode.None);
                // Last() throws InvalidOperationException on text with no spans, and the catch
                // then makes the call do nothing.
                TextSpan lastSpan = FormattedText.AllTextSpans.Last();

                if (NeedSpaceAdded)
                {
                    // A space with the last span's font keeps a new field from running into the
                    // word before it.
                    TextSpan space = new TextSpan(" ", lastSpan.FontInformation.Clone() as FontInfo, lastSpan.FitMode);
                    FormattedText.AddTextSpanToLastLine(space);
                }

                // The new field takes its fit mode and a copy of its font from the last span, so
                // it looks like the text it follows.
                mapping.FitMode = lastSpan.FitMode;
                mapping.FontInformation = lastSpan.FontInformation.Clone() as FontInfo;

                FormattedText.AddTextSpanToLastLine(mapping);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private bool NeedSpaceAdded
        {
            get
            {
                // A space is needed after any mapped field, and after plain text that does not
                // already end with a space.
                bool result = true;

                TextSpan lastSpan = FormattedText.AllTextSpans.Last();
                if (!(lastSpan is DataMappingTextSpan) && lastSpan.Text.EndsWith(" "))
                {
                    return false;
                }

                return result;
            }
        }

        public void RemoveMapping(string columnName)
        {
            // ToArray takes a snapshot because RemoveSpan changes the span collection during the
            // loop.
            foreach (DataMappingTextSpan span in FormattedText.AllTextSpans.OfType<DataMappingTextSpan>().ToArray())
            {
                if (span.ColumnName == columnName)
                {
                    RemoveSpan(span);
                }
            }
        }

        public void ClearMappings()
        {
            foreach (DataMappingTextSpan span in FormattedText.AllTextSpans.OfType<DataMappingTextSpan>().ToArray())
            {
                RemoveSpan(span);
            }
        }

        private void RemoveSpan(DataMappingTextSpan span)
        {
            // Removing the last remaining span would leave no spans, so a space is added first to
            // keep at least one span and its font.
            if (FormattedText.AllTextSpans.Count == 1)
            {
                TextSpan temp = new TextSpan(" ", FormattedText.AllTextSpans[0].FontInformation.Clone() as FontInfo, FitMode);
                FormattedText.LineTextSpans[0].TextSpans.Add(temp);
            }

            FormattedText.RemoveSpan(span);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            TextObject other = obj as TextObject;

            bool result = base.Equals(obj);

            if (other != null)
            {
                if (result)
                {
                    // IsVertical reads through FormattedText, so this line throws when
                    // FormattedText is null.
                    if (!FormattedText.Equals(other.FormattedText) || IsVertical != other.IsVertical)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Only base state feeds the hash, so equal objects still hash alike.
            return base.GetHashCode();
        }
        #endregion

        #region XML_SERIALIZATION

        /// <summary>
        /// Writes the properties.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void WriteProperties(XmlWriter writer)
        {
            // The write order must match the read order in ReadProperties: horizontal alignment,
            // vertical alignment, fit mode, vertical flag, then the text.
            base.WriteProperties(writer);

            // I need to serialize HorizontalAlignment, VerticalAlignment, FitMode, IsVertical, FormattedText
            writer.WriteElementString(HORIZONTAL_ALIGNMENT, HorizontalAlignment.ToString());
            writer.WriteElementString(VERTICAL_ALIGNMENT, VerticalAlignment.ToString());
            writer.WriteElementString(FIT_MODE, FitMode.ToString());
            writer.WriteElementString(IS_VERTICAL, IsVertical.ToString());

            FormattedText.Serialize(writer);
        }

        /// <summary>
        /// Reads the properties.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);

            // I need to deserialize HorizontalAlignment, VerticalAlignment, FitMode, IsVertical, FormattedText
            EHorizAlignment hAlign = (EHorizAlignment)Enum.Parse(typeof(EHorizAlignment), reader.ReadElementContentAsString());
            EVertAlignment vAlign = (EVertAlignment)Enum.Parse(typeof(EVertAlignment), reader.ReadElementContentAsString());
            ETextFitMode fitMode = (ETextFitMode)Enum.Parse(typeof(ETextFitMode), reader.ReadElementContentAsString());
            bool isVertical = bool.Parse(reader.ReadElementContentAsString());

            // A new text object is assigned before deserializing, so the change handler is hooked
            // on the instance being filled.
            FormattedText = new DYMOFormattedText();
            FormattedText.Deserialize(reader);

            // The alignment, fit mode and vertical flag are applied after the text is loaded,
            // because their setters do nothing without formatted text.
            HorizontalAlignment = hAlign;
            VerticalAlignment = vAlign;
            FitMode = fitMode;
            IsVertical = isVertical;
        }
        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Hooks the change events.
        /// </summary>
        private void HookChangeEvents()
        {
            // Any property change refreshes the auto-fit font size for the current layout.
            PropertyChanged += TextObject_PropertyChanged;
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void TextObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipped while cloning for the same reason as OnSizeChanged.
            if ((FormattedText != null) && (Layout != null) && (Layout.Size != null) && (!IsCloning))
            {
                FormattedText.UpdateAutoFitFontSize(Layout.Size);
            }
        }

        /// <summary>
        /// Has the font color changed.
        /// </summary>
        /// <param name="e">The e.</param>
        private bool IsFontColorChanged(LabelObjectContentChangedEventArgs e)
        {
            bool result = false;

            // The font colour change comes two levels deep: the text object's event wraps the
            // formatted text's event, which wraps the span's event.
            if (e.InnerEventArgs != null && e.InnerEventArgs.InnerEventArgs != null)
            {
                TextSpanChangedEventArgs spanChangedArgs = e.InnerEventArgs.InnerEventArgs as TextSpanChangedEventArgs;
                if (e.PropertyName == "FormattedText" && spanChangedArgs != null && spanChangedArgs.Change == ETextSpanChange.FontColor)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the validation.
        /// </summary>
        /// <returns></returns>
        private bool CheckValidation()
        {
            bool result = true;

            // Missing or empty content counts as valid, because there is nothing that could
            // overflow.
            if (this.Layout == null || this.FormattedText.LineTextSpans == null)
            {
                return result;
            }

            if (this.FormattedText.LineTextSpans.Count <= 0)
            {
                return result;
            }

            if (this.FormattedText.AllTextSpans.Count <= 0)
            {
                return result;
            }

            if (String.IsNullOrEmpty(this.FormattedText.ToString()))
            {
                return result;
            }

            // Performance improvement - SHRINK means that our text will be always fit to the size of the label.
            if (this.FitMode != ETextFitMode.None)
            {
                // Any fit mode other than None scales the text to the box, so the costly
                // measurement is skipped.
                return result;
            }

            DYMOSize maximumSize = new DYMOSize(
                this.Layout.Size.Width - Margin.Left - Margin.Right,
                this.Layout.Size.Height - Margin.Top - Margin.Bottom);

            // For a quarter-turn rotation the text runs across the other axis, so width and height
            // are swapped. For example, a 2 x 0.5 inch box is measured as 0.5 x 2 inch.
            if (this.Rotation == ERotation.Rotation90 || this.Rotation == ERotation.Rotation270)
            {
                maximumSize = new DYMOSize(maximumSize.Height, maximumSize.Width);
            }

            // DoesTextFit works in points, at 72 per inch.
            DYMOSize maxSizePoints = maximumSize.ToPointFromInches();

            return FontHelper.DoesTextFit(this.FormattedText, maxSizePoints);
        }

        #endregion
    }
}
