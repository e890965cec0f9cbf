namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Specifies commands as editable properties of LabelObject.
    /// </summary>
    public class EditableCommandAttribute : EditableAttribute
    {
        /// <summary>
        /// This is a marker type with no data of its own.
        /// </summary>
        public EditableCommandAttribute()
        {
        }
    }
}
