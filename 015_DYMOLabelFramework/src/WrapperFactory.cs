using System;
using System.Linq;
using System.Reflection;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// Names the type of object that a wrapper class wraps.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class WrappedTypeAttribute : Attribute
    {
        internal Type WrappedType { get; private set; }

        internal WrappedTypeAttribute(Type wrappedType)
        {
            WrappedType = wrappedType;
        }
    }

    /// <summary>
    /// Wraps an object into the class of the T family (T or a subclass of it) whose WrappedType is
    /// the object's class, or else its nearest base class.
    /// </summary>
    internal static class WrapperFactory<T> where T : class
    {
        internal static T Create(object wrapped)
        {
            if (wrapped == null)
                return null;

            var wrappers = typeof(T).Assembly.GetTypes().Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            for (var type = wrapped.GetType(); type != null; type = type.BaseType)
            {
                var wrapper = wrappers.FirstOrDefault(t =>
                {
                    var attribute = t.GetCustomAttribute<WrappedTypeAttribute>();
                    return attribute != null && attribute.WrappedType == type;
                });
                if (wrapper == null)
                    continue;

                var constructor = wrapper.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsAssignableFrom(type));
                return (T)constructor.Invoke(new[] { wrapped });
            }

            throw new NotSupportedException(string.Format("{0} has no wrapper for {1}", typeof(T), wrapped.GetType()));
        }
    }
}
