namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Specifies font as an editable properties.
    /// </summary>
    public class EditableFontAttribute : EditableAttribute
    {
        /// <summary>
        /// This is a marker type with no data of its own.
        /// </summary>
        public EditableFontAttribute()
        {
        }
    }
}
