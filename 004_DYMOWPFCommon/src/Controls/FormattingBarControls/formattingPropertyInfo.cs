/*
 * One registration entry: the bound model property, the LabelObject property it mirrors, its
 * current value and its ambiguous value. It also records whether Check_Ambiguous_Set_Value reads
 * the value from the label object.
 */
using System.Windows;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class formattingPropertyInfo
    {
        private string propertyNameProperty;
        private string ObjectpropertyNameProperty;

        public string propertyName
        {
            get { return propertyNameProperty; }
            set { propertyNameProperty = value; }
        }

        public string ObjectpropertyName
        {
            get { return ObjectpropertyNameProperty; }
            set { ObjectpropertyNameProperty = value; }
        }
        /// <summary>
        /// Holds whatever was last set or loaded; for ShapeThickness this is the DIP value.
        /// </summary>
        public object propValue
        {
            set;
            get;
        }
        public object AmbiguousValue
        {
            set;
            get;
        }
        public bool IsObjectProperty
        {
            set;
            get;
        }
    }

   
    
}
