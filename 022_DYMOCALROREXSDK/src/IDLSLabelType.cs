namespace DYMO.CALROREX.SDK
{
    //
    // Represents a specific label type
    // name [read_only] = name of the label type
    // id [read-only] = id of the label type
    interface IDLSLabelType
    {
        string Name { get; }
        /// <summary>
        /// An identifier for the label type, separate from its display name.
        /// </summary>
        string Id { get; }    
    }
}
