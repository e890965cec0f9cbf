/*
 * Exposes the label's runtime objects to SDK callers through integer IDs, each of which is the
 * hash code of a runtime LabelObject. Lookup, hit-testing, z-order, delete and add methods find
 * the matching runtime object by comparing hash codes and then act on the DieCutLabel held by the
 * wrapped CALROREX7Label. Integer caller coordinates are scaled by the same factor before they are
 * compared with object bounds or stored as new bounds. LabelObject builds typed wrappers on demand
 * and caches them by ID. Copy and paste move LabelObjectData lists through the system clipboard
 * under LabelObjectDataList.Format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using DYMO.CALROREX.Runtime;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    class CoPrintObjects : ISDKPrintObject
    {
        /// <summary>
        /// Cache of wrappers keyed by object ID; it is filled only by LabelObject, so repeated
        /// calls for one ID return the same wrapper instance.
        /// </summary>
        Hashtable  _labelObjs = new Hashtable();
        /// <summary>
        /// Every method reads and changes the objects through _label.Label.
        /// </summary>
        CALROREX7Label _label;       

        public CoPrintObjects(CALROREX7Label label)
        {
            _label = label;   
        }

        public ISDKObjectsAtEnum ObjectsAt(int X, int Y)
        {
            // Caller coordinates are scaled before hit-testing; for example X = 150 gives x =
            // 10.0.
            double x = X * 0.06666666666666667;
            double y = Y * 0.06666666666666667;

            CoObjectsAtEnum list = new CoObjectsAtEnum();

            // Collects every object whose bounds hold the point, in ObjectInfos order, not only
            // the one ObjectAt picks.
            foreach (DieCutLabel.ObjectInfo objInfo in _label.Label.ObjectInfos)
            {
                if (objInfo.Bounds.Contains(x, y))
                {
                    list._list.Add(objInfo.LabelObject.GetHashCode());
                }
            }

            return list;
        }

        public ISDKObjectList Objects()
        {
            CoObjectList list = new CoObjectList();
            // IDs come out in LabelObjects order; the list may be empty if the label has no
            // objects.
            foreach (LabelObject runtimeLabelObj in _label.Label.LabelObjects)
            {
                list._list.Add(runtimeLabelObj.GetHashCode());
            }
            return list;
        }

        /// <summary>
        /// Chooses the wrapper class from the runtime type; the first matching type check wins, and
        /// an unmatched type or null input gives null.
        /// </summary>
        CoLabelObject GetCALROREX7LabelObjectFromRuntime(DieCutLabel label, LabelObject labelObj)
        {
            if (labelObj == null)
                return null;
            if (labelObj is TextObject)
                return new CoTextObj(label, labelObj as TextObject);
            else if (labelObj is AddressObject)
                return new CoAddressObj(label, labelObj as AddressObject);
            else if (labelObj is ImageObject)
                return new CoGraphicObj(label, labelObj as ImageObject);
            else if (labelObj is ShapeObject)
            {
                ShapeObject shapeObject = (ShapeObject)labelObj;

                // Shapes other than horizontal and vertical lines, such as any other ShapeType,
                // are wrapped as rectangles as well.
                if (shapeObject.ShapeType == ShapeType.Rectangle)
                    return new CoRectObj(label, shapeObject);
                else if (shapeObject.ShapeType == ShapeType.HorizontalLine ||
                        shapeObject.ShapeType == ShapeType.VerticalLine)
                    return new CoLineObj(label, shapeObject);
                else
                    return new CoRectObj(label, shapeObject);
            }
            else if (labelObj is BarcodeObject)
                return new CoBarCodeObj(label, labelObj as BarcodeObject);
            else if (labelObj is CounterObject)
                return new CoCounterObj(label, labelObj as CounterObject);
            else if (labelObj is DateTimeObject)
                return new CoDateTimeObj(label, labelObj as DateTimeObject);
            else if (labelObj is CircularTextObject)
                return new CoCircularTextObj(label, labelObj as CircularTextObject);

            return null;
        }

        /// <summary>
        /// Linear search by ID; returns null when no object has that hash code, which callers use
        /// to skip or reject unknown IDs.
        /// </summary>
        DieCutLabel.ObjectInfo GetRuntimeLabelObjectInfo(DieCutLabel label, int hashCode)
        {
            foreach (DieCutLabel.ObjectInfo objInfo in label.ObjectInfos)
            {
                if (hashCode == objInfo.LabelObject.GetHashCode())
                {
                    return objInfo;
                }
            }

            return null;
        }

        public ISDKLabelObject LabelObject(int Obj)
        {
            // A cached wrapper is returned even if the object has since been deleted, because
            // nothing here removes entries from the cache.
            if (_labelObjs.ContainsKey(Obj))
            {
                return (CoLabelObject)_labelObjs[Obj];
            }

            DieCutLabel.ObjectInfo objInfo = GetRuntimeLabelObjectInfo(_label.Label, Obj);
            if (objInfo != null)
            {
                CoLabelObject newLabelObj = GetCALROREX7LabelObjectFromRuntime(_label.Label, objInfo.LabelObject);
                if (newLabelObj != null)
                {
                    // Only non-null wrappers are cached, so an object whose type has no wrapper is
                    // looked up again on each call and still returns null.
                    _labelObjs.Add(Obj, newLabelObj);
                }

                return newLabelObj;
            }

            return null;
        }

        public int ObjectAt(int X, int Y)
        {
            double x = X * 0.06666666666666667;
            double y = Y * 0.06666666666666667;

            // Copies the z-order list so reversing it leaves the label's own list untouched.
            List<DieCutLabel.ObjectInfo> listInfos = new List<DieCutLabel.ObjectInfo>(_label.Label.ObjectInfosZOrder);
            // After the reverse, the entry latest in ObjectInfosZOrder is tested first, so only
            // that object is returned when several overlap the point.
            listInfos.Reverse();
            foreach (DieCutLabel.ObjectInfo objInfo in listInfos)
            {
                if (objInfo.Bounds.Contains(x, y))
                {
                    return objInfo.LabelObject.GetHashCode();
                }
            }

            // Zero means no object at the point; callers treat it as no ID.
            return 0;
        }

        public ISDKVarObjectList VarObjects()
        {
            CoVarObjectList list = new CoVarObjectList();
            foreach (LabelObject runtimeLabelObj in _label.Label.LabelObjects)
            {
                // Only objects flagged IsVariable are listed, so the result can be shorter than
                // Objects().
                if (runtimeLabelObj.IsVariable)
                {
                    list._list.Add(runtimeLabelObj.GetHashCode());
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first object in LabelObjects whose Name equals the argument with ordinal
        /// string equality, or 0 if none matches.
        /// </summary>
        public int FindObj(string Name)
        {
            foreach (LabelObject runtimeLabelObj in _label.Label.LabelObjects)
            {
                if (runtimeLabelObj.Name == Name)
                {
                    return runtimeLabelObj.GetHashCode();
                }
            }

            return 0;
        }


        /// <summary>
        /// An ID that matches no object is ignored without error; SendToBack and Delete behave the
        /// same way.
        /// </summary>
        public void BringToFront(int Obj)
        {
            LabelObject runtimeLabelObj = null;

            foreach (LabelObject labelObj in _label.Label.LabelObjects)
            {
                if (Obj == labelObj.GetHashCode())
                {
                    runtimeLabelObj = labelObj;
                    break;
                }
            }

            if (runtimeLabelObj != null)
            {
                _label.Label.SendToFront(runtimeLabelObj);
            }
        }

        public void SendToBack(int Obj)
        {
            LabelObject runtimeLabelObj = null;

            foreach (LabelObject labelObj in _label.Label.LabelObjects)
            {
                if (Obj == labelObj.GetHashCode())
                {
                    runtimeLabelObj = labelObj;
                    break;
                }
            }

            if (runtimeLabelObj != null)
            {
                _label.Label.SendToBack(runtimeLabelObj);
            }
        }

        public void Delete(int Obj)
        {
            LabelObject runtimeLabelObj = null;

            foreach (LabelObject labelObj in _label.Label.LabelObjects)
            {
                if (Obj == labelObj.GetHashCode())
                {
                    runtimeLabelObj = labelObj;
                    break;
                }
            }

            if (runtimeLabelObj != null)
            {
                // The object is removed from the label, but any wrapper cached for its ID stays in
                // _labelObjs.
                _label.Label.Remove(runtimeLabelObj);
            }
        }

        LabelObject CreateRuntimeLabelObject(int ObjType, string Name)
        {
            // The caller's integer is cast straight to LabelObjectType, so a value that has no
            // case below falls through to null.
            LabelObjectType labelObjType = (LabelObjectType)ObjType;

            switch (labelObjType)
            {
                case LabelObjectType.Text:
                    return new TextObject(Name);

                case LabelObjectType.Address:
                    return new AddressObject(Name);

                case LabelObjectType.Image:
                    // Image objects start with an empty path string.
                    return new ImageObject(Name, "");

                case LabelObjectType.Rectangle:
                    // New rectangles and horizontal lines are built with Transparent and Black
                    // colors; there is no case for vertical lines.
                    return new ShapeObject(Name, System.Windows.Media.Colors.Transparent, System.Windows.Media.Colors.Black, ShapeType.Rectangle);

                case LabelObjectType.HorizontalLine:
                    return new ShapeObject(Name, System.Windows.Media.Colors.Transparent, System.Windows.Media.Colors.Black, ShapeType.HorizontalLine);

                case LabelObjectType.Barcode:
                    // New barcodes start as Code128Auto with the text "1234" so they have content
                    // to show.
                    return new BarcodeObject(Name, Common.BarcodeType.Code128Auto, "1234");

                case LabelObjectType.Counter:
                    return new CounterObject(Name);

                case LabelObjectType.Datetime:
                    return new DateTimeObject(Name);

                case LabelObjectType.CircularText:
                    // Circular text starts empty in Arial 12 with no style.
                    return new CircularTextObject(Name, "", new FontInfo("Arial", 12, FontInfo.Style.None));

            }

            return null;
        }

        public int AddObject(int ObjType, string Name, int X, int Y, int Width, int Height, int Rotation)
        {
            LabelObject newLabelObj = CreateRuntimeLabelObject(ObjType, Name);
            if (newLabelObj != null)
            {
                // Only 0, 90, 180 and 270 are recognised; any other rotation, such as 45, falls
                // back to Rotation0.
                switch (Rotation)
                {
                    case 0:
                        newLabelObj.Rotation = Common.WidgetRotation.Rotation0;
                        break;

                    case 90:
                        newLabelObj.Rotation = Common.WidgetRotation.Rotation90;
                        break;

                    case 180:
                        newLabelObj.Rotation = Common.WidgetRotation.Rotation180;
                        break;

                    case 270:
                        newLabelObj.Rotation = Common.WidgetRotation.Rotation270;
                        break;

                    default:
                        newLabelObj.Rotation = Common.WidgetRotation.Rotation0;
                        break;
                }

                // All four values use the same scale as hit-testing; for example Width = 300
                // becomes 20.0.
                double deviceX = X * 0.06666666666666667;
                double deviceY = Y * 0.06666666666666667;
                double deviceWidth = Width * 0.06666666666666667;
                double deviceHeight = Height * 0.06666666666666667;

                DieCutLabel.ObjectInfo objInfo = new DieCutLabel.ObjectInfo(newLabelObj, new Rect(deviceX, deviceY, deviceWidth, deviceHeight));
                _label.Label.Add(objInfo);

                // The new object's hash code becomes its ID, so later calls can find it; 0 is
                // returned when the type was not recognised.
                return newLabelObj.GetHashCode();
            }

            return 0;
        }

        public bool CopyToClipboard(object objectIDs)
        {
            Trace.TraceInformation("method: PrintObjects.CopyToClipboard()");

            bool result = false;

            try
            {
                LabelObjectDataList labelObjList = new LabelObjectDataList();

                // The argument must be an int array; anything else throws and is caught below,
                // giving false.
                int[] objectIDList = (int[])objectIDs;

                foreach (int hashCode in objectIDList)
                {
                    // A zero ID ends the list, so IDs after the first zero are not copied; for {5,
                    // 0, 7} only 5 is used.
                    if (hashCode == 0)
                    {
                        break;
                    }

                    DieCutLabel.ObjectInfo objInfo = GetRuntimeLabelObjectInfo(_label.Label, hashCode);
                    // Unknown IDs are skipped instead of failing the copy.
                    if (objInfo != null)
                    {
                        labelObjList.Add(new LabelObjectData(objInfo.LabelObject, objInfo.Bounds));
                    }
                }

                // The clipboard is written only when at least one object was found; otherwise it
                // is left unchanged and the result stays false.
                if (labelObjList.Count > 0)
                {
                    System.Windows.IDataObject dataObj = new DataObject();
                    dataObj.SetData(LabelObjectDataList.Format, labelObjList);
                    // Passing false means the data is not kept on the clipboard after the process
                    // exits.
                    Clipboard.SetDataObject(dataObj, false);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the array cast or clipboard access, is logged and
                // reported as false.
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", ex.Message, ex.Source));
            }

            return result;
        }

        public bool PasteFromClipboard()
        {
            Trace.TraceInformation("method: PrintObjects.PasteFromClipboard()");

            int count = 0;

            try
            {
                System.Windows.IDataObject data = Clipboard.GetDataObject();
                if (data != null)
                {
                    // Clipboard data in any other format is ignored, which leaves count at 0 and
                    // the result false.
                    if (data.GetDataPresent(LabelObjectDataList.Format))
                    {
                        LabelObjectDataList labelObjList = data.GetData(LabelObjectDataList.Format) as LabelObjectDataList;
                        if (labelObjList != null)
                        {
                            for (int i = 0; i < labelObjList.Count; i++)
                            {
                                LabelObjectData objData = labelObjList[i];
                                // Null entries and entries without a LabelObject are skipped and
                                // not counted.
                                if ((objData != null) && (objData.LabelObject != null))
                                {
                                    // Each pasted object keeps the bounds it was copied with, so
                                    // it lands at the same position as the original.
                                    _label.Label.Add(new DieCutLabel.ObjectInfo(objData.LabelObject, objData.Bounds));
                                    count++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Objects added before the exception stay on the label even though false is
                // returned.
                Trace.TraceError(string.Format("Error: {0}, Error Source: {1}", ex.Message, ex.Source));
                return false;
            }
            // True only when at least one object was added.
            if (count <= 0)
                return false;
            return true;
        }




    }
}
