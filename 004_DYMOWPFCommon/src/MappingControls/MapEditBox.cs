/*
 * Edits a data mapping as one rich-text paragraph of text runs, line breaks and embedded
 * StaticElement controls for fields and spaces. MappedItems converts between that paragraph and a
 * list of DataMappingItem, and setting it rebuilds the paragraph, reapplies the displayed record
 * and raises ContentChanged. DisplayMode and DisplayedRecord pass through UpdateStaticElement, so
 * each field element shows either its field name or the current record's value. The Space key
 * inserts a SpaceStaticElement instead of a character. Copy stores the copied XAML and the
 * selected elements, so a later paste of that same XAML can rebuild the elements. ContentChanged
 * raised while nobody listens is counted and replayed later by UpdatePendingContentChangedEvents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MappingControls
{
    /// <summary>
    /// What the static elements show: their field names or the values of the current record.
    /// </summary>
    public enum DisplayMode
    {
        Fields,
        Values
    }

    public class MapEditBox : RichTextBox
    {
        /// <summary>
        /// Defaults to Fields. A change reapplies the current DisplayedRecord in the new mode, so
        /// field elements switch between names and values.
        /// </summary>
        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
         "DisplayMode", typeof(DisplayMode), typeof(MapEditBox), new PropertyMetadata(DisplayMode.Fields, DisplayModeChanged));

        /// <summary>
        /// A change pushes each pair into the field elements whose FieldName equals the key. A null
        /// new value is ignored by the callback, so elements keep their last content.
        /// </summary>
        public static readonly DependencyProperty DisplayedRecordProperty = DependencyProperty.Register(
            "DisplayedRecord", typeof(IEnumerable<KeyValuePair<string, string>>), typeof(MapEditBox),
            new PropertyMetadata(new List<KeyValuePair<string, string>>(), DisplayedRecordChanged));

        // The label mapping controls of DYMO.WPFCommon bind these: the font of the label object
        // the box maps, and whether the box holds any item / any data field.
        public static readonly DependencyProperty CurrentFontInfoProperty = DependencyProperty.Register(
            "CurrentFontInfo", typeof(DYMO.CALROREX.Runtime.FontInfo), typeof(MapEditBox));

        /// <summary>
        /// Nullable, and two-way by default. RefreshText writes it on every TextChanged: true when
        /// MappedItems reads at least one item.
        /// </summary>
        public static readonly DependencyProperty ContainsDataProperty = DependencyProperty.Register(
            "ContainsData", typeof(bool?), typeof(MapEditBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Also written by RefreshText on every TextChanged: true only when at least one mapped
        /// item is a DataMappingFieldItem.
        /// </summary>
        public static readonly DependencyProperty ContainsFieldDataProperty = DependencyProperty.Register(
            "ContainsFieldData", typeof(bool?), typeof(MapEditBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Static elements found in the selection at the last copy, each stored with its inline
        /// index. RestoreInlineElements reads these on paste.
        /// </summary>
        private List<SelectedStaticInline> _selectedElements = new List<SelectedStaticInline>();
        /// <summary>
        /// The XAML that the last copy put on the data object, or null if there was none. A paste
        /// restores elements only when its XAML equals this string exactly.
        /// </summary>
        private string _copiedXaml;

        public MapEditBox()
        {
            // Zero padding and MaxHeight line stacking keep the embedded element controls flush in
            // the lines they sit in.
            Document.PagePadding = new Thickness(0);
            Document.LineStackingStrategy = LineStackingStrategy.MaxHeight;
            Document.TextAlignment = TextAlignment.Left;
            // The page is fixed at 1024 units wide, so lines wrap only beyond that width.
            Document.PageWidth = 1024;
            // Return never splits the paragraph; OnPreviewKeyDown inserts a LineBreak inside the
            // first paragraph instead.
            AcceptsReturn = false;
            IsUndoEnabled = false;
            // Registered with handledEventsToo set to true, so these handlers run even after
            // another handler has marked the event handled.
            AddHandler(DataObject.PastingEvent, new DataObjectPastingEventHandler(OnPaste), true);
            AddHandler(DataObject.CopyingEvent, new DataObjectCopyingEventHandler(OnCopy), true);
            // Every text change recomputes ContainsData and ContainsFieldData.
            TextChanged += (s, e) => RefreshText();
        }

        public DYMO.CALROREX.Runtime.FontInfo CurrentFontInfo
        {
            get { return (DYMO.CALROREX.Runtime.FontInfo)GetValue(CurrentFontInfoProperty); }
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
        /// The plain text of the content.
        /// </summary>
        public string Text
        {
            get { return new TextRange(Document.ContentStart, Document.ContentEnd).Text; }
        }

        /// <summary>
        /// Updates ContainsData and ContainsFieldData from the content.
        /// </summary>
        public void RefreshText()
        {
            // Reads through the MappedItems getter, so an empty box (one empty Run) gives
            // ContainsData false. For the text "a b" alone, ContainsData is true and
            // ContainsFieldData is false.
            List<DataMappingItem> items = new List<DataMappingItem>(MappedItems);
            ContainsData = items.Count > 0;
            ContainsFieldData = items.Exists(i => i is DataMappingFieldItem);
        }

        /// <summary>
        /// Lets go of the bindings before the box is removed, so they no longer write back.
        /// </summary>
        public void PrepareForDeletion()
        {
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
        }

        public DisplayMode DisplayMode
        {
            get { return (DisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        static void DisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MapEditBox ctrl = d as MapEditBox;
            // Uses the new mode from the event args, because the callback is the point where the
            // property change is applied.
            UpdateRecords(ctrl, ctrl.DisplayedRecord, (DisplayMode)e.NewValue);
        }

        public IEnumerable<KeyValuePair<string, string>> DisplayedRecord
        {
            get { return (IEnumerable<KeyValuePair<string, string>>)GetValue(DisplayedRecordProperty); }
            set { SetValue(DisplayedRecordProperty, value); }
        }

        static void DisplayedRecordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MapEditBox ctrl = d as MapEditBox;
            IEnumerable<KeyValuePair<string, string>> records = e.NewValue as IEnumerable<KeyValuePair<string, string>>;
            if (records != null)
            {
                // A null record is skipped, so clearing DisplayedRecord leaves the elements
                // showing what they last showed.
                UpdateRecords(ctrl, records, ctrl.DisplayMode);
            }
        }

        /// <summary>
        /// For each pair, every element with that field name gets the key in Fields mode or the
        /// value otherwise. For example, ("Name", "Ann") shows "Name" or "Ann". A pair with no
        /// matching element changes nothing, but each pair still raises ContentChanged through
        /// UpdateStaticElement.
        /// </summary>
        static void UpdateRecords(MapEditBox ctrl, IEnumerable<KeyValuePair<string, string>> records, DisplayMode mode)
        {
            if (records == null)
                return;
            foreach (KeyValuePair<string, string> item in records)
            {
                ctrl.UpdateStaticElement(item.Key, (mode == DisplayMode.Fields) ? item.Key : item.Value);
            }
        }

        /// <summary>
        /// Instance form, used after content edits so that newly added field elements show the
        /// current record in the current mode.
        /// </summary>
        private void UpdateRecords()
        {
            if (DisplayedRecord == null)
                return;
            foreach (KeyValuePair<string, string> item in DisplayedRecord)
            {
                UpdateStaticElement(item.Key, (DisplayMode == DisplayMode.Fields) ? item.Key : item.Value);
            }
        }

        /// <summary>
        /// Always returns the first block as a paragraph. The getter can change the document: if
        /// the first block is something else, all blocks are cleared and a new paragraph is added.
        /// Blocks after the first are never read.
        /// </summary>
        public Paragraph FirstParagraph
        {
            get
            {
                if (Document.Blocks.Count > 0)
                {
                    Block block = Document.Blocks.FirstBlock;
                    if (block is Paragraph)
                    {
                        return block as Paragraph;                        
                    }
                    Document.Blocks.Clear();
                }

                Paragraph item = new Paragraph();
                // The new paragraph holds one empty Run, which MappedItems skips, so a fresh
                // paragraph reads as no items.
                item.Inlines.Add(new Run());
                Document.Blocks.Add(item);
                return item;
            }
        }

        /// <summary>
        /// Builds a new collection on each read. It holds the StaticElement children of the first
        /// paragraph's inline containers in document order, space elements included, and skips
        /// other inlines.
        /// </summary>
        public ElementsCollection Elements
        {
            get
            {
                ElementsCollection collection = new ElementsCollection();
                Paragraph parag = FirstParagraph;
                foreach (Inline inline in parag.Inlines)
                {
                    if (inline is InlineUIContainer)
                    {
                        StaticElement element = (inline as InlineUIContainer).Child as StaticElement;
                        if (element != null)
                        {
                            collection.Add(element);
                        }
                    }
                }
                return collection;
            }
        }

        public IEnumerable<DataMappingItem> MappedItems
        {
            // Reading is lossy. Each space element becomes its own single-space text item, so "a
            // b" reads back as three text items: "a", " ", "b". An empty Run (as in an empty box)
            // gives no item, so an empty box reads as no items.
            get
            {
                // Other inline kinds, such as spans, and empty Runs produce no item.
                Paragraph parag = FirstParagraph;
                
                if (parag != null)
                {
                    List<DataMappingItem> items = new List<DataMappingItem>();
                    foreach(Inline inline in parag.Inlines)
                    {
                        if (inline is InlineUIContainer)
                        {
                            StaticElement element = (inline as InlineUIContainer).Child as StaticElement;
                            if (element != null)
                            {
                                if (element is SpaceStaticElement)
                                {
                                    // A space element reads back as a one-space text item, never
                                    // merged with the text around it.
                                    items.Add(new DataMappingTextItem(new DYMO.CALROREX.Runtime.TextData(" ")));
                                }
                                else
                                {
                                    // Every other static element contributes its own MappingItem.
                                    items.Add(element.MappingItem);
                                }
                            }
                        }
                        else 
                        if (inline is LineBreak)
                        {
                            items.Add(new DataMappingNewLineItem());
                        }
                        else
                        if (inline is Run && (inline as Run).Text.Length > 0)
                        {
                            Run textRun = inline as Run;
                            DYMO.CALROREX.Runtime.TextData textData = new DYMO.CALROREX.Runtime.TextData(textRun.Text);
                            items.Add(new DataMappingTextItem(textData));
                        }
                    }
                    return items;
                }
                return null;
            }
            set
            {
                Paragraph parag = FirstParagraph;
                if (parag != null)
                {
                    // BeginChange groups the whole rebuild into one change block. The finally
                    // closes it even when a null value returns early, and in that case the
                    // paragraph is left empty and no ContentChanged is raised.
                    BeginChange();
                    try
                    {
                        parag.Inlines.Clear();
                        if (value == null)
                            return;
                        foreach (var item in value)
                        {
                            if (item is DataMappingFieldItem)
                            {
                                // Each field becomes a StaticElement appended at the end, and
                                // AddStaticElement raises ContentChanged for each one.
                                AddStaticElement(DataFieldToStatic(item as DataMappingFieldItem), false);
                            }
                            else
                            if (item is DataMappingNewLineItem)
                            {
                                parag.Inlines.Add(new LineBreak());
                            }
                            else
                            if (item is DataMappingTextItem)
                            {
                                // Splitting on spaces turns each space into a SpaceStaticElement
                                // between word Runs. "a b" gives Run a, space, Run b. "a  b"
                                // yields ["a","","b"], giving Run a, space, space, Run b. " x"
                                // gives a space then Run x. An empty string gives nothing.
                                string[] words = (item as DataMappingTextItem).Text.Text.Split(' ');
                                for (int i = 0; i < words.Length; i++)
                                {
                                    if (!string.IsNullOrEmpty(words[i]))
                                        parag.Inlines.Add(new Run(words[i]));
                                    if (i < words.Length - 1)
                                    {
                                        parag.Inlines.Add(CreateInline(new SpaceStaticElement()));
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        EndChange();
                    }
                    // Runs after the change block so that the new field elements show record
                    // values when in Values mode.
                    UpdateRecords();
                    OnContentChanged();
                }
            }
        }

        public event EventHandler ContentChanged;

        /// <summary>
        /// Raises ContentChanged when there is a subscriber. Otherwise it counts the missed event,
        /// so UpdatePendingContentChangedEvents can replay it later.
        /// </summary>
        private void OnContentChanged()
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, new EventArgs());
                _pendingContentChangedEvents = 0;
            }
            else
            {
                _pendingContentChangedEvents++;
            }
        }

        /// <summary>
        /// The number of ContentChanged events raised while there was no subscriber. It is reset to
        /// zero whenever the event is actually raised.
        /// </summary>
        private int _pendingContentChangedEvents = 0;
        /// <summary>
        /// Raises one event however many are pending: three pending events give one ContentChanged,
        /// and the counter goes back to zero.
        /// </summary>
        public void UpdatePendingContentChangedEvents()
        {
            if (_pendingContentChangedEvents > 0 && ContentChanged != null)
            {
                ContentChanged(this, new EventArgs());
                _pendingContentChangedEvents = 0;
            }
        }

        public void ClearContent()
        {
            Paragraph parag = FirstParagraph;
            if (parag != null)
            { 
                // Removes all inlines without adding an empty Run back, so the paragraph reads as
                // no items.
                parag.Inlines.Clear();
                OnContentChanged();
            }
        }

        /// <summary>
        /// Data starts as the field name, so the element shows its name until a record update
        /// replaces it. The style is copied only when the item has one; otherwise the element keeps
        /// its own default.
        /// </summary>
        private StaticElement DataFieldToStatic(DataMappingFieldItem fieldItem)
        {
            StaticElement el = new StaticElement();
            el.FieldName = fieldItem.FieldName;
            el.Data = fieldItem.FieldName;
            if (fieldItem.FieldStyle != null)
            {
                el.TextStyle = fieldItem.FieldStyle;
            }
            return el;
        }

        /// <summary>
        /// Appends at the end of the paragraph wherever the caret is. Text goes in as one Run
        /// without splitting on spaces, unlike the MappedItems setter. Only field items raise
        /// ContentChanged, through AddStaticElement.
        /// </summary>
        public void AddMappingItem(IDataMappingItem item)
        {
            Paragraph parag = FirstParagraph;

            if (parag == null)
                return;

            if (item is DataMappingFieldItem)
            {
                AddStaticElement(DataFieldToStatic(item as DataMappingFieldItem), false);
            }
            else
            if (item is DataMappingNewLineItem)
            {
                parag.Inlines.Add(new LineBreak());
            }
            else
            if (item is DataMappingTextItem)
            {
                Run run = new Run((item as DataMappingTextItem).Text.Text);
                parag.Inlines.Add(run);
            }
            UpdateRecords();
        }

        /// <summary>
        /// Fields and line breaks go in at the caret, but text items are appended at the end of the
        /// paragraph.
        /// </summary>
        public void InsertMappingItem(IDataMappingItem item)
        {
            Paragraph parag = FirstParagraph;

            if (parag == null)
                return;

            if (item is DataMappingFieldItem)
            {
                InsertStaticElement(DataFieldToStatic(item as DataMappingFieldItem));
            }
            else
            if (item is DataMappingNewLineItem)
            {
                InsertLineBreak();
            }
            else
            if (item is DataMappingTextItem)
            {
                Run run = new Run((item as DataMappingTextItem).Text.Text);
                parag.Inlines.Add(run);
            }
            UpdateRecords();
        }

        /// <summary>
        /// Wraps one inline container in a new paragraph for a document that has no blocks.
        /// </summary>
        Paragraph AddParagraph(InlineUIContainer inline)
        {
            return new Paragraph
                   {
                       Inlines =
                           {
                               inline
                           }
                   };
        }

        /// <summary>
        /// With newLine set, a LineBreak goes before the element only when the paragraph already
        /// holds a static element. On a box holding only text, no break is added.
        /// </summary>
        public void AddStaticElement(StaticElement element, bool newLine)
        {
            InlineUIContainer newInline = CreateInline(element);

            // With no blocks, the inline is placed in a new paragraph of its own instead of going
            // through FirstParagraph.
            if (Document.Blocks.Count == 0)
            {
                Document.Blocks.Add(AddParagraph(newInline));
            }
            else
            {
                Paragraph parag = FirstParagraph;
                if (parag != null)
                {
                    if (newLine && Elements.Count > 0)
                    {
                        parag.Inlines.Add(new LineBreak());
                    }
                    parag.Inlines.Add(newInline);
                }
            }
            OnContentChanged();
        }

        public void UpdateStaticElement(string fieldName, string content)
        {
            // Matches on both element type and field name. Every match is updated, so duplicate
            // fields all show the same content.
            List<IMapElement> list = Elements.FindAll(elm => (elm.ElementType == MapElementType.StaticElement) && ((elm as StaticElement).FieldName == fieldName));
            foreach (IMapElement item in list)
            {
                (item as StaticElement).UpdateContent(content);
            }
            // Raised even when no element matched.
            OnContentChanged();
        }

        /// <summary>
        /// Inserts at the first insertion position forward of the caret and moves the caret past
        /// the element. In an empty document the element goes into a new paragraph and the method
        /// returns without raising ContentChanged.
        /// </summary>
        public void InsertStaticElement(StaticElement element)
        {
            if (Document.Blocks.Count == 0)
            {
                Document.Blocks.Add(AddParagraph(CreateInline(element)));
                return;
            }
            Paragraph parag = FirstParagraph;
            if (parag != null)
            {
                // GetInsertionPosition moves the caret pointer to a place where content can
                // legally be inserted.
                TextPointer insertPosition = this.CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
                TextPointerContext ctx = insertPosition.GetPointerContext(LogicalDirection.Forward);
                if (ctx == TextPointerContext.Text)
                {
                    var inline = CreateInline(element, insertPosition);
                    CaretPosition = inline.ElementEnd;
                }
                else
                {
                    var inline = CreateInline(element, insertPosition);
                    CaretPosition = inline.ElementEnd;
                }
            }
            OnContentChanged();
        }

        /// <summary>
        /// Used for drops at a screen point. If the point lies below the bottom of the document's
        /// last character and the paragraph is not empty, a LineBreak is appended and the element
        /// starts a new last line. Otherwise it goes in at the text position nearest the point.
        /// </summary>
        public void InsertStaticElement(StaticElement element, Point insertPoint)
        {
            if (Document.Blocks.Count == 0)
            {
                Document.Blocks.Add(AddParagraph(CreateInline(element)));
                return;
            }
            Paragraph parag = FirstParagraph;
            if (parag != null)
            {
                // Passing true to GetPositionFromPoint snaps to the nearest text position, so a
                // point outside the text still yields a pointer.
                TextPointer insertPosition = GetPositionFromPoint(insertPoint, true);
                if ((insertPosition.DocumentEnd.GetCharacterRect(LogicalDirection.Forward).Bottom < insertPoint.Y) && (parag.Inlines.Count > 0))
                {
                    parag.Inlines.Add(new LineBreak());
                    InlineUIContainer inline = CreateInline(element);
                    parag.Inlines.Add(inline);
                    CaretPosition = inline.ElementEnd;
                }
                else
                {
                    var inline = CreateInline(element, insertPosition);
                    CaretPosition = inline.ElementEnd;
                }
            }
            OnContentChanged();
        }

        public void InsertField(IDataMappingFieldItem field, Point insertPoint)
        {
            // The element first shows the field name. UpdateRecords then swaps in the record value
            // when the box is in Values mode.
            StaticElement element = new StaticElement() { FieldName = field.FieldName };
            element.UpdateContent(field.FieldName);
            InsertStaticElement(element, insertPoint);
            UpdateRecords();
        }

        /// <summary>
        /// Puts the break at the caret and moves the caret after it. No ContentChanged is raised
        /// here.
        /// </summary>
        public void InsertLineBreak()
        {
            Paragraph parag = FirstParagraph;
            if (parag != null)
            {
                TextPointer insertPosition = CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
                var ctx = insertPosition.GetPointerContext(LogicalDirection.Forward);
                var lb = new LineBreak(insertPosition);
                CaretPosition = lb.ElementEnd;
            }
        }

        /// <summary>
        /// The text goes in as one Run, so any spaces stay characters inside that Run rather than
        /// becoming space elements. MappedItems reads it back as a single text item.
        /// </summary>
        public void InsertText(string text)
        {
            Paragraph parag = FirstParagraph;
            if (parag != null)
            {
                TextPointer insertPosition = CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
                var ctx = insertPosition.GetPointerContext(LogicalDirection.Forward);
                var textRun = new Run(text, insertPosition);
                CaretPosition = textRun.ElementEnd;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Before text, a LineBreak inline is placed at the position. Elsewhere, such as next
            // to an element or at the end, TextPointer.InsertLineBreak is used and an empty Run
            // after it takes the caret. The key is marked handled, so no new paragraph is created.
            if (e.Key == Key.Return)
            {
                TextPointer insertPosition = this.CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
                TextPointerContext ctx = insertPosition.GetPointerContext(LogicalDirection.Forward);
                if (ctx == TextPointerContext.Text)
                {
                    var lb = new LineBreak(insertPosition);
                    CaretPosition = lb.ElementEnd;
                }
                else
                {
                    TextPointer newInsertPosition = insertPosition.InsertLineBreak();
                    CaretPosition = new Run(String.Empty, newInsertPosition).ElementEnd;                    
                }
                e.Handled = true;
            }
            else
            if (e.Key == Key.Space)
            {
                TextPointer insertPosition = this.CaretPosition.GetInsertionPosition(LogicalDirection.Forward);

                SpaceStaticElement space = new SpaceStaticElement();
                var inline = CreateInline(space, insertPosition);
                CaretPosition = inline.ElementEnd;

                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Raises ContentChanged after every key release, including keys that do not change
        /// content.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            OnContentChanged();
        }

        /// <summary>
        /// XAML data passes through RestoreInlineElements. A drag-drop rewrites the existing data
        /// object, while a clipboard paste gets a new object holding only the XAML. Any paste
        /// without XAML is cancelled. ContentChanged is raised in every case, including a cancelled
        /// paste.
        /// </summary>
        void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            string[] formats = e.DataObject.GetFormats();
            if (e.DataObject.GetDataPresent(DataFormats.Xaml))
            {
                object oXaml = e.DataObject.GetData(DataFormats.Xaml);
                string xamlString = RestoreInlineElements(oXaml as string);
                if (e.IsDragDrop)
                {
                    e.DataObject.SetData(DataFormats.Xaml, xamlString);
                }
                else
                {
                    IDataObject ido = new DataObject();
                    ido.SetData(DataFormats.Xaml, xamlString, true);
                    e.DataObject = ido;
                }
            }
            else
            {
                DataObject dataObject = e.DataObject as DataObject;
                if (dataObject == null)
                {
                    e.CancelCommand();
                }
                else
                {
                    e.CancelCommand();
                }
            }

            OnContentChanged();
        }

        /// <summary>
        /// Records the XAML the copy produced and the static elements in the selection, so a paste
        /// of this same XAML can rebuild them.
        /// </summary>
        void OnCopy(object sender, DataObjectCopyingEventArgs e)
        {
            _copiedXaml = null;
            if (e.DataObject.GetDataPresent(DataFormats.Xaml))
            {
                string s = e.DataObject.GetData(DataFormats.Xaml) as string;
                _copiedXaml = s;
            }
            _selectedElements = GetSelectedElements(Selection);
        }

        /// <summary>
        /// Walks the context positions from the selection start to its end. The index counts
        /// ElementEnd tags, matching an inline's position in the copied span. For "a" followed by a
        /// field, the Run's end makes the index 1, so the field is stored at index 1. Its
        /// container's end then raises the index to 2.
        /// </summary>
        private List<SelectedStaticInline> GetSelectedElements(TextRange range)
        {
            List<SelectedStaticInline> list = new List<SelectedStaticInline>();
            TextPointer i = range.Start;
            int index = 0;
            for (; (i != null) && (i.CompareTo(range.End) == -1); i = i.GetNextContextPosition(LogicalDirection.Forward))
            {
                TextPointerContext c = i.GetPointerContext(LogicalDirection.Forward);
                if (c == TextPointerContext.EmbeddedElement)
                {
                    object embeddedObject = i.GetAdjacentElement(LogicalDirection.Forward);
                    if (embeddedObject != null)
                    {
                        if (embeddedObject is StaticElement)
                        {
                            list.Add(new SelectedStaticInline(index, embeddedObject as StaticElement));
                        }
                    }
                }
                else
                if ((c != TextPointerContext.Text) && (c == TextPointerContext.ElementEnd))
                {
                    index++;
                }
            }
            return list;
        }

        private bool HasSelectedInline()
        {
            bool hasSelectedInline = false;
            foreach (object item in _selectedElements)
            {
                if (item is StaticElement)
                {
                    hasSelectedInline = true;
                    break;
                }
            }
            return hasSelectedInline;
        }

        /// <summary>
        /// Returns the first stored element with that index, or null.
        /// </summary>
        private StaticElement GetSelectedStaticElement(int index)
        {
            SelectedStaticInline ee = _selectedElements.Find(e => e.Index == index);
            if (ee != null)
            {
                return ee.Element;
            }
            return null;
        }
        
        /// <summary>
        /// Acts only when the last copy found elements and the pasted XAML equals the copied XAML
        /// exactly; otherwise the input is returned unchanged. The XAML is parsed as a Span, and
        /// each inline whose index had a selected element is replaced by a host container. The
        /// result is serialized, and the host type names are rewritten to the element type names.
        /// </summary>
        string RestoreInlineElements(string xmlData)
        {
            string retVal = xmlData;

            if (_selectedElements.Count == 0)
                return retVal;

            if (xmlData == null || !string.Equals(xmlData, _copiedXaml, StringComparison.Ordinal))
                return retVal;

            StringReader stringReader = new StringReader(xmlData);
            using (XmlReader xmlReader = XmlReader.Create(stringReader))
            {
                var o = XamlReader.Load(xmlReader);
                if (o is Span)
                {
                    Span span = o as Span;
                    // The inlines are copied into a list first, so the loop can insert into
                    // span.Inlines and remove from it while indexing a fixed list.
                    List<Inline> originalInlines = new List<Inline>();
                    foreach (Inline inline in span.Inlines)
                    {
                        originalInlines.Add(inline);
                    }
                    try
                    {
                        for (int j = 0; j < originalInlines.Count; j++)
                        {
                            Inline inline = originalInlines[j];
                            StaticElement se = GetSelectedStaticElement(j);
                            if (se != null)
                            {
                                // Inserting after the old inline and then removing it keeps the
                                // replacement at the same position.
                                span.Inlines.InsertAfter(inline, CreateInlineHost(se));
                                span.Inlines.Remove(inline);
                            }
                        }
                        retVal = XamlWriter.Save(span);
                        // These replacements turn both host type names into the matching element
                        // type names in the saved XAML.
                        retVal = retVal.Replace("SpaceStaticElementHost", "SpaceStaticElement");
                        retVal = retVal.Replace("StaticElementHost", "StaticElement");
                    }
                    catch(Exception ex)
                    {
                        // On any failure while rebuilding, the error is logged and the original
                        // XAML is returned, so the paste goes ahead unchanged.
                        Trace.TraceError("MepEditBox Control: Unable to Restore Inline Elements on Paste\r\nXML data:{0}\r\nException:{1}", xmlData, ex.Message);
                        retVal = xmlData;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds the host form of an element for serialization. A field host copies field name,
        /// data and font family, while a space host copies only the font family.
        /// </summary>
        InlineUIContainer CreateInlineHost(StaticElement element)
        {
            InlineUIContainer retVal = new InlineUIContainer();
            retVal.BaselineAlignment = BaselineAlignment.Center;
            if (element is SpaceStaticElement)
            {
                SpaceStaticElementHost ucHost = new SpaceStaticElementHost();
                ucHost.FontFamilyName = element.FontFamilyName;
                retVal.Child = ucHost;
            }
            else
            {
                StaticElementHost ucHost = new StaticElementHost();
                ucHost.FieldName = element.FieldName;
                ucHost.Data = element.Data;
                ucHost.FontFamilyName = element.FontFamilyName;
                retVal.Child = ucHost;
            }
            
            return retVal;
        }

        /// <summary>
        /// The container is not attached to any document; the caller adds it.
        /// </summary>
        InlineUIContainer CreateInline(StaticElement element)
        {
            InlineUIContainer retVal = new InlineUIContainer
            {
                BaselineAlignment = BaselineAlignment.Center,
                Child = element
            };
            
            return retVal;
        }

        /// <summary>
        /// This InlineUIContainer constructor inserts the new container into the document at the
        /// given position.
        /// </summary>
        InlineUIContainer CreateInline(StaticElement element, TextPointer position)
        {
             InlineUIContainer retVal = new InlineUIContainer(element, position)
            {
                BaselineAlignment = BaselineAlignment.Center,
            };
            return retVal;
        }
    }

    /// <summary>
    /// Pairs a static element with its index among the inlines of a copied selection. It cannot be
    /// changed after construction.
    /// </summary>
    public class SelectedStaticInline
    {
        private int _index;
        private StaticElement _element;

        public SelectedStaticInline(int index, StaticElement element)
        {
            _index = index;
            _element = element;
        }

        public int Index
        {
            get
            {
                return _index;
            }
        }

        public StaticElement Element
        {
            get
            {
                return _element;
            }
        }
    }
}
