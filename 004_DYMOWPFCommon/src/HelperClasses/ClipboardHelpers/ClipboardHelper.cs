/*
 * Moves label objects and text content between the label editor and the Windows clipboard, and
 * turns clipboard text into rows of cells. The copy methods build a LabelObjectDataList or
 * LabelContentDataList (content also gets a plain-text form) and place it on the clipboard.
 * Subclasses implement cut and paste for each label kind and read these lists back.
 * ParseClipboardData picks the first available format, splits it into lines and hands each line to
 * a CSV or tab parser through the ParseFormat delegate. The dataObj field carries text from
 * CopyContentToClipboardForTextBox into CopyContentToClipboard, and each copy resets PasteCount to
 * 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using System.Windows.Controls;
using System.IO;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.WPFCommon.HelperClasses.ClipboardHelpers
{
    public abstract class ClipboardHelper
    {
        /// <summary>
        /// Static, so it is shared by every helper instance. ParseClipboardData sets it to true
        /// when the parsed text came from a plain-text format or a LabelContentDataList, and to
        /// false for CSV.
        /// </summary>
        public static bool isTextFormat = false;
        /// <summary>
        /// Replaced on each copy. CopyContentToClipboardForTextBox writes plain text into it, and
        /// CopyContentToClipboard then adds the content list to the same object before placing it
        /// on the clipboard.
        /// </summary>
        private IDataObject dataObj = new DataObject();
        /// <summary>
        /// Splits one clipboard line into cell values; ParseClipboardData binds it to
        /// ParseCsvFormat or ParseTextFormat.
        /// </summary>
        public delegate string[] ParseFormat(string value);
        protected ClipboardHelper() { }
        public abstract void CutUIObjectsFromClipBoard(SelectedObjectInfoCollection listObject, Label CurrentLabel, DataMappingListCollection mappingCollection, Rect PrintableArea);
        
        public abstract void CutUIContentFromClipBoard(SelectedTextInfoCollection listContent);
        
        public abstract void PasteDataObjectFromClipboard(Label CurrentLabel, Rect PrintableArea, LabelColors colors, DataMappingListCollection mappingCollection, SelectedObjectInfoCollection listObject, bool IsTapChanged);

        /// <summary>
        /// Static, so one toolbox selection is shared by all helpers. The die-cut object paste is
        /// skipped when this is None.
        /// </summary>
        public static ToolBoxItems ToolBoxItemList { get; set; }

        /// <summary>
        /// DefaultValue only informs designers and serializers and does not initialize the
        /// property, so it reads 0 until a copy sets it to 1.
        /// </summary>
        [DefaultValue(1)]
        public int PasteCount { get; set; }

        /// <summary>
        /// Returns one array of cells per non-empty clipboard line, or null when no known format is
        /// present or no line is left. Formats are tried in the order CSV, string, text, then the
        /// label content list, so CSV is used whenever it is offered alongside the others.
        /// </summary>
        public List<string[]> ParseClipboardData()
        {
            List<string[]> strList = null;

            object data = null;
            // NOTE: this code is made to handle clipboard data from MS Excel, and it may not work with other
            //       clipboard source applications

            // clipboard data may come in various formats, so loop through all possible formats, and
            // then call specific parse function
            LabelContentDataList labelContentDataList = null;
            ParseFormat parse = null;

            IDataObject iData = Clipboard.GetDataObject();
            if ((data = iData.GetData(DataFormats.CommaSeparatedValue)) != null)
            {
                parse = new ParseFormat(ParseCsvFormat);
                isTextFormat = false;
            }
            else if ((data = iData.GetData(DataFormats.StringFormat)) != null)
            {
                parse = new ParseFormat(ParseTextFormat);
                isTextFormat = true;
            }
            else if ((data = iData.GetData(DataFormats.Text)) != null)
            {
                parse = new ParseFormat(ParseTextFormat);
                isTextFormat = true;
            }
            else if ((labelContentDataList = iData.GetData(LabelContentDataList.Format, false) as LabelContentDataList) != null)
            {
                // Joins the first styled run of each entry, with CRLF before every entry after the
                // first, so each entry becomes one line. Any later runs within an entry are not
                // included.
                for (int i = 0; i < labelContentDataList.Count; i++)
                {
                    LabelContentData lableContentData = labelContentDataList[i];
                    if (lableContentData != null && lableContentData.StyleText != null)
                    {
                        AttributedStringElement<TextStyle> attributedStringElement = lableContentData.StyleText.First();
                        if (i != 0)
                        {
                            data = data + "\r\n";
                        }
                        data = data + attributedStringElement.String;

                    }
                }
                parse = new ParseFormat(ParseTextFormat);
                isTextFormat = true;
            }

            if (parse != null)
            {
                string str = data as string;

                // Data that is not a string, such as a MemoryStream, is read to the end as text
                // before splitting.
                if (str == null && data as MemoryStream != null)
                {
                    MemoryStream ms = data as MemoryStream;
                    StreamReader sw = new StreamReader(ms);
                    str = sw.ReadToEnd();
                }
                // get clipboard value lines
                string[] lines = str.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // RemoveEmptyEntries drops blank lines, including the one a trailing CRLF would
                // leave. Two rows ending in CRLF therefore yield two arrays, not three.
                if (lines != null && lines.Length > 0)
                {
                    strList = new List<string[]>();

                    // parse each line and add to string collection
                    foreach (string line in lines)
                        strList.Add(parse(line));
                }
            }

            return strList;
        }

        public string[] ParseCsvFormat(string value)
        {
            return ParseCsvOrTextFormat(value, true);
        }

        public string[] ParseTextFormat(string value)
        {
            return ParseCsvOrTextFormat(value, false);
        }
        
        /// <summary>
        /// Stores the selected objects with their bounds in a LabelObjectDataList. Barcode and text
        /// objects also carry their data mapping, image, shape and address objects do not, and
        /// objects of any other type are left out.
        /// </summary>
        public void CopyUIObjectToClipboard(SelectedObjectInfoCollection listObject, Rect PrintableArea)
        {
            LabelObjectDataList LableObjectDataList = new LabelObjectDataList();
            PasteCount = 1;
            foreach (SelectedObjectInfo objectInfo in listObject)
            {
                Rect rect = objectInfo.ObjBound;
                // Example: with PrintableArea.X = 12, an object at X = 50 is stored at X = 38.
                // With PrintableArea.X = 8 it stays at 50.
                if (PrintableArea.X > 10) // 10 pixel offset doesn't make difference to Y
                    rect = new Rect(rect.X - PrintableArea.X, rect.Y, rect.Width, rect.Height);
                if (objectInfo.ObjType is ImageObject)
                {
                    LableObjectDataList.Add(new LabelObjectData(objectInfo.ObjType, rect));
                }
                else if (objectInfo.ObjType is BarcodeObject)
                {
                    LableObjectDataList.Add(new LabelObjectData(objectInfo.ObjType, rect, objectInfo.ObjDataMapping));
                }

                else if (objectInfo.ObjType is ShapeObject)
                {
                    LableObjectDataList.Add(new LabelObjectData(objectInfo.ObjType, rect));
                }
                else if (objectInfo.ObjType is TextObject)
                {
                    LableObjectDataList.Add(new LabelObjectData(objectInfo.ObjType, rect, objectInfo.ObjDataMapping));
                }
                else if (objectInfo.ObjType is AddressObject)
                {
                    LableObjectDataList.Add(new LabelObjectData(objectInfo.ObjType, rect));
                }
            }
            dataObj = new DataObject();
            dataObj.SetData(LableObjectDataList);
            // Passing false keeps the data on the clipboard only while the application runs.
            Clipboard.SetDataObject(dataObj, false);
        }

        /// <summary>
        /// Builds the plain-text form of the selection. Each StyledText adds its first run's
        /// string, or CRLF when that string contains the localized new-line marker. A string item
        /// short-circuits: only that string is placed on the clipboard, kept after exit, and the
        /// method returns. Otherwise the text is only stored in dataObj, and the caller places it.
        /// </summary>
        public void CopyContentToClipboardForTextBox(SelectedTextInfoCollection listContent)
        {
            string textContent=string.Empty;
                dataObj = new DataObject();
                foreach (SelectedTextInfo contentInfo in listContent)
                {
                    if (contentInfo.ObjContent is StyledText)
                    {
                        StyledText lableContent = contentInfo.ObjContent as StyledText;
                        AttributedStringElement<TextStyle> attributedStringElement = lableContent.First();
                        if (attributedStringElement.String.Contains(Resources.LocalizationResources.TextFormattingBar.NewLineText))
                            textContent += "\r\n";
                        else
                            textContent += attributedStringElement.String;
                    }
                    else if (contentInfo.ObjContent is string)
                    {
                        textContent = contentInfo.ObjContent.ToString();
                        dataObj.SetData(DataFormats.Text, textContent);
                        Clipboard.SetDataObject(dataObj, true);
                        return;
                    }
                }
                dataObj.SetData(DataFormats.Text, textContent);
        }

        /// <summary>
        /// Puts the plain text and a LabelContentDataList carrying alignment and fit mode into one
        /// data object, so a reader can take whichever format it understands.
        /// </summary>
        public void CopyContentToClipboard( SelectedTextInfoCollection listContent)
        {
            PasteCount = 1;
            bool IsEmpty=false;
            CopyContentToClipboardForTextBox(listContent);
            LabelContentDataList LableContentDataList = new LabelContentDataList();
                foreach (SelectedTextInfo contentInfo in listContent)
                {
                    if (contentInfo.ObjContent is StyledText)
                    {
                        StyledText lableContent = contentInfo.ObjContent as StyledText;
                        LableContentDataList.Add(new LabelContentData(lableContent));
                    }
                    else if (contentInfo.ObjContent is DataMappingFieldItem)
                    {
                        DataMappingFieldItem lableContent = (DataMappingFieldItem)contentInfo.ObjContent;
                        LableContentDataList.Add(new LabelContentData(lableContent));
                    }
                    else
                    {
                        // A single item that is neither StyledText nor a mapping field stops the
                        // list from being placed at all. A plain string, for example, was already
                        // put on the clipboard by CopyContentToClipboardForTextBox.
                        IsEmpty = true;
                    }

                }
                if (!IsEmpty)
                {
                    LableContentDataList.HAlignment = listContent.HAlignment;
                    LableContentDataList.VAlignment = listContent.VAlignment;
                    LableContentDataList.FitMode = listContent.FitMode;
                    dataObj.SetData(LableContentDataList);
                    Clipboard.SetDataObject(dataObj, false);
                }
            
                
         
        }
        /// <summary>
        /// Despite its name, minGroupID tracks the largest GroupID, so the result is one above the
        /// highest in use. Group IDs 0 and 3 give 4, and a label with no objects gives 0.
        /// </summary>
        public int GetNewGroupID(Label CurrentLabel)
        {
            int minGroupID = -1;
            foreach (LabelObject lblObj in CurrentLabel.LabelObjects)
            {
                if (minGroupID < lblObj.GroupID) 
                    minGroupID = lblObj.GroupID;
            }
            return minGroupID = minGroupID + 1;
        }
        // NOTE: for CSV format, the individual values can can consist of embedded newlines, tabs, or commas which are subsequently
        //       enclosed within double quotes. If the value also had embedded double quotes, they are doubled up.
        private string[] ParseCsvOrTextFormat(string value, bool isCSV)
        {
            // index marks where the current field starts and lastIndex is one past its last
            // character. A separator cuts out the field and moves both past the separator.
            List<string> strList = new List<string>();
            char tabCharTest = isCSV ? ',' : '\t';

            int index = 0, lastIndex = 0;
            int length = value.Length;
            for (int i = 0; i < length; i++)
            {
                char c = value[i];

                // Example: "a\tb\t" gives ["a","b"] because a trailing separator adds no empty
                // last field. A leading separator does give an empty first field.
                if (c == tabCharTest)
                {
                    // note we don't do any special handling for CSV
                    // because we've already taken this line apart.

                    strList.Add(value.Substring(index, lastIndex - index));
                    // move index to after the comma (any char actually)
                    index = lastIndex + 1;

                    // move last index to right after index
                    lastIndex = index;
                }
                else if (c == '"' && isCSV == true)
                {
                    // The quote is taken as opening the field, and a doubled quote is skipped as
                    // an escaped quote. Trace for "a,b",c: the scan stops one past the closing
                    // quote, on the comma at i = 5, and the field a,b is cut from between the
                    // quotes. index then moves to 6, so the loop's increment lands on c.
                    i++;
                    // A quote as the last character encloses nothing and raises FormatException.
                    if (i >= length)
                        throw new FormatException((String.Format("value: {0} had a format exception", value)));

                    char c2 = '"';
                    while (i < length)
                    {
                        if (c2 == value[i])
                        {
                            if (i + 1 < length && value[i + 1] == c2)
                            {
                                i += 2;
                                continue;
                            }
                            i++;

                            break;
                        }
                        i++;
                    }

                    lastIndex = i;

                    // index should start with this index +1 to go to past the doublequote
                    index++;
                    // Subtracting index + 1 leaves out the closing quote, and doubled quotes
                    // inside the field collapse to one.
                    strList.Add(value.Substring(index, lastIndex - (index + 1)).Replace("\"\"", "\""));

                    // move index to after the comma
                    index = lastIndex + 1;

                    // move last index to right after index
                    lastIndex = index;

                    // continue to top of loop            
                    continue;
                }
                else
                {
                    // The line's last character closes the final unquoted field, since no
                    // separator follows it.
                    if (i + 1 == value.Length)
                    {
                        // added this to pick up the last entry since end of line might not have any separatorChars
                        strList.Add(value.Substring(index));
                        break;
                    }

                    lastIndex++;
                }
            }

            return strList.ToArray();
        }
    }
}
