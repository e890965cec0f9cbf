/*
 * A marker attribute type that adds nothing to EditableAttribute.
 */
namespace DYMO.CrossPlatform.Common.Attributes
{
    public class GeneralPurposeAttribute : EditableAttribute
    {
    }
}
