using System;
using System.Xml.Serialization;
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Attribute for storing display information about
    /// a property of an object.
    /// </summary>
    public class DisplayAttribute : Attribute
    {
        private Type _resourceType;
        private string _name;

        /// <summary>
        /// Gets or sets the resource ID for
        /// the display name of the associated property.
        /// </summary>
        public string Name
        {
            get { return _name; }
            // The lookup uses _resourceType, so setters work only after the constructor has
            // assigned it; attribute named arguments are applied after construction.
            set { _name = ResourceHelper.GetResourceLookup(_resourceType, value); }
        }

        private string _groupName;

        /// <summary>
        /// Gets or sets the resource ID for
        /// the display group name of the associated property.
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            // The stored value is the text resolved from the resource ID, so the getter returns
            // that text, not the ID.
            set { _groupName = ResourceHelper.GetResourceLookup(_resourceType, value); }
        }

        private string _description;

        /// <summary>
        /// Gets or sets the resource ID for
        /// the description of the associated property.
        /// </summary>
        public string Description
        {
            get { return _description; }
            // Same resolution as Name: the ID is resolved once, in the culture active when the
            // attribute is created.
            set { _description = ResourceHelper.GetResourceLookup(_resourceType, value); }
        }

        private int _order;

        /// <summary>
        /// Gets or sets the order which controls should be drawn
        /// if they are supposed to have a sequence order.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        private string _imageSource;

        /// <summary>
        /// Gets or sets the string representation
        /// of the image source.
        /// </summary>
        public string ImageSource
        {
            get { return _imageSource; }
            set { _imageSource = value; }
        }

        /// <summary>
        /// Constructor for making a DisplayAttribute for an object.
        /// </summary>
        /// <param name="resourceType">The type that represents the resource file.</param>
        public DisplayAttribute(Type resourceType)
        {
            _resourceType = resourceType;
        }

        /// <summary>
        /// Constructor for making a DisplayAttribute for an object.
        /// </summary>
        /// <param name="resourceType">The type that represents the resource file.</param>
        /// <param name="order">The order of the property in which it is show on editing tools.</param>
        public DisplayAttribute(Type resourceType, int order)
        {
            // Order is a plain value and is not resolved through resources.
            this.Order = order;
            _resourceType = resourceType;
        }
    }
}
