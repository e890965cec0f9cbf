/*
 * Lists the ways the application can start: normally, or by sharing a label file, image, contact
 * or URL.
 */
namespace DYMO.CrossPlatform.Common.Enums
{
	public enum EApplicationStartState
	{
		Normal,
		ShareLabelFile,
		ShareImage,
		ShareContact,
		ShareURL
	}
}
