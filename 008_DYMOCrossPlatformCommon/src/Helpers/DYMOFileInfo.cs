using System;

namespace DYMO.CrossPlatform.Common.Helpers
{
	/// <summary>
	/// Path and time stamps of a file, as reported by IFileHelper.
	/// </summary>
	public class DYMOFileInfo
	{
		public DYMOFileInfo(string path, DateTime creationTime, DateTime lastWriteTime)
		{
			Path = path;
			CreationTime = creationTime;
			LastWriteTime = lastWriteTime;
		}

		public string Path { get; private set; }
		public DateTime CreationTime { get; private set; }
		public DateTime LastWriteTime { get; private set; }
	}
}
