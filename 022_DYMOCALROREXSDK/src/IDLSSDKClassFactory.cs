/*
 * Declares a factory contract whose single method loads a label file as an IDLSLabel.
 */
namespace DYMO.CALROREX.SDK
{
    interface IDLSSDKClassFactory
    {
        IDLSLabel LoadLabelFromFile(string fileName);
    }
}
