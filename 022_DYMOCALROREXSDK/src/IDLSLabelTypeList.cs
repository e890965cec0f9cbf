/*
 * Declares a read-only indexed list of label types, read through Count and LabelType.
 */
namespace DYMO.CALROREX.SDK
{
    interface IDLSLabelTypeList
    {
        int Count { get; }
        IDLSLabelType LabelType(int index);
    }
}
