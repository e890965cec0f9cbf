/*
 * Base for formatting-bar models that mirror label-object properties. Subclasses register each
 * bound property against a LabelObject property name, and the resulting entries hold the current
 * value. SetObjects fixes the current object and the other selected objects, then loads values
 * from the current object into the bound properties through reflection. A setter on a bound
 * property calls SetValue, which writes the value back to every selected object.
 * IsSettingUIProperty keeps the loading path from writing those values straight back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CALROREX.Runtime;
using System.Windows;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using DYMO.WPFCommon.MVVM;
using System.Collections.ObjectModel;


namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    /// <summary>
    /// Base for each FomattingPage providing common properties and methods
    /// Most Included Helper methods to update the UI if property changed from the toolbat and vice versa
    /// </summary>
    public abstract class BaseFormattingModel : BasePropertyNotify
    {
        #region Not Binded Properties
        private LabelObject CurrentObjectProperty;
        private ObservableCollection<LabelObject> SelectedjectListProperty;
        #endregion
        #region Properties
        public LabelObject CurrentObject
        {
            get { return CurrentObjectProperty; }
            set
            {
                CurrentObjectProperty = value;
            }
        }
        public ObservableCollection<LabelObject> SelectedjectList
        {
            get { return SelectedjectListProperty; }
            set
            {
                SelectedjectListProperty = value;
            }
        }

        /// <summary>
        /// helps to determine that the currently UI update originated from the toolbar 
        /// so that the update should not be sent to the LabelObject
        /// </summary>
        protected bool IsSettingUIProperty;



        private Dictionary<string, formattingPropertyInfo> _propInfo;
        public Dictionary<string, formattingPropertyInfo> propInfo
        {
            get { return _propInfo; }
        }

        #endregion
        public BaseFormattingModel()
        {
            _propInfo = new Dictionary<string, formattingPropertyInfo>();
        }

        /// <summary>
        /// Update the UI and Property
        /// </summary>
        /// <param name="propName"></param>
        /// <param name="value"></param>
        public virtual void SetValue(string propName, object value)
        {

            
            
            // Only ShapeThickness is converted: it is stored through Utils.PointsToDip here, and
            // UpdateUIProperty converts it back with DipToPoints. The dictionary indexer throws
            // KeyNotFoundException for a name that was never registered.
            if((propName != "ShapeThickness") || (value == null))
                //update the Value
                propInfo[propName].propValue = value;
            else
            {
                propInfo[propName].propValue = Utils.PointsToDip((double)value);
            }
            // This is skipped while UpdateUIProperty is pushing label-object values into the
            // model, so loading never writes back. Otherwise the value goes to the current object
            // and to every other selected object.
            if (!IsSettingUIProperty && CurrentObject != null)
            {
                UpdateObjectProperty(propInfo[propName]);
            }
            // Raised on both paths, so the bound widget refreshes whether the change came from the
            // user or from the label object.
            OnPropertyChanged(propName);
        }
        /// <summary>
        /// Used by the Designer
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public object GetValue(string propName)
        {
            return propInfo[propName].propValue;
        }

        protected void registerLabelObjectProperty(String propName, String _objectpropertyName, object _ambiguousValue)
        {
            formattingPropertyInfo p = new formattingPropertyInfo
            {
                propertyName = propName,
                ObjectpropertyName = _objectpropertyName,
                AmbiguousValue = _ambiguousValue,
                IsObjectProperty = true,
            };

            // Dictionary.Add throws ArgumentException if the same model property name is
            // registered twice.
            _propInfo.Add(propName,p);
        }
        /// <summary>
        /// Passing false for isLabelObjectProperty makes a model-only entry.
        /// Check_Ambiguous_Set_Value does not read it from the label object but still pushes its
        /// stored value to the UI.
        /// </summary>
        protected void registerLabelObjectProperty(String propName, String _objectpropertyName, object _ambiguousValue,bool isLabelObjectProperty)
        {
            formattingPropertyInfo p = new formattingPropertyInfo
            {
                propertyName = propName,
                ObjectpropertyName = _objectpropertyName,
                AmbiguousValue = _ambiguousValue,
                IsObjectProperty = isLabelObjectProperty,
            };

            _propInfo.Add(propName, p);
        }

        /// <summary>
        /// Requires a non-null CurrentObject. For each label-object entry, it reads the current
        /// object's value and swaps in the entry's ambiguous value if any other selected object
        /// differs. It then pushes every entry into the model's bound property. Example: if two
        /// selected barcodes have different BarcodeSize values, SelectedSize becomes null.
        /// </summary>
        public virtual void Check_Ambiguous_Set_Value()
        {
            PropertyInfo pInfo;
        
            foreach(formattingPropertyInfo propInfo in propInfo.Values)
            {
                if (propInfo.IsObjectProperty)
                {
                    pInfo = CurrentObject.GetType().GetProperty(propInfo.ObjectpropertyName, BindingFlags.Public | BindingFlags.Instance);
                    propInfo.propValue = pInfo.GetValue(CurrentObject, null);
               
               
                    if ((SelectedjectList !=null) && (SelectedjectList.Count > 0) && (ISAmbiguous(propInfo)))// it has been changed 
                    {   
                   
                        propInfo.propValue = propInfo.AmbiguousValue;
                    } 
                }
                UpdateUIProperty(propInfo);
            }
        }
        protected bool ISAmbiguous(formattingPropertyInfo propInfo)
        {
            bool retval = false;
            PropertyInfo pInfo;
            object NewValue;
            // Compares each selected object's value with Equals against propValue and stops at the
            // first difference; an empty list yields false.
            foreach (LabelObject obj in SelectedjectList)
            {
                 pInfo = obj.GetType().GetProperty(propInfo.ObjectpropertyName, BindingFlags.Public | BindingFlags.Instance);
                 NewValue = pInfo.GetValue(obj, null);
                if (!NewValue.Equals(propInfo.propValue)) ////set Ambiguous here
                {
                    retval = true;
                    break;
                }
            }
            return retval;
        }
        /// <summary>
        /// Update the Widget UI with the value from the CurrentObject
        /// </summary>
        /// <param name="propInfo"></param>
        internal virtual void UpdateUIProperty(formattingPropertyInfo propInfo)
        {
            // The flag covers the reflected setter call below. That setter calls SetValue, which
            // stores the value and notifies but skips UpdateObjectProperty. A call that arrives
            // while the flag is already set does nothing.
            if (!IsSettingUIProperty)
            {
                IsSettingUIProperty = true;
                PropertyInfo pInfo;
                // Looks up the property on the runtime type, so an entry with no matching public
                // property is skipped without error.
                pInfo = this.GetType().GetProperty(propInfo.propertyName);
                if (pInfo != null)
                {
                    if (propInfo.propertyName != "ShapeThickness" || propInfo.propValue == null)
                        pInfo.SetValue(this, propInfo.propValue, null);                       
                    else
                        pInfo.SetValue(this, Utils.DipToPoints((double)propInfo.propValue), null);
                }
                // Cleared afterwards so later user edits reach the label objects again.
                IsSettingUIProperty = false;
            }
        }

        /// <summary>
        /// Update the LabelProperty with the Value from the UI 
        /// </summary>
        /// <param name="propInfo"></param>
        internal virtual void UpdateObjectProperty(formattingPropertyInfo propInfo)
        {
            PropertyInfo pInfo;
            // The current object is written first, then each object in SelectedjectList;
            // SetObjects left the current object out of that list, so it is not written twice.
            pInfo = CurrentObject.GetType().GetProperty(propInfo.ObjectpropertyName, BindingFlags.Public | BindingFlags.Instance);
            pInfo.SetValue(CurrentObject, propInfo.propValue, null);
            if (SelectedjectList != null)
            {
                foreach (LabelObject obj in SelectedjectList)// update all the SelectedObjects as well
                {
                    pInfo = obj.GetType().GetProperty(propInfo.ObjectpropertyName, BindingFlags.Public | BindingFlags.Instance);
                    pInfo.SetValue(obj, propInfo.propValue, null);
                }
            }
        }
        internal void SetObjects(LabelObject CurrentObj, IEnumerable<LabelObject> _SelctedobjList)
        {
            
            
            this.CurrentObject = CurrentObj;
            // A new collection is created each time, even for a null or empty selection, so values
            // from earlier selections never carry over.
            this.SelectedjectList = new ObservableCollection<LabelObject>();
            if (_SelctedobjList != null && _SelctedobjList.Count() > 0)
            {
                
                // Objects whose Name equals the current object's Name are left out, so the current
                // object is handled only through CurrentObject.
                foreach (LabelObject o in _SelctedobjList.Where(o=> o.Name != CurrentObj.Name))
                {
                    this.SelectedjectList.Add(o);
                }
            }
            if (CurrentObject != null)
            {
                Check_Ambiguous_Set_Value();
            }
        }

        /// <summary>
        /// Each subclass chooses what to re-announce: the image model raises SelectedImage, the
        /// shape model IsLineObjectIncluded, and the barcode model nothing.
        /// </summary>
        public abstract void RunPropertyChangeAfterLabelObjectChanged();


    }
}
