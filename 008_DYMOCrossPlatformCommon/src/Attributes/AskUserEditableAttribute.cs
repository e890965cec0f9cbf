/*
 * Attaches a yes/no query to an editable property by storing three resource keys and a resource
 * type. YesString, NoString and QueryString look up their text through ResourceHelper each time
 * they are read, so they follow whatever key and type are set at that moment.
 */
using DYMO.CrossPlatform.Common.Helpers;
using System;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Represents information about a property in the object such as its
    /// type and whether it's editable.
    /// </summary>
    public class AskUserEditableAttribute : EditableAttribute
    {
        /// <summary>
        /// Every lookup below passes this type together with one of the three keys.
        /// </summary>
        public Type ResourceType { get; set; }
        public string YesStringResource { get; set; }
        public string NoStringResource { get; set; }
        public string QueryStringResource { get; set; }

        public string YesString
        {
            get { return ResourceHelper.GetResourceLookup(ResourceType, YesStringResource); }
        }
        public string NoString
        {
            get { return ResourceHelper.GetResourceLookup(ResourceType, NoStringResource); }
        }

        public string QueryString
        {
            get { return ResourceHelper.GetResourceLookup(ResourceType, QueryStringResource); }
        }

        public AskUserEditableAttribute()
        {
        }
    }
}
