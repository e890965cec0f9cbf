/*
 * Fills label objects from a DataRow using per-object data mappings. getOneTextMapping turns one
 * mapping into fixed text for a given row. MapData writes each mapped value into the matching text
 * or barcode object and copies it to text objects linked to that object.
 */
using System;
using System.Linq;

using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.Runtime;
using DYMO.Common;
using System.Data;
using System.Windows;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class DataMappingHelper
    {
        /// <summary>
        /// Each field item with a name is replaced by a text item holding that row's value in the
        /// field's style. Fields whose value is empty, or whose lookup throws (for example, a
        /// column the row lacks), are dropped. Other items, including fields with an empty name,
        /// are kept as they are. The result holds one mapping keyed by objName.
        /// </summary>
        public static DataMappingListCollection getOneTextMapping(DataMappingList dataMappingList,string objName, DataRow dbRow)
        {    
            
            DataMappingListCollection oneTextMappingCollection = new DataMappingListCollection();
      
                DataMappingList OneTextMapping = new DataMappingList();
                foreach (DataMappingItem item in dataMappingList)
                {
                    if (item is DataMappingFieldItem && !string.IsNullOrEmpty(((DataMappingFieldItem)item).FieldName))
                    {
                        try
                        {
                        string itemValue = dbRow[((DataMappingFieldItem)item).FieldName].ToString();
                        if (!string.IsNullOrEmpty(itemValue))
                        {
                            TextData textData = new TextData(new CALROREX.Runtime.StyledText(itemValue, ((DataMappingFieldItem)item).FieldStyle));
                            DataMappingTextItem dataMappingTextItem = new DataMappingTextItem(textData);
                            OneTextMapping.Add(dataMappingTextItem);
                        }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else  //this is pre/post text 
                    {
                        OneTextMapping.Add(item);   //add pre/post text
                    }
             
                }
            oneTextMappingCollection.Add(new DataMapping(objName, OneTextMapping));

            return oneTextMappingCollection;
        }


        public static void MapData(Label label, DataRow row, DataMappingListCollection mappings,bool _isImportedData)
        {
            // Iterates over a list copy of the label's objects rather than the live collection.
            foreach (LabelObject lblObj in label.LabelObjects.ToList())
            {
                // Objects linked to another object are skipped here. They receive their text when
                // their source object is filled.
                if (string.IsNullOrEmpty(lblObj.LinkedObjectName))
                {
                    IText text = null;
                    DataMapping dataMapping = mappings.Mapping(lblObj.Name);
                    if (dataMapping != null)
                    {
                        text = dataMapping.Map(row);
                    }
                    else
                    {
                        // With no mapping, the object gets empty text, so a value from an earlier
                        // row does not remain.
                        text = new TextData("");
                    }
                    if (text != null && lblObj != null)
                    {
                        if (lblObj is TextObject)
                        {

                            (lblObj as TextObject).StyledText = text.StyledText;
                            // Only for imported data on a die-cut label, the text is fitted again
                            // to the object's bounds. The bounds come from the ObjectInfo whose
                            // object has the same name.
                            if(_isImportedData && label is DieCutLabel)
                            {
                                DieCutLabel dcLabel = label as DieCutLabel;
                                DieCutLabel.ObjectInfo objInfo = dcLabel.ObjectInfos.Where(o => o.LabelObject.Name == lblObj.Name).FirstOrDefault();
                                    (lblObj as TextObject).checkAutolayoutAutoFit(FlowDirection.LeftToRight, objInfo.Bounds);
                            }
                            // Every linked text object receives the same styled text as its
                            // source. Linked objects that are not text objects are left unchanged.
                            if (label is DieCutLabel && ((DieCutLabel)label).FindObjectsLinkedTo(lblObj.Name).Count() > 0)
                            {
                                foreach (DieCutLabel.ObjectInfo linkObj in ((DieCutLabel)label).FindObjectsLinkedTo(lblObj.Name))
                                if (linkObj != null && linkObj.LabelObject is TextObject)
                                {
                                    ((TextObject)linkObj.LabelObject).StyledText = text.StyledText;
                                }
                            }
                        }
                        else if (lblObj is BarcodeObject)
                        {
                            (lblObj as BarcodeObject).BarcodeText = text.Text;
                        }
                    }
                }

            }
        }

    }

}
