using System.IO;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	/// <summary>
	/// A file known by its name that can be opened for reading.
	/// </summary>
	public interface IFileInfo
	{
		string Name { get; }
		Stream OpenRead();
	}
}
