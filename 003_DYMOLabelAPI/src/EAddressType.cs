namespace DYMO.LabelAPI
{
    /// <summary>
    /// Address type
    /// </summary>
    public enum EAddressType
    {
        /// <summary>
        /// Values follow declaration order from 0, so reordering changes any stored numbers.
        /// </summary>
        Home,
        Work,
        Other
    };
}
