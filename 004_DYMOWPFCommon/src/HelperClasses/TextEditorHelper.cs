/*
 * Converts rich-text content between WPF flow documents and the label runtime's styled text and
 * data-mapping lists, then back again. The main walk goes down block, list, table and inline trees
 * in recursive calls. It appends display text to one StyledTextBuilder and literal text between
 * merge fields to a second builder. That second builder is flushed into DataMappingTextItem
 * entries, and each embedded EditorStaticElement becomes a DataMappingFieldItem. Other helpers
 * rebuild paragraphs and runs from a TextStyle, clone documents and inlines, reshape text into one
 * character per line for vertical layout, compute tri-state values for the formatting bar, and map
 * rotations and alignments between the runtime and WPF. Several methods read shared editor state
 * from LabelEditFrameMediator.Instance, such as label colors and the default formatting model.
 * Some of them also change their inputs in place: block alignment, element font size, and the fit
 * mode stored on styles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

using FormattingBarModel = DYMO.WPFCommon.Controls.FormattingBarControls.TextFormattingModel;
using TextAlignment = DYMO.CALROREX.Runtime.TextAlignment;
using Thickness = System.Windows.Thickness;
namespace DYMO.WPFCommon.HelperClasses
{
    /// <summary>
    /// A helper class to handle related ops
    /// </summary>
    public static class TextEditorHelper
    {
        #region STATIC METHODS
        /// <summary>
        /// Converts a block collection into display styled text plus a data-mapping list. Paragraph
        /// inlines go through ToStyledText. List items, table cells and anchored blocks recurse
        /// back into this method. Blocks are joined by one newline, with no trailing newline after
        /// the last block. Of each nested result, only its text items are merged, appended as
        /// styled text to this call's mapping builder; field items found in nested lists or cells
        /// are not added to this call's item list. An empty or null collection returns empty text
        /// and an empty list.
        /// </summary>
        internal static currenDataMapStyledText GetDataMapStyledText(BlockCollection blocks, TextStyle FormattedTextStyle, System.Windows.TextAlignment textAlignment, TextFitMode FitMode, Boolean IsConsistentUpdate, SelectionTextInfo selectionInfo = null)
        {
            // Holds the text that is returned for display, including the data of merge fields.
            StyledTextBuilder styleBuilder = new StyledTextBuilder();
            // Holds only the literal text that has not yet been turned into a DataMappingTextItem.
            // It is passed by ref so that ToStyledText can flush it and swap in a new builder when
            // it meets a field.
            StyledTextBuilder mappingStyleBuilder = new StyledTextBuilder();
            DataMappingList items = new DataMappingList();

            // Set to the style of the most recent block that produced no text, so that the
            // separating newline for an empty line carries that block's formatting. When it is
            // null, the newline is glued onto the previous run instead.
            TextStyle emptytxt = null;
            if (blocks != null)
            {
                // Each block sets this flag only after it has been processed, so the separator
                // goes before the next block. For example, paragraphs "A" and "B" give "A\r\nB",
                // not "A\r\nB\r\n".
                bool addNewLine = false;
                foreach (Block block in blocks)
                {
                    // Overwrites the alignment on the source block itself, not on a copy, so the
                    // caller's document is changed.
                    block.TextAlignment = textAlignment;
                    if (addNewLine)
                    {
                        if (emptytxt != null)
                        {
                            styleBuilder.Append(Environment.NewLine, emptytxt);
                            mappingStyleBuilder.Append(Environment.NewLine, emptytxt);
                        }
                        else
                        {
                            // The last element is taken off and appended again with the newline
                            // added, so the line break shares that run's style and does not become
                            // a separate element.
                            var removedString = styleBuilder.RemoveLast();
                            var removedMappingString = mappingStyleBuilder.RemoveLast();
                            if (removedString != null)
                            {
                                styleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);
                                if (removedMappingString != null)
                                {
                                    mappingStyleBuilder.Append(removedMappingString.String + Environment.NewLine, removedMappingString.Attributes);
                                }
                                else
                                {
                                    // The mapping builder can be empty here while the display
                                    // builder is not, because it is replaced after a field flush.
                                    // The newline then takes the caller's formatted style.
                                    mappingStyleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                                }
                            }
                            else
                            {
                                // Nothing has been appended yet, for example when the first block
                                // was empty but had no derived style, so the newline uses the
                                // caller's style.
                                styleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                                mappingStyleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                            }
                        }
                        emptytxt = null;
                        addNewLine = false;
                    }
                    if (block is Paragraph)
                    {
                        // The shared item list and the mapping builder are passed down, so fields
                        // and literal text in this paragraph are recorded directly into this
                        // call's state.
                        currenDataMapStyledText currentParagrapStyletext = ToStyledText((block as Paragraph).Inlines, FormattedTextStyle, items, textAlignment, FitMode, IsConsistentUpdate, ref mappingStyleBuilder, selectionInfo);
                        if (!currentParagrapStyletext.DataMappingStyledText.IsEmpty)
                        {
                            currentParagrapStyletext.DataMappingStyledText = new StyledText();
                        }
                        // A paragraph with no text contributes nothing to the display text. Only
                        // its style is remembered, and the next separator uses it.
                        if (!currentParagrapStyletext.styledText.IsEmpty)
                        {
                            styleBuilder.Append(currentParagrapStyletext.styledText);
                        }
                        else
                        {
                            // The four-argument overload is used here. When IsConsistentUpdate is
                            // true it returns FormattedTextStyle itself and forces the block's
                            // font size to match.
                            emptytxt = ToTextStyle(block, IsConsistentUpdate, FormattedTextStyle, FitMode);
                        }

                    }
                    else if (block is List)
                    {
                        // List items are separated from each other inside this loop. The separator
                        // before the list's first item was already handled at the top of the block
                        // loop, so addNewLine is false on entry.
                        foreach (ListItem AListItem in (block as List).ListItems)
                        {
                            if (addNewLine)
                            {
                                if (emptytxt != null)
                                {
                                    styleBuilder.Append(Environment.NewLine, emptytxt);
                                    mappingStyleBuilder.Append(Environment.NewLine, emptytxt);
                                }
                                else
                                {
                                    var removedString = styleBuilder.RemoveLast();
                                    var removedMappingString = mappingStyleBuilder.RemoveLast();
                                    if (removedString != null)
                                    {
                                        styleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);
                                        if (removedMappingString != null)
                                        {
                                            mappingStyleBuilder.Append(removedMappingString.String + Environment.NewLine, removedMappingString.Attributes);
                                        }
                                    }
                                    else
                                    {
                                        styleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                                        mappingStyleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                                    }
                                }

                                emptytxt = null;
                                addNewLine = false;
                            }
                            // Each list item's blocks are converted in a separate recursive call
                            // with its own builders and item list.
                            currenDataMapStyledText datamapStyledListText = GetDataMapStyledText(AListItem.Blocks, FormattedTextStyle, textAlignment, FitMode, IsConsistentUpdate, selectionInfo);
                            if (datamapStyledListText.datamapitems.Count > 0)
                            {
                                // Only text items are copied back. Each one's styled text is
                                // appended to this call's pending literal text, so it merges with
                                // any surrounding text into the next flushed item.
                                foreach (var item in datamapStyledListText.datamapitems.Where(m => m is DataMappingTextItem))
                                {
                                    mappingStyleBuilder.Append((item as DataMappingTextItem).Text.StyledText);
                                }
                            }
                            if (!datamapStyledListText.styledText.IsEmpty)
                            {
                                styleBuilder.Append(datamapStyledListText.styledText);
                            }
                            else
                            {
                                // The style comes from the whole List element, not from the item,
                                // so every empty item in one list gets the same newline style.
                                emptytxt = ToTextStyle(block, IsConsistentUpdate, FormattedTextStyle, FitMode);
                            }
                            addNewLine = true;
                        }
                    }
                    else if (block is Table)
                    {
                        Table table = (Table)block;
                        // Row groups, rows and cells are visited in order. The flag is set after
                        // each row, not after each cell, so cells in one row are concatenated and
                        // rows are split by newlines. For example, rows ["A","B"] and ["C"] give
                        // "AB\r\nC".
                        for (int j = 0; j < table.RowGroups.Count; j++)
                        {
                            foreach (TableRow r in (IEnumerable<TableRow>)table.RowGroups[j].Rows)
                            {
                                foreach (TableCell c in (IEnumerable<TableCell>)r.Cells)
                                {
                                    if (addNewLine)
                                    {
                                        if (emptytxt != null)
                                        {
                                            styleBuilder.Append(Environment.NewLine, emptytxt);
                                            mappingStyleBuilder.Append(Environment.NewLine, emptytxt);
                                        }
                                        else
                                        {
                                            var removedString = styleBuilder.RemoveLast();
                                            var removedMappingString = mappingStyleBuilder.RemoveLast();
                                            if (removedString != null)
                                            {
                                                styleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);
                                                if (removedMappingString != null)
                                                {
                                                    mappingStyleBuilder.Append(removedMappingString.String + Environment.NewLine, removedMappingString.Attributes);
                                                }
                                            }
                                            else
                                            {
                                                styleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                                                mappingStyleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                                            }
                                        }

                                        emptytxt = null;
                                        addNewLine = false;
                                    }
                                    // Each cell is converted recursively, just like a list item,
                                    // and only its text items are merged back.
                                    currenDataMapStyledText datamapStyledListText = GetDataMapStyledText(c.Blocks, FormattedTextStyle, textAlignment, FitMode, IsConsistentUpdate, selectionInfo);
                                    if (datamapStyledListText.datamapitems.Count > 0)
                                    {
                                        foreach (var item in datamapStyledListText.datamapitems.Where(m => m is DataMappingTextItem))
                                        {
                                            mappingStyleBuilder.Append((item as DataMappingTextItem).Text.StyledText);
                                        }
                                    }
                                    if (!datamapStyledListText.styledText.IsEmpty)
                                    {
                                        styleBuilder.Append(datamapStyledListText.styledText);
                                    }
                                    else
                                    {
                                        // The style is taken from the Table block, so all empty
                                        // cells share it.
                                        emptytxt = ToTextStyle(block, IsConsistentUpdate, FormattedTextStyle, FitMode);
                                    }
                                }
                                addNewLine = true;
                            }
                        }
                    }
                    addNewLine = true;
                }
            }

            // Literal text left over after the last field becomes the final text item. With no
            // fields at all, the whole text becomes a single text item.
            if (!mappingStyleBuilder.StyledText.IsEmpty)
            {
                DataMappingTextItem mappingItem = new DataMappingTextItem(new TextData(mappingStyleBuilder.StyledText));
                items.Add(mappingItem);
                mappingStyleBuilder = new StyledTextBuilder();
            }
            // When the last block was empty and there is other text but no text item was produced,
            // a newline item with the empty block's style is added, so the mapping still shows the
            // trailing empty line.
            if (emptytxt != null && styleBuilder.Length > 0)
            {
                if (items.Where(m => m is DataMappingTextItem).Count() == 0)
                {
                    DataMappingTextItem mappingItem = new DataMappingTextItem(new TextData(new StyledText(Environment.NewLine, emptytxt)));
                    items.Add(mappingItem);
                    mappingStyleBuilder = new StyledTextBuilder();
                }
            }


            // The returned list holds the items in document order: text chunks flushed before each
            // field, the field items, and the final chunk.
            return new currenDataMapStyledText(styleBuilder.StyledText, items);
        }

        /// <summary>
        /// Converts one inline collection into display text while it updates the caller's item list
        /// and mapping builder. Runs go to both builders. Each EditorStaticElement flushes the
        /// pending literal text as a text item, adds a field item, and writes its Data only to the
        /// display builder. Spans recurse with the same list and builder. Anchored blocks go
        /// through GetDataMapStyledText. The result carries the local display text, the mapping
        /// builder's current text and the item list.
        /// </summary>
        internal static currenDataMapStyledText ToStyledText(InlineCollection inlines, TextStyle FormattedTextStyle, DataMappingList items, System.Windows.TextAlignment textAlignment, TextFitMode FitMode, Boolean IsConsistentUpdate, ref StyledTextBuilder mappingStyleBuilder, SelectionTextInfo selectionInfo = null)
        {
            StyledTextBuilder styleBuilder = new StyledTextBuilder();
            if (inlines != null)
            {
                foreach (Inline inline in inlines)
                {

                    if (inline is LineBreak)
                    {
                        // A line break changes the last display element so that its text ends in a
                        // newline. If this collection has no elements yet, for example when the
                        // inline collection starts with a LineBreak, a lone newline in the
                        // caller's style is appended.
                        var removedString = styleBuilder.RemoveLast();
                        if (removedString != null)
                        {
                            // The fit mode is written into the removed element's style object
                            // before that object is appended again.
                            removedString.Attributes.setFitmode(FitMode);
                            styleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);
                            mappingStyleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);

                        }
                        else
                        {
                            styleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                            mappingStyleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                        }
                    }
                    else if (inline is InlineUIContainer)
                    {
                        /*** DataMappedField **/
                        EditorStaticElement mappedTextElement = (inline as InlineUIContainer).Child as EditorStaticElement;
                        // Only InlineUIContainer children of type EditorStaticElement count as
                        // merge fields. Any other embedded UI element is skipped with no output.
                        if (mappedTextElement != null)
                        {
                            // Literal text is flushed only if some is pending and the field has
                            // non-empty Data. When the field's Data is empty, the pending text
                            // stays in the builder and merges with the text after the field.
                            if (!mappingStyleBuilder.StyledText.IsEmpty && mappedTextElement.Data.Length > 0)
                            {
                                DataMappingTextItem mappingItem = new DataMappingTextItem(new TextData(mappingStyleBuilder.StyledText));
                                items.Add(mappingItem);
                                mappingStyleBuilder = new StyledTextBuilder();
                            }
                            // The fit mode is stored on the element's own TextStyle, and the field
                            // item takes that same style object.
                            mappedTextElement.TextStyle.setFitmode(FitMode);
                            DataMappingFieldItem mappedItem = new DataMappingFieldItem(mappedTextElement.FieldName, mappedTextElement.TextStyle);
                            items.Add(mappedItem);

                            /** Data **/
                            if (mappedTextElement != null)
                            {
                                // Only the display text receives the field's current data. In the
                                // mapping the field is represented by the field item alone, so its
                                // data never becomes literal text.
                                styleBuilder.Append(mappedTextElement.Data, mappedTextElement.TextStyle);
                            }

                        }
                        continue;

                    }
                    else
                        if (inline is Run || inline is Underline || inline is Italic || inline is Bold || inline is Span || inline is AnchoredBlock)
                        {
                            // The selection-aware overload works out the style, including the hue
                            // scale, from the label colors or the current selection.
                            TextStyle txtStyle = ToTextStyle(inline, IsConsistentUpdate, FormattedTextStyle, FitMode, selectionInfo);
                            if (inline is Run)
                            {
                                // The run text is written to both builders in the same style, so
                                // display text and pending mapping text stay in step.
                                styleBuilder.Append((inline as Run).Text, txtStyle);
                                mappingStyleBuilder.Append((inline as Run).Text, txtStyle);

                            }
                            else
                            {

                                StyledText styletext = null;
                                if (inline is AnchoredBlock)
                                {
                                    // Anchored blocks such as figures and floaters are flattened
                                    // by a recursive block conversion that uses the anchored
                                    // element's style. Only the resulting display text is kept;
                                    // field items found inside are not added to this list.
                                    styletext = GetDataMapStyledText((inline as AnchoredBlock).Blocks, txtStyle, textAlignment, FitMode, IsConsistentUpdate).styledText;
                                    if (styletext != null)
                                        foreach (AttributedStringElement<TextStyle> elem in styletext.Elements)
                                        {

                                            // Each element's style is cloned before it is
                                            // appended, so later fit-mode or hue changes on one
                                            // builder do not reach the other builder or the nested
                                            // result.
                                            styleBuilder.Append(elem.String, elem.Attributes.Clone() as TextStyle);
                                            mappingStyleBuilder.Append(elem.String, elem.Attributes.Clone() as TextStyle);
                                        }

                                    // Skips the common append below, because the anchored text has
                                    // already been written to both builders.
                                    continue;
                                }
                                else
                                    if (inline is Span)
                                    {
                                        // Bold, Italic and Underline also derive from Span in WPF,
                                        // so this test matches them too. The nested inlines are
                                        // converted with the caller's formatted style and the same
                                        // list and ref builder, so their literal text is already
                                        // in the mapping builder when the call returns.
                                        styletext = ToStyledText((inline as Span).Inlines, FormattedTextStyle, items, textAlignment, FitMode, IsConsistentUpdate, ref mappingStyleBuilder, selectionInfo).styledText;
                                    }
                                    else
                                        if (inline is Underline)
                                        {

                                            styletext = ToStyledText((inline as Span).Inlines, FormattedTextStyle, items, textAlignment, FitMode, IsConsistentUpdate, ref mappingStyleBuilder, selectionInfo).styledText;

                                        }

                                        else
                                            if (inline is Italic)
                                            {

                                                styletext = ToStyledText((inline as Span).Inlines, FormattedTextStyle, items, textAlignment, FitMode, IsConsistentUpdate, ref mappingStyleBuilder, selectionInfo).styledText;

                                            }

                                            else
                                                if (inline is Bold)
                                                {

                                                    styletext = ToStyledText((inline as Span).Inlines, FormattedTextStyle, items, textAlignment, FitMode, IsConsistentUpdate, ref mappingStyleBuilder, selectionInfo).styledText;

                                                }
                                // Nested display elements are copied with cloned styles into the
                                // local display builder only. The mapping side was already filled
                                // in by the recursive call.
                                if (styletext != null)
                                    foreach (AttributedStringElement<TextStyle> elem in styletext.Elements)
                                    {
                                        styleBuilder.Append(elem.String, elem.Attributes.Clone() as TextStyle);
                                    }
                            }
                        }
                }
            }

            // The mapping text is read from the builder that is current after any flushes, so it
            // holds only the literal text after the last field.
            return new currenDataMapStyledText(styleBuilder.StyledText, mappingStyleBuilder.StyledText, items);
        }
        /// <summary>
        /// Works out a run's style and then sets its hue scale. With no selection text: when styles
        /// are not forced to be consistent and label colors are available, the hue is 100 if the
        /// text's RGB differs from the label background's RGB, and 0 if they match. Alpha is
        /// ignored. Otherwise the hue is copied from CurrentTextStyle. With a selection: a run
        /// whose text equals the selection keeps the current hue, and any other run gets a hue
        /// found by comparing blended colors.
        /// </summary>
        internal static TextStyle ToTextStyle(TextElement element, Boolean ConsistantFormat, TextStyle CurrentTextStyle, TextFitMode FitMode, SelectionTextInfo selectionInfo = null)
        {

            TextStyle text = ToTextStyle(element, ConsistantFormat, CurrentTextStyle, FitMode);
            // With consistent formatting the base overload returns CurrentTextStyle itself, so
            // this call sets the fit mode on the caller's style object.
            text.setFitmode(FitMode);
            //update hue scale value
            if (selectionInfo == null || selectionInfo.selectionString.Length <= 0)
            {
                if (!ConsistantFormat)
                {
                    if (LabelEditFrameMediator.Instance.LabelEditFrame != null && LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors != null)
                    {
                        Color bkcolor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.BackgroundColor;
                        int huescale = 0;
                        // Only the RGB channels are compared. For example, text in
                        // semi-transparent white on a white label gets hue 0, and black text on
                        // white gets 100.
                        if (text.TextColor.R != bkcolor.R || text.TextColor.G != bkcolor.G || text.TextColor.B != bkcolor.B)
                        {
                            huescale = 100;
                        }
                        text.HueScale = huescale;
                    }
                    else
                    {
                        // Without label colors the caller's hue scale is kept, so text built
                        // before a label frame exists still gets a defined hue.
                        text.HueScale = CurrentTextStyle.HueScale;
                    }
                }

                return text;
            }

            TextStyle newTextStyle = text.Clone() as TextStyle;

            Color txtcolorvalue = newTextStyle.TextColor;
            string inputString = string.Empty;
            // Only Run elements supply text to compare with the selection. For spans and other
            // containers inputString stays empty, so they take the blended-hue branch.
            if (element is Run)
            {
                inputString = (element as Run).Text;
            }

            // An exact match of the run text with the selected text keeps the run's own color and
            // the caller's hue scale.
            if ((selectionInfo.selectionString != string.Empty) && (!string.IsNullOrEmpty(inputString)) && selectionInfo.selectionString == inputString)
            {
                newTextStyle = new TextStyle(text.FontInfo, txtcolorvalue, CurrentTextStyle.HueScale);
            }

            else
            {

                // The two steps 10 and 0 become blend ratios of 100 and 0. If the text color
                // equals the blend at one ratio, that ratio becomes the hue. For example, a color
                // equal to the zero-ratio blend gives hue 0. When neither blend matches, the hue
                // stays at 100.
                int huevalue = 100;
                int[] hueSteps = new int[] { 10, 0 };
                for (int i = 0; i < 2; i++)
                {
                    Color bkblendClr = (Color)DYMO.Common.Tools.BlendWithColor((Color)selectionInfo.ForegroundColor, (Color)selectionInfo.BackgroundColor, (double)(hueSteps[i] * 10));
                    if (bkblendClr == txtcolorvalue)
                    {
                        huevalue = hueSteps[i] * 10;
                        break;
                    }

                }
                newTextStyle = new TextStyle(text.FontInfo, txtcolorvalue, huevalue);
            }
            // The selection branches build a new TextStyle, so the fit mode must be set again on
            // that new object.
            newTextStyle.setFitmode(FitMode);
            return newTextStyle;

        }
        /// <summary>
        /// Builds a TextStyle from a WPF text element's foreground, italic and bold state,
        /// decorations, family and size. When ConsistantFormat is true or the element is null, it
        /// returns CurrentTextStyle itself, not a copy. For a non-null element in that case, the
        /// element's FontSize is first forced to the current style's size, so the document matches
        /// the uniform style.
        /// </summary>
        internal static TextStyle ToTextStyle(TextElement element, Boolean ConsistantFormat, TextStyle CurrentTextStyle, TextFitMode FitMode)
        {
            if (ConsistantFormat || element == null)
            {
                if (element != null && element.FontSize != CurrentTextStyle.FontInfo.Size)
                {
                    element.FontSize = CurrentTextStyle.FontInfo.Size;
                }
                CurrentTextStyle.setFitmode(FitMode);
                return CurrentTextStyle;
            }

            TextStyle text = null;
            if (element != null)
            {
                // The foreground is expected to be a SolidColorBrush; only its Color is used for
                // the style.
                SolidColorBrush sb = element.Foreground as SolidColorBrush;
                Color color = sb.Color;

                FontInfo.Style style = FontInfo.Style.None;
                if (element.FontStyle == FontStyles.Italic)
                {
                    style |= FontInfo.Style.Italic;
                }

                if (element.FontWeight == FontWeights.Bold)
                {
                    style |= FontInfo.Style.Bold;
                }

                TextDecorationCollection tdc = null;
                if (element is Paragraph)
                {
                    tdc = (element as Paragraph).TextDecorations;
                }
                else if (element is Inline)
                {
                    tdc = (element as Inline).TextDecorations;
                }
                if (tdc != null)
                {
                    // Each decoration is matched against the first entry of the built-in Underline
                    // and Strikethrough collections. Decorations of other kinds, such as overline
                    // or baseline, add nothing.
                    foreach (TextDecoration td in tdc)
                    {
                        if (td == TextDecorations.Underline[0])
                            style |= FontInfo.Style.Underline;
                        else if (td == TextDecorations.Strikethrough[0])
                            style |= FontInfo.Style.Strikeout;
                    }
                }
                // The result has no hue scale of its own. Callers that need one set it afterward,
                // as the selection-aware overload does.
                text = new TextStyle(new FontInfo(element.FontFamily, element.FontSize, style), color);
                text.setFitmode(FitMode);
            }
            return text;

        }
        /// <summary>
        /// Converts an inline tree into display text only, without merge fields. Each container
        /// converts its children with its own style as the fallback, so nested line breaks inherit
        /// the container's formatting. InlineUIContainer elements and any other inline types are
        /// skipped.
        /// </summary>
        internal static StyledText ToStyledText(InlineCollection inlines, TextStyle FormattedTextStyle, System.Windows.TextAlignment textAlignment, TextFitMode FitMode, Boolean IsConsistentUpdate)
        {
            StyledTextBuilder styleBuilder = new StyledTextBuilder();
            if (inlines != null)
            {
                foreach (Inline inline in inlines)
                {
                    if (inline is AnchoredBlock)
                    {
                        // Anchored block content is flattened with the anchored element's own
                        // style, and any mapping items found inside are dropped.
                        StyledText styletext = GetDataMapStyledText((inline as AnchoredBlock).Blocks, ToTextStyle(inline, IsConsistentUpdate, FormattedTextStyle, FitMode), textAlignment, FitMode, IsConsistentUpdate).styledText;
                        if (!styletext.IsEmpty)
                        {
                            styleBuilder.Append(styletext);
                        }
                    }
                    else if (inline is Span)
                    {
                        StyledText styletext = ToStyledText((inline as Span).Inlines, ToTextStyle(inline, IsConsistentUpdate, FormattedTextStyle, FitMode), textAlignment, FitMode, IsConsistentUpdate);
                        if (!styletext.IsEmpty)
                        {
                            styleBuilder.Append(styletext);
                        }
                    }
                    else if (inline is Bold)
                    {
                        TextStyle style = ToTextStyle(inline, IsConsistentUpdate, FormattedTextStyle, FitMode);
                        // The inherited style gets the Bold flag added. Each child element is then
                        // rebuilt with Bold added as well, keeping the child's family, size, other
                        // flags and color. The rebuilt styles carry no hue scale.
                        StyledText styletext = ToStyledText((inline as Bold).Inlines, new TextStyle(new FontInfo(style.FontInfo.Name, style.FontInfo.Size,
                            style.FontInfo.CompositStyle | FontInfo.Style.Bold), style.TextColor), textAlignment, FitMode, IsConsistentUpdate);
                        if (!styletext.IsEmpty)
                        {
                            StyledTextBuilder newstyleBuilder = new StyledTextBuilder();
                            foreach (AttributedStringElement<TextStyle> elem in styletext.Elements)
                            {
                                newstyleBuilder.Append(elem.String , new TextStyle(new FontInfo(elem.Attributes.FontInfo.Name, elem.Attributes.FontInfo.Size,
                                    elem.Attributes.FontInfo.CompositStyle | FontInfo.Style.Bold), elem.Attributes.TextColor));
                            }
                            styleBuilder.Append(newstyleBuilder);
                        }
                    }
                    else if (inline is Italic)
                    {
                        TextStyle style = ToTextStyle(inline, IsConsistentUpdate, FormattedTextStyle, FitMode);
                        // Same rebuild as the bold branch, with the Italic flag added to the
                        // inherited style and to every child element.
                        StyledText styletext = ToStyledText((inline as Italic).Inlines, new TextStyle(new FontInfo(style.FontInfo.Name, style.FontInfo.Size,
                                                    style.FontInfo.CompositStyle | FontInfo.Style.Italic), style.TextColor), textAlignment, FitMode, IsConsistentUpdate);
                        if (!styletext.IsEmpty)
                        {
                            StyledTextBuilder newstyleBuilder = new StyledTextBuilder();
                            foreach (AttributedStringElement<TextStyle> elem in styletext.Elements)
                            {
                                newstyleBuilder.Append(elem.String, new TextStyle(new FontInfo(elem.Attributes.FontInfo.Name, elem.Attributes.FontInfo.Size,
                                    elem.Attributes.FontInfo.CompositStyle | FontInfo.Style.Italic), elem.Attributes.TextColor));
                            }

                            styleBuilder.Append(newstyleBuilder);
                        }
                    }
                    else if (inline is Underline)
                    {
                        TextStyle style = ToTextStyle(inline, IsConsistentUpdate, FormattedTextStyle, FitMode);
                        // Same rebuild as the bold branch, with the Underline flag added to the
                        // inherited style and to every child element.
                        StyledText styletext = ToStyledText((inline as Underline).Inlines, new TextStyle(new FontInfo(style.FontInfo.Name, style.FontInfo.Size,
                                                    style.FontInfo.CompositStyle | FontInfo.Style.Underline), style.TextColor), textAlignment, FitMode, IsConsistentUpdate);
                        if (!styletext.IsEmpty)
                        {
                            StyledTextBuilder newstyleBuilder = new StyledTextBuilder();
                            foreach (AttributedStringElement<TextStyle> elem in styletext.Elements)
                            {
                                newstyleBuilder.Append(elem.String, new TextStyle(new FontInfo(elem.Attributes.FontInfo.Name, elem.Attributes.FontInfo.Size,
                                    elem.Attributes.FontInfo.CompositStyle | FontInfo.Style.Underline), elem.Attributes.TextColor));
                            }

                            styleBuilder.Append(newstyleBuilder);
                        }
                    }

                    else if (inline is LineBreak)
                    {
                        // Attaches the newline to the last element so that it keeps that element's
                        // style. A collection that starts with a line break gets a newline in the
                        // fallback style.
                        var removedString = styleBuilder.RemoveLast();
                        if (removedString != null)
                        {
                            styleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);
                        }
                        else
                        {
                            styleBuilder.Append(Environment.NewLine, FormattedTextStyle);
                        }
                    }
                    else if (inline is Run)
                    {

                        // A plain run takes its own computed style. When IsConsistentUpdate is
                        // true that is the caller's style object.
                        styleBuilder.Append((inline as Run).Text, ToTextStyle(inline, IsConsistentUpdate, FormattedTextStyle, FitMode));
                    }
                }
            }

            return styleBuilder.StyledText;
        }
        /// <summary>
        /// get datamapping items from prior to rich text visual
        /// </summary>
        /// <param name="textObject"></param>
        /// <param name="datamap"></param>
        /// <returns></returns>
        internal static DataMappingList GetDataMapFromTextObject(TextObject textObject, DataMapping datamap)
        {
            // Re-styles each item of a data mapping to match the text object's styled text,
            // pairing them by position. Item i takes the style of element i. When there are fewer
            // elements than items, it takes the last element's style. For example, with three
            // items and two elements, items 1 and 2 both use element 1's style. If the text object
            // has no elements, the items are copied unchanged.
            DataMappingList dataMapList = new DataMappingList();
            DataMappingList items = datamap.Items;
            StyledText strownew = textObject.StyledText;
            if (strownew.Elements.Count() > 0)
            {
                TextStyle attribute = strownew.Elements.ElementAt(0).Attributes;
                // setFitmode writes into the element styles owned by the text object, so calling
                // this method changes that object's styled text as well.
                attribute.setFitmode(textObject.FitMode);

                for (int i = 0; i < items.Count; i++)
                {
                    if (strownew.Elements.Count() > i)
                    {
                        attribute = strownew.Elements.ElementAt(i).Attributes;
                        attribute.setFitmode(textObject.FitMode);
                    }


                    if (items[i] is DataMappingTextItem)
                    {
                        DataMappingTextItem textItem = items[i] as DataMappingTextItem;
                        // Every text item must hold at least one styled element, because
                        // Enumerable.First throws InvalidOperationException on an empty sequence.
                        // Only that first element's style is compared.
                        AttributedStringElement<TextStyle> elem = textItem.Text.StyledText.First();
                        TextStyle tempstyle = elem.Attributes;
                        attribute.setFitmode(textObject.FitMode);
                        if (attribute.Equals(tempstyle) == false)
                        {
                            // The replacement is built from the item's plain text in a single
                            // style, so mixed formatting inside one text item collapses into the
                            // positional style.
                            dataMapList.Add(new DataMappingTextItem(new TextData(new StyledText(textItem.Text.Text, attribute))));
                        }
                        else
                            dataMapList.Add(textItem);

                    }
                    else if (items[i] is IDataMappingFieldItem)
                    {
                        // Any IDataMappingFieldItem that is not a DataMappingFieldItem fails this
                        // as-cast, which returns null.
                        DataMappingFieldItem fieldItem = items[i] as DataMappingFieldItem;
                        TextStyle tempstyle = fieldItem.FieldStyle;
                        attribute.setFitmode(textObject.FitMode);
                        if (attribute.Equals(tempstyle) == false)
                        {
                            dataMapList.Add(new DataMappingFieldItem(fieldItem.FieldName, attribute));
                        }
                        else
                        {
                            dataMapList.Add(fieldItem);
                        }
                    }
                    else
                        dataMapList.Add(items[i]);
                }
            }
            else if (items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                        dataMapList.Add(items[i]);
                }
            }
            return dataMapList;



        }

        /// <summary>
        /// Rebuilds every text and field item so that it takes the formatting bar's new font size,
        /// and for other properties also its bold, italic and underline flags. Each item keeps its
        /// own family and color. Items of other types are passed through unchanged. The propName
        /// argument selects between size-only and full style changes.
        /// </summary>
        internal static DataMappingList GetDataMapFromTextObject(TextStyle txtStyle, DataMapping datamap, string propName)
        {
            DataMappingList dataMapList = new DataMappingList();
            DataMappingList items = datamap.Items;


            var attribute = txtStyle.Clone() as TextStyle;


            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is DataMappingTextItem)
                {
                    DataMappingTextItem textItem = items[i] as DataMappingTextItem;
                    // Only the first element's style serves as the base, so a text item with mixed
                    // formatting comes out in one style.
                    AttributedStringElement<TextStyle> elem = textItem.Text.StyledText.First();
                    TextStyle tempstyle = elem.Attributes;

                    dataMapList.Add(new DataMappingTextItem(new TextData(new StyledText(textItem.Text.Text, getTextStyleByFormattingPropertyName(txtStyle, tempstyle, propName)))));

                }
                else if (items[i] is IDataMappingFieldItem)
                {
                    DataMappingFieldItem fieldItem = items[i] as DataMappingFieldItem;
                    TextStyle tempstyle = fieldItem.FieldStyle;

                    dataMapList.Add(new DataMappingFieldItem(fieldItem.FieldName, getTextStyleByFormattingPropertyName(txtStyle, tempstyle, propName)));

                }
                else
                    dataMapList.Add(items[i]);
            }

            return dataMapList;



        }
        /// <summary>
        /// update textstyle by formatting textstyle
        /// </summary>
        /// <param name="formattingTextStyle"></param>
        /// <param name="currentTextStyle"></param>
        /// <param name="propName"></param>
        /// <returns></returns>
        internal static TextStyle getTextStyleByFormattingPropertyName(TextStyle formattingTextStyle, TextStyle currentTextStyle, string propName)
        {
            // For "UIFontSize" only the size is taken from the formatting style. For any other
            // property name both the size and the composite style flags are taken from it. Family
            // and color always come from the current style, and the hue scale is not carried into
            // the result.
            TextStyle updatedText = currentTextStyle.Clone() as TextStyle;
            if (propName == "UIFontSize")
            {
                updatedText = new TextStyle(new FontInfo(currentTextStyle.FontInfo.FontFamily, formattingTextStyle.FontInfo.Size, currentTextStyle.FontInfo.CompositStyle), currentTextStyle.TextColor);
            }
            else
            {
                updatedText = new TextStyle(new FontInfo(currentTextStyle.FontInfo.FontFamily, formattingTextStyle.FontInfo.Size, formattingTextStyle.FontInfo.CompositStyle), currentTextStyle.TextColor);
            }
            return updatedText;

        }
        /// <summary>
        /// reset every styled text element in the text object exclude AttributeStringElement which containt type of StaticElement
        /// </summary>
        /// <param name="txtObject"></param>
        /// <param name="PropName"></param>
        /// <param name="PropValue"></param>
        /// <returns></returns>
        internal static StyledTextBuilder GetStyledTextWithNewStyle(TextObject txtObject, string PropName, object PropValue)
        {

            // Rebuilds every element of the text object with one formatting change. "UIFontSize"
            // replaces the size, and PropValue must be a boxed double, since unboxing another
            // numeric type throws InvalidCastException. "IsBold", "IsItalic" and "Underlined" set
            // that one flag from a boxed bool and keep the other two. Strikeout is dropped in
            // every case except the font-size change. For example, a bold and underlined element
            // with "IsItalic" true becomes bold, italic and underlined.
            StyledTextBuilder updatedStyledTextBuilder = new StyledTextBuilder();

            foreach (AttributedStringElement<TextStyle> item in txtObject.StyledText.Elements)
            {
                    //update the new font Style;
                    FontInfo.Style csstyle = item.Attributes.FontInfo.CompositStyle;
                    double newFontsize = item.Attributes.FontInfo.Size;
                    switch(PropName)
                    {

                        case "UIFontSize":  newFontsize = (double)PropValue;   
                                            break;
                        
                        // The style is rebuilt from None, so an unrecognized property name clears
                        // every style flag on every element.
                        default: csstyle = FontInfo.Style.None;
                            switch (PropName)
                            {
                                case "IsBold":
                                    if ((bool)PropValue == true)
                                        csstyle |= FontInfo.Style.Bold;
                                    if (item.Attributes.FontInfo.IsItalic == true)
                                        csstyle |= FontInfo.Style.Italic;
                                    if (item.Attributes.FontInfo.IsUnderline == true)
                                        csstyle |= FontInfo.Style.Underline;
                                    break;
                                case "IsItalic":
                                    if (item.Attributes.FontInfo.IsBold == true)
                                        csstyle |= FontInfo.Style.Bold;
                                    if ((bool)PropValue == true)
                                        csstyle |= FontInfo.Style.Italic;
                                    if (item.Attributes.FontInfo.IsUnderline == true)
                                        csstyle |= FontInfo.Style.Underline;
                                    break;
                                case "Underlined":
                                    if (item.Attributes.FontInfo.IsBold == true)
                                        csstyle |= FontInfo.Style.Bold;
                                    if (item.Attributes.FontInfo.IsItalic == true)
                                        csstyle |= FontInfo.Style.Italic;
                                    if ((bool)PropValue == true)
                                        csstyle |= FontInfo.Style.Underline;
                                    break;
                            }
                            break;
                    }
                  


                // The element's font name, color and hue scale are kept. Only the size or the
                // flags change.
                TextStyle txtstyle = new TextStyle(new FontInfo(item.Attributes.FontInfo.Name, newFontsize, csstyle), item.Attributes.TextColor, item.Attributes.HueScale);

                    updatedStyledTextBuilder.Append(new StyledText(item.String, txtstyle));
            }


            return updatedStyledTextBuilder;
        }

        /// <summary>
        /// get solid formatting property value from current textobject
        /// </summary>
        /// <param name="txtObject"></param>
        /// <param name="PropName"></param>
        /// <returns></returns>
        internal static bool? CheckStyleFromTextObject(TextObject txtObject, ObservableCollection<LabelObject> observableCollection, String PropName)
        {
            // Returns the tri-state value for a bold, italic or underline toggle: true or false
            // when every compared element agrees, and null when any element differs from the
            // reference font. The elements of the given object are compared first, then those of
            // every TextObject in the collection, and the search stops at the first mismatch. With
            // no elements anywhere the result stays false.
            bool? CheckResult = false;

            if (txtObject != null)
            {
                FontInfo fInfo = txtObject.DefaultTextStyle.FontInfo;
                // The reference font is the first styled element's font when there is one.
                // Otherwise it is the default style override, and failing that the default text
                // style.
                if (txtObject.TextData.Text.Length >= 0 && txtObject.StyledText.Elements.Count() > 0)
                {
                    fInfo = txtObject.StyledText.Elements.First().Attributes.FontInfo;
                }
                else
                    if(txtObject.DefaultTextStyleOverride != null)
                        fInfo = txtObject.DefaultTextStyleOverride.FontInfo;


                foreach (AttributedStringElement<TextStyle> elem in txtObject.StyledText.Elements)
                {
                    // Each comparison overwrites the result, so when nothing differs the value
                    // comes from the last element compared, which equals the reference flag.
                    CheckResult = CheckAmbiguousFontStyle(PropName, fInfo, elem);
                    if (CheckResult == null)
                        break;
                }
                if (CheckResult != null)
                {
                    if (observableCollection != null)
                    {
                        // Only TextObject entries in the collection are checked. The object passed
                        // in may appear in the collection too, and then it is compared again.
                        foreach (var item in observableCollection.Where(o => o is TextObject))
                        {
                            foreach (AttributedStringElement<TextStyle> elem in (item as TextObject).StyledText.Elements)
                            {
                                CheckResult = CheckAmbiguousFontStyle(PropName, fInfo, elem);
                                if (CheckResult == null)
                                    break;
                            }
                            if (CheckResult == null)
                                break;
                        }
                    }
                }
            }

            return CheckResult;


        }
        /// <summary>
        /// judge the all styled textelement, check all of them is same as FontInfo
        /// </summary>
        /// <param name="PropName"></param>
        /// <param name="firstInfo"></param>
        /// <param name="elem"></param>
        /// <returns></returns>
        private static bool? CheckAmbiguousFontStyle(string PropName, FontInfo firstInfo, AttributedStringElement<TextStyle> elem)
        {
            // Compares one flag, chosen by the property name, between the reference font and one
            // element. It returns null on a mismatch and otherwise the reference value. A property
            // name other than the three handled leaves the result false.
            bool? result = false;

            if (PropName == "IsBold")
            {
                if (firstInfo.IsBold != elem.Attributes.FontInfo.IsBold)
                {
                    result = null;
                }
                else
                    result = firstInfo.IsBold;
            }
            if (PropName == "IsItalic")
            {
                if (firstInfo.IsItalic != elem.Attributes.FontInfo.IsItalic)
                {
                    result = null;
                }
                else
                    result = firstInfo.IsItalic;
            }
            if (PropName == "Underlined")
            {
                if (firstInfo.IsUnderline != elem.Attributes.FontInfo.IsUnderline)
                {
                    result = null;
                }
                else
                    result = firstInfo.IsUnderline;
            }
            return result;
        }
        /// <summary>
        /// get first element's textstyle attribute
        /// </summary>
        /// <param name="textObject"></param>
        /// <returns></returns>
        internal static TextStyle getFirstTextStyle(TextObject textObject)
        {

            // Returns the style of the first non-null element in the object's text block, or null
            // when the block has no elements.
            DymoTextBlock txtblock = textObject.DymoTextBlock as DymoTextBlock;
            TextStyle firsttxtStyle = null;
            if (txtblock.StyledText.Elements != null)
                foreach (AttributedStringElement<TextStyle> elem in txtblock.StyledText.Elements)
                {
                    if (elem != null)
                    {
                        firsttxtStyle = elem.Attributes;
                        break;
                    }
                }
            return firsttxtStyle;

        }
        #endregion
        #region runtime render editor routines

        /// <summary>
        /// When consistence is false, only family, size, color, alignment and direction are set on
        /// the paragraph. Weight, style and underline are then left to the individual runs.
        /// </summary>
        internal static Paragraph NewParagraph(TextStyle textStyle, TextAlignment textAlignment, FlowDirection flowDirection, Boolean consistence = false)
        {
            var paragraph = new Paragraph();
            ApplyTextStyleToParagraph(paragraph, textStyle, textAlignment, flowDirection, consistence);
            return paragraph;
        }

        internal static void ApplyTextStyleToParagraph(Paragraph paragraph, TextStyle textStyle, TextAlignment textAlignment, FlowDirection flowDirection, Boolean consistence)
        {
            // Zero margin and padding, with the block-line-height stacking strategy, make each
            // line's height come from the paragraph's LineHeight setting and not from font
            // metrics, so there is no extra space between paragraphs in the editor.
            paragraph.Margin = new Thickness(0.0);
            paragraph.Padding = new Thickness(0.0);
            paragraph.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            // Alignment values not listed leave the paragraph's alignment as it was.
            switch (textAlignment)
            {
                case TextAlignment.Left:
                    paragraph.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case TextAlignment.Right:
                    paragraph.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
                case TextAlignment.Center:
                    paragraph.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                // WPF has justify, but label CenterBlock is shown left-aligned in the editor.
                case TextAlignment.CenterBlock:
                    paragraph.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
            }
            paragraph.FlowDirection = flowDirection;
            paragraph.FontFamily = textStyle.FontInfo.FontFamily;
            paragraph.FontSize = textStyle.FontInfo.Size;
            paragraph.Foreground = new SolidColorBrush(textStyle.TextColor);
            // A consistent style puts weight, italic and underline on the paragraph itself, so
            // every run inherits them. Strikeout is not applied at this level.
            if (consistence)
            {
                paragraph.FontStyle = textStyle.FontInfo.FontStyle;
                paragraph.FontWeight = textStyle.FontInfo.FontWeight;
                if (textStyle.FontInfo.IsUnderline)
                {
                    paragraph.TextDecorations.Add(TextDecorations.Underline);
                }
            }
        }


        /// <summary>
        /// Recursively sets the font family on every inline and recolors inlines to FColor. An
        /// inline keeps its color when its RGB equals the background's RGB, with alpha ignored, so
        /// text drawn in the background color is not made visible. Every inline's Foreground must
        /// be a SolidColorBrush, because the explicit cast throws otherwise.
        /// </summary>
        internal static void updateParagraph(InlineCollection Inlines, FontFamily FFamily, Color FColor, Color BColor)
        {


            foreach (Inline run in Inlines)
            {
                Color tempFColor = ((SolidColorBrush)run.Foreground).Color;

                if (run.FontFamily != FFamily)
                {
                    run.FontFamily = FFamily;
                }

                if (tempFColor != FColor && Color.FromRgb(tempFColor.R, tempFColor.G, tempFColor.B) != Color.FromRgb(BColor.R, BColor.G, BColor.B))
                {
                    run.Foreground = new SolidColorBrush(FColor);
                }
                // Hyperlink derives from Span, so its children would also match the Span branch.
                // Either way the nested inlines get the same family and color rules.
                if (run is Hyperlink)
                {
                    updateParagraph((run as Hyperlink).Inlines, FFamily, FColor, BColor);
                }
                else if (run is Span)
                {
                    updateParagraph((run as Span).Inlines, FFamily, FColor, BColor);
                }
                else if (run is Run)
                {
                    (run as Run).Foreground = run.Foreground;
                }
            }
        }

        /// <summary>
        /// Adds a run to the paragraph, styled from the TextStyle. A null run is replaced by a new
        /// empty one, and nothing happens when the paragraph or the style is null. Underline and
        /// strikeout become decorations on the run itself. At most one wrapper is added, chosen in
        /// the order Bold, Italic, Underline. The wrapper's weight and style are set explicitly, so
        /// a bold and italic style still renders italic inside the Bold wrapper.
        /// </summary>
        internal static void AddRunToParagraph(Paragraph paragraph, System.Windows.Documents.Run run, TextStyle textStyle, Boolean addIfRunIsEmpty)
        {
            if (paragraph != null && textStyle != null)
            {
                if (run == null)
                {
                    run = new System.Windows.Documents.Run();
                }

                FontInfo FInfo = textStyle.FontInfo;
                if (textStyle.FontInfo.IsUnderline)
                {
                    // The decorations are added to whatever decorations the run already has.
                    run.TextDecorations.Add(TextDecorations.Underline[0]);
                }
                if (textStyle.FontInfo.IsStrikeout)
                {
                    run.TextDecorations.Add(TextDecorations.Strikethrough[0]);
                }
                Inline newRun;
                if (textStyle.FontInfo.IsBold)
                {
                    newRun = new Bold(run);
                }
                else if (textStyle.FontInfo.IsItalic)
                {
                    newRun = new Italic(run);
                }
                else if (textStyle.FontInfo.IsUnderline)
                {
                    newRun = new Underline(run);
                }
                else
                    newRun = run;
                newRun.BaselineAlignment = System.Windows.BaselineAlignment.Baseline;
                newRun.FontFamily = FInfo.FontFamily;
                newRun.FontWeight = FInfo.FontWeight;
                newRun.FontStyle = FInfo.FontStyle;
                newRun.FontStretch = FInfo.FontStretch;
                // A size of zero falls back to the editor's default object font size, so a run
                // never gets a font size of zero.
                newRun.FontSize = FInfo.Size == 0d ? LabelEditFrameMediator.Instance.DefaultTextFormattingModel.ObjectFontSize : FInfo.Size;

                newRun.Foreground = new SolidColorBrush(textStyle.TextColor);
                // With addIfRunIsEmpty false, a run with null or empty text is styled but never
                // attached to the paragraph.
                if (addIfRunIsEmpty)
                {
                    paragraph.Inlines.Add(newRun);
                }
                else
                {
                    if (!string.IsNullOrEmpty(run.Text))
                        paragraph.Inlines.Add(newRun);
                }
            }
        }

        /// <summary>
        /// chang the datamapping items to vertical to horizon datamappingitems
        /// </summary>
        internal static DataMappingList ChangeToVerticalToHorizon(DataMappingList dataMappingList, Color forecolor, Boolean IsChangedtoVertical = false)
        {

            // Reshapes text items for a change of orientation, keeping field items as they are.
            // Going to vertical, each text item has \r removed and \n turned into a space. Going
            // back to horizontal, all \r and \n characters are removed, so "A\r\nB" becomes "AB".
            // Items of any other type are not copied into the result.
            DataMappingList newitems = new DataMappingList();

            ////from vertical to horizon,detect text or datafield
            foreach (DataMappingItem dataitem in dataMappingList)
            {
                if (dataitem is DataMappingFieldItem)
                {
                    newitems.Add(dataitem);

                }

                if (dataitem is DataMappingTextItem)
                {
                    DataMappingTextItem currentitem = dataitem as DataMappingTextItem;
                    StyledText styledText = (dataitem as DataMappingTextItem).Text.StyledText;

                    if (IsChangedtoVertical)
                    {
                        styledText = ReplaceSpaceWithReturnCarrage(currentitem.Text.StyledText);

                    }
                    else
                    {
                        StyledTextBuilder styleBuilder = new StyledTextBuilder();
                        foreach (AttributedStringElement<TextStyle> elem in styledText.Elements)
                        {
                            // Each element keeps its style; only its line-break characters are
                            // removed.
                            styleBuilder.Append(elem.String.Replace('\r'.ToString(), "").Replace('\n'.ToString(), ""), elem.Attributes);
                        }
                        styledText = styleBuilder.StyledText;


                    }
                    DataMappingTextItem newitem = new DataMappingTextItem(new TextData(styledText));

                    newitems.Add(newitem);

                }

            }

            return newitems;

        }
        /// <summary>
        /// Helper function to convert a a Sytyled text in a the vertical flow document
        /// </summary>
        /// <param name="styledText"></param>
        /// <param name="ts"></param>
        /// <param name="textAlignment"></param>
        /// <param name="verticalalignment"></param>
        /// <returns></returns>
        internal static FlowDocument VerticalizeDocumentHelper(StyledText styledText, TextAlignment hAlignment, FlowDirection flowdirection, Boolean isVerticalized = false)
        {
            // Builds a vertical document. The text is first split into one character per line, and
            // each styled element then becomes its own paragraph. The default formatting model's
            // style is passed along as the fallback style.
            return StyledTextToFlowDocumentVerticalText(StyledTextStripTrailLineBreak(styledText, isVerticalized), LabelEditFrameMediator.Instance.DefaultTextFormattingModel.textStyle, hAlignment, flowdirection);
        }
        /// <summary>
        /// strip the traillineBreak to reset the visual
        /// </summary>
        /// <param name="styledText"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        internal static StyledText StyledTextStripTrailLineBreak(StyledText styledText, Boolean isVerticalized = false)
        {
            // Rewrites styled text as one character per line, ready for vertical display. When
            // isVerticalized is set, line breaks first become spaces. For example, "AB\r\nC"
            // becomes "AB C" and then "A\r\nB\r\n \r\nC", so a space gets a line of its own.
            // Without the flag, the breaks are simply removed: "AB\r\nC" gives "A\r\nB\r\nC".
            StyledTextBuilder styleBuilder = new StyledTextBuilder();
            if (isVerticalized)
            {
                // The input is cloned before the replacement, and the replacement builds new text,
                // so the caller's styled text is not modified.
                styledText = ReplaceSpaceWithReturnCarrage(styledText.Clone() as StyledText);
            }
            foreach (AttributedStringElement<TextStyle> elem in styledText.Elements)
            {
                string tempstring = string.Empty;
                // Line breaks are removed from each element first, and then a newline follows
                // every remaining character, so each character sits on its own line.
                foreach (char c in StripAllLineBreaks(elem.String))
                {
                    if (c != '\r' && c != '\n')
                    {
                        tempstring = tempstring + c + Environment.NewLine;
                    }
                    else if (c == '\n')
                    {
                        tempstring = tempstring + " " + Environment.NewLine;
                    }

                }
                styleBuilder.Append(tempstring, elem.Attributes);



            }
            //remove last return carrage, avoid the last line is empty
            var removedString = styleBuilder.RemoveLast();
            if (removedString != null)
            {
                styleBuilder.Append(StripTrailingLineBreak(removedString.String), removedString.Attributes);
            }

            return styleBuilder.StyledText;
        }
        /// <summary>
        /// replace the empty string with "\r", avoid the vertical textobject can not be horizon
        /// </summary>
        /// <param name="styledText"></param>
        /// <returns></returns>
        internal static StyledText ReplaceSpaceWithReturnCarrage(StyledText styledText)
        {
            // Removes every \r and turns every \n into a space, so a Windows line break "\r\n"
            // becomes a single space. For example, "Hi\r\nYou" gives "Hi You". Element styles are
            // kept.
            StyledTextBuilder styleBuilder = new StyledTextBuilder();
            foreach (AttributedStringElement<TextStyle> elem in styledText.Elements)
            {
                styleBuilder.Append(elem.String.Replace('\r'.ToString(), "").Replace('\n'.ToString(), " "), elem.Attributes);
            }
            return styleBuilder.StyledText;
        }
        /// <summary>
        /// convert styledtext to flowdocument with horizon direction
        /// </summary>
        /// <param name="styledText"></param>
        /// <param name="textStyle"></param>
        /// <param name="textAlignment"></param>
        /// <param name="flowDirection"></param>
        /// <returns></returns>
        internal static FlowDocument StyledTextToFlowDocumentVerticalText(StyledText styledText, TextStyle defaultTextStyle, TextAlignment textAlignment, FlowDirection flowDirection)
        {
            //create a new flow document so we can strip good ones from the dirty one
            var flowDocument = new FlowDocument();
            // Every styled element becomes a separate paragraph holding one run, so element
            // boundaries turn into paragraph breaks in the result. The document's alignment
            // follows the same mapping as the paragraphs, with CenterBlock shown left-aligned.
            flowDocument.FlowDirection = flowDirection;
            switch (textAlignment)
            {
                case TextAlignment.Left:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case TextAlignment.Right:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
                case TextAlignment.Center:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case TextAlignment.CenterBlock:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
            }


            Paragraph paragraph = null;
            foreach (AttributedStringElement<TextStyle> elem in styledText)
            {
                TextStyle textStyle = elem.Attributes;

                // The paragraph takes only family, size and color from the element's style. Bold,
                // italic and decorations come from the run that AddRunToParagraph adds.
                paragraph = NewParagraph(textStyle, textAlignment, flowDirection);

                //create a new run in this para
                Run run = new System.Windows.Documents.Run(elem.String);
                run.Foreground = new SolidColorBrush(textStyle.TextColor);
                //append this run
                AddRunToParagraph(paragraph, run, textStyle, true);


                //sanity check
                if (paragraph != null && paragraph.Inlines.Count > 0)
                {

                    //append the current Para
                    flowDocument.Blocks.Add(paragraph);
                }

            }
            return flowDocument;
        }

        /// <summary>
        /// Scans backward and cuts the string just after its last character that is not a line
        /// break. For example, "ab\r\n" gives "ab". An empty string, or one made only of \r and \n
        /// such as "\r\n", is returned unchanged, because the loop never finds a character to keep.
        /// </summary>
        internal static string StripTrailingLineBreak(string str)
        {

            for (int i = str.Length - 1; i >= 0; i--)
            {
                char c = str[i];
                if (c != '\r' && c != '\n')
                {
                    return str.Substring(0, i + 1);
                }
            }

            return str;
        }

        /// <summary>
        /// Returns the string with every \r and \n removed and all other characters kept in order.
        /// For example, "a\r\nb" gives "ab".
        /// </summary>
        internal static string StripAllLineBreaks(string str)
        {
            string st = string.Empty;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c != '\r' && c != '\n')
                {
                    st = st + c;
                }

            }

            return st;
        }

        /// <summary>
        /// Rebuilds a document from the paragraphs of another one. Runs, line breaks and bold,
        /// italic, underline and span containers are cloned, and merge-field elements are copied.
        /// Every block is assumed to be a Paragraph, since the explicit cast in the inline loop
        /// throws InvalidCastException for any other block. With CheckEnterKeyToSpace set, every
        /// paragraph after the first is merged into the first one, each joined by a space run, so
        /// three paragraphs "A", "B" and "C" become one paragraph "A B C".
        /// </summary>
        internal static FlowDocument CloneDocument(FlowDocument doc, TextAlignment hAlignment, Boolean ISConsistenceUpdate, TextStyle textStyle, Boolean CheckEnterKeyToSpace, TextFitMode _fitmode)
        {
            //create a new flow document so we can strip good ones from the dirty one
            var flowDocument = new FlowDocument();
            flowDocument.FlowDirection = doc.FlowDirection;
            switch (hAlignment)
            {
                case TextAlignment.Left:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case TextAlignment.Right:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Right;
                    break;
                case TextAlignment.Center:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Center;
                    break;
                case TextAlignment.CenterBlock:
                    flowDocument.TextAlignment = System.Windows.TextAlignment.Left;
                    break;
            }
            var paragraph = default(Paragraph);

            foreach (Block block in System.Linq.Enumerable.OfType<Block>(doc.Blocks))
            {
                // only allow paragraphs
                var dirtyParagraph = block as Paragraph;

                // When merging, the target is the paragraph already in the new document. It
                // already has a parent, so the check at the end does not add it a second time.
                if (flowDocument.Blocks.LastBlock != null && CheckEnterKeyToSpace != false)
                {
                    paragraph = flowDocument.Blocks.LastBlock as Paragraph;
                    paragraph.Inlines.Add(new Run(" "));
                }
                else
                {
                    // The new paragraph's style comes from the source paragraph's first inline.
                    // For an empty paragraph FirstInline is null, and ToTextStyle then returns
                    // textStyle unchanged.
                    paragraph = NewParagraph(ToTextStyle(dirtyParagraph.Inlines.FirstInline, ISConsistenceUpdate, textStyle, _fitmode), hAlignment, doc.FlowDirection);
                }

                // A line height of 1.0 is set together with the block-line-height stacking
                // strategy from NewParagraph.
                paragraph.LineHeight = 1.0;
                //only accept runs
                foreach (Inline inline in ((Paragraph)block).Inlines)
                {
                    if (inline is InlineUIContainer)
                    {
                        EditorStaticElement dirtyStaticElement = (inline as InlineUIContainer).Child as EditorStaticElement;
                        if (dirtyStaticElement != null)
                        {
                            // A copy is made because a WPF element can have only one parent, so
                            // the original cannot be moved while it still belongs to the source
                            // document. InlineCollection.Add wraps the UIElement in a new
                            // InlineUIContainer.
                            EditorStaticElement cloneElement = CloneStaticElement(dirtyStaticElement);
                            paragraph.Inlines.Add(cloneElement);
                        }
                        continue;
                    }
                    // Inline types that CloneInline does not handle come back as null.
                    Inline cloneInline = CloneInline(inline);
                    paragraph.Inlines.Add(cloneInline);

                }
                if (paragraph.Parent == null)
                    flowDocument.Blocks.Add(paragraph);
            }
            return flowDocument;
        }


        internal static EditorStaticElement CloneStaticElement(EditorStaticElement elem)
        {

            // The new element takes the same data, field name and brush objects. Its TextStyle is
            // rebuilt from the family source name, size, composite flags and color, so it does not
            // share the style object, and the hue scale is not copied.
            return new EditorStaticElement(elem.Data, elem.FieldName, elem.Background, elem.Foreground)
                {
                    TextStyle = new TextStyle(new FontInfo(elem.TextStyle.FontInfo.FontFamily.Source,
                    elem.TextStyle.FontInfo.Size,
                    elem.TextStyle.FontInfo.CompositStyle),
                    elem.TextStyle.TextColor)
                };

        }

        /// <summary>
        /// Recursively copies an inline tree. Bold, Italic, Underline and Span become new
        /// containers of the same kind holding copies of the children, but the containers' own
        /// property values are not copied. A Run copies its font properties, text, foreground brush
        /// and decoration collection; the last two are assigned by reference. Any other inline type
        /// returns null, and null children are skipped.
        /// </summary>
        internal static Inline CloneInline(Inline inline)
        {
            Inline newInline = default(Inline);
            if (inline is Bold)
            {
                Bold newBoldRun = new Bold();
                foreach (Inline supinline in (inline as Bold).Inlines)
                {
                    Inline newSupInline = CloneInline(supinline);
                    if (newSupInline != null)
                    {
                        newBoldRun.Inlines.Add(newSupInline);
                    }
                }
                newInline = newBoldRun;

            }
            else if (inline is Italic)
            {
                Italic newItalicRun = new Italic();
                foreach (Inline supinline in (inline as Italic).Inlines)
                {
                    Inline newSupInline = CloneInline(supinline);
                    if (newSupInline != null)
                    {
                        newItalicRun.Inlines.Add(newSupInline);
                    }
                }
                newInline = newItalicRun;

            }
            else if (inline is Underline)
            {
                Underline newUnderlineRun = new Underline();
                foreach (Inline supinline in (inline as Underline).Inlines)
                {
                    Inline newSupInline = CloneInline(supinline);
                    if (newSupInline != null)
                    {
                        newUnderlineRun.Inlines.Add(newSupInline);
                    }
                }
                newInline = newUnderlineRun;

            }
            else if (inline is LineBreak)
            {
                LineBreak newLineStrike = new LineBreak();
                newInline = newLineStrike;
            }
            else if (inline is System.Windows.Documents.Run)
            {
                System.Windows.Documents.Run run = new System.Windows.Documents.Run();
                System.Windows.Documents.Run oldrun = inline as System.Windows.Documents.Run;
                run.FontFamily = oldrun.FontFamily;
                run.FontWeight = oldrun.FontWeight;
                run.FontStyle = oldrun.FontStyle;
                run.FontStretch = oldrun.FontStretch;
                run.FontSize = oldrun.FontSize;
                run.Foreground = oldrun.Foreground;
                run.TextDecorations = oldrun.TextDecorations;
                run.Text = oldrun.Text;
                newInline = run;
            }
            else if (inline is Span)
            {
                // Hyperlink and any other Span subtype not tested above are rebuilt as a plain
                // Span, so the subtype's own behavior is lost in the copy.
                Span spanRun = new Span();
                foreach (Inline supinline in (inline as Span).Inlines)
                {
                    Inline newSupInline = CloneInline(supinline);
                    if (newSupInline != null)
                    {
                        spanRun.Inlines.Add(newSupInline);
                    }
                }
                newInline = spanRun;
            }
            return newInline;
        }

        /// <summary>
        /// get the mappingitems and styled text from Selected Pointer
        /// this routine is used for bold, italic .. quickly setting from selected content
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="EditedDataMappingList"></param>
        /// <param name="defaulttxtStyle"></param>
        /// <returns></returns>
        internal static StyledTextBuilder GetStyledTextFromPoint(TextPointer start, TextPointer end, DataMappingList EditedDataMappingList, TextStyle defaulttxtStyle)
        {
            // Walks the document between two pointers and collects the covered text as styled
            // text. Plain text gathers in a pending string, which is written out with the style of
            // the element whose end tag comes next. The closing of a paragraph is noted, and the
            // next paragraph start then adds a newline to the last element. A merge field's data
            // is included only when the edited mapping list has a DataMappingFieldItem with the
            // same field name.
            StyledTextBuilder styleBuilder = new StyledTextBuilder();
            if (start != null)
            {

                bool bIsEndOfParagraph = false;
                string sTextToBeAdded = string.Empty;
                // The loop moves from one context position to the next and stops past end, or when
                // the pointer becomes null at the end of the document.
                while (start != null && start.CompareTo(end) <= 0)
                {
                    switch (start.GetPointerContext(LogicalDirection.Forward))
                    {
                        case TextPointerContext.ElementStart:

                            TextElement telElement = start.GetAdjacentElement(LogicalDirection.Forward) as TextElement;
                            // A newline is added only between paragraphs, when a paragraph starts
                            // right after one has closed, so the selection gets no leading or
                            // trailing newline of its own.
                            if (telElement != null && telElement is Paragraph)
                            {
                                if (bIsEndOfParagraph)
                                {
                                    var removedString = styleBuilder.RemoveLast();

                                    if (removedString != null)
                                    {
                                        styleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);
                                    }
                                    else
                                    {
                                        styleBuilder.Append(Environment.NewLine, defaulttxtStyle);
                                    }
                                    bIsEndOfParagraph = false;
                                }
                            }

                            break;

                        case TextPointerContext.ElementEnd:

                            if (start.GetAdjacentElement(LogicalDirection.Forward) is InlineUIContainer)
                            {
                                telElement = start.GetAdjacentElement(LogicalDirection.Forward) as InlineUIContainer;
                                EditorStaticElement mappedTextElement = (telElement as InlineUIContainer).Child as EditorStaticElement;
                                if (mappedTextElement != null)
                                {
                                    // The type test requires exactly DataMappingFieldItem, so
                                    // subclasses do not match, and the field names must be equal
                                    // as ordinal strings.
                                    if (EditedDataMappingList != null && (EditedDataMappingList.Where(i => i.GetType() == typeof(DataMappingFieldItem) && ((DataMappingFieldItem)i).FieldName == mappedTextElement.FieldName).Count() > 0))
                                    {
                                        styleBuilder.Append(mappedTextElement.Data, mappedTextElement.TextStyle);

                                    }


                                }
                            }
                            else
                            {
                                // This is called even when no text is pending, because it also
                                // records whether the element that is closing is a Paragraph. The
                                // next paragraph start depends on that flag.
                                TextStyle styletext = ToStyleText_GetTextStyleAtPosition(start, ref bIsEndOfParagraph);
                                if (!string.IsNullOrEmpty(sTextToBeAdded))
                                {
                                    if (styletext != null)
                                    {
                                        styleBuilder.Append(sTextToBeAdded, styletext);
                                    }
                                    else
                                    {
                                        // Elements without a readable style, where the style
                                        // lookup returns null, fall back to the caller's default
                                        // style.
                                        styleBuilder.Append(sTextToBeAdded, defaulttxtStyle);
                                    }

                                    sTextToBeAdded = string.Empty;
                                }
                            }

                            break;
                        case TextPointerContext.Text:
                            // A text run that goes past the end pointer is clipped by reading a
                            // TextRange that stops at end. Otherwise the whole rest of the run is
                            // taken.
                            if (start.GetNextContextPosition(LogicalDirection.Forward).CompareTo(end) > 0)
                            {
                                TextRange txrObj = new TextRange(start, end);
                                sTextToBeAdded += txrObj.Text;
                            }
                            else
                            {
                                sTextToBeAdded += start.GetTextInRun(LogicalDirection.Forward);
                            }

                            break;
                    }
                    start = start.GetNextContextPosition(LogicalDirection.Forward);
                }
                if (!string.IsNullOrEmpty(sTextToBeAdded))
                {
                    var removedString = styleBuilder.RemoveLast();
                    if (removedString != null)
                    {
                        styleBuilder.Append(sTextToBeAdded, removedString.Attributes);
                    }
                    else
                    {
                        styleBuilder.Append(sTextToBeAdded, ToStyleText_GetTextStyleAtPosition(start, ref bIsEndOfParagraph));
                    }
                }
            }

            return styleBuilder;
        }
        /// <summary>
        /// get the mappingitems and styled text from Selected Pointer
        /// this routine is used for the editor quickly open from current selected range 
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="EditedDataMappingList"></param>
        /// <param name="defaulttxtStyle"></param>
        /// <param name="datamapStyledText"></param>
        internal static void SetCurrentSelectedContent(TextPointer start, TextPointer end, DataMappingList EditedDataMappingList, TextStyle defaulttxtStyle, SelectedTextInfoCollection ContentCollection, TextObject currentTextObject)
        {
            // Splits the selected range into separate entries for a quick editor. Each text
            // segment becomes a styled-text entry. Each paragraph break becomes an entry holding
            // the localized new-line marker, unless the text object is verticalized. Each merge
            // field found in the edited mapping list adds the first matching DataMappingItem
            // itself. The walk follows the same pointer rules as GetStyledTextFromPoint.
            currenDataMapStyledText datamapStyledText = new currenDataMapStyledText();
            StyledTextBuilder styleBuilder = new StyledTextBuilder();
            if (start != null)
            {

                bool bIsEndOfParagraph = false;
                string sTextToBeAdded = string.Empty;
                while (start != null && start.CompareTo(end) <= 0)
                {
                    switch (start.GetPointerContext(LogicalDirection.Forward))
                    {
                        case TextPointerContext.ElementStart:

                            TextElement telElement = start.GetAdjacentElement(LogicalDirection.Forward) as TextElement;
                            if (telElement != null && telElement is Paragraph)
                            {
                                if (bIsEndOfParagraph)
                                {
                                    var removedString = styleBuilder.RemoveLast();

                                    if (removedString != null)
                                    {
                                        styleBuilder.Append(removedString.String + Environment.NewLine, removedString.Attributes);
                                        // Vertical objects get no new-line marker entry. The
                                        // newline is still added to the working builder.
                                        if (!currentTextObject.Verticalized)
                                        {
                                            StyledText selectedtext = new StyledText(LocalizationResources.TextFormattingBar.NewLineText, removedString.Attributes);
                                            ContentCollection.Add(new SelectedTextInfo() { ObjContent = selectedtext });
                                        }

                                    }
                                    else
                                    {
                                        styleBuilder.Append(Environment.NewLine, defaulttxtStyle);
                                        if (!currentTextObject.Verticalized)
                                        {
                                            StyledText selectedtext = new StyledText(LocalizationResources.TextFormattingBar.NewLineText, defaulttxtStyle);
                                            ContentCollection.Add(new SelectedTextInfo() { ObjContent = selectedtext });
                                        }

                                    }
                                    bIsEndOfParagraph = false;
                                }
                            }

                            break;

                        case TextPointerContext.ElementEnd:

                            if (start.GetAdjacentElement(LogicalDirection.Forward) is InlineUIContainer)
                            {
                                telElement = start.GetAdjacentElement(LogicalDirection.Forward) as InlineUIContainer;
                                EditorStaticElement mappedTextElement = (telElement as InlineUIContainer).Child as EditorStaticElement;
                                if (mappedTextElement != null)
                                {
                                    if (EditedDataMappingList != null && (EditedDataMappingList.Where(i => i.GetType() == typeof(DataMappingFieldItem) && ((DataMappingFieldItem)i).FieldName == mappedTextElement.FieldName).Count() > 0))
                                    {
                                        // The matching field item is taken from the edited mapping
                                        // list, so the entry refers to the list's own item and not
                                        // to a copy.
                                        DataMappingItem Item = EditedDataMappingList.Where(i => i.GetType() == typeof(DataMappingFieldItem) && ((DataMappingFieldItem)i).FieldName == mappedTextElement.FieldName).FirstOrDefault() as DataMappingItem;
                                        ContentCollection.Add(new SelectedTextInfo() { ObjContent = Item });

                                    }
                                }
                            }
                            else
                            {
                                TextStyle styletext = ToStyleText_GetTextStyleAtPosition(start, ref bIsEndOfParagraph);
                                if (!string.IsNullOrEmpty(sTextToBeAdded))
                                {
                                    // The builder is cleared before each segment, so every entry
                                    // holds only the text collected since the previous element
                                    // end.
                                    styleBuilder.Clear();
                                    if (styletext != null)
                                    {
                                        styleBuilder.Append(sTextToBeAdded, styletext);
                                    }
                                    else
                                    {
                                        styleBuilder.Append(sTextToBeAdded, defaulttxtStyle);
                                    }
                                    ContentCollection.Add(new SelectedTextInfo() { ObjContent = styleBuilder.StyledText });
                                    sTextToBeAdded = string.Empty;
                                }
                            }

                            break;
                        case TextPointerContext.Text:
                            if (start.GetNextContextPosition(LogicalDirection.Forward).CompareTo(end) > 0)
                            {
                                TextRange txrObj = new TextRange(start, end);
                                sTextToBeAdded += txrObj.Text;
                            }
                            else
                            {
                                sTextToBeAdded += start.GetTextInRun(LogicalDirection.Forward);
                            }
                            // A segment made of exactly one space is replaced by the localized
                            // empty-text marker, so a lone space still appears as a visible entry.
                            // Longer text with spaces is kept as it is.
                            if (sTextToBeAdded == " ")
                            {
                                sTextToBeAdded = LocalizationResources.TextFormattingBar.EmptyTextString;
                            }
                            break;
                    }
                    start = start.GetNextContextPosition(LogicalDirection.Forward);
                }
                if (!string.IsNullOrEmpty(sTextToBeAdded))
                {
                    styleBuilder.Clear();
                    var removedString = styleBuilder.RemoveLast();
                    if (removedString != null)
                    {
                        styleBuilder.Append(sTextToBeAdded, removedString.Attributes);
                    }
                    else
                    {
                        styleBuilder.Append(sTextToBeAdded, ToStyleText_GetTextStyleAtPosition(start, ref bIsEndOfParagraph));
                    }

                    ContentCollection.Add(new SelectedTextInfo() { ObjContent = styleBuilder.StyledText });
                }
            }

        }
        /// <summary>
        /// gets the text style at a give point in a flox document text reader
        /// </summary>
        /// <param name="start"></param>
        /// <param name="bIsEndOfParagraph"></param>
        /// <returns></returns>
        internal static TextStyle ToStyleText_GetTextStyleAtPosition(TextPointer start, ref bool bIsEndOfParagraph)
        {
            // Reads the style of the element whose tag comes next after the pointer, and records
            // whether that element is a Paragraph. When there is no such element it returns null
            // and leaves the flag unchanged. Unlike ToTextStyle, it stores the family by its
            // source name and checks underline and strikeout separately, so both can be set. No
            // fit mode or hue scale is applied.
            TextElement telElement = start.GetAdjacentElement(LogicalDirection.Forward) as TextElement;
            if (telElement == null)
            {
                return null;
            }
            bIsEndOfParagraph = telElement is Paragraph;
            // The foreground must be a SolidColorBrush, because only its Color is read.
            SolidColorBrush sb = telElement.Foreground as SolidColorBrush;
            Color color = sb.Color;

            FontInfo.Style style = FontInfo.Style.None;
            if (telElement.FontStyle == FontStyles.Italic)
            {
                style |= FontInfo.Style.Italic;
            }
            if (telElement.FontWeight == FontWeights.Bold)
            {
                style |= FontInfo.Style.Bold;
            }
            TextDecorationCollection tdc = null;
            if (telElement is Paragraph)
            {
                tdc = (telElement as Paragraph).TextDecorations;
            }
            else if (telElement is Inline)
            {
                tdc = (telElement as Inline).TextDecorations;
            }
            if (tdc != null)
            {
                foreach (TextDecoration td in tdc)
                {
                    if (td == TextDecorations.Underline[0])
                        style |= FontInfo.Style.Underline;
                    if (td == TextDecorations.Strikethrough[0])
                        style |= FontInfo.Style.Strikeout;
                }
            }

            return new TextStyle(new FontInfo(telElement.FontFamily.Source, telElement.FontSize, style), color);

        }
        /// <summary>
        /// Applies the FontInfo formatting and the text color to the inline.
        /// </summary>
        /// <param name="inline"></param>
        /// <param name="info"></param>
        /// <param name="txtColor"></param>
        internal static void ApplyStyleToInline(Inline inline, FontInfo info, Color txtColor)
        {
            // Sets the inline's family, weight, italic state, decorations and foreground from the
            // font info. The size comes from SizeInPoints, not from Size. The decorations are
            // replaced entirely, so any existing strikeout is removed, and only underline can be
            // added back.
            inline.FontFamily = info.FontFamily;
            inline.FontSize = info.SizeInPoints;

            FontInfo.Style style = FontInfo.Style.None;
            inline.FontStyle = info.FontStyle;
            if (info.IsItalic)
            {
                style |= FontInfo.Style.Italic;
            }
            
            inline.FontWeight = info.FontWeight;
            if (info.IsBold)
            {
                style |= FontInfo.Style.Bold;
            }
            TextDecorationCollection transformedTextDecoration = new TextDecorationCollection();
            bool addUnderline = false;
            if (info.IsUnderline)
            {
                addUnderline = true;
            }

            if (addUnderline)
            {
                // An embedded field gets no decoration on its container. Its underline is carried
                // in the style flags that are handed to the child element below.
                if (inline is InlineUIContainer == false)
                {
                    transformedTextDecoration.Add(TextDecorations.Underline);
                }
                style |= FontInfo.Style.Underline;
            }

            // Freezing makes the collection read-only before it is assigned, as WPF allows for
            // freezable objects.
            transformedTextDecoration.Freeze();
            inline.TextDecorations = transformedTextDecoration;
            inline.Foreground = new SolidColorBrush(txtColor);

            if (inline is InlineUIContainer)
            {
                StaticElement nestElem = (inline as InlineUIContainer).Child as StaticElement;
                if (nestElem != null)
                {
                   // The nested field's style is read back from the inline's family and size just
                   // set above, so the field matches its container. This step must stay after
                   // those assignments.
                   FontInfo tempInfo = new FontInfo(inline.FontFamily.Source, inline.FontSize, style,true);
                   nestElem.TextStyle = new TextStyle(tempInfo, txtColor);
                }
         
            }


        }

        #endregion

        #region textBlock Handling

        /// <summary>
        /// Copy the textblock into the dymoTextblock
        /// </summary>
        /// <param name="txtObj"></param>
        /// <param name="nBlock"></param>
        public static void UpdateTextBlock(TextObject txtObj, DymoTextBlock nBlock)
        {
            // Copies the block's fit mode, alignments, verticalized flag and full-font-height
            // setting to the object before its styled text.
            txtObj.FitMode = nBlock.FitMode;
            txtObj.HorizontalAlignment = nBlock.HorizontalAlignment;
            txtObj.VerticalAlignment = nBlock.VerticalAlignment;
            txtObj.Verticalized = nBlock.Verticalized;
            txtObj.UseFullFontHeight = nBlock.UseFullFontHeight;
            // it is important to be at last 
            txtObj.StyledText = nBlock.StyledText;

        }
        #endregion

        #region widget Handling

        public static WidgetRotation getWidgetfromAngle(int intValue)
        {
            // Turns an angle in degrees into a widget rotation, with the sign reversed: 90 gives
            // Rotation270, while -90 and 270 both give Rotation90. 180 gives Rotation180, and any
            // other value gives Rotation0.
            WidgetRotation val = WidgetRotation.Rotation0;
            switch (intValue)
            {
                case -90:
                    val = WidgetRotation.Rotation90;
                    break;
                case 90:
                    val = WidgetRotation.Rotation270;
                    break;
                case 180:
                    val = WidgetRotation.Rotation180;
                    break;
                case 270:
                    val = WidgetRotation.Rotation90;
                    break;
               


            }

            return val;
        }
        public static int getAngleFromWidge(WidgetRotation widge)
        { 
            // The inverse mapping: Rotation90 gives -90, Rotation270 gives 90, Rotation180 gives
            // 180, and anything else gives 0. So an angle of 270 round-trips as -90.
            int degree = 0;
switch (widge)
{
    case WidgetRotation.Rotation90:
        degree = -90;
        break;
    case WidgetRotation.Rotation270:
        degree = 90;
        break;
    case WidgetRotation.Rotation180:
        degree = 180;
        break;
                }
            return degree;
        }
        #endregion

        #region rotationHandling
        /// <summary>
        /// channge the string 90-> 270 and change 270 -> 90
        /// </summary>
        /// <param name="rValue"></param>
        /// <returns></returns>
        public static string getSerializationRotateValue(string rValue){
            // Swaps 90 and 270 in the string form, and also turns "-90" into "90". Any other
            // string, including null, is returned unchanged.
            string newString = rValue;
            if (rValue == "90")
            {
                newString = "270";
            }
            // This test checks the input and not newString, so a "90" that has just become "270"
            // is not swapped back.
            if (rValue == "270" || rValue == "-90")
            {
                newString = "90";
            }

            return newString;
        }

        public static int getDerializationRotateValue(object rValue)
        {
            // The same swap for a boxed integer. The unboxing cast requires an int inside the
            // object; any other boxed type throws InvalidCastException.
            int newValue = (int)rValue;
            if ((int)rValue == 90)
            {
                newValue = 270;
            }
            if ((int)rValue == 270 || (int)rValue == -90)
            {
                newValue = 90;
            }
            return newValue;
        }

        public static System.Windows.TextAlignment getAlignmentFromRunTimeAlignment(TextAlignment txtAlignment)
        {
            // CenterBlock, and any value not listed, maps to Left, in line with how the editor
            // shows CenterBlock.
            System.Windows.TextAlignment txtTextAlignment = System.Windows.TextAlignment.Left;
            switch (txtAlignment)
            {
                case TextAlignment.Left:
                case TextAlignment.CenterBlock:
                    txtTextAlignment = System.Windows.TextAlignment.Left;
                    break;
                case TextAlignment.Right:
                    txtTextAlignment = System.Windows.TextAlignment.Right;
                    break;
                case TextAlignment.Center:
                    txtTextAlignment = System.Windows.TextAlignment.Center;
                    break;
            }
            return txtTextAlignment;
        }

        public static TextAlignment getRunTimeHAlignmentFromAlignment(System.Windows.HorizontalAlignment halignment)
        {
            // Stretch and any other value not listed map to Left.
            TextAlignment returnAlignment = TextAlignment.Left;
            switch (halignment)
            {
                case System.Windows.HorizontalAlignment.Left:
                    returnAlignment = TextAlignment.Left;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    returnAlignment = TextAlignment.Right;
                    break;
                case System.Windows.HorizontalAlignment.Center:
                    returnAlignment = TextAlignment.Center;
                    break;
            }
            return returnAlignment;
        }
        /// <summary>
        /// gets the widget Alignment from current textalignment  and the current verticalAlignment
        /// </summary>
        /// <returns></returns>
        public static System.Windows.HorizontalAlignment getHAlignmentFromRuntimeHAlignment(DYMO.CALROREX.Runtime.TextAlignment runtimeAlignment, TextVerticalAlignment valignment, WidgetRotation rotation = WidgetRotation.Rotation0)
        {
            // Picks the widget's WPF horizontal alignment. At rotation 0 or 180 it follows the
            // text alignment, mirrored at 180, so Left becomes Right. At other rotations it
            // follows the vertical alignment: Top gives Left and Bottom gives Right, swapped when
            // the rotation's numeric value is 270. Center, Middle and CenterBlock give Center.
            System.Windows.HorizontalAlignment horAlignment = System.Windows.HorizontalAlignment.Center;
            if (rotation == WidgetRotation.Rotation0 || (int)rotation == 180)
            {
                switch (runtimeAlignment)
                {
                    case TextAlignment.Left:
                        if ((int)rotation == 180)
                            horAlignment = System.Windows.HorizontalAlignment.Right;
                        else
                            horAlignment = System.Windows.HorizontalAlignment.Left;
                        break;
                    case TextAlignment.Right:
                        if ((int)rotation == 180)
                            horAlignment = System.Windows.HorizontalAlignment.Left;
                        else
                            horAlignment = System.Windows.HorizontalAlignment.Right;
                        break;
                    case TextAlignment.Center:
                        horAlignment = System.Windows.HorizontalAlignment.Center;
                        break;
                }
            }
            else
            {
                switch (valignment)
                {
                    case TextVerticalAlignment.Top:
                        if ((int)rotation == 270)
                            horAlignment = System.Windows.HorizontalAlignment.Right;
                        else
                            horAlignment = System.Windows.HorizontalAlignment.Left;
                        break;
                    case TextVerticalAlignment.Middle:
                        horAlignment = System.Windows.HorizontalAlignment.Center;
                        break;
                    case TextVerticalAlignment.Bottom:
                        if ((int)rotation == 270)
                            horAlignment = System.Windows.HorizontalAlignment.Left;
                        else
                            horAlignment = System.Windows.HorizontalAlignment.Right;
                        break;
                }
            }
            return horAlignment;
        }

        public static System.Windows.HorizontalAlignment getHAlignmentFromRuntimeHAlignment(DYMO.CALROREX.Runtime.TextAlignment? runtimeAlignment, TextVerticalAlignment? valignment, WidgetRotation rotation = WidgetRotation.Rotation0)
        {
            // When either value is null the result is Left. The non-nullable overload falls back
            // to Center instead.
            System.Windows.HorizontalAlignment horAlignment = System.Windows.HorizontalAlignment.Left;
            if (valignment != null && runtimeAlignment != null)
            {
                horAlignment = getHAlignmentFromRuntimeHAlignment((TextAlignment)runtimeAlignment, (TextVerticalAlignment)valignment, rotation);
            }

            return horAlignment;
        }

        public static DYMO.CALROREX.Runtime.TextVerticalAlignment getRunTimeVAlignmentFromAlignment(System.Windows.VerticalAlignment valignment)
        {
            // Stretch and any other value not listed map to Middle.
            TextVerticalAlignment returnAlignment = TextVerticalAlignment.Middle;
            switch (valignment)
            {
                case VerticalAlignment.Top:
                    returnAlignment = TextVerticalAlignment.Top;
                    break;
                case VerticalAlignment.Center:
                    returnAlignment = TextVerticalAlignment.Middle;
                    break;
                case VerticalAlignment.Bottom:
                    returnAlignment = TextVerticalAlignment.Bottom;
                    break;
            }
            return returnAlignment;
        }

        public static System.Windows.VerticalAlignment getVAlignmentFromRunTimeVAlignment(TextAlignment runtimeAlignment, TextVerticalAlignment valignment, WidgetRotation rotation = WidgetRotation.Rotation0)
        {
            // Picks the widget's WPF vertical alignment. At rotation 0 or 180 it follows the
            // vertical alignment, with Top and Bottom swapped at 180. At other rotations it
            // follows the text alignment: Left gives Bottom and Right gives Top, swapped when the
            // rotation's numeric value is 270. Center and CenterBlock give Center.
            System.Windows.VerticalAlignment vAlignment = System.Windows.VerticalAlignment.Center;
            if (rotation == WidgetRotation.Rotation0 || (int)rotation == 180)
            {
                switch (valignment)
                {
                    case TextVerticalAlignment.Top:

                        if ((int)rotation == 180)
                            vAlignment = VerticalAlignment.Bottom;
                        else
                            vAlignment = VerticalAlignment.Top;
                        break;
                    case TextVerticalAlignment.Middle:
                        vAlignment = System.Windows.VerticalAlignment.Center;
                        break;
                    case TextVerticalAlignment.Bottom:
                        if ((int)rotation == 180)
                            vAlignment = VerticalAlignment.Top;
                        else
                            vAlignment = System.Windows.VerticalAlignment.Bottom;
                        break;
                }
            }
            else
            {
                switch (runtimeAlignment)
                {
                    case TextAlignment.Left:
                        if ((int)rotation == 270)
                            vAlignment = System.Windows.VerticalAlignment.Top;
                        else
                            vAlignment = System.Windows.VerticalAlignment.Bottom;
                        break;
                    case TextAlignment.Right:
                        if ((int)rotation == 270)
                            vAlignment = System.Windows.VerticalAlignment.Bottom;
                        else
                            vAlignment = System.Windows.VerticalAlignment.Top;
                        break;
                }
            }

            return vAlignment;
        }

        public static System.Windows.VerticalAlignment getVAlignmentFromRunTimeVAlignment(System.Nullable<TextAlignment> runtimeAlignment, System.Nullable<TextVerticalAlignment> valignment, WidgetRotation rotation = WidgetRotation.Rotation0)
        {
            // When either value is null the result is Center, the same default as the non-nullable
            // overload.
            System.Windows.VerticalAlignment returnAlignment = System.Windows.VerticalAlignment.Center;

            if (valignment != null && runtimeAlignment != null)
            {
                returnAlignment = getVAlignmentFromRunTimeVAlignment((TextAlignment)runtimeAlignment, (TextVerticalAlignment)valignment, rotation);
            }

            return returnAlignment;
        }

        /// <summary>
        /// get left value for object to draw
        /// </summary>
        /// <param name="originalLeft"></param>
        /// <param name="AdjustObjLeft"></param>
        /// <param name="hAlignment"></param>
        /// <returns></returns>
        internal static double GetLeftValueByAlignment(double originalLeft, double diffValue, TextAlignment hAlignment)
        {
            // Moves the left edge so that a change in width grows around the alignment anchor. For
            // example, with a left of 100 and a difference of 40, Center gives 80, Right gives 60,
            // and Left or CenterBlock stays at 100.
            double ObjLeft = originalLeft;
            switch (hAlignment)
            {
                case TextAlignment.Center:
                    ObjLeft = originalLeft - (diffValue != 0 ? diffValue / 2 : 0);
                    break;
                case TextAlignment.Right:
                    ObjLeft = originalLeft - diffValue;
                    break;

            }
            return ObjLeft;
        }
        /// <summary>
        /// get Top value for object to draw with center vertical alignment
        /// </summary>
        /// <param name="originalTop"></param>
        /// <param name="diffValue"></param>
        /// <param name="vAlignment"></param>
        /// <returns></returns>
        internal static double GetTopValueByVerticalAlignment(double originalTop, double diffValue, TextVerticalAlignment vAlignment)
        {
            // The vertical counterpart of GetLeftValueByAlignment. For example, with a top of 50
            // and a difference of 20, Middle gives 40, Bottom gives 30, and Top stays at 50.
            double ObjTop = originalTop;
            switch (vAlignment)
            {
                case TextVerticalAlignment.Middle:
                    ObjTop = originalTop - (diffValue != 0 ? diffValue / 2 : 0);
                    break;
                case TextVerticalAlignment.Bottom:
                    ObjTop = originalTop - diffValue;
                    break;
            }
            return ObjTop;
        }
        /// <summary>
        /// get the position by widget rotation and runtimealignment, vertical align
        /// </summary>
        /// <param name="OriginalBounds"></param>
        /// <param name="rDegree"></param>
        /// <returns></returns>
        internal static Rect GetPositionbyRotation(Rect bounds, Rect originalBound, int rDegree, TextAlignment hAlignment, TextVerticalAlignment vAlignment)
        {
            // Places the rotated bounds against the original rectangle. For 90, 270 and -90 the
            // width and height are swapped. The horizontal alignment positions Y and the vertical
            // alignment positions X, with opposite anchors for 90 and for 270 or -90. For example,
            // at 90 with an original of (10,20,30,40), a bounds size of 60x50, Center and Middle,
            // the result is (0,10,50,60). At 180 the size is kept and X and Y are anchored. Any
            // other angle returns bounds unchanged.
            Rect rect = bounds;
            if (bounds == Rect.Empty)
            {
                // Without measured bounds, the original rectangle is returned unchanged.
                return originalBound;
            }
            switch (rDegree)
            {
                case 90:
                    if (hAlignment == TextAlignment.Right)
                        rect = new Rect(originalBound.X, originalBound.Y - (bounds.Width - originalBound.Height), bounds.Height, bounds.Width);
                    if (hAlignment == TextAlignment.Left)
                        rect = new Rect(originalBound.X, originalBound.Y, bounds.Height, bounds.Width);
                    if (hAlignment == TextAlignment.Center)
                        rect = new Rect(originalBound.X, originalBound.Y - (bounds.Width - originalBound.Height) / 2, bounds.Height, bounds.Width);
                    if (vAlignment == TextVerticalAlignment.Bottom)
                        rect = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
                    if (vAlignment == TextVerticalAlignment.Top)
                        rect = new Rect(rect.X - (bounds.Height - originalBound.Width), rect.Y, rect.Width, rect.Height);
                    if (vAlignment == TextVerticalAlignment.Middle)
                        rect = new Rect(rect.X - (bounds.Height - originalBound.Width) / 2, rect.Y, rect.Width, rect.Height);
                    break;
                case 270:
                case -90:
                    if (hAlignment == TextAlignment.Right)
                        rect = new Rect(originalBound.X, originalBound.Y, bounds.Height, bounds.Width);
                    if (hAlignment == TextAlignment.Left)
                        rect = new Rect(originalBound.X, originalBound.Y - (bounds.Width - originalBound.Height), bounds.Height, bounds.Width);
                    if (hAlignment == TextAlignment.Center)
                        rect = new Rect(originalBound.X, originalBound.Y - (bounds.Width - originalBound.Height) / 2, bounds.Height, bounds.Width);
                    if (vAlignment == TextVerticalAlignment.Bottom)
                        rect = new Rect(rect.X - (bounds.Height - originalBound.Width), rect.Y, rect.Width, rect.Height);
                    if (vAlignment == TextVerticalAlignment.Top)
                        rect = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
                    if (vAlignment == TextVerticalAlignment.Middle)
                        rect = new Rect(rect.X - (bounds.Height - originalBound.Width) / 2, rect.Y, rect.Width, rect.Height);
                    break;
                case 180:
                    if (hAlignment == TextAlignment.Right)
                        rect = new Rect(originalBound.X, originalBound.Y, bounds.Width, bounds.Height);
                    if (hAlignment == TextAlignment.Left)
                        rect = new Rect(rect.X - (bounds.Width - originalBound.Width), rect.Y, bounds.Width, bounds.Height);
                    if (hAlignment == TextAlignment.Center)
                        rect = new Rect(originalBound.X - (bounds.Width - originalBound.Width) / 2, originalBound.Y, bounds.Width, bounds.Height);
                    if (vAlignment == TextVerticalAlignment.Bottom)
                        rect = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
                    if (vAlignment == TextVerticalAlignment.Top)
                        rect = new Rect(rect.X, rect.Y - (bounds.Height - originalBound.Height), rect.Width, rect.Height);
                    if (vAlignment == TextVerticalAlignment.Middle)
                        rect = new Rect(rect.X, rect.Y - (bounds.Height - originalBound.Height) / 2, rect.Width, rect.Height);
                    break;

            }
            return rect;
        }
        /// <summary>
        /// clone texteditor model
        /// </summary>
        /// <param name="textformattmodel"></param>
        /// <returns></returns>
        public static FormattingBarModel CloneTextFormattingModel(FormattingBarModel textformattmodel)
        {
            // Copies the fit mode, rotation, alignments, outline flag and color into a new model.
            FormattingBarModel clonedmodel = new FormattingBarModel()
            {
                fitMode = textformattmodel.fitMode,
                FontRotation = textformattmodel.FontRotation,
                HAlignment = textformattmodel.HAlignment,
                VAlignment = textformattmodel.VAlignment,
                IsObjectOutlined = textformattmodel.IsObjectOutlined,
                fColor = textformattmodel.fColor,
            };
            // The font info is set through SetFontInfo together with the fit mode, and it is given
            // a Clone of the source font info rather than the same instance.
            clonedmodel.SetFontInfo(textformattmodel.fitMode, textformattmodel.fontInfor.Clone() as FontInfo);
            return clonedmodel;
        }

        internal static Rect returnObjectSizeOfContinuousLabel(ContinuousLabel cl, string DriverName, LabelObject currentobj, out Vector offset, double minLength)
        {
            // Lays out the continuous label with the editor's render parameters and returns the
            // bounds of the first TextObject whose Name equals the current object's name, shifted
            // by the label's draw offset. When no object matches it returns Rect.Empty, and the
            // offset is still set.
            Rect resultobjSize = Rect.Empty;
            ContinuousLabel.RenderParams EditorRenderParams = LabelViewRenderParamHelper.GetLabelRenderParams(cl, DriverName, minLength) as ContinuousLabel.RenderParams;

            offset = cl.GetDrawObjectsOffset(EditorRenderParams);

            var lobjList = cl.Layout(EditorRenderParams).Where(o => o.LabelObject is TextObject).ToList();
            foreach (LayoutInfo o in lobjList)
            {
                if (o.LabelObject.Name == currentobj.Name)
                {
                    // Rect.Offset returns a new shifted rectangle, so the layout's own bounds are
                    // not changed.
                    LayoutInfo obj = new LayoutInfo(o.LabelObject, Rect.Offset(o.ObjectBounds, offset), Rect.Offset(o.ContainerBounds, offset));
                    resultobjSize = obj.ObjectBounds;
                    break;
                }
            }

            return resultobjSize;
        }

        internal static FontInfo.Style returnStyleFromStyledText(StyledText styledText)
        {
            // Works out which of bold, italic and underline apply across the text. With a single
            // element, its own flags are returned. Otherwise a flag is added only when the first
            // element and a differing element both have it, and the loop stops once the result
            // differs from the first element's flags. For example, a first element that is bold
            // and italic with a second that is only bold gives Bold. The text must not be empty,
            // because First throws on an empty sequence.
            TextStyle firsttxtStyle = styledText.First().Attributes;
            FontInfo.Style style = FontInfo.Style.None;
            if (styledText.Count() == 1)
            {
                style |= firsttxtStyle.FontInfo.IsBold ? FontInfo.Style.Bold : FontInfo.Style.None;
                style |= firsttxtStyle.FontInfo.IsItalic ? FontInfo.Style.Italic : FontInfo.Style.None;
                style |= firsttxtStyle.FontInfo.IsUnderline ? FontInfo.Style.Underline : FontInfo.Style.None;
            }
            else
            {
                foreach (TextStyle txtstyle in styledText.Where(a => a.Attributes.Equals(firsttxtStyle) == false).Select(a => a.Attributes).ToList())
                {
                    style |= firsttxtStyle.FontInfo.IsBold == txtstyle.FontInfo.IsBold && firsttxtStyle.FontInfo.IsBold == true ? FontInfo.Style.Bold : FontInfo.Style.None;
                    style |= firsttxtStyle.FontInfo.IsItalic == txtstyle.FontInfo.IsItalic && firsttxtStyle.FontInfo.IsItalic == true ? FontInfo.Style.Italic : FontInfo.Style.None;
                    style |= firsttxtStyle.FontInfo.IsUnderline == txtstyle.FontInfo.IsUnderline && firsttxtStyle.FontInfo.IsUnderline == true ? FontInfo.Style.Underline : FontInfo.Style.None;
                    if (!(firsttxtStyle.FontInfo.CompositStyle).Equals(style))
                        break;
                }
            }
            return style;

        }

        internal static Size GetFormattedTextSize(DymoTextBlock txtBlock, FlowDirection fdirection)
        {
            // Measures the text block. When it has no text, the localized watermark in the default
            // style is measured instead, so an empty object still has the size of its placeholder.
            FormattedText try_text = txtBlock.GetFormattedText(fdirection, ' ');
            if (try_text == null || try_text.Text.Length <=0)
            {
                DymoTextBlock watemarkTxtblk = new DymoTextBlock(new StyledText(LocalizationResources.Controls.WaterMarkText, LabelEditFrameMediator.Instance.DefaultTextFormattingModel.textStyle));
                 try_text = watemarkTxtblk.GetFormattedText(fdirection, ' ');
            }

            return txtBlock.GetNaturalSize(try_text);
        }

        
        /// <summary>
        /// this is a method to handle the infinite loop of finding the right word in dataFieldTextBox rawtext
        ///  GetPointerContext method  sometimes does not get in 
        /// </summary>
        /// <param name="position"></param>
        /// <param name="word"></param>
        /// <returns></returns>
        internal static TextPointer FindWordFromPosition(TextPointer position, string word)
        {
            // Looks for the word inside single text runs from the given position onward. It
            // returns a pointer to the first match, or null if it reaches the document end. After
            // 101 positions without a match it stops and returns the next position, which is not a
            // match, so callers must check the result. A word split across two runs is not found,
            // and string.IndexOf with one argument compares using the current culture.
            int n = 0;
            while (position != null)
            {
                if (n > 100)
                {
                    break;
                }
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    string text = position.GetTextInRun(LogicalDirection.Forward);
                    int i = text.IndexOf(word);
                    if (i >= 0)
                    {
                        // The offset is counted in symbols from the start of the run, so the
                        // returned pointer sits at the first character of the match.
                        position = position.GetPositionAtOffset(i);
                        break;
                    }
                }

                position = position.GetNextContextPosition(LogicalDirection.Forward);
                n++;
            }

            return position;
        }

        #endregion
 
    }

}
