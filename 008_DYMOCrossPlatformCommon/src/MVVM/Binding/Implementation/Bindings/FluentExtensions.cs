using System;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyChanges;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
    ///Part 2 of the fluent binding system.  fluent bindings allow the user to
    ///Chained the binding commands togehter to make the code more readable
    ///for the Binding&lt;DEST> class
    public static class FluentExtensions
    {
        /// <summary>
        /// Fluent extension method to indicate what object is the source.
        /// This method performs the same function as setting the Source and SourcePropName properties.
        /// </summary>
        /// <typeparam name="DEST">The type of the destination</typeparam>
        /// <param name="binding">The Binding to update</param>
        /// <param name="source">The source object that contains the property to take the information from.</param>
        /// <param name="propName">The property from the source object.</param>
        /// <returns>the binding object, fluent methods return the called on object so additional calls can be made</returns>
        public static Binding<DEST> FromSource<DEST>(this Binding<DEST> binding, object source, String propName)
        {
            // These setters throw BindingException once the binding has been bound.
            binding.Source = source;
            binding.SourcePropName = propName;
            return binding;
        }

        public static Binding<DEST> OnSourceEvent<DEST>(this Binding<DEST> binding, object source, string eventName)
        {
            // This notification is used for every node of the source path, not just the root.
            binding.SourceNotification = new EventBasedChangedNotification(source, eventName);
            return binding;
        }
        /// <summary>
        /// Fluent extension method to indicate where the source should get updated.
        /// This method performs the same function as setting the Destination and DestinationPropName properties.
        /// </summary>
        /// <typeparam name="DEST">The type of the destination</typeparam>
        /// <param name="binding">The Binding to update</param>
        /// <param name="dest">The destination object that contains the property to take the information from.</param>
        /// <param name="propName">The property from the destination object.</param>
        /// <returns>the binding object, fluent methods return the called on object so additional calls can be made</returns>
        public static Binding<DEST> ToDestination<DEST>(this Binding<DEST> binding, object dest, String propName)
        {
            // The destination must be one property directly on dest. Only source paths may be
            // dotted.
            if (propName.Contains("."))
            {
                throw new System.ArgumentException("Dot notation is not supported for destination property names");
            }

            binding.Destination = dest;
            binding.DestinationPropName = propName;
            return binding;
        }

        public static Binding<DEST> OnDestinationEvent<DEST>(this Binding<DEST> binding, object source, string eventName)
        {
            // Overrides the resolver-provided destination notification, which TwoWay bindings
            // listen to.
            binding.DestinationNotification = new EventBasedChangedNotification(source, eventName);
            return binding;
        }
    }
}
