/*
 * Adds no members, so it differs from GeneralPurposeAttribute only by its type.
 */
namespace DYMO.CrossPlatform.Common.Attributes
{
    public class QRCodeAttribute : GeneralPurposeAttribute
    {
    }
}
