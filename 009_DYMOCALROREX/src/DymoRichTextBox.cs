/*
 * A rich text editor control that keeps a styled text model and a WPF flow document in step. Its
 * static converters turn flow documents, text pointer ranges and clipboard strings into
 * StyledText, and turn StyledText back into paragraphs of styled runs. After each edit,
 * OnTextChanged may rebuild the document with one character per paragraph and puts a placeholder
 * paragraph into an empty document. It then copies the content into the private _textBlock, asks
 * ResizeRequest subscribers for a size, and lets AlignAndFitText size, pad, clip and scale the
 * template's content host. Property setters write through to _textBlock and then either rebuild
 * the document or redo the fitting. The default text style lives in a static field shared by every
 * instance and by the static converters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.IO;
using System.Windows.Input;
using DYMO.CALROREX.Runtime;
using DYMO.Common;
using TextAlignment = DYMO.CALROREX.Runtime.TextAlignment;
using Thickness = System.Windows.Thickness;


namespace DYMO.CALROREX
{
    /// <summary>
    /// Derives from RichTextBox. Instance state is the mirrored _textBlock, the paste line styles,
    /// the re-entrancy flag and the ResizeRequest delegate; the default style is static.
    /// </summary>
    public class DymoRichTextBox : RichTextBox
    {
        public const string NLSEPARATOR = "\r\n";
        /// <summary>
        /// Per-line styles applied to the whole document after a paste. While this is null, paste
        /// falls through to the stock RichTextBox behaviour.
        /// </summary>
        private IEnumerable<TextStyle> _lineStylesOnPaste = null;
        #region  commands support

        /// <summary>
        /// Set for the whole of OnTextChanged. The document edits made there raise TextChanged
        /// again, and this flag makes those nested calls return without doing anything.
        /// </summary>
        private bool _processingTextChanged = false;

        /// <summary>
        /// Static, so one value serves every instance and all the static converters; the
        /// DefaultTextStyle setter replaces it for all of them at once.
        /// </summary>
        private static TextStyle _defaultTextStyle = new TextStyle(CALROREXDefaults.LabelObjectFont, Colors.Black);



        /// <summary>
        /// Parses a string in a clipboard data format (for example DataFormats.Rtf, Xaml or Text)
        /// into a throwaway FlowDocument. It then converts that document's blocks to StyledText,
        /// using the default style as the parent style for breaks that have nothing else to take.
        /// </summary>
        public static StyledText DataFormatTextToStyledText(string text, string dataFormat)
        {
            FlowDocument document = new FlowDocument();
            // The range spans the whole of the new empty document, so the load fills the document
            // entirely.
            TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
            // The text is written through a StreamWriter with its default encoding and the stream
            // is rewound to position 0, because TextRange.Load reads from the stream's current
            // position.
            using (MemoryStream stream = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(text);
                writer.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                range.Load(stream, dataFormat);
            }

            // Colors are dropped only for RTF and XAML input, the formats that can carry
            // foreground brushes, so text from those formats comes out black.
            return ToStyledText2(document, _defaultTextStyle, (dataFormat == DataFormats.Rtf || dataFormat == DataFormats.Xaml));
        }

        /// <summary>
        /// Builds a TextStyle from the element that starts or ends just after start, and reports
        /// through bIsEndOfParagraph whether that element is a Paragraph. Returns null, and leaves
        /// the flag untouched, when nothing there is a TextElement.
        /// </summary>
        protected static TextStyle ToStyleText_GetTextStyleAtPosition(TextPointer start, bool bIgnoreTextColors, ref bool bIsEndOfParagraph)
        {
            TextElement element = start.GetAdjacentElement(LogicalDirection.Forward) as TextElement;
            if (element == null)
                return null;
            // Assigned on every call that finds an element, so a closing Run or Span clears a flag
            // set by an earlier paragraph end.
            bIsEndOfParagraph = element is Paragraph;
            SolidColorBrush brush = element.Foreground as SolidColorBrush;

            // Black is used when colors are ignored. It is also used when the foreground is not a
            // SolidColorBrush, such as a gradient, since only a single color can be kept.
            Color color;
            if (bIgnoreTextColors)
                color = Colors.Black;
            else if (brush != null)
                color = brush.Color;
            else
                color = Colors.Black;

            // Italic and bold are read from the element's effective values, which WPF inherits
            // from parent elements, so a run inside a bold paragraph reports bold.
            FontInfo.Style style = FontInfo.Style.None;
            if (element.FontStyle == FontStyles.Italic)
                style |= FontInfo.Style.Italic;
            if (element.FontWeight == FontWeights.Bold)
                style |= FontInfo.Style.Bold;

            // Look for underlines and strikethroughs in the inline.
            TextDecorationCollection textDecorations = null;
            if (element is Paragraph)
                textDecorations = (element as Paragraph).TextDecorations;
            else if (element is Inline)
                textDecorations = (element as Inline).TextDecorations;

            if (textDecorations != null)
            {
                foreach (TextDecoration decoration in textDecorations)
                {
                    // Each decoration is compared with == against the first entry of the stock
                    // Underline and Strikethrough collections. Both flags are set when both
                    // decorations are present.
                    if (decoration == TextDecorations.Underline[0])
                        style |= FontInfo.Style.Underline;

                    if (decoration == TextDecorations.Strikethrough[0])
                        style |= FontInfo.Style.Strikeout;
                }
            }

            return new TextStyle(new FontInfo(element.FontFamily.Source, element.FontSize, style), color);
        }

        public static StyledText ToStyledText(TextPointer start, TextPointer end)
        {
            return ToStyledText(start, end, false);
        }

        /// <summary>
        /// Walks from start to end one context position at a time, collecting raw characters and
        /// flushing them as one StyledText element whenever an element closes. A paragraph end sets
        /// a pending line break, which is written only when the next paragraph starts, so no break
        /// follows the last paragraph.
        /// </summary>
        public static StyledText ToStyledText(TextPointer start, TextPointer end, bool bIgnoreTextColors)
        {
            StyledTextBuilder stBuilder = new StyledTextBuilder();
            // With a null start nothing is appended and the builder's result is returned as is.
            if (start != null)
            {
                TextElement element;
                bool bPendingLineBreak = false;
                string currentString = String.Empty;
                // The position equal to end is still processed; the loop also stops once no
                // further context position exists.
                while (start != null && start.CompareTo(end) <= 0)
                {
                    switch (start.GetPointerContext(LogicalDirection.Forward))
                    {
                        case TextPointerContext.ElementStart:
                            element = start.GetAdjacentElement(LogicalDirection.Forward) as TextElement;
                            if (element != null)
                            {
                                if (element is Paragraph)
                                {
                                    // The break is glued onto the previous element's text and
                                    // keeps that element's style, rather than becoming a separate
                                    // element. With nothing built yet, it takes the default style.
                                    if (bPendingLineBreak)
                                    {
                                        AttributedStringElement<TextStyle> lastElement = stBuilder.RemoveLast();
                                        if (lastElement != null)
                                            stBuilder.Append(lastElement.String + "\r\n", lastElement.Attributes);
                                        else
                                            stBuilder.Append("\r\n", _defaultTextStyle);
                                        bPendingLineBreak = false;
                                    }
                                }
                            }
                            break;
                        case TextPointerContext.ElementEnd:
                            {
                                // At an ElementEnd, looking forward returns the element being
                                // closed, so the collected text takes that element's style. The
                                // same call sets or clears the pending paragraph break.
                                TextStyle currentTextStyle = ToStyleText_GetTextStyleAtPosition(start, bIgnoreTextColors, ref bPendingLineBreak);
                                // An element that closes with no collected text adds nothing, so
                                // empty runs leave no trace in the result.
                                if (!String.IsNullOrEmpty(currentString))
                                {
                                    if (currentTextStyle != null)
                                        stBuilder.Append(currentString, currentTextStyle);
                                    else
                                        stBuilder.Append(currentString, _defaultTextStyle);
                                    currentString = string.Empty;
                                }
                                break;
                            }
                        // Embedded objects, such as inline UI containers, stand for one space each
                        // in the text.
                        case TextPointerContext.EmbeddedElement:
                            currentString += " ";
                            break;
                        case TextPointerContext.Text:
                            // When the run extends past end, only the part up to end is taken
                            // through a TextRange; otherwise the rest of the run is read whole.
                            if (start.GetNextContextPosition(LogicalDirection.Forward).CompareTo(end) > 0)
                                currentString += new TextRange(start, end).Text;
                            else
                                currentString += start.GetTextInRun(LogicalDirection.Forward);
                            break;
                    }
                    // Moves to the next context boundary; a null pointer past the document end
                    // ends the loop.
                    start = start.GetNextContextPosition(LogicalDirection.Forward);
                }
                // Text left over after the walk takes the style of the last element already built,
                // or the default style if nothing was built. The last element is removed and
                // re-added with the leftover text appended after its own text.
                if (!String.IsNullOrEmpty(currentString))
                {
                    AttributedStringElement<TextStyle> lastElement = stBuilder.RemoveLast();
                    if (lastElement != null)
                        stBuilder.Append(lastElement.String + currentString, lastElement.Attributes);
                    else
                        stBuilder.Append(currentString, _defaultTextStyle);
                }
            }
            return stBuilder.StyledText;
        }

        /// <summary>
        /// Reads font name, size, the bold, italic, underline and strikeout flags, and color from
        /// the given element, the same way as the position-based helper. Returns null only when the
        /// element is null.
        /// </summary>
        protected static TextStyle ToTextStyle(TextElement element, bool ignoreTextColors)
        {
            TextStyle style = null;
            if (element != null)
            {
                // Stays black when colors are ignored or when the foreground is not a solid brush.
                Color color = Colors.Black;
                if (!ignoreTextColors)
                {
                    SolidColorBrush brush = element.Foreground as SolidColorBrush;
                    if (brush != null)
                    {
                        color = brush.Color;
                    }
                }

                FontInfo.Style fontStyle = FontInfo.Style.None;
                if (element.FontStyle == FontStyles.Italic)
                    fontStyle |= FontInfo.Style.Italic;
                if (element.FontWeight == FontWeights.Bold)
                    fontStyle |= FontInfo.Style.Bold;

                // Look for underlines and strikethroughs in the inline.
                TextDecorationCollection textDecorations = null;
                if (element is Paragraph)
                    textDecorations = (element as Paragraph).TextDecorations;
                else if (element is Inline)
                    textDecorations = (element as Inline).TextDecorations;

                if (textDecorations != null)
                {
                    foreach (TextDecoration decoration in textDecorations)
                    {
                        if (decoration == TextDecorations.Underline[0])
                            fontStyle |= FontInfo.Style.Underline;
                        else if (decoration == TextDecorations.Strikethrough[0])
                            fontStyle |= FontInfo.Style.Strikeout;
                    }
                }

                style = new TextStyle(new FontInfo(element.FontFamily.Source, element.FontSize, fontStyle), color);
            }
            return style;
        }

        /// <summary>
        /// Merges a parent style (style1) with a child style (style2): font name, size and color
        /// come from the child, and the flags of both are OR'ed. Example: parent bold 10 pt with
        /// child italic 12 pt red gives bold italic 12 pt red. If either style is null the other is
        /// returned, and two nulls give null.
        /// </summary>
        protected static TextStyle CombineTextStyle(TextStyle style1, TextStyle style2)
        {
            if (style1 != null && style2 != null)
                return new TextStyle(new FontInfo(style2.FontInfo.Name, style2.FontInfo.Size,
                    style1.FontInfo.CompositStyle | style2.FontInfo.CompositStyle), style2.TextColor);
            else if (style2 == null)
                return style1;
            else if (style1 == null)
                return style2;
            else
                return null;
        }

        /// <summary>
        /// Recursively converts an inline collection to StyledText. Each nested element is handed
        /// the parent style combined with its own style. Runs become elements, line breaks are
        /// glued onto the last element, and container inlines contribute their flattened children;
        /// inline kinds not tested here contribute nothing.
        /// </summary>
        public static StyledText ToStyledText2(InlineCollection inlines, TextStyle parentElementTextStyle, bool ignoreTextColors)
        {
            StyledTextBuilder styledTextBuilder = new StyledTextBuilder();

            // A null collection gives a result with nothing appended.
            if (inlines != null)
            {
                foreach (Inline inline in inlines)
                {
                    // Figures and floaters hold blocks, so they go through the block overload.
                    // That overload passes null to its paragraphs, so their runs are styled only
                    // by their own inherited properties.
                    if (inline is AnchoredBlock)
                    {
                        StyledText sourceStyledText = ToStyledText2((inline as AnchoredBlock).Blocks, CombineTextStyle(parentElementTextStyle, ToTextStyle(inline, ignoreTextColors)), ignoreTextColors);
                        if (!sourceStyledText.IsEmpty)
                            styledTextBuilder.Append(sourceStyledText);
                    }
                    else if (inline is Span)
                    {
                        // An empty nested result is skipped so that no empty element is appended.
                        StyledText sourceStyledText = ToStyledText2((inline as Span).Inlines, CombineTextStyle(parentElementTextStyle, ToTextStyle(inline, ignoreTextColors)), ignoreTextColors);
                        if (!sourceStyledText.IsEmpty)
                            styledTextBuilder.Append(sourceStyledText);
                    }
                    else if (inline is Bold)
                    {
                        TextStyle inlineTextStyle = ToTextStyle(inline, ignoreTextColors);
                        StyledText sourceStyledText = ToStyledText2((inline as Bold).Inlines,
                                                CombineTextStyle(parentElementTextStyle,
                                                new TextStyle(new FontInfo(inlineTextStyle.FontInfo.Name, inlineTextStyle.FontInfo.Size,
                                                                        inlineTextStyle.FontInfo.CompositStyle | FontInfo.Style.Bold),
                                                inlineTextStyle.TextColor)),
                                            ignoreTextColors);
                        if (!sourceStyledText.IsEmpty)
                        {
                            // force bold
                            StyledTextBuilder stBuilder = new StyledTextBuilder();
                            foreach (AttributedStringElement<TextStyle> element in sourceStyledText.Elements)
                            {
                                stBuilder.Append(element.String,
                                    new TextStyle(new FontInfo(element.Attributes.FontInfo.Name, element.Attributes.FontInfo.Size,
                                                               element.Attributes.FontInfo.CompositStyle | FontInfo.Style.Bold),
                                                               element.Attributes.TextColor));
                            }
                            styledTextBuilder.Append(stBuilder.StyledText);
                        }
                    }
                    else if (inline is Italic)
                    {
                        TextStyle inlineTextStyle = ToTextStyle(inline, ignoreTextColors);
                        StyledText sourceStyledText = ToStyledText2((inline as Italic).Inlines,
                                                CombineTextStyle(parentElementTextStyle,
                                                new TextStyle(new FontInfo(inlineTextStyle.FontInfo.Name, inlineTextStyle.FontInfo.Size,
                                                                        inlineTextStyle.FontInfo.CompositStyle | FontInfo.Style.Italic),
                                                inlineTextStyle.TextColor)),
                                            ignoreTextColors);
                        if (!sourceStyledText.IsEmpty)
                        {
                            // force italic
                            StyledTextBuilder stBuilder = new StyledTextBuilder();
                            foreach (AttributedStringElement<TextStyle> element in sourceStyledText.Elements)
                            {
                                stBuilder.Append(element.String,
                                    new TextStyle(new FontInfo(element.Attributes.FontInfo.Name, element.Attributes.FontInfo.Size,
                                                               element.Attributes.FontInfo.CompositStyle | FontInfo.Style.Italic),
                                                               element.Attributes.TextColor));
                            }
                            styledTextBuilder.Append(stBuilder.StyledText);
                        }
                    }
                    else if (inline is Underline)
                    {
                        TextStyle inlineTextStyle = ToTextStyle(inline, ignoreTextColors);
                        StyledText sourceStyledText = ToStyledText2((inline as Underline).Inlines,
                                                CombineTextStyle(parentElementTextStyle,
                                                new TextStyle(new FontInfo(inlineTextStyle.FontInfo.Name, inlineTextStyle.FontInfo.Size,
                                                                        inlineTextStyle.FontInfo.CompositStyle | FontInfo.Style.Underline),
                                                inlineTextStyle.TextColor)),
                                            ignoreTextColors);
                        if (!sourceStyledText.IsEmpty)
                        {
                            // force underline
                            StyledTextBuilder stBuilder = new StyledTextBuilder();
                            foreach (AttributedStringElement<TextStyle> element in sourceStyledText.Elements)
                            {
                                stBuilder.Append(element.String,
                                    new TextStyle(new FontInfo(element.Attributes.FontInfo.Name, element.Attributes.FontInfo.Size,
                                                               element.Attributes.FontInfo.CompositStyle | FontInfo.Style.Underline),
                                                               element.Attributes.TextColor));
                            }
                            styledTextBuilder.Append(stBuilder.StyledText);
                        }
                    }
                    else if (inline is LineBreak)
                    {
                        // The break is glued onto the text of the last element, so it carries that
                        // element's style. With nothing built yet, it takes the parent style
                        // combined with the break's own style.
                        AttributedStringElement<TextStyle> lastElement = styledTextBuilder.RemoveLast();
                        if (lastElement != null)
                            styledTextBuilder.Append(lastElement.String + "\r\n", lastElement.Attributes);
                        else
                            styledTextBuilder.Append("\r\n", CombineTextStyle(parentElementTextStyle, ToTextStyle(inline, ignoreTextColors)));
                    }
                    else if (inline is Run)
                    {
                        // The whole text of a Run becomes one element in the run's style combined
                        // with the parent style.
                        styledTextBuilder.Append((inline as Run).Text, CombineTextStyle(parentElementTextStyle, ToTextStyle(inline, ignoreTextColors)));
                    }
                }
            }

            return styledTextBuilder.StyledText;
        }

        /// <summary>
        /// Converts a block collection, writing \r\n between consecutive blocks and between list
        /// items. An empty block leaves its style pending, and the break after it is then appended
        /// as a separate element in that style. Example: paragraphs "A", "" and "B" give "A\r\n",
        /// then "\r\n" in the empty paragraph's style, then "B". A trailing empty block adds no
        /// break.
        /// </summary>
        public static StyledText ToStyledText2(BlockCollection blocks, TextStyle parentElementTextStyle, bool ignoreTextColors)
        {
            StyledTextBuilder styledTextBuilder = new StyledTextBuilder();

            if (blocks != null)
            {
                // in case there are leading paragraphs with no inlines
                bool bNewParagraph = false;
                TextStyle pendingTextStyle = null;
                foreach (Block block in blocks)
                {
                    // The separator for the previous block is written here, at the start of the
                    // next one, so nothing trails the last block.
                    if (bNewParagraph)
                    {
                        if (pendingTextStyle != null)
                        {
                            styledTextBuilder.Append("\r\n", pendingTextStyle);
                        }
                        else
                        {
                            // Without a pending empty-block style, the break joins the last
                            // element's text and keeps its style. With nothing built at all, it
                            // takes the parent style.
                            AttributedStringElement<TextStyle> element = styledTextBuilder.RemoveLast();
                            if (element != null)
                                styledTextBuilder.Append(element.String + "\r\n", element.Attributes);
                            else
                                styledTextBuilder.Append("\r\n", parentElementTextStyle);
                        }
                        pendingTextStyle = null;
                        bNewParagraph = false;
                    }
                    if (block is Paragraph)
                    {
                        // Null is passed as the parent because paragraph inlines resolve font,
                        // weight and color through WPF property inheritance, which already
                        // includes the paragraph's own settings.
                        StyledText sourceStyledText = ToStyledText2((block as Paragraph).Inlines, null, ignoreTextColors);
                        if (!sourceStyledText.IsEmpty)
                            styledTextBuilder.Append(sourceStyledText);
                        else
                            pendingTextStyle = CombineTextStyle(parentElementTextStyle, ToTextStyle(block, ignoreTextColors));
                    }
                    else if (block is List)
                    {
                        // Every list item is treated as its own block. The break before it follows
                        // the same rule, and an empty item falls back to the list's style.
                        foreach (ListItem listItem in (block as List).ListItems)
                        {
                            if (bNewParagraph)
                            {
                                if (pendingTextStyle != null)
                                {
                                    styledTextBuilder.Append("\r\n", pendingTextStyle);
                                }
                                else
                                {
                                    AttributedStringElement<TextStyle> element = styledTextBuilder.RemoveLast();
                                    if (element != null)
                                        styledTextBuilder.Append(element.String + "\r\n", element.Attributes);
                                    else
                                        styledTextBuilder.Append("\r\n", parentElementTextStyle);
                                }
                                pendingTextStyle = null;
                                bNewParagraph = false;
                            }
                            StyledText sourceStyledText = ToStyledText2(listItem.Blocks, null, ignoreTextColors);
                            if (!sourceStyledText.IsEmpty)
                                styledTextBuilder.Append(sourceStyledText);
                            else
                                pendingTextStyle = CombineTextStyle(parentElementTextStyle, ToTextStyle(block, ignoreTextColors));
                            // Marks that the next item, or the next block, must be preceded by a
                            // break.
                            bNewParagraph = true;
                        }
                    }
                    else if (block is Section)
                    {
                        // A section's blocks are flattened in place; the breaks between its inner
                        // blocks come from the recursive call.
                        StyledText sourceStyledText = ToStyledText2((block as Section).Blocks, null, ignoreTextColors);
                        if (!sourceStyledText.IsEmpty)
                            styledTextBuilder.Append(sourceStyledText);
                        else
                            pendingTextStyle = CombineTextStyle(parentElementTextStyle, ToTextStyle(block, ignoreTextColors));
                    }
                    // Set after every kind of block, including kinds not handled above, so even an
                    // unhandled block causes a break before the next one.
                    bNewParagraph = true;
                }
            }
            return styledTextBuilder.StyledText;
        }

        /// <summary>
        /// Starts the block walk with defaultTextStyle as the parent style; it is used only for
        /// line breaks that have no other style to take.
        /// </summary>
        public static StyledText ToStyledText2(FlowDocument flowDocument, TextStyle defaultTextStyle, bool ignoreTextColors)
        {
            return ToStyledText2(flowDocument.Blocks, defaultTextStyle, ignoreTextColors);
        }

        /// <summary>
        /// Keeps text colors.
        /// </summary>
        public static StyledText ToStyledText2(FlowDocument flowDocument, TextStyle defaultTextStyle)
        {
            return ToStyledText2(flowDocument, defaultTextStyle, false);
        }

        /// <summary>
        /// Creates a new paragraph that holds str as a single run.
        /// </summary>
        protected static Paragraph CreateParagraph(string str, TextStyle textStyle)
        {
            return AppendToParagraph(null, str, textStyle);
        }

        /// <summary>
        /// Appends str as a run, creating the paragraph when it is null. With a style, the run gets
        /// explicit font, weight, italics, stretch, size, a solid color and decorations. Without a
        /// style, none of these are set on the run, so it inherits them from the paragraph.
        /// </summary>
        protected static Paragraph AppendToParagraph(Paragraph paragraph, string str, TextStyle textStyle)
        {
            if (paragraph == null)
                paragraph = new Paragraph();
            if (textStyle != null)
            {
                FontInfo fontInfo = textStyle.FontInfo;
                Run run = new Run(str);
                run.FontFamily = fontInfo.FontFamily;
                run.FontWeight = fontInfo.FontWeight;
                run.FontStyle = fontInfo.FontStyle;
                run.FontStretch = fontInfo.FontStretch;
                run.FontSize = fontInfo.Size;
                run.Foreground = new SolidColorBrush(textStyle.TextColor);
                if (fontInfo.IsUnderline)
                    run.TextDecorations.Add(TextDecorations.Underline[0]);
                if (fontInfo.IsStrikeout)
                    run.TextDecorations.Add(TextDecorations.Strikethrough[0]);

                paragraph.Inlines.Add(run);
            }
            else
            {
                paragraph.Inlines.Add(new Run(str));
            }

            return paragraph;
        }

        /// <summary>
        /// Creates a zero-margin paragraph with block line height, mapped alignment, and the
        /// style's font family, size and color. textStyle must not be null.
        /// </summary>
        protected static Paragraph NewParagraph(TextStyle textStyle, TextAlignment textAlignment, FlowDirection flowDirection)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Margin = new Thickness(0);
            // BlockLineHeight makes the height of each line come from the paragraph's LineHeight
            // value rather than from the tallest content on that line.
            paragraph.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            switch (textAlignment)
            {
                case TextAlignment.Left:    // Horizontal near
                    paragraph.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case TextAlignment.Right:   // Horizontal far
                    paragraph.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
                case TextAlignment.Center:  // Horizontal center
                    paragraph.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                // CenterBlock is laid out left-aligned here; AlignAndFitText turns it into left
                // page padding.
                case TextAlignment.CenterBlock:  // Horizontal offset
                    paragraph.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
            }
            paragraph.FlowDirection = flowDirection;
            // Only family, size and color are set on the paragraph. Weight, italics and
            // decorations are left to the runs that AddRunToParagraph adds.
            paragraph.FontFamily = textStyle.FontInfo.FontFamily;
            paragraph.FontSize = textStyle.FontInfo.Size;
            paragraph.Foreground = new SolidColorBrush(textStyle.TextColor);
            return paragraph;
        }

        /// <summary>
        /// Applies textStyle's font, color and decorations to run, creating the run when it is
        /// null, and adds the run to paragraph. The caller's run object is changed in place.
        /// Nothing happens when paragraph or textStyle is null, and with addIfRunIsEmpty false an
        /// empty run is not added.
        /// </summary>
        protected static void AddRunToParagraph(Paragraph paragraph, Run run, TextStyle textStyle, bool addIfRunIsEmpty)
        {
            if (paragraph != null && textStyle != null)
            {
                if (run == null)
                    run = new Run();

                FontInfo fontInfo = textStyle.FontInfo;
                run.FontFamily = fontInfo.FontFamily;
                run.FontWeight = fontInfo.FontWeight;
                run.FontStyle = fontInfo.FontStyle;
                run.FontStretch = fontInfo.FontStretch;
                run.FontSize = fontInfo.Size;
                run.Foreground = new SolidColorBrush(textStyle.TextColor);
                if (textStyle.FontInfo.IsUnderline)
                    run.TextDecorations.Add(TextDecorations.Underline[0]);
                if (textStyle.FontInfo.IsStrikeout)
                    run.TextDecorations.Add(TextDecorations.Strikethrough[0]);

                Inline newInline;
                // Bold takes precedence: a bold italic run is wrapped in Bold and keeps its
                // italics through its own FontStyle.
                if (textStyle.FontInfo.IsBold)
                    newInline = new Bold(run);
                else if (textStyle.FontInfo.IsItalic)
                    newInline = new Italic(run);
                else
                    newInline = run;
                if (addIfRunIsEmpty)
                    paragraph.Inlines.Add(newInline);
                else if (!String.IsNullOrEmpty(run.Text))
                    paragraph.Inlines.Add(newInline);
            }
        }

        /// <summary>
        /// Rebuilds a FlowDocument from StyledText. Characters gather in one run per element, each
        /// \n closes the current paragraph and opens another, and \r is dropped. Example: one
        /// element "ab\r\ncd" yields two paragraphs holding "ab" and "cd". Elements with no line
        /// break between them share a paragraph as consecutive runs.
        /// </summary>
        public static FlowDocument StyledTextToFlowDocument2(StyledText styledText, TextStyle defaultTextStyle, TextAlignment textAlignment, FlowDirection flowDirection)
        {
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.FlowDirection = flowDirection;
            switch (textAlignment)
            {
                case TextAlignment.Left:    // Horizontal near
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case TextAlignment.Right:   // Horizontal far
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
                case TextAlignment.Center:  // Horizontal center
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case TextAlignment.CenterBlock:  // Horizontal offset
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
            }
            // State carried from one element to the next: the style of the run being filled,
            // whether the current paragraph has text yet, and the paragraph and run under
            // construction.
            TextStyle lastTextStyle = null;
            bool isNewParagraph = true;
            Paragraph paragraph = null;
            Run run = null;
            foreach (AttributedStringElement<TextStyle> element in styledText)
            {
                TextStyle textStyle = element.Attributes;
                // A paragraph opened after a \n has no text yet, so it is replaced by one built
                // from this element's style. A paragraph therefore takes the style of the text
                // that actually starts it.
                if (isNewParagraph)
                    paragraph = null;
                if (paragraph == null)
                {
                    paragraph = NewParagraph(textStyle, textAlignment, flowDirection);
                    isNewParagraph = true;
                }
                if (run == null)
                    run = new Run();
                // A run left over from the previous element is closed with that element's style
                // before this element's characters start a new run.
                if (!String.IsNullOrEmpty(run.Text))
                {
                    AddRunToParagraph(paragraph, run, lastTextStyle, true/*addIfEmpty*/);
                    run = new Run();
                }
                lastTextStyle = textStyle;
                // Characters are appended to run.Text one at a time.
                for (int i = 0; i < element.String.Length; i++)
                {
                    char ch = element.String[i];
                    if (ch != '\r' && ch != '\n')
                    {
                        run.Text += ch;
                        isNewParagraph = false;
                    }
                    else if (ch == '\n')
                    {
                        // On \n the run is closed even when empty, and the paragraph is added only
                        // if it has at least one inline.
                        AddRunToParagraph(paragraph, run, lastTextStyle, true);
                        run = new Run();
                        if (paragraph.Inlines.Count > 0)    // omit empty paragraphs
                            flowDocument.Blocks.Add(paragraph);
                        // The next paragraph starts in the style of the text before the break. The
                        // replacement at the top of the loop swaps it for the next element's style
                        // if no characters have been added by then.
                        paragraph = NewParagraph(lastTextStyle, textAlignment, flowDirection);
                        isNewParagraph = true;
                    }
                }
            }
            // Flushes the final run. An input with no elements leaves the document without blocks.
            if (paragraph != null)
            {
                AddRunToParagraph(paragraph, run, lastTextStyle, true);
                if (paragraph.Inlines.Count > 0)    // omit empty paragraphs
                    flowDocument.Blocks.Add(paragraph);
            }
            return flowDocument;
        }

        /// <summary>
        /// Runs once for the type, before the first instance is used, so the paste binding covers
        /// every instance.
        /// </summary>
        static DymoRichTextBox()
        {
            // register the command handlers
            RegisterCommandHandlers();
        }

        /// <summary>
        /// A class command binding applies this Paste handling to the type and its subclasses.
        /// </summary>
        private static void RegisterCommandHandlers()
        {
            // Register Paste command          
            CommandManager.RegisterClassCommandBinding(typeof(DymoRichTextBox),
              new CommandBinding(ApplicationCommands.Paste, OnPaste, OnCanExecutePaste));
        }

        /// <summary>
        /// Null restores the stock paste. Any other value makes every paste rebuild the whole
        /// document with these styles.
        /// </summary>
        public IEnumerable<TextStyle> LineStylesOnPaste
        {
            get { return _lineStylesOnPaste; }
            set { _lineStylesOnPaste = value; }
        }

        /// <summary>
        /// With line styles set, loads the clipboard's Unicode text into the selection, then
        /// records the caret as a count of insertion positions from the document start. It converts
        /// the whole document to StyledText without colors, restyles the plain string line by line
        /// through ApplyTextStyles, and rebuilds it into the existing Document. Finally it replays
        /// the same count to put the caret back.
        /// </summary>
        private static void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            DymoRichTextBox rtb = sender as DymoRichTextBox;
            if (rtb != null)
            {
                // Only Unicode text on the clipboard leads to any paste here.
                if (System.Windows.Clipboard.ContainsText())
                {
                    if (rtb._lineStylesOnPaste == null)
                    {
                        rtb.Paste();
                    }
                    else
                    {
                        // Since we are fucking around with the content, we need to encapulate it
                        // in a BeginChange/EndChange pair so that the undo engine knows we are
                        // in the middle of a change.
                        rtb.BeginChange();
                        try
                        {
                            using (MemoryStream stream = new MemoryStream())
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                writer.Write(System.Windows.Clipboard.GetText(TextDataFormat.UnicodeText));
                                writer.Flush();
                                stream.Seek(0, SeekOrigin.Begin);
                                // Loading into the selection replaces the selected content with
                                // the clipboard text as unformatted runs.
                                rtb.Selection.Load(stream, DataFormats.Text);
                            }

                            // Here's a caret position where the text may be
                            TextPointer caretPos = rtb.CaretPosition;

                            // Get the index position of the caret position
                            // NOTE: This was an insane nightmare to discover the fact I have to just step
                            //       the cursor through the document.
                            int iCaretIndex = 0;
                            // The caret's place is kept as a step count rather than a pointer,
                            // because the blocks it points into are about to be cleared, while a
                            // count can be replayed on the rebuilt content.
                            TextPointer tp = rtb.Document.ContentStart;
                            if (tp != null)
                            {
                                while (tp.CompareTo(caretPos) < 0)
                                {
                                    iCaretIndex++;
                                    tp = tp.GetNextInsertionPosition(LogicalDirection.Forward);
                                    if (tp == null)
                                        break;
                                }
                            }

                            //
                            // Here, convert the FlowDocument into a StyledText
                            //

                            StyledText styledText = DymoRichTextBox.ToStyledText2(rtb.Document, rtb.DefaultTextStyle, true/*ignoreTextColors*/);
                            // Only styledText.String, the plain characters, goes on, so after a
                            // paste the line styles and DefaultTextStyle decide the formatting of
                            // every run.
                            if (rtb._lineStylesOnPaste != null)
                                styledText = DymoTextBlock.ApplyTextStyles(rtb._lineStylesOnPaste, styledText.String, rtb.DefaultTextStyle);

                            //
                            // Convert it back  
                            //

                            FlowDocument fresh = DymoRichTextBox.StyledTextToFlowDocument2(
                                    styledText,
                                    rtb.DefaultTextStyle,
                                    rtb.TextHorizontalAlignment,
                                    rtb.FlowDirection);
                            // The rebuilt blocks are copied into rtb.Document rather than assigned
                            // as a new document, so the control keeps the same FlowDocument inside
                            // the open change. Only paragraphs are copied.
                            rtb.CopyFlowDocument(fresh, rtb.Document);

                            // Now, set the caret to the original position
                            tp = rtb.Document.ContentStart;
                            // Replays the recorded step count. If the rebuilt document has fewer
                            // positions, the caret stays on the last position reached.
                            while (iCaretIndex > 0)
                            {
                                iCaretIndex--;
                                tp = tp.GetNextInsertionPosition(LogicalDirection.Forward);
                                if (tp == null)
                                    break;

                                caretPos = tp;
                            }
                            rtb.CaretPosition = caretPos;
                        }
                        finally
                        {
                            // EndChange runs in finally, so the change block opened above is
                            // closed even when the rebuild throws.
                            rtb.EndChange();
                        }
                    }
                }           
            }
        }

        /// <summary>
        /// Enables Paste when the clipboard holds XAML, RTF, ANSI text or Unicode text, and marks
        /// the query handled so it does not route further.
        /// </summary>
        private static void OnCanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = System.Windows.Clipboard.ContainsText(TextDataFormat.Xaml) ||
                           System.Windows.Clipboard.ContainsText(TextDataFormat.Rtf) ||
                           System.Windows.Clipboard.ContainsText(TextDataFormat.Text) ||
                           System.Windows.Clipboard.ContainsText(TextDataFormat.UnicodeText);
            e.Handled = true;
        }


        #endregion

        /// <summary>
        /// The text block this editor mirrors. UpdateTextBlock copies the document into it, and its
        /// alignment, fit mode and verticalization drive the layout in AlignAndFitText.
        /// </summary>
        DymoTextBlock _textBlock = new DymoTextBlock();

        /// <summary>
        /// The size is 300 by 300 until a host sets another. The document uses block line height,
        /// matching the paragraphs that NewParagraph builds.
        /// </summary>
        public DymoRichTextBox()
        {
            Width = Height = 300.0;

            Document.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
        }

        /// <summary>
        /// Find the content viewer in the template.
        /// </summary>
        /// <returns></returns>
        protected FrameworkElement GetContentViewer()
        {
            // Returns null when the template has no part of that name. When the part is a
            // Decorator, such as a Border, its child is returned instead of the part.
            FrameworkElement content = null;
            object template = Template.FindName("PART_ContentHost", this);
            if (template != null)
            {
                if (template is System.Windows.Controls.Decorator)
                    content = (template as System.Windows.Controls.Decorator).Child as FrameworkElement;
                else
                    content = template as FrameworkElement;
            }
            return content;
        }

        protected void UpdateTextBlock()
        {
            // overwrite these properties since their values depend
            // on the properties of the text block we're simulating
            foreach (Block block in Document.Blocks)
            {
                block.Margin = new Thickness(0.0);
                block.ClearValue(Block.TextAlignmentProperty);
            }

            // Conversion uses the shared static default style. When verticalized, the
            // character-per-paragraph document is stored under the text block's vertical property
            // instead.
            StyledText styledText = DymoRichTextBox.ToStyledText2(this.Document, _defaultTextStyle);

            if (_textBlock.Verticalized)
                _textBlock.VerticalizedStyledText = styledText;
            else
                _textBlock.StyledText = styledText;
        }

        /// <summary>
        /// Sizes the document page and the template's content host so that the editor shows the
        /// text where, and at the scale, the text block would draw it inside bounds. Alignment
        /// becomes page padding, black space becomes a margin and a render offset, and the fit
        /// scale becomes a layout transform. Returns at once when bounds has zero width or height.
        /// </summary>
        protected void AlignAndFitText(Rect bounds)
        {
            if (bounds.Width == 0.0 || bounds.Height == 0.0)
                return;

            FrameworkElement content = GetContentViewer();

            // Nothing is fitted when the template has no content host.
            if (content != null)
            {
                content.Margin = new Thickness(0.0);

                // simulate the drawing that will be done by the text block at print time
                // to determine the ScaleTransform and bounding rectangle (which one
                // determines horizontal and vertical alignment)

                FormattedText formattedText = _textBlock.GetFormattedText(this.FlowDirection, ' ');

                // measure the text block to find its natural size

                double blackSpaceTop, blackSpaceRight, blackSpaceBottom, blackSpaceLeft;
                // The four black space values come back from the same call as the natural size;
                // only a positive right value and a negative left value are used below.
                Size textBlockNaturalSize = _textBlock.GetNaturalSize(formattedText, out blackSpaceTop, out blackSpaceLeft, out blackSpaceRight, out blackSpaceBottom);

                // measure the text block and determine the ScaleTransform that fits
                // the text into the provided bounds

                ScaleTransform scaleTransform = _textBlock.GetTextFitTransform(formattedText, bounds);

                // determine the TranslateTransform that aligns the text horizontally
                // and vertically according to the parameters to TextBlock.HorizontalAlignment
                // and TextBlock.VerticalAlignment

                TranslateTransform alignTransform = _textBlock.GetTextAlignTransform(formattedText, bounds, scaleTransform);


                // Force the paragraph to take up the correct amount of space

                double blackSpaceNeededForRight = Math.Max(0.0, blackSpaceRight);
                // The right value is clamped to at least 0 and the left value to at most 0, so the
                // left value is negated later to give a non-negative margin.
                double blackSpaceNeededForLeft = Math.Min(0.0, blackSpaceLeft);;
                switch (_textBlock.FitMode)
                {
                    case TextFitMode.None:
                        // Without fitting, the page is as wide as bounds when the text plus the
                        // right black space fits, and then no right offset is needed. Otherwise it
                        // widens to the text, so the page is never narrower than the text.
                        if (bounds.Width > textBlockNaturalSize.Width + blackSpaceNeededForRight)
                        {
                            Document.PageWidth = bounds.Width;
                            blackSpaceNeededForRight = 0;
                        }
                        else
                        {
                            Document.PageWidth = textBlockNaturalSize.Width + blackSpaceNeededForRight;
                        }
                        
                        Document.PageHeight = Math.Max(bounds.Height, textBlockNaturalSize.Height);
                        // The content host keeps the bounds width plus any left black space; its
                        // height loses the top and bottom black space.
                        content.Width = bounds.Width - Math.Min(0.0, blackSpaceLeft);
                        content.Height = bounds.Height - blackSpaceTop - blackSpaceBottom;
                        break;

                    case TextFitMode.ShrinkToFit:
                    case TextFitMode.AlwaysFit:
                        // The fitting modes divide bounds by the scale to get room in unscaled
                        // units. Example: bounds 200 wide at ScaleX 0.5 give 400, so text 300 wide
                        // with no right black space gets a page 400 wide.
                        if (bounds.Width / scaleTransform.ScaleX > textBlockNaturalSize.Width + blackSpaceNeededForRight)
                        {
                            Document.PageWidth = bounds.Width / scaleTransform.ScaleX;
                            blackSpaceNeededForRight = 0;
                        }
                        else
                        {
                            Document.PageWidth = textBlockNaturalSize.Width + blackSpaceNeededForRight;
                        }
                        Document.PageHeight = Math.Max(bounds.Height / scaleTransform.ScaleY, textBlockNaturalSize.Height);
                        // Here the host takes the page size itself, and the layout transform below
                        // scales it back to the bounds.
                        content.Width = Document.PageWidth;
                        content.Height = Document.PageHeight - blackSpaceTop - blackSpaceBottom;
                        break;
                }


                // Set up the black space margins
                double pagePaddingLeft = 0;
                // Left alignment drops the right offset, and right alignment drops the left
                // margin. Center alignment drops the left margin and halves the right offset.
                // CenterBlock drops both and uses the align transform's X as left padding.
                switch (_textBlock.HorizontalAlignment)
                {
                    // Horizontal near
                    case TextAlignment.Left:
                        Document.TextAlignment = System.Windows.TextAlignment.Left;
                        blackSpaceNeededForRight = 0.0;
                        break;

                    // Horizontal far
                    case TextAlignment.Right:
                        Document.TextAlignment = System.Windows.TextAlignment.Right;
                        blackSpaceNeededForLeft = 0.0;
                        break;

                    // Horizontal center
                    case TextAlignment.Center:
                        Document.TextAlignment = System.Windows.TextAlignment.Center;
                        blackSpaceNeededForLeft = 0.0;
                        blackSpaceNeededForRight /= 2.0;
                        break;

                    // Horizontal offset
                    case TextAlignment.CenterBlock:
                        Document.TextAlignment = System.Windows.TextAlignment.Left;
                        // Negative X values are clamped to 0, so CenterBlock text never starts
                        // left of the page edge.
                        pagePaddingLeft = Math.Max(0.0, alignTransform.X);
                        blackSpaceNeededForLeft = 0.0;
                        blackSpaceNeededForRight = 0.0;
                        break;
                }


                // Vertical near/far/center

                // If the text block has no content, manually erase its height.
                if (textBlockNaturalSize.Height == 0.0)
                {
                    // With a natural height of 0, one scaled line of the document font is
                    // subtracted from the vertical offset: half a line for Middle and a whole line
                    // for Bottom. Example: FontSize 10, LineSpacing 1.2 and ScaleY 1 give 12, so
                    // Middle moves up by 6.
                    double lineSpacing = Document.FontSize * Document.FontFamily.LineSpacing * scaleTransform.ScaleY;
                    switch (_textBlock.VerticalAlignment)
                    {
                        case TextVerticalAlignment.Middle:
                            alignTransform.Y -= lineSpacing / 2;
                            break;

                        case TextVerticalAlignment.Bottom:
                            alignTransform.Y -= lineSpacing;
                            break;

                        default:
                            // Nothing to do
                            break;
                    }
                }


                // Center the text block horizontally
                Document.PagePadding = new System.Windows.Thickness(
                    pagePaddingLeft,
                    Math.Max(0.0, alignTransform.Y),
                    0.0,
                    0.0);

                // simulate the transformations that will be applied to the text block
                // at print time to align (translate) and fit (scale) the text into
                // the provided bounds

                // By the time Measure has passed these settings the problem is that the *_blackSpaceNeededFor*
                // values have already been determined.
                content.Margin = new Thickness(-blackSpaceNeededForLeft * scaleTransform.ScaleX, blackSpaceTop * scaleTransform.ScaleY, 0.0, 0.0);

                // Clip any overflow
                content.Clip = new RectangleGeometry(new Rect(0.0, -blackSpaceTop, content.Width, content.Height));

                // Simulated horizontal offset for the TextBox contents
                content.RenderTransform = new MatrixTransform(1.0, 0.0, 0.0, 1.0, -blackSpaceNeededForRight * scaleTransform.ScaleX, 0.0);

                // node that we're using LayoutTransform so that the scale is
                // applied before calling Measure; if we used RenderTransform,
                // the scaling would be applied after measuring, which would
                // require calling Measure a second time to re-measure using
                // the scaled object
                content.LayoutTransform = new MatrixTransform(scaleTransform.ScaleX, 0.0, 0.0, scaleTransform.ScaleY, 0.0, 0.0);
            }
        }

        /// <summary>
        /// Delete and Backspace are marked handled only when ContentStart is not before ContentEnd,
        /// that is, when the document holds no content. The base handler is still called either
        /// way.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
                e.Handled = Document.ContentStart.CompareTo(Document.ContentEnd) >= 0 ;

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Wraps one character in a run inside its own paragraph; \0 and \n give an empty run. When
        /// an element is given, the paragraph copies its font family, weight, italics, stretch,
        /// size, foreground and any decorations, and the run inherits them.
        /// </summary>
        private Paragraph CreateOneCharParagraph(char ch, TextElement elt)
        {
            Run run = new Run();
            switch (ch)
            {
                case '\0':
                case '\n':
                    break;
                default:
                    run.Text = ch.ToString();
                    break;
            }
            Paragraph paragraph = new Paragraph(run);
            if (elt != null)
            {
                TextDecorationCollection textDecorations = null;
                if (elt is Paragraph)
                    textDecorations = (elt as Paragraph).TextDecorations;
                else if (elt is Inline)
                    textDecorations = (elt as Inline).TextDecorations;

                paragraph.FontFamily = elt.FontFamily;
                paragraph.FontWeight = elt.FontWeight;
                paragraph.FontStyle = elt.FontStyle;
                paragraph.FontStretch = elt.FontStretch;
                paragraph.FontSize = elt.FontSize;
                paragraph.Foreground = elt.Foreground;
                if (textDecorations != null)
                    paragraph.TextDecorations = textDecorations;
            }
            return paragraph;
        }

        /// <summary>
        /// Scans back past every trailing \r and \n and cuts them off. Example: "ab\r\n" stops at
        /// index 1 and returns "ab". A string made only of breaks, or an empty string, comes back
        /// unchanged.
        /// </summary>
        protected string StripTrailingLineBreak(string str)
        {
            int index = str.Length - 1;
            for (; index >= 0; index--)
            {
                if (str[index] != '\r' && str[index] != '\n')
                    break;
            }
            if (index >= 0)
                return str.Substring(0, index + 1);
            else
                return str;
        }

        /// <summary>
        /// Returns str without any \r or \n characters, built by string concatenation one character
        /// at a time.
        /// </summary>
        protected string StripAllLineBreaks(string str)
        {
            string strippedString = String.Empty;
            foreach (char ch in str)
            {
                if (ch != '\r' && ch != '\n')
                    strippedString += ch;
            }
            return strippedString;
        }

        /// <summary>
        /// Lays the text out one character per line. The document is converted to StyledText, each
        /// element's own line breaks are removed, and every remaining character is followed by \r\n
        /// in its element's style. Because the original breaks are dropped, characters from
        /// separate lines end up in one unbroken column. Example: "ab" becomes "a\r\nb", which
        /// gives paragraphs "a" and "b".
        /// </summary>
        protected FlowDocument VerticalizeDocumentHelper(FlowDocument flowDocument)
        {
            StyledTextBuilder stBuilder = new StyledTextBuilder();

            StyledText styledText = DymoRichTextBox.ToStyledText2(flowDocument, _defaultTextStyle);
            foreach (AttributedStringElement<TextStyle> stElement in styledText.Elements)
            {
                string currentString = String.Empty;
                // Strip the string of its line breaks (if any)
                string allButLineBreaks = StripAllLineBreaks(stElement.String);
                foreach (char ch in allButLineBreaks)
                {
                    if (ch != '\r' && ch != '\n')
                        currentString += ch + "\r\n";

                    // On paragraph breaks:
                    // * Add a new carriage return and line feed to the current line to indicate that the
                    //   tagger did NOT force the line to wrap in rasterization.
                    // * Add another carriage return and line feed which will force the
                    //   next character to appear on the next line.
                    else if (ch == '\n')
                        currentString += "\r\n\r\n";
                }
                stBuilder.Append(currentString, stElement.Attributes);
            }

            // Removing the last element's trailing break keeps StyledTextToFlowDocument2 from
            // adding an empty final paragraph after the last \n.
            AttributedStringElement<TextStyle> lastElement = stBuilder.RemoveLast();
            if (lastElement != null)
            {
                stBuilder.Append(StripTrailingLineBreak(lastElement.String), lastElement.Attributes);
            }

            // The rebuilt document takes the text block's horizontal alignment and this control's
            // flow direction.
            return DymoRichTextBox.StyledTextToFlowDocument2(
                    stBuilder.StyledText,
                    _defaultTextStyle,
                    _textBlock.HorizontalAlignment,
                    this.FlowDirection);
        }

        /// <summary>
        /// Builds the one-character paragraphs directly with a pointer walk. Text gathered inside
        /// an inline is emitted when the inline closes, and each character gets that inline's
        /// formatting. The returned collection belongs to a temporary document.
        /// </summary>
        protected BlockCollection VerticalizeDocumentHelper2(FlowDocument flowDoc)
        {
            FlowDocument temFlowDoctument = new FlowDocument();
        
            TextPointer currentStartPos = flowDoc.ContentStart;
            TextPointer endPos = flowDoc.ContentEnd;
            if (currentStartPos != null)
            {
                TextElement element = null;
                string currentString = String.Empty;
                bool bOnLineBreak = true;
                while (currentStartPos != null && currentStartPos.CompareTo(endPos) <= 0)
                {
                    // Translate the pointer context into a StyledText-compatible structure
                    switch (currentStartPos.GetPointerContext(LogicalDirection.Forward))
                    {
                        case TextPointerContext.ElementStart:
                            element = currentStartPos.GetAdjacentElement(LogicalDirection.Forward) as TextElement;
                            // A paragraph start sets bOnLineBreak. It stays set until an inline
                            // emits text, so a paragraph that closes with no text adds one empty
                            // paragraph.
                            if (element is Paragraph)
                            {
                                bOnLineBreak = true;
                            }
                            break;
                        case TextPointerContext.ElementEnd:
                            element = currentStartPos.GetAdjacentElement(LogicalDirection.Forward) as TextElement;
                            // Only a closing inline flushes the gathered text. Each piece returned
                            // by SeparateStringToLines is emitted character by character, and
                            // clearing bOnLineBreak stops the enclosing paragraph from adding an
                            // empty one.
                            if (element is Inline && currentString.Length > 0)
                            {
                                foreach (string s in Tools.SeparateStringToLines(currentString))
                                {
                                    foreach (char ch in s)
                                        temFlowDoctument.Blocks.Add(CreateOneCharParagraph(ch, element));
                                }

                                currentString = String.Empty;
                                bOnLineBreak = false;
                            }
                            if (element is Paragraph)
                            {
                                if (bOnLineBreak)
                                {
                                    temFlowDoctument.Blocks.Add(CreateOneCharParagraph('\0', element));
                                }
                                    
                            }
                            break;
                        case TextPointerContext.EmbeddedElement:
                            currentString += " ";
                            break;
                        case TextPointerContext.Text:
                            if (currentStartPos.GetNextContextPosition(LogicalDirection.Forward).CompareTo(endPos) > 0)
                                currentString += new TextRange(currentStartPos, endPos).Text;
                            else
                                currentString += currentStartPos.GetTextInRun(LogicalDirection.Forward);
                            break;
                    }
                    currentStartPos = currentStartPos.GetNextContextPosition(LogicalDirection.Forward);
                }

                // Text still gathered when the walk ends is emitted with the last element seen. If
                // that element is null, the paragraphs get no copied formatting.
                if (!String.IsNullOrEmpty(currentString))
                {
                    for (int i = 0; i < currentString.Length; i++)
                        temFlowDoctument.Blocks.Add(CreateOneCharParagraph(currentString[i], element));
                }
            }

            return temFlowDoctument.Blocks;
        }

        /// <summary>
        /// Recursively to actually duplicate the inline objects.
        /// </summary>
        /// <param name="inline"></param>
        /// <returns></returns>
        protected Inline CloneInline(Inline inline)
        {
            // Stays null for inline kinds not handled below, and callers skip null results, so
            // such content is left out of the copy.
            Inline newInline = null;
            if (inline is Span)
            {
                // The new span gets clones of the children only; properties set on the source span
                // itself are not carried over.
                Span span = new Span();
                foreach (Inline oldInlineInSpan in (inline as Span).Inlines)
                {
                    Inline newInlineInSpan = CloneInline(oldInlineInSpan);
                    if (newInlineInSpan != null)
                        span.Inlines.Add(newInlineInSpan);
                }
                newInline = span;
            }
            else if (inline is Bold)
            {
                Bold newElement = new Bold();
                foreach (Inline oldInlineInBold in (inline as Bold).Inlines)
                {
                    Inline newInlineInBold = CloneInline(oldInlineInBold);
                    if (newInlineInBold != null)
                        newElement.Inlines.Add(newInlineInBold);
                }
                newInline = newElement;
            }
            else if (inline is Italic)
            {
                Italic newElement = new Italic();
                foreach (Inline oldInlineInItalic in (inline as Italic).Inlines)
                {
                    Inline newInlineInItalic = CloneInline(oldInlineInItalic);
                    if (newInlineInItalic != null)
                        newElement.Inlines.Add(newInlineInItalic);
                }
                newInline = newElement;
            }
            else if (inline is Underline)
            {
                Underline newElement = new Underline();
                foreach (Inline oldInlineInUnderline in (inline as Underline).Inlines)
                {
                    Inline newInlineInUnderline = CloneInline(oldInlineInUnderline);
                    if (newInlineInUnderline != null)
                        newElement.Inlines.Add(newInlineInUnderline);
                }
                newInline = newElement;
            }
            else if (inline is LineBreak)
            {
                LineBreak newElement = new LineBreak();
                newInline = newElement;
            }
            else if (inline is Run)
            {
                // A run is copied through its font, foreground, decoration and text values; every
                // other property of the new run is left unset.
                Run newElement = new Run();
                Run oldElement = inline as Run;

                newElement.FontFamily = oldElement.FontFamily;
                newElement.FontWeight = oldElement.FontWeight;
                newElement.FontStyle = oldElement.FontStyle;
                newElement.FontStretch = oldElement.FontStretch;
                newElement.FontSize = oldElement.FontSize;
                newElement.Foreground = oldElement.Foreground;
                newElement.TextDecorations = oldElement.TextDecorations;

                newElement.Text = oldElement.Text;

                newInline = newElement;
            }

            return newInline;
        }

        /// <summary>
        /// Empties dstDocument and refills it with copies of srcDocument's paragraphs, copying each
        /// paragraph's font, foreground and decorations and cloning its inlines. Blocks that are
        /// not paragraphs are not copied, and neither are paragraph margin, alignment or line
        /// stacking.
        /// </summary>
        protected void CopyFlowDocument(FlowDocument srcDocument, FlowDocument dstDocument)
        {
            dstDocument.Blocks.Clear();
            foreach (Block oldBlock in srcDocument.Blocks)
            {
                Paragraph oldParagraph = oldBlock as Paragraph;
                if (oldParagraph != null)
                {
                    Paragraph newParagraph = new Paragraph();
                    newParagraph.FontFamily = oldParagraph.FontFamily;
                    newParagraph.FontWeight = oldParagraph.FontWeight;
                    newParagraph.FontStyle = oldParagraph.FontStyle;
                    newParagraph.FontStretch = oldParagraph.FontStretch;
                    newParagraph.FontSize = oldParagraph.FontSize;
                    newParagraph.Foreground = oldParagraph.Foreground;
                    newParagraph.TextDecorations = oldParagraph.TextDecorations;

                    foreach (Inline oldInline in oldParagraph.Inlines)
                    {
                        Inline newInline = CloneInline(oldInline);
                        if (newInline != null)
                            newParagraph.Inlines.Add(newInline);
                    }

                    dstDocument.Blocks.Add(newParagraph);
                }
            }
        }

        /// <summary>
        /// When the text block is verticalized, replaces the document's blocks with the
        /// character-per-paragraph layout from VerticalizeDocumentHelper, copying each paragraph
        /// the same way CopyFlowDocument does. It then places an empty selection at the recorded
        /// distance from the document end.
        /// </summary>
        protected void VerticalizeDocument()
        {
            // Save selection and record end location
            TextSelection selection = this.Selection;
            // Recorded as an offset from ContentEnd, which is zero or negative, because the
            // rebuild changes what lies before the selection.
            int iSelectEnd = Document.ContentEnd.GetOffsetToPosition(selection.End);
            try
            {
                if (_textBlock.Verticalized)
                {
                    // The helper builds a separate document, and its paragraphs are copied into
                    // Document, so Document stays the same object.
                    FlowDocument vertDocument = VerticalizeDocumentHelper(Document);
                    Document.Blocks.Clear();
                    foreach (Block block in vertDocument.Blocks)
                    {
                        Paragraph oldParagraph = block as Paragraph;
                        if (oldParagraph != null)
                        {
                            Paragraph newParagraph = new Paragraph();
                            newParagraph.FontFamily = oldParagraph.FontFamily;
                            newParagraph.FontWeight = oldParagraph.FontWeight;
                            newParagraph.FontStyle = oldParagraph.FontStyle;
                            newParagraph.FontStretch = oldParagraph.FontStretch;
                            newParagraph.FontSize = oldParagraph.FontSize;
                            newParagraph.Foreground = oldParagraph.Foreground;
                            newParagraph.TextDecorations = oldParagraph.TextDecorations;
                            
                            foreach (Inline oldInline in oldParagraph.Inlines)
                            {
                                Inline newInline = CloneInline(oldInline);
                                if (newInline != null)
                                    newParagraph.Inlines.Add(newInline);
                            }
                            Document.Blocks.Add(newParagraph);
                        }
                    }
                }
            }
            finally
            {
                // A position is looked up at the recorded offset from the new end. If none exists
                // there, the loop retries only while the offset is above zero; if no position is
                // found, the selection is left as the rebuild left it.
                TextPointer tp = Document.ContentEnd.GetPositionAtOffset(iSelectEnd--);
                while (tp == null && iSelectEnd > 0)
                {
                    tp = Document.ContentEnd.GetPositionAtOffset(iSelectEnd--);
                }
                if (tp != null)
                    Selection.Select(tp, tp);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // The edits below, verticalizing and adding a placeholder paragraph, raise TextChanged
            // again. The flag turns those nested calls into no-ops, and finally clears it even if
            // a step throws.
            if (!_processingTextChanged)
            {
                _processingTextChanged = true;

                try
                {
                    // The base handler runs first, before this class rewrites the document.
                    base.OnTextChanged(e);

                    // Verticalize the text, if applicable.
                    if (_textBlock.Verticalized)
                        VerticalizeDocument();

                    // Put a little bit of text in so the cursor appears...
                    if (Document.Blocks.Count == 0)
                    {
                        // The placeholder paragraph carries the default style's font and color,
                        // which text typed into it inherits. An underlined default also adds an
                        // empty Underline element.
                        FontInfo fontInfo = DefaultTextStyle.FontInfo;

                        Paragraph p = new Paragraph();
                        p.FontFamily = fontInfo.FontFamily;
                        p.FontWeight = fontInfo.FontWeight;
                        p.FontStyle = fontInfo.FontStyle;
                        p.FontStretch = fontInfo.FontStretch;
                        p.FontSize = fontInfo.Size;
                        p.Foreground = new SolidColorBrush(DefaultTextStyle.TextColor);
                        if (fontInfo.IsUnderline)
                            p.Inlines.Add(new Underline());
                        Document.Blocks.Add(p);
                    }

                    // The text block is refreshed before sizing, so resize listeners and
                    // AlignAndFitText measure the current text.
                    UpdateTextBlock();

                    if (this.ActualWidth != 0.0 && this.ActualHeight != 0.0)
                    {
                        // Sizes are measured inside the border. Example: ActualWidth 120 with left
                        // and right borders of 1 gives 118, and a listener answering 200 wide then
                        // sets Width to 202.
                        Size size = new Size(
                            this.ActualWidth - this.BorderThickness.Left - this.BorderThickness.Right,
                            this.ActualHeight - this.BorderThickness.Top - this.BorderThickness.Bottom);

                        // Notify the RichTextBox's parent that it can request for a new size.
                        Size newSize = OnResizeRequest(new ResizeRequestEventArgs(_textBlock, size));
                    
                        // Size.Empty from OnResizeRequest means either no listener or no laid-out
                        // size.
                        if (!newSize.IsEmpty)
                        {
                            Width = newSize.Width + BorderThickness.Left + BorderThickness.Right;
                            Height = newSize.Height + BorderThickness.Top + BorderThickness.Bottom;
                        }
                        else
                        {
                            // Take the original bounds: operators can switch fit modes (even between
                            // fit down and fit up) without explicitly changing the size of the label object
                            newSize = size;
                        }

                        // Fitting uses a Rect at the origin with the chosen inner size.
                        AlignAndFitText(new Rect(newSize));
                    }
                }
                finally
                {
                    _processingTextChanged = false;
                }
            }
        }

        /// <summary>
        /// Refreshes the text block and refits to the current inner size without sending a resize
        /// request. Does nothing while the actual width or height is zero.
        /// </summary>
        protected void DoAlignAndFitText()
        {
            if (this.ActualWidth != 0.0 && this.ActualHeight != 0.0)
            {
                UpdateTextBlock();
                AlignAndFitText(new Rect(
                    new Size(this.ActualWidth - this.BorderThickness.Left - BorderThickness.Right,
                             this.ActualHeight - this.BorderThickness.Top - BorderThickness.Bottom)));
            }
        }
     
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Padding is reset first so that AlignAndFitText starts from zero; if fitting is
            // skipped for lack of size, the document stays unpadded.
            Document.PagePadding = new System.Windows.Thickness(0, 0, 0, 0);
            DoAlignAndFitText();
            base.OnRender(drawingContext);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Refits before the base class handles the focus change.
            DoAlignAndFitText();
            base.OnGotKeyboardFocus(e);
        }

        /// <summary>
        /// Adds up the border thickness, padding and margin of every descendant visual, depth
        /// first, separately for each side. A visual that does not set one of these properties
        /// contributes that property's default value.
        /// </summary>
        private Thickness GetBorderThickness(System.Windows.Media.Visual visual)
        {
            Thickness totalThinkness = new Thickness(0.0);
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                System.Windows.Media.Visual childVisual = (System.Windows.Media.Visual)VisualTreeHelper.GetChild(visual, i);

                Thickness thickness = (Thickness)childVisual.GetValue(Control.BorderThicknessProperty);
                totalThinkness.Top += thickness.Top;
                totalThinkness.Left += thickness.Left;
                totalThinkness.Bottom += thickness.Bottom;
                totalThinkness.Right += thickness.Right;

                thickness = (Thickness)childVisual.GetValue(Control.PaddingProperty);
                totalThinkness.Top += thickness.Top;
                totalThinkness.Left += thickness.Left;
                totalThinkness.Bottom += thickness.Bottom;
                totalThinkness.Right += thickness.Right;

                thickness = (Thickness)childVisual.GetValue(FrameworkElement.MarginProperty);
                totalThinkness.Top += thickness.Top;
                totalThinkness.Left += thickness.Left;
                totalThinkness.Bottom += thickness.Bottom;
                totalThinkness.Right += thickness.Right;

                thickness = GetBorderThickness(childVisual);
                totalThinkness.Top += thickness.Top;
                totalThinkness.Left += thickness.Left;
                totalThinkness.Bottom += thickness.Bottom;
                totalThinkness.Right += thickness.Right;
            }

            return totalThinkness;
        }

        /// <summary>
        /// Takes a bounding Rect for the text area and returns a bounding Rect
        /// for the whole control, including borders and padding.
        /// </summary>
        /// <param name="contentBounds">Bounding Rect for the text area.</param>
        /// <returns>Bounding Rect for the whole control, including borders and padding.</returns>
        public Rect GetControlBounds(Rect contentBounds)
        {
            // Each side is pushed out by the matching border width. Example: content from (10,10)
            // to (110,60) with a border of 2 gives (8,8) to (112,62).
            Thickness border = BorderThickness;

            return new Rect(
                new Point(contentBounds.Left - border.Left, contentBounds.Top - border.Top),
                new Point(contentBounds.Right + border.Right, contentBounds.Bottom + border.Bottom));
        }

        /// <summary>
        /// Copies a text block to this control's text block
        /// </summary>
        public void SetDymoTextBlock(IDymoTextBlock textBlock)
        {
            // All six properties are copied before the document is rebuilt, because the rebuild
            // reads the new horizontal alignment. Assigning Document replaces the editor's
            // FlowDocument.
            _textBlock.StyledText = textBlock.StyledText;
            _textBlock.HorizontalAlignment = textBlock.HorizontalAlignment;
            _textBlock.VerticalAlignment = textBlock.VerticalAlignment;
            _textBlock.FitMode = textBlock.FitMode;
            _textBlock.UseFullFontHeight = textBlock.UseFullFontHeight;
            _textBlock.Verticalized = textBlock.Verticalized;

            Document = DymoRichTextBox.StyledTextToFlowDocument2(_textBlock.StyledText,
                        _defaultTextStyle,
                        _textBlock.HorizontalAlignment,
                        this.FlowDirection);
        }


        /// <summary>
        /// Returns the control's text block
        /// </summary>
        /// <returns></returns>
        public DymoTextBlock GetTextBlock()
        {
            // Returns the instance itself, so changes made through it affect this editor's
            // fitting.
            return _textBlock;
        }

        /// <summary>
        /// Styled text accessor
        /// </summary>
        public StyledText StyledText
        {
            // Reads the text block's copy, which UpdateTextBlock refreshes after edits.
            get { return _textBlock.StyledText; }
            set
            {
                // Setting the value rebuilds the whole document from it, with the default style
                // and the current alignment.
                _textBlock.StyledText = value;
                Document = StyledTextToFlowDocument2(
                    _textBlock.StyledText,
                    _defaultTextStyle,
                    _textBlock.HorizontalAlignment,
                    this.FlowDirection);
            }
        }

        /// <summary>
        /// Horizontal alignment accessor
        /// </summary>
        public TextAlignment TextHorizontalAlignment
        {
            get { return _textBlock.HorizontalAlignment; }
            set
            {
                // The document is not rebuilt. When the control has a size, DoAlignAndFitText
                // clears per-block alignment and sets the document's alignment from the new value.
                _textBlock.HorizontalAlignment = value;
                DoAlignAndFitText();
            }
        }

        /// <summary>
        /// Vertical alignment accessor
        /// </summary>
        public TextVerticalAlignment TextVerticalAlignment
        {
            get { return _textBlock.VerticalAlignment; }
            set
            {
                // Vertical alignment changes the vertical offset that AlignAndFitText turns into
                // top padding, so a refit is enough.
                _textBlock.VerticalAlignment = value;
                DoAlignAndFitText();
            }
        }

        /// <summary>
        /// Text fitting accessor
        /// </summary>
        public TextFitMode TextFitMode
        {
            get { return _textBlock.FitMode; }
            set
            {
                // As after an edit, listeners are asked for a size again. Their answer, or else
                // the current inner size, becomes the bounds for fitting in the new mode.
                _textBlock.FitMode = value;
                if (this.ActualWidth != 0.0 && this.ActualHeight != 0.0)
                {
                    Size size = new Size(
                        this.ActualWidth - this.BorderThickness.Left - this.BorderThickness.Right,
                        this.ActualHeight - this.BorderThickness.Top - BorderThickness.Bottom);

                    // Notify the RichTextBox's parent that it can re-compute a new size.
                    Size newSize = OnResizeRequest(new ResizeRequestEventArgs(_textBlock, size));
                    if (!newSize.IsEmpty)
                    {
                        Width = newSize.Width + BorderThickness.Left + BorderThickness.Right;
                        Height = newSize.Height + BorderThickness.Top + BorderThickness.Bottom;
                    }
                    else
                    {
                        // Take the original bounds: operators can switch fit modes (even between
                        // fit down and fit up) without explicitly changing the size of the label object
                        newSize = size;
                    }
                    AlignAndFitText(new Rect(newSize));
                }
            }
        }

        /// <summary>
        /// Full font height up/down accessor
        /// </summary>
        public bool UseFullFontHeight
        {
            get { return _textBlock.UseFullFontHeight; }
            set
            {
                // Stored on the text block, whose measurements the refit then uses.
                _textBlock.UseFullFontHeight = value;
                DoAlignAndFitText();
            }
        }

        /// <summary>
        /// The getter and setter act on the static style, so a change affects every instance.
        /// </summary>
        public TextStyle DefaultTextStyle
        {
            get
            {
                return _defaultTextStyle;
            }

            set
            {
                // Null is replaced by a fresh default style rather than stored, so the field never
                // holds null. The document is then rebuilt from the text block's StyledText, not
                // from what the editor currently shows.
                if (value != null)
                    _defaultTextStyle = value;
                else
                    _defaultTextStyle = new TextStyle(CALROREXDefaults.LabelObjectFont, Colors.Black);

                Document = StyledTextToFlowDocument2(
                    _textBlock.StyledText,
                    _defaultTextStyle,
                    _textBlock.HorizontalAlignment,
                    this.FlowDirection);
            }
        }

        /// <summary>
        /// Asks the ResizeRequest subscribers for a new inner size. Returns Size.Empty while the
        /// control has no non-zero actual size or when nobody subscribes. With several subscribers,
        /// the delegate call returns the last one's answer.
        /// </summary>
        protected virtual Size OnResizeRequest(ResizeRequestEventArgs e)
        {
            Size newSize = Size.Empty;
            if (this.ActualWidth != 0.0 && this.ActualHeight != 0.0)
            {
                // Copying the delegate to a local first means that a subscriber removed between
                // the null check and the call cannot lead to invoking null.
                ResizeRequestEventHandler someOneIsListening = _resizeRequest;
                if (someOneIsListening != null)
                {
                    newSize = someOneIsListening(this, e);
                }
            }
            return newSize;
        }

        /// <summary>
        /// Backing delegate for the event; the explicit accessors below add handlers to it and
        /// remove them.
        /// </summary>
        private ResizeRequestEventHandler _resizeRequest;
        public event ResizeRequestEventHandler ResizeRequest
        {
            add { _resizeRequest += value; }
            remove { _resizeRequest -= value; }
        }
    }
}
