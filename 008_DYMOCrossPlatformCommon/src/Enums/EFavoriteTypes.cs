/*
 * Distinguishes favorites that are label files from favorites that are image files.
 */
namespace DYMO.CrossPlatform.Common.Enums
{
	public enum EFavoriteTypes
	{
		LabelFile,
		ImageFile
	}
}
