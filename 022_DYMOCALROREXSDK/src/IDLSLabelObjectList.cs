using System;
using System.Linq;


namespace DYMO.CALROREX.SDK
{
    //
    // Represents a list of label objects found on the label layout
    //
    // Count [read-only] : the number of label objects in this list
    // IDLSLabelObject LabelObject(int Index) : retrieves the label object at Index from the list
    // IDLSLabelObject LabelObjectByName(string objectName) : retrieves the label object by its name, 
    // otherwise null
    interface IDLSLabelObjectList
    {
        int Count { get; }
        /// <summary>
        /// Zero-based, bounded by Count.
        /// </summary>
        IDLSLabelObject LabelObject(int index);
        /// <summary>
        /// Returns null when no object has that name, so callers must check the result.
        /// </summary>
        IDLSLabelObject LabelObjectByName(string objectName);        
    }
}
