using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;




namespace DYMO.LabelAPI
{
    /// <summary>
    ///  Base object for a pre/post style text control: (ie. Counter object).
    ///  Pre (Content) Post
    /// </summary>
    public abstract class BasePrePostTextObject : TextObject
    {
        /// <summary>
        /// Constants
        /// </summary>
        private const string PREFIX = "Prefix";
        /// <summary>
        /// Prefix and postfix are written after all TextObject properties, in this order.
        /// </summary>
        private const string POSTFIX = "Postfix";

        /// <summary>
        /// Get the text of the Content Span.
        /// </summary>
        /// <returns></returns>
        protected abstract String GetText();

        /// <summary>
        /// Gets or sets the prefix text property.
        /// </summary>
        public virtual String Prefix
        {
            get { return PrefixSpan.Text; }
            set
            {
                // Strip out the new lines.
                String s = StripNewLines(value);

                // Comparison happens after stripping, so a value that differs only by line breaks
                // is treated as unchanged.
                if (!s.Equals(Prefix))
                {
                    PrefixSpan.Text = s;
                    UpdateText();
                }
                // A content change is raised even when the text did not change.
                OnContentChanged(null, PREFIX);
            }
        }

        /// <summary>
        /// The real underlying span for the prefix.
        /// </summary>
        public TextSpan PrefixSpan
        {
            // The span layout is [0] prefix, [1] generated content, [2] postfix. This getter
            // assumes at least one span exists.
            get { return FormattedText.AllTextSpans[0]; }
        }

        /// <summary>
        /// Gets or sets the postfix text property.
        /// </summary>
        public virtual String Postfix
        {
            get { return PostfixSpan.Text; }
            set
            {
                // Strip out the new lines.
                String s = StripNewLines(value);

                if (!s.Equals(Postfix))
                {
                    PostfixSpan.Text = s;
                    UpdateText();
                }
                OnContentChanged(null, POSTFIX);
            }
        }

        /// <summary>
        /// The actual postfix span backer.
        /// </summary>
        public TextSpan PostfixSpan
        {
            get
            {
                if (FormattedText.AllTextSpans.Count > 2)
                {
                    return FormattedText.AllTextSpans[2];
                }
                else
                {
                    // With fewer than three spans a new detached span is returned. Text written
                    // through it is not kept.
                    return new TextSpan();
                }

            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public BasePrePostTextObject() { }

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="layout"></param>
        /// <param name="isCloning"></param>
        public BasePrePostTextObject(string name, ObjectLayout layout, bool isCloning = false)
        {
            IsCloning = isCloning;
            Name = name;
            // Layout is set before FormattedText exists, so size handling in subclasses cannot
            // rely on the spans here.
            Layout = layout;
            TextSpan t1 = new TextSpan(string.Empty, new FontInfo(DYMOSystemFonts.Instance.DefaultFontFamilyName, 35, new DYMOSolidColorBrush(DYMOColor.LabelBlack)), ETextFitMode.None);
            // The middle span is a FixedTextSpan; it holds the text produced by GetText.
            FixedTextSpan t2 = new FixedTextSpan(string.Empty, new FontInfo(DYMOSystemFonts.Instance.DefaultFontFamilyName, 35, new DYMOSolidColorBrush(DYMOColor.LabelBlack)), ETextFitMode.None);
            TextSpan t3 = new TextSpan(string.Empty, new FontInfo(DYMOSystemFonts.Instance.DefaultFontFamilyName, 35, new DYMOSolidColorBrush(DYMOColor.LabelBlack)), ETextFitMode.None);
            FormattedText = new DYMOFormattedText();
            FormattedText.LineTextSpans.Add(new LineTextSpan());
            FormattedText.LineTextSpans.First().TextSpans.Add(t1);
            FormattedText.LineTextSpans.First().TextSpans.Add(t2);
            FormattedText.LineTextSpans.First().TextSpans.Add(t3);
            FitMode = ETextFitMode.AlwaysFit;
            // Fills the middle span once the three spans exist.
            UpdateText();

            // Subscribed last, so property changes made during construction do not reach the
            // handler.
            base.PropertyChanged += BasePrePostTextObject_PropertyChanged;
        }

        /// <summary>
        /// When the formatted text change, update he prefix and postfix fields accordingly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BasePrePostTextObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == DYMOFormattedText.FORMATTEDTEXT)
            {
                SetPrePostFromSpans();
            }
        }

        /// <summary>
        /// Updates the Prefix and Postfix property from the main text span.
        /// </summary>
        protected void UpdateText()
        {
            // Skipped while writing so the middle span is not regenerated mid-serialization.
            if (InSerialization)
            {
                return;
            }

            // Only the middle span is rewritten. The prefix and postfix spans are never touched
            // here.
            if (FormattedText.LineTextSpans.First().TextSpans.Count > 1)
            {
                FormattedText.LineTextSpans.First().TextSpans[1].Text = GetText();
            }

            OnPropertyChanged(PREFIX);
            OnPropertyChanged(POSTFIX);

        }

        /// <summary>
        /// Strips out any new lines (\n and \r)
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private String StripNewLines(String s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return String.Empty;
            }
            // Only the exact Environment.NewLine sequence is removed. Example: where it is "\r\n",
            // "A\r\nB" becomes "AB", but a lone "\n" stays. Null or empty input becomes
            // String.Empty.
            return s.Replace(Environment.NewLine, "");
        }

