/*
 * Binds to the first element of type U in a list and routes values through an optional converter.
 * It finds that element's position again on every read and write instead of storing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyGetterSetters
{
    public class CollectionTypeProperty<T, U> : IPropertyGetterSetter<T> where U : T
    {
        protected U TypeIdentifier
        {
            get;
            set;
        }

        protected IList<T> Collection
        {
            get;
            set;
        }

        protected int Index
        {
            get
            {
                // First throws InvalidOperationException when no U is present, and IndexOf then
                // matches by equality. Example: for [base, u1, u2], Index is 1; after a non-U
                // value is written there, the next lookup gives 2.
                U uElement = Collection.OfType<U>().First();
                return Collection.IndexOf(uElement);
            }
        }

        public IValueConverter<T> Converter
        {
            get;
            protected set;
        }


        public CollectionTypeProperty(IList<T> collection, IValueConverter<T> conv = null)
        {
            Collection = collection;
            // Without a converter, values pass through unchanged because the default converter's
            // delegates are null.
            if (conv == null)
                Converter = new ValueConverter<T>();
            else
                Converter = conv;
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
