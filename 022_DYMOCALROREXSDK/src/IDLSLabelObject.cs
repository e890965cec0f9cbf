using System;
using System.Runtime.InteropServices;


namespace DYMO.CALROREX.SDK    
{
    //
    // Represents a Label Object on the layout, based on MS Word's TextBox object
    //
    // CALROREXLabelObjectType Type [read-only] : Identifies an Label Object as 
    //      CALROREXLabelObjectType.Address = 0,
    //      CALROREXLabelObjectType.Text    = 1,
    //      CALROREXLabelObjectType.Barcode = 2,
    //      CALROREXLabelObjectType.CircularText = 3,
    //
    // string Name [read-only] : The Name of the Label Object
    // string TextData [read/write] : The Text to display on the label
    // bool IsVariable [read-only] : 
    //      True if the text object contains more than 1 string
    //      False otherwise
    [Guid("B679E5B4-6F2D-4c12-8647-A3456B38CCA2")]
    enum CALROREXLabelObjectType
    {
	    /// <summary>
	    /// The numeric values are part of the public contract, so keep them fixed.
	    /// </summary>
	    Address = 0,
	    Text    = 1,
	    Barcode = 2,
        /// <summary>
        /// Matches the ISDKCircularTextObj object in the low-level API.
        /// </summary>
        CircularText = 3,
    }

    interface IDLSLabelObject
    {
        CALROREXLabelObjectType Type { get; }
        string Name { get; }
        string TextData { get; set; }
        /// <summary>
        /// True when the object holds more than one string, so its text comes from a data list and
        /// not a single TextData value.
        /// </summary>
        bool IsVariable { get; }

    }
}
