/*
 * Maps classes derived from the type parameter to and from string tag names given by
 * SerializationNameAttribute, and builds instances from a tag. GetType scans the assembly that
 * declares T for a concrete subclass whose attribute name matches, and Create passes that type's
 * constructor an XmlRetriever.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Windows;

    public class SerializationNameAttribute : Attribute
    {
        private readonly string _name;
        public string Name { get { return _name; } }
        public SerializationNameAttribute(string name)
        {
            _name = name;
        }
    }

    /// <summary>
    /// LabelSerializationFactory - class for serialization and deserialization types derived from T.
    /// </summary>
    public static class LabelSerializationFactory<T> where T : class
    {
        public static string GetTagName(Type type)
        {
            AttributeCollection attributes = TypeDescriptor.GetAttributes(type);
            var descriptionAttribute = attributes[typeof(SerializationNameAttribute)] as SerializationNameAttribute;
            // Expects the type to carry SerializationNameAttribute; without it the lookup yields
            // null before Name is read.
            return descriptionAttribute.Name;
        }

        public static Type GetType(string tagName)
        {
            Type printWidgetType = typeof(T);
            // Find a widget class with a matching name.
            foreach (Type derivedType in printWidgetType.Assembly.GetTypes())
            {
                // T itself is skipped because IsSubclassOf is false for the same type, and only
                // T's own assembly is searched.
                if (derivedType.IsSubclassOf(printWidgetType) && !derivedType.IsAbstract)
                {
                    var nameAttr = TypeDescriptor.GetAttributes(derivedType)[typeof(SerializationNameAttribute)] as SerializationNameAttribute;

                    // Names are compared case-sensitively; if two subclasses share a name, the
                    // first in GetTypes order wins.
                    if (nameAttr != null && nameAttr.Name == tagName)
                    {
                        return derivedType;
                    }
                }
            }

            // We did not find a widget with a matching name.
            throw new CalrorexRuntimeException(
                                    string.Format(
                                        Strings.UnknownPrintWidgetClassName,
                                        tagName),
                                    ExceptionId.UnknownPrintWidgetClassName);
        }

        public static T Create(string tagName, XmlRetriever xmlRetriever)
        {
            Type type = GetType(tagName);
            // Needs a public constructor taking an XmlRetriever; Activator throws
            // MissingMethodException otherwise.
            return Activator.CreateInstance(type, xmlRetriever) as T;
        }
    }
}
