using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Collections.Generic;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Represents information about a property in the object such as its
    /// type and whether it's editable.
    /// </summary>
    public class EditableItemsAttribute : EditableAttribute
    {
        /// <summary>
        /// Gets the Items to show in the ComboBox.
        /// </summary>
        public IEnumerable<object> Items { get; private set; }

        /// <summary>
        /// Gets or sets if the list is needs to be static. ie will not change after opening Editor and won't need to be updated.
        /// </summary>
        public bool IsStaticTable { get; set; }

        /// <summary>
        /// Creates an instance of an EditableItemsAttribute with a type to get default items from.
        /// </summary>
        /// <param name="defaultItemsType">The type to get the default items from.</param>
        public EditableItemsAttribute(Type defaultItemsType)
        {
            // The type needs a public parameterless constructor and must implement IDefaultItems,
            // or construction throws.
            IDefaultItems defaultItems = (IDefaultItems)Activator.CreateInstance(defaultItemsType);
            // Items are fetched once, when the attribute is instantiated by reflection.
            this.Items = defaultItems.GetDefaultItems();
        }
    }
}
