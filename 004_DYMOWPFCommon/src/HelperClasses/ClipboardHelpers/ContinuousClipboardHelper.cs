/*
 * Clipboard behavior for continuous labels, which handle text content only. Cutting objects throws
 * NotSupportedException, and cutting content copies it without removing anything. Pasting applies
 * a LabelContentDataList to existing objects through LabelObjectHelpers.UpdateObjectByPasteData,
 * and any other clipboard data is ignored.
 */
using System;
using DYMO.WPFCommon.Controls;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.Common;
using System.Windows;

namespace DYMO.WPFCommon.HelperClasses.ClipboardHelpers
{
  public class ContinuousClipboardHelper : ClipboardHelper
    {
        public override void CutUIObjectsFromClipBoard(SelectedObjectInfoCollection listObject, Label CurrentLabel, DataMappingListCollection mappingCollection, Rect PrintableArea)
        {
            throw new NotSupportedException();
        }
      
        public override void CutUIContentFromClipBoard(SelectedTextInfoCollection listContent)
        {
            CopyContentToClipboard(listContent);
        }

        /// <summary>
        /// Unlike the die-cut helper, this paste does not change PasteCount.
        /// </summary>
        public override void PasteDataObjectFromClipboard(Label CurrentLabel, Rect PrintableArea, LabelColors colors, DataMappingListCollection mappingCollection, SelectedObjectInfoCollection listObject, bool IsTapChanged)
        {
            IDataObject iData = Clipboard.GetDataObject();
            LabelContentDataList labelContentDataList = iData.GetData(LabelContentDataList.Format, false) as LabelContentDataList;
            if (labelContentDataList != null)
            {
                LabelObjectHelpers.UpdateObjectByPasteData(labelContentDataList, mappingCollection);
            }
        }
    }
}
