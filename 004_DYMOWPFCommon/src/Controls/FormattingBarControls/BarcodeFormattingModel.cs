/*
 * Formatting-bar model for barcode label objects. It exposes alignment, size and rotation as
 * nullable bound values, and BaseFormattingModel copies them to and from the label objects by
 * property name through reflection. The parameterless constructor registers each model property
 * against its LabelObject property. The full constructor chains to it, so those registrations
 * exist before SetObjects reads the current object's values. The data mapping, data row and
 * mismatch flag are only stored, and nothing in this class reads them.
 */
using System.Collections.Generic;
using DYMO.WPFCommon.DataSourceClasses;
using System.Data;
using DYMO.Common;
using DYMO.WPFCommon.MVVM;
using DYMO.CALROREX.Runtime;
namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class BarcodeFormattingModel : BaseFormattingModel
    {
       
        #region properties Name
        /// <summary>
        /// These are the binded properties of the Widget
        /// They are also used to register the LabelObject properties to update with these Widget properties
        /// </summary>

        const string SelectedAlignmentName = "SelectedAlignment";
        /// <summary>
        /// Each name must match a public property of this class exactly, because UpdateUIProperty
        /// finds the property to set by this string through reflection.
        /// </summary>
        const string SelectedSizeName = "SelectedSize";
        const string SelectedRotationName = "SelectedRotation";

       
        
        #endregion properties Name
        #region INotifyProperties
        private DataMapping CurrentDataMappingProperty;
        public DataRow CurrentDataRowProperty;
        bool _IsdataMissMatched;

        #endregion
        #region properties

        /// <summary>
        /// Raises change notification on assignment, unlike CurrentDataRow and IsdataMissMatched,
        /// whose setters only store the value.
        /// </summary>
        public DataMapping CurrentDataMapping
        {
            get { return CurrentDataMappingProperty; }
            set 
            {
                CurrentDataMappingProperty = value;
                OnPropertyChanged("CurrentDataMapping");
                
            }
        }
        public DataRow CurrentDataRow
        {
            get { return CurrentDataRowProperty; }
            set 
            {
                CurrentDataRowProperty = value;
            }
        }
        public bool IsdataMissMatched
        {
            get
            {
                return _IsdataMissMatched;
            }
            set
            {
                _IsdataMissMatched = value;
            }
        }

        #endregion
        
        /// <summary>
        /// properties binded to it
        /// </summary>
        #region selectedDescriptors
        private Alignment? SelectedAlignmentProperty;
        /// <summary>
        /// The field is stored before SetValue so that the notification SetValue raises lets a
        /// binding read the new value through the getter.
        /// </summary>
        public Alignment? SelectedAlignment
        {
            get
            {
                return SelectedAlignmentProperty;
            }
            set
            {
                SelectedAlignmentProperty = value;
                SetValue(SelectedAlignmentName, value);
            }
        }

        private BarcodeSize? SelectedSizeProperty;
        public BarcodeSize? SelectedSize
        {
            get
            {
                return SelectedSizeProperty;
            }
            set
            {
                SelectedSizeProperty = value;
                SetValue(SelectedSizeName, value);
            }
        }

        private WidgetRotation? SelectedRotationProperty;
        public WidgetRotation? SelectedRotation
        {
            get
            {
                return SelectedRotationProperty;
            }
            set
            {
                SelectedRotationProperty = value;
                SetValue(SelectedRotationName, value);
            }
        }
        
        #endregion
        
        public BarcodeFormattingModel()
        {
               // Null is registered as the ambiguous value, so each of these properties becomes
               // null when the selected barcodes disagree on it.
               registerLabelObjectProperty(SelectedAlignmentName, "BarcodeAlignment", null);
               registerLabelObjectProperty(SelectedSizeName, "BarcodeSize", null);
               registerLabelObjectProperty(SelectedRotationName, "Rotation", null);
           
        
        }
         

        /// <summary>
        /// Chaining to this() registers the three properties first; without them, SetObjects would
        /// find no entries to load from CurrentObj.
        /// </summary>
        public BarcodeFormattingModel(LabelObject CurrentObj ,IEnumerable<LabelObject> _SelctedobjList, DataMapping datamapping, DataRow datarow,bool isdatamissmatched)
            :this()
        {
            CurrentDataRow = datarow;
            CurrentDataMapping = datamapping;
            IsdataMissMatched = isdatamissmatched;
            SetObjects(CurrentObj,_SelctedobjList);
           
        }
        /// <summary>
        /// The barcode model has no extra values to refresh after the label object changes, so this
        /// override does nothing.
        /// </summary>
        public override void RunPropertyChangeAfterLabelObjectChanged()
        {
           
        }
    }
}
