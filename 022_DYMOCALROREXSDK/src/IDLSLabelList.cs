using System;
using System.Linq;

namespace DYMO.CALROREX.SDK
{
    //
    // Represents a generic list of labels
    //
    // Count [read-only] : number of labels in the list
    // IDLSLabel Label(int Index) : retrieves a specific layout from the list
    
    interface IDLSLabelList
    {
        /// <summary>
        /// The number of labels; valid indexes run from 0 to Count - 1.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Gets the label at the zero-based index.
        /// </summary>
        IDLSLabel Label(int index);
    }
}
