/*
 * Lets property grids edit properties of other objects. DynamicPropertyDescriptor applies each
 * value operation of a base descriptor to a stored owner and ignores the component it is given, so
 * one grid object can expose properties of several owners. CommonDynamicPropertyDescriptor reads
 * from its owner only, but sends every set and reset to the owner and then to each peer.
 * PropertySorter makes an expandable grid entry list its properties by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DYMO.Common
{
    /// <summary>
    /// Property of another object (the Owner) offered as a property of a combiner: reads and
    /// writes go to the owner whatever component is passed in.
    /// </summary>
    public class DynamicPropertyDescriptor : PropertyDescriptor
    {
        private readonly object _owner;
        private readonly PropertyDescriptor _basePropertyDescriptor;
        private readonly string _category;

        public DynamicPropertyDescriptor(object instance, PropertyDescriptor basePropertyDescriptor)
            : this(instance, basePropertyDescriptor, basePropertyDescriptor.Category)
        {
        }

        public DynamicPropertyDescriptor(object instance, PropertyDescriptor basePropertyDescriptor, string propertyCategory)
            : base(basePropertyDescriptor)
        {
            _owner = instance;
            _basePropertyDescriptor = basePropertyDescriptor;
            _category = propertyCategory;
        }

        public object Owner { get { return _owner; } }
        public override string Category { get { return _category; } }
        public override Type ComponentType { get { return _basePropertyDescriptor.ComponentType; } }
        public override bool IsReadOnly { get { return _basePropertyDescriptor.IsReadOnly; } }
        public override Type PropertyType { get { return _basePropertyDescriptor.PropertyType; } }

        public override bool CanResetValue(object component) { return _basePropertyDescriptor.CanResetValue(_owner); }
        /// <summary>
        /// The component argument is ignored, so any object passed in gets the owner's value.
        /// </summary>
        public override object GetValue(object component) { return _basePropertyDescriptor.GetValue(_owner); }
        public override void ResetValue(object component) { _basePropertyDescriptor.ResetValue(_owner); }
        public override void SetValue(object component, object value) { _basePropertyDescriptor.SetValue(_owner, value); }
        public override bool ShouldSerializeValue(object component) { return _basePropertyDescriptor.ShouldSerializeValue(_owner); }
    }

    /// <summary>
    /// Property shared by several objects: read from the owner, written to the owner and to every
    /// peer.
    /// </summary>
    public class CommonDynamicPropertyDescriptor : DynamicPropertyDescriptor
    {
        /// <summary>
        /// Peers are added by the caller after construction; a peer added twice receives each value
        /// twice.
        /// </summary>
        private readonly List<DynamicPropertyDescriptor> _peers = new List<DynamicPropertyDescriptor>();

        public CommonDynamicPropertyDescriptor(object instance, PropertyDescriptor basePropertyDescriptor)
            : base(instance, basePropertyDescriptor)
        {
        }

        public List<DynamicPropertyDescriptor> Peers { get { return _peers; } }

        public override void SetValue(object component, object value)
        {
            // The owner is written first, then peers in list order; if a peer throws, the owner
            // and earlier peers keep the new value.
            base.SetValue(component, value);
            foreach (DynamicPropertyDescriptor peer in _peers)
                peer.SetValue(component, value);
        }

        public override void ResetValue(object component)
        {
            base.ResetValue(component);
            foreach (DynamicPropertyDescriptor peer in _peers)
                peer.ResetValue(component);
        }
    }

    /// <summary>
    /// Type converter that lists an object's properties sorted by name in property grids.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Sort() with no arguments orders by property name and returns a new collection.
            return TypeDescriptor.GetProperties(value, attributes).Sort();
        }
    }
}
