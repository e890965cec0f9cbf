using System;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// This class is responsible for providing property editors for objects of different types.
    /// </summary>
    class ObjectPropertyEditorClassFactory
    {
        /// <summary>
        /// Gets the <paramref name="labelObject"/>'s property editor.
        /// </summary>
        /// <param name="labelObject">Object whose property editor type is retrieved.</param>
        /// <returns>The type of a property editor or editors for the specified object.</returns>
        internal static Type GetPropertyEditorType(LabelObject labelObject)
        {
            // The checks run in this order and the first match wins, so an object that is an
            // instance of more than one of these types gets the editor of the earliest check.
            if (labelObject is TextObject)
            {
                return typeof(CALROREX.TextObjectPropertyEditor);
            }

            if (labelObject is AddressObject)
            {
                return typeof(CALROREX.AddressObjectPropertyEditor);
            }

            if (labelObject is BarcodeObject)
            {
                return typeof(CALROREX.BarcodePropertiesControl);
            }

            if (labelObject is ImageObject)
            {
                return typeof(CALROREX.ImagePropertiesControl);
            }

            if (labelObject is DateTimeObject)
            {
                return typeof(CALROREX.DateTimePropertiesControl);
            }

            if (labelObject is CounterObject)
            {
                return typeof(CALROREX.CounterPropertiesControl);
            }

            if (labelObject is ShapeObject)
            {
                return typeof(CALROREX.ShapePropertiesControl);
            }

            if (labelObject is CircularTextObject)
            {
                return typeof(CALROREX.CircularTextPropertiesControl);
            }

            // Kinds not listed here, and a null labelObject, have no editor; CreatePropertyEditor
            // then returns null.
            return null;
        }
        
        /// <summary>
        /// Creates instance of a property editor for specified <paramref name="labelObject"/>.
        /// </summary>
        /// <param name="labelObject">Object whose property editor is created.</param>
        /// <returns>Property editor if one is created, otherwise null.</returns>
        internal static IObjectPropertyEditor CreatePropertyEditor(LabelObject labelObject)
        {
            IObjectPropertyEditor result = null;

            Type type = GetPropertyEditorType(labelObject);
            // A null type means no editor, so nothing is created.
            if (type != null)
            {
                // The chosen type must have a public parameterless constructor, or
                // Activator.CreateInstance throws; a type that does not implement
                // IObjectPropertyEditor gives null through the "as" cast instead of an exception.
                result = Activator.CreateInstance(type) as IObjectPropertyEditor;
            }

            return result;
        }
    }
}
