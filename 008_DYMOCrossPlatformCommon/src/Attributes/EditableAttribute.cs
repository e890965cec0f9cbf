using System;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Represents information about a property in the object such as its
    /// type and whether it's editable.
    /// </summary>
    public class EditableAttribute : Attribute
    {
        /// <summary>
        /// Exclusion is only a flag; nothing here enforces it.
        /// </summary>
        private bool _isExcluded;

        /// <summary>
        /// Gets or sets the item data template name. Items in ExpandComboBox
        /// can be displayed in a non default way.
        /// </summary>
        public string ItemTemplateName { get; set; }

        /// <summary>
        /// Gets or sets the value data template name. The value an Expander on a
        /// BoardSetting Editor can be display in a non default way.
        /// </summary>
        public string ValueTemplateName { get; set; }

        /// <summary>
        /// Gets or sets if the BoardSetting Editor Items should display vertically.
        /// </summary>
        public bool IsVertical { get; set; }

        /// <summary>
        /// Gets or sets if the property should be excluded from the BoardSetting Editor
        /// </summary>
        public bool IsExcluded
        {
            get { return _isExcluded; }
            set { _isExcluded = value; }
        }
    }
}
