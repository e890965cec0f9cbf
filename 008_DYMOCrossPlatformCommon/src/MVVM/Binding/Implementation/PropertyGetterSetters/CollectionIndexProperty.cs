/*
 * Exposes one fixed position in a list as a bindable value, passing reads and writes through the
 * converter's delegates when they are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyGetterSetters
{
    public class CollectionIndexProperty<T> : IPropertyGetterSetter<T>
    {
        protected int Index
        {
            get;
            set;
        }

        protected IList<T> Collection
        {
            get;
            set;
        }

        public IValueConverter<T> Converter
        {
            get;
            protected set;
        }

        public CollectionIndexProperty(IList<T> collection, int index)
        {
            Collection = collection;
            Index = index;
            // Both delegates of this default converter start null, so values pass through
            // unchanged until one is assigned.
            Converter = new ValueConverter<T>();
        }

        public T Value
        {
            get
            {
                if (Converter.PropertyGetConverter != null)
                    return Converter.PropertyGetConverter(Collection.ElementAt(Index));
                return Collection.ElementAt(Index);
            }
            set
            {
                if (Converter.PropertySetConverter != null)
                {
                    object val = Converter.PropertySetConverter(value);
                    // The cast throws InvalidCastException if the set converter returns something
                    // that is not a T.
                    Collection[Index] = (T)val;
                }
                else
                {
                    Collection[Index] = value;
                }
            }
        }
    }
}
