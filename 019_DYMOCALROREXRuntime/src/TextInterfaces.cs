/*
 * Declares text contracts for plain and styled content, a record of text items keyed by string,
 * editable font and layout properties, and in-place editing of styled text, along with the
 * alignment and fit-mode enums these use.
 */
using System.Collections.Generic;
using System.Windows;
using DYMO.Common;


namespace DYMO.CALROREX.Runtime
{
    public interface IText
    {
        string Text { get; }
        StyledText StyledText { get; }
    }

    /// <summary>
    /// Enumerating the record yields key and text pairs, and the indexer looks up a single item by
    /// its key.
    /// </summary>
    public interface ITextRecord : IEnumerable<KeyValuePair<string, IText>>
    {
        IText this[string key] { get; }
    }

    public interface ITextPropertiesEditable
    {
        string FontName { get; set; }
        double FontSizeInPoints { get; set; }
        FontInfo.Style FontStyle { get; set; }
        TextAlignment HorizontalAlignment { get; set; }
        TextVerticalAlignment VerticalAlignment { get; set; }
        TextFitMode FitMode { get; set; }
    }

    public interface IStyledTextInplaceEditable
    {
        IDymoTextBlock DymoTextBlock { get; set; }
        TextStyle DefaultTextStyle { get; }
        IEnumerable<TextStyle> LineStylesOnPaste { get; }
        /// <summary>
        /// Builds the edit area Rect from the given bounds, the target device resolution and the
        /// flow direction.
        /// </summary>
        Rect GetEditAreaBounds(Rect bounds, DYMO.Common.Resolution targetDeviceResolution, FlowDirection dir);
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        /// <summary>
        /// CenterBlock is a separate value from Center, numbered 2.
        /// </summary>
        CenterBlock = 2,
        Right = 3,
    }

    public enum TextVerticalAlignment
    {
        Top = 0,
        Middle = 1,
        Bottom = 2,
    }

    public enum TextFitMode
    {
        None = 0,
        ShrinkToFit = 1,
        AlwaysFit = 2,
    }
}
