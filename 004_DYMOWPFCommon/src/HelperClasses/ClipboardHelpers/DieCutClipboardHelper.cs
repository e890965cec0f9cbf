/*
 * Clipboard behavior for die-cut labels, where whole objects can be cut and pasted as well as text
 * content. Cut copies through the base class first, then removes the selected objects and their
 * data mappings from the label. Paste rebuilds each stored object as a DieCutLabel.ObjectInfo in
 * one new group and adds it to the label. It then gives the edit frame the pasted names and the
 * bounding box of all pasted objects. When there is no object list, or no toolbox selection, it
 * updates existing objects from a content list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.WPFCommon.Controls;
using System.Windows;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

using DYMO.Common;
namespace DYMO.WPFCommon.HelperClasses.ClipboardHelpers
{
    public class DieCutClipboardHelper : ClipboardHelper
    {
        /// <summary>
        /// Copying runs before removal, so the clipboard holds the objects the label loses. Objects
        /// not on the label, or any label that is not die-cut, are only copied.
        /// </summary>
        public override void CutUIObjectsFromClipBoard(SelectedObjectInfoCollection listObject, Label CurrentLabel, DataMappingListCollection mappingCollection, Rect PrintableArea)
        {
            CopyUIObjectToClipboard(listObject, PrintableArea);
            foreach (SelectedObjectInfo objectInfo in listObject)
            {
                if (CurrentLabel.LabelObjects.Contains(objectInfo.ObjType) && CurrentLabel is DieCutLabel)
                {
                    DieCutLabel dieCutLabel = CurrentLabel as DieCutLabel;
                    dieCutLabel.Remove(objectInfo.ObjType);
                    if (objectInfo.ObjDataMapping != null)
                        mappingCollection.Remove(objectInfo.ObjDataMapping);
                }
            }
        }
    
        public override void CutUIContentFromClipBoard(SelectedTextInfoCollection listContent)
        {
            CopyContentToClipboard(listContent);
        }

        public override void PasteDataObjectFromClipboard(Label CurrentLabel, Rect PrintableArea, LabelColors colors, DataMappingListCollection mappingCollection, SelectedObjectInfoCollection listObject, bool IsTapChanged)
        {
            IDataObject iData = Clipboard.GetDataObject();
            double left=0, top=0, right=0, bottom=0;
            if (iData != null)
            {
                // Every object in this paste shares this group ID, one above the highest group
                // already on the label.
                int minGroupID = GetNewGroupID(CurrentLabel);
                List<string> lstObjName = new List<string>();
                LabelObjectDataList LableObjectDataList = iData.GetData(LabelObjectDataList.Format, false) as LabelObjectDataList;

                if (LableObjectDataList != null && ToolBoxItemList != ToolBoxItems.None)
                {
                    // The cast result is used without a null check, so this path requires a
                    // DieCutLabel.
                    DieCutLabel label = CurrentLabel as DieCutLabel;
                    label.FireAllChangeEvents = false;
                    LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist.isloadingLabel = true;
                    Rect PasteBounds = new Rect();
                    for (int i = 0; i < LableObjectDataList.Count; i++)
                    {
                        LabelObjectData val = LableObjectDataList[i];

                        if (val != null && val.LabelObject != null)
                        {
                            Rect rect = val.Bounds;
                            PasteBounds = new Rect(rect.X, val.Bounds.Y, val.Bounds.Width, val.Bounds.Height);
                            DieCutLabel.ObjectInfo objInfo = LabelObjectHelpers.CreateObjectInfo(val.LabelObject, val.Mapping, PasteBounds, label, minGroupID, ToolBoxItemList, PrintableArea, colors, mappingCollection, IsTapChanged);
                            if (objInfo != null)
                                lstObjName.Add(objInfo.LabelObject.Name);
                            // Change events stay off while all but the last object are added. They
                            // are turned back on, and the collected names handed to the edit
                            // frame, just before the last object is added.
                            if (i == LableObjectDataList.Count - 1)
                            {
                                label.FireAllChangeEvents = true;
                                LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist.lstObjName = lstObjName;
                            }

                            if (objInfo != null)
                            {
                                label.Add(objInfo);
                            }

                            // Grows the union of all pasted bounds. Example: (10,10) size 20x5 and
                            // (5,30) size 10x10 give left 5, top 10, right 30, bottom 40.
                            if (i == 0)
                            {
                                left = PasteBounds.X;
                                top = PasteBounds.Y;
                                right = PasteBounds.Right;
                                bottom = PasteBounds.Bottom;
                            }
                            else
                            {
                                left = Math.Min(left, PasteBounds.X);
                                top = Math.Min(top, PasteBounds.Y);
                                right = Math.Max(right, PasteBounds.Right);
                                bottom = Math.Max(bottom, PasteBounds.Bottom);
                            }

                        }
                    }
                    // Once all objects are in, the names list and loading flag are cleared and the
                    // union rectangle becomes the frame's manipulation bounds.
                    LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist.lstObjName = null;
                    LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist.isloadingLabel = false;
                    Rect newBounds = new Rect(new Point(left, top), new Point(right, bottom));
                    LabelEditFrameMediator.Instance.LabelEditFrame.manipulatebounds = newBounds;
                }
                else
                {
                    LabelContentDataList labelContentDataList = iData.GetData(LabelContentDataList.Format, false) as LabelContentDataList;

                    if (labelContentDataList != null)
                    {
                        LabelObjectHelpers.UpdateObjectByPasteData(labelContentDataList, mappingCollection);
                    }
                }
            }
            // Counts pastes since the last copy, which resets it to 1. The count goes up even when
            // the clipboard held nothing usable.
            PasteCount++;
        }

    }
}
