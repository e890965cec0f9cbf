/*
 * Represents one line of text as an ordered collection of TextSpan objects and funnels every
 * change in it into LineTextSpanChanged. The collection's CollectionChanged handler subscribes to
 * spans as they are added and unsubscribes from spans as they are removed, then reports the edit
 * as a Text change. In this way, edits to a span and edits to the list both reach the line's
 * listeners. SplitIntoLines and Clone build new lines from clones of the spans and leave this line
 * untouched. Serialize and Deserialize write and read a LineTextSpan element whose children are
 * spans, and the element name of each child chooses its span class.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// One line of formatted text: the text spans it holds, in order.
    /// </summary>
    public class LineTextSpan : IDYMOXMLSerializable, IDYMOCloneable
    {
        /// <summary>
        /// The split marker is a line feed only, so "a\r\nb" splits into "a\r" and "b".
        /// </summary>
        public const string CRLF = "\n";
        public const string LINETEXTSPAN = "LineTextSpan";

        private ETextFitMode _fitMode;

        public event EventHandler<TextSpanChangedEventArgs> LineTextSpanChanged;

        /// <summary>
        /// The handler is attached before any span is added, so spans added by the other
        /// constructors are already subscribed.
        /// </summary>
        public LineTextSpan()
        {
            TextSpans = new EnumerableCollection<TextSpan>();
            TextSpans.CollectionChanged += OnTextSpansChanged;
        }

        /// <summary>
        /// Sets the field and not the property; there are no spans yet to push the mode onto.
        /// </summary>
        public LineTextSpan(ETextFitMode fitMode) : this()
        {
            _fitMode = fitMode;
        }

        public LineTextSpan(string text, FontInfo fontInfo) : this(new TextSpan(text, fontInfo))
        {
        }

        /// <summary>
        /// The line takes its fit mode from the span it starts with.
        /// </summary>
        public LineTextSpan(TextSpan span) : this(span.FitMode)
        {
            TextSpans.Add(span);
        }

        public EnumerableCollection<TextSpan> TextSpans { get; private set; }

        /// <summary>
        /// Returns null when the line holds no spans.
        /// </summary>
        public TextSpan FirstSpan => TextSpans.FirstOrDefault();

        /// <summary>
        /// Joins the span texts with no separator; an empty line gives "".
        /// </summary>
        public string Text => string.Concat(TextSpans.Select(s => s.Text));

        /// <summary> True when the line may be split at new lines its text holds. </summary>
        public bool IsSplit => true;

        public ETextFitMode FitMode
        {
            get { return _fitMode; }
            // There is no equality check and no event here; the new mode is stored and then set on
            // every current span.
            set
            {
                _fitMode = value;
                foreach (var span in TextSpans)
                    span.FitMode = value;
            }
        }

        /// <summary> True when a span other than a data mapping holds a new line. </summary>
        public bool ContainsNewLinesInNonMappings()
        {
            // Mapped spans are skipped, so a plain span "A" followed by a mapping "x\ny" gives
            // false.
            return TextSpans.Any(s => !(s is DataMappingTextSpan) && s.Text.Contains(CRLF));
        }

        /// <summary> Splits the line at the new lines of its spans (of mapped spans too when includeMappings). </summary>
        public IEnumerable<LineTextSpan> SplitIntoLines(bool includeMappings)
        {
            // The result always holds at least one line, even when there are no spans.
            var lines = new List<LineTextSpan>();
            var current = new LineTextSpan(FitMode);
            lines.Add(current);
            foreach (var span in TextSpans)
            {
                // && binds before ||, so a span is copied whole when it is a mapping that is
                // excluded, or when its text has no line feed.
                if (span is DataMappingTextSpan && !includeMappings || !span.Text.Contains(CRLF))
                {
                    current.TextSpans.Add((TextSpan)span.Clone());
                    continue;
                }
                // Example: spans "ab\ncd" and "ef" give the parts "ab" and "cd". These become line
                // one "ab" and line two "cd", and "ef" then joins line two to make "cdef". A
                // trailing line feed adds an empty span on a new line.
                var parts = span.Text.Split(new[] { CRLF }, StringSplitOptions.None);
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i > 0)
                    {
                        current = new LineTextSpan(FitMode);
                        lines.Add(current);
                    }
                    // Each piece is a clone of the whole span with only its text replaced, so the
                    // font and other settings carry over.
                    var part = (TextSpan)span.Clone();
                    part.Text = parts[i];
                    current.TextSpans.Add(part);
                }
            }
            return lines;
        }

        /// <summary>
        /// Moves the subscription from removed spans to added ones, then reports the list edit as a
        /// Text change.
        /// </summary>
        private void OnTextSpansChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.OldItems != null)
                foreach (TextSpan span in args.OldItems)
                    span.TextSpanChanged -= OnTextSpanChanged;
            if (args.NewItems != null)
                foreach (TextSpan span in args.NewItems)
                    span.TextSpanChanged += OnTextSpanChanged;
            OnTextSpanChanged(this, new TextSpanChangedEventArgs(ETextSpanChange.Text));
        }

        private void OnTextSpanChanged(object sender, TextSpanChangedEventArgs args)
        {
            LineTextSpanChanged?.Invoke(this, args);
        }

        /// <summary> Equal when both lines hold equal spans in the same order. </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LineTextSpan;
            // The span comparison is left to EnumerableCollection's Equals; fit mode is not
            // compared.
            return other != null && TextSpans.Equals(other.TextSpans);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public object Clone()
        {
            // Deep copy of the spans through their Clone; no event subscribers are carried over.
            var line = new LineTextSpan(FitMode);
            foreach (var span in TextSpans)
                line.TextSpans.Add((TextSpan)span.Clone());
            return line;
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(LINETEXTSPAN);
            foreach (var span in TextSpans)
                span.Serialize(writer);
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            // IsEmptyElement must be read before ReadStartElement moves past the element; an empty
            // element has no end tag, so the method returns early rather than call ReadEndElement.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement(LINETEXTSPAN);
            if (empty)
                return;
            // MoveToContent skips whitespace and comments; the loop stops at the LineTextSpan end
            // tag.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                // Any element name other than the two known span names is read as a plain
                // TextSpan.
                TextSpan span = reader.Name == FixedTextSpan.FIXEDTEXTSPAN ? new FixedTextSpan()
                    : reader.Name == DataMappingTextSpan.DATAMAPPINGTEXTSPAN ? new DataMappingTextSpan()
                    : new TextSpan();
                span.Deserialize(reader);
                TextSpans.Add(span);
            }
            reader.ReadEndElement();
        }
    }
}
