using System;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Specifies that a property of the class depends on a property of the object and needs to be updated when a value of the target property changed.
    /// </summary>
    public class DependsOnAttribute : Attribute
    {
        public string PropertyName { get; private set; }
        public object EnabledValue { get; private set; }

        public DependsOnAttribute(string propName, object value)
        {
            // The property is named by a string, so renaming the target property will not update
            // it.
            PropertyName = propName;
            EnabledValue = value;
        }
    }
}
