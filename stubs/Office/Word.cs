// Stands in for the Word interop (Microsoft.Office.Interop.Word): an in-memory application with
// documents made of body text and tables, a selection in the active window and the envelope feature.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// An in-memory Word whose active document is the last one added to Documents. Unlike Word,
    /// having no document open gives null rather than an error, Documents is a zero-based list
    /// rather than a collection indexed from 1, and Tables, Rows and Cells offer only Count and
    /// enumeration, with no Item indexer.
    /// </summary>
    public enum WdSelectionType { wdNoSelection = 0, wdSelectionIP = 1, wdSelectionNormal = 2, wdSelectionFrame = 3, wdSelectionColumn = 4, wdSelectionRow = 5, wdSelectionBlock = 6 }
    public enum WdInformation { wdWithInTable = 12 }

    public class Application
    {
        public Documents Documents { get; } = new Documents();
        public Document ActiveDocument { get { return Documents.LastOrDefault(); } }
        public Window ActiveWindow { get { return ActiveDocument == null ? null : ActiveDocument.Window; } }
        public Selection Selection { get { return ActiveWindow == null ? null : ActiveWindow.Selection; } }
        public bool ScreenUpdating { get; set; } = true;
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Documents : List<Document> { }

    public class Document
    {
        public Document(string text, params Table[] tables)
        {
            Text = text;
            Tables = new Tables(tables);
            Window = new Window(this);
            Envelope = new Envelope(this);
        }

        /// <summary>The body text (paragraphs end with \r).</summary>
        public string Text { get; set; }
        public Tables Tables { get; private set; }
        public Window Window { get; private set; }
        public Envelope Envelope { get; private set; }
        public bool Saved { get; set; } = true;

        readonly Stack<Action> _undo = new Stack<Action>();
        internal void Changed(Action undo) { _undo.Push(undo); Saved = false; }

        public void Undo(ref object times)
        {
            for (int n = times is int ? (int)times : 1; n > 0 && _undo.Count > 0; n--) _undo.Pop()();
        }
    }

    public class Window
    {
        public Window(Document doc) { Selection = new Selection(doc); }
        public Selection Selection { get; private set; }
    }

    public class Selection
    {
        readonly Document _doc;
        public Selection(Document doc) { _doc = doc; Type = WdSelectionType.wdSelectionIP; Text = ""; }

        public WdSelectionType Type { get; set; }
        /// <summary>The selected text; setting it replaces the selection in the body text.</summary>
        public string Text
        {
            get { return _text; }
            // Word replaces just the selected range, or inserts at an insertion point. This setter
            // instead replaces every occurrence of the old text in the body and changes nothing
            // when the old text is empty or absent. It also neither marks the document unsaved nor
            // records an undo step.
            set { if (!string.IsNullOrEmpty(_text) && _doc.Text.Contains(_text)) _doc.Text = _doc.Text.Replace(_text, value); _text = value; }
        }
        string _text;
        /// <summary>The table the selection is in, if any.</summary>
        public Table InTable { get; set; }
        public Tables Tables { get { return new Tables(InTable == null ? new Table[0] : new[] { InTable }); } }
        public Cells Cells { get { return new Cells(InTable == null ? new Cell[0] : InTable.AllCells()); } }

        public object get_Information(WdInformation type)
        {
            // Gives whether the selection is in a table for any type asked, where Word answers
            // each WdInformation value differently.
            return InTable != null;
        }
    }

    /// <summary>A piece of text: read and written through the object that holds it.</summary>
    public class Range
    {
        readonly Func<string> _get;
        readonly Action<string> _set;
        public Range(Func<string> get, Action<string> set) { _get = get; _set = set; }
        public string Text { get { return _get(); } set { _set(value); } }
    }

    public class Table
    {
        readonly string[,] _texts;
        public Table(string[,] texts) { _texts = texts; }

        public Rows Rows { get { return new Rows(Enumerable.Range(1, _texts.GetLength(0)).Select(r => new Row(Enumerable.Range(1, _texts.GetLength(1)).Select(c => Cell(r, c))))); } }
        public Columns Columns { get { return new Columns(_texts.GetLength(1)); } }

        /// <summary>A cell's range text ends with Word's end-of-cell mark "\r\a".</summary>
        public Cell Cell(int row, int column)
        {
            return new Cell(new Range(() => _texts[row - 1, column - 1] + "\r\a", v => _texts[row - 1, column - 1] = v.TrimEnd('\a').TrimEnd('\r')));
        }

        internal IEnumerable<Cell> AllCells() { return Rows.Cast<Row>().SelectMany(r => r.Cells.Cast<Cell>()); }
    }

    public class Cell
    {
        public Cell(Range range) { Range = range; }
        public Range Range { get; private set; }
    }

    public class Row
    {
        public Row(IEnumerable<Cell> cells) { Cells = new Cells(cells); }
        public Cells Cells { get; private set; }
    }

    public class Columns
    {
        public Columns(int count) { Count = count; }
        public int Count { get; private set; }
    }

    public class Items<T> : IEnumerable
    {
        readonly List<T> _items;
        public Items(IEnumerable<T> items) { _items = items.ToList(); }
        public int Count { get { return _items.Count; } }
        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class Tables : Items<Table> { public Tables(IEnumerable<Table> t) : base(t) { } }
    public class Rows : Items<Row> { public Rows(IEnumerable<Row> r) : base(r) { } }
    public class Cells : Items<Cell> { public Cells(IEnumerable<Cell> c) : base(c) { } }

    /// <summary>
    /// The envelope feature: Insert with ExtractAddress true takes the address from the document
    /// (the selected text, else the first paragraph) and adds an envelope section, which Undo removes.
    /// </summary>
    public class Envelope
    {
        readonly Document _doc;
        string _address;
        public Envelope(Document doc) { _doc = doc; }

        public Range Address { get { return _address == null ? null : new Range(() => _address, v => _address = v); } }

        public void Insert(ref object ExtractAddress, ref object Address, ref object AutoText, ref object OmitReturnAddress,
            ref object ReturnAddress, ref object ReturnAutoText, ref object PrintBarCode, ref object PrintFIMA, ref object Size,
            ref object Height, ref object Width, ref object FeedSource, ref object AddressFromLeft, ref object AddressFromTop,
            ref object ReturnAddressFromLeft, ref object ReturnAddressFromTop, ref object DefaultFaceUp, ref object DefaultOrientation,
            ref object PrintEPostage, ref object Vertical, ref object RecipientNamefromLeft, ref object RecipientNamefromTop,
            ref object RecipientPostalfromLeft, ref object RecipientPostalfromTop, ref object SenderNamefromLeft,
            ref object SenderNamefromTop, ref object SenderPostalfromLeft, ref object SenderPostalfromTop)
        {
            string sel = _doc.Window.Selection.Text;
            _address = Address as string ?? (true.Equals(ExtractAddress)
                ? (!string.IsNullOrEmpty(sel) ? sel : _doc.Text.Split(new[] { "\r\r" }, StringSplitOptions.None)[0])
                : "");
            _doc.Changed(() => _address = null);
        }
    }
}
