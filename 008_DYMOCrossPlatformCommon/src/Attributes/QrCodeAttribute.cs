using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Represents information about a property in the object such as its
    /// type and whether it's editable.
    /// </summary>
    public class QrCodeAttribute : EditableAttribute
    {
        /// <summary>
        /// This carries no data of its own; it serves only as a marker type.
        /// </summary>
        public QrCodeAttribute()
        {
        }
    }
}