        /// <summary>
        /// Sets the values of the pre/post prior to chaning the main text. (Timing issue!)
        /// </summary>
        public void SetPrePostFromSpans()
        {
            OnPropertyChanged(PREFIX);
            OnPropertyChanged(POSTFIX);
        }

        /// <summary>
        /// Renders the pre and post text.
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="size"></param>
        public override void Render(IDrawingContext dc, DYMOSize size)
        {
            // The middle span is regenerated on every render, so it reflects the latest GetText
            // value.
            UpdateText();
            base.Render(dc, size);
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        /// <param name="other"></param>
        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);

            // Throws InvalidCastException if other is not a BasePrePostTextObject.
            BasePrePostTextObject pre = (BasePrePostTextObject)other;
            pre.Prefix = Prefix;
            pre.Postfix = Postfix;
        }

        /// <summary>
        /// Tests equality.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            BasePrePostTextObject other = obj as BasePrePostTextObject;
            // When obj is not a BasePrePostTextObject, the base comparison alone decides.
            bool equal = base.Equals(obj);

            if (other != null)
            {
                // Prefix/Postfix
                if (equal)
                {
                    if (!Prefix.Equals(other.Prefix) || !Postfix.Equals(other.Postfix))
                    {
                        equal = false;
                    }
                }
            }
            return equal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Used to freeze the textspand during serialization.
        /// </summary>
        protected bool InSerialization { get; set; }

        #region XmlSerialization

        /// <summary>
        /// Writes the prefix and postfix after the base properties.
        /// </summary>
        /// <param name="writer"></param>
        protected override void WriteProperties(XmlWriter writer)
        {
            // Raised for the whole write so UpdateText leaves the spans as they are.
            InSerialization = true;
            base.WriteProperties(writer);
            writer.WriteElementString(PREFIX, Prefix.ToString());
            writer.WriteElementString(POSTFIX, Postfix.ToString());
            InSerialization = false;
        }

        /// <summary>
        /// Adds the children of the span collection.  Move the MIDDLE span to element 1.
        /// </summary>
        /// <param name="reader"></param>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // The prefix and postfix values read here are applied only in the single-span case
            // below. Otherwise the spans read with the formatted text are kept.
            string prefix = reader.ReadElementContentAsString();
            string postfix = reader.ReadElementContentAsString();

            // 1.  Copy the existing span and insert the prefix and postfix.
            if (FormattedText.FirstLineTextSpans.TextSpans.Count == 1)
            {
                // Cloning the single span gives prefix and postfix the same formatting as the
                // content.
                TextSpan pre = FormattedText.FirstLineTextSpans.FirstSpan.Clone() as TextSpan;
                TextSpan post = FormattedText.FirstLineTextSpans.FirstSpan.Clone() as TextSpan;
                pre.Text = prefix;
                post.Text = postfix;

                FormattedText.FirstLineTextSpans.TextSpans.Insert(0, pre);
                FormattedText.FirstLineTextSpans.TextSpans.Add(post);
            }

            // 2.  For date time.  Take care of the fixed spans
            if (this is DateTimeObject && FormattedText.AllTextSpans.Count > 0 && !(FormattedText.AllTextSpans[1] is FixedTextSpan))
            {
                // 3.  Move the middle span to position 1.
                TextSpan current = FormattedText.AllTextSpans[1];
                // Example: [pre, mid, post] becomes [pre, fixed, mid, post] after the insert, then
                // [pre, fixed, post] after removing index 2.
                FixedTextSpan fix = new FixedTextSpan(current.Text, current.FontInformation, current.FitMode);
                FormattedText.FirstLineTextSpans.TextSpans.Insert(1, fix);

                // 4.  Remove the second instance.
                FormattedText.FirstLineTextSpans.TextSpans.RemoveAt(2);
            }
        }

        #endregion //serialization
    }
}
