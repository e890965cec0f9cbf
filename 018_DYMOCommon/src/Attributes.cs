using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Globalization;
using System.Reflection;

//justification of suppression is that in the test assembly custom attributes are not used
[module: SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "custom attributes in DLL, not testdlls")]

namespace DYMO.Common
{
    /// <summary>
    /// Use this to mark parts of the code that should be excluded from code coveage calculations.
    /// A reason to exclude code form coverage might be that it is not possible to get to it by 
    /// using unit tests, only by some higher level of integration like acceptance tests.
    /// </summary>
    [AttributeUsage( AttributeTargets.All )]
    public sealed class NoCoverageAttribute : Attribute
    {
    }


    /// <summary>
    /// Use this attribute if you want a certain attribute to be excluded from ccc calculation 
    /// when the project is build with this attribute set
    /// Example of usage in Typestemplates:
    /// [NoCccAttribute]
    ///  public string SpineText
    ///  </summary>
    [AttributeUsage( AttributeTargets.All )]
    public sealed class AcceptanceTestAttribute : Attribute
    {
    }

    /// <summary>
    /// Use this attribute to get a description from a localized string.
    /// Example taken from InfiniteObservableCollection.
    /// [LocalizedDescription( typeof(Resources.Resources), "descriptionFilter" )]
    /// public event EventHandler OnFilter;
    /// </summary>
    [AttributeUsage( AttributeTargets.All )]
    public sealed class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The constructor looks up the localized string using its arguments
        /// </summary>
        /// <param name="resourceManagerProvider">
        /// The type of the class containing the automatically generated Resource Manager. By searching
        /// this class for anything of class ResourceManager it is not neccessary to know the name of the 
        /// class containing that resource manager.
        /// </param>
        /// <param name="resourceKey">The key of the string resource that should be searched for</param>
        public LocalizedDescriptionAttribute( Type resourceManagerProvider, string resourceKey )
            : base( LookupResource( resourceManagerProvider, resourceKey ) )
        {
        }

        /// <summary>
        /// Takes the first static property of type ResourceManager, public or not, so generated
        /// resource classes with an internal ResourceManager work.
        /// </summary>
        internal static string LookupResource( Type resourceManagerProvider, string resourceKey )
        {
            foreach (PropertyInfo property in resourceManagerProvider.GetProperties( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (property.PropertyType == typeof(ResourceManager))
                {
                    // Found the Resource Manager, so use its GetString() method to look up the string.
                    ResourceManager resourceManager = (ResourceManager)property.GetValue(null, null);
                    // The culture is read when the attribute is built, usually on first
                    // reflection; later culture changes do not update it. A missing key gives null
                    // here, not the key.
                    return resourceManager.GetString( resourceKey, CultureInfo.CurrentUICulture );
                }
            }

            // Didn't find a Resource Manager, so return the Key to the caller to use as the description.
            return resourceKey;
        }
    }


    /// <summary>
    /// Use this attribute to associate a double value with an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AssociatedValueAttribute : Attribute
    {
        /// <summary>
        /// The Associated Value for an enum
        /// </summary>
        public double AssociatedValue;

        /// <summary>
        /// An Attribute for associating a double with an enum
        /// </summary>
        /// <param name="av">The value to associate</param>
        public AssociatedValueAttribute(double av)
        {
            // A public field, so readers can change it after construction.
            AssociatedValue = av;
        }
    }
}
