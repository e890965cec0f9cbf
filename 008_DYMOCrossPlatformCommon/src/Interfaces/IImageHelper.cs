/*
 * Converts an image to a black-and-white string, taking a stream, a file path or a color image
 * string as input.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IImageHelper
	{
		string ConvertToBWString( System.IO.Stream stream );
		string ConvertToBWString( string filePath );
		string ConvertColorImageStringToBWString( string colorImageString );
	}
}
