using System.IO;

namespace DYMO.CrossPlatform.Services
{
    using DYMO.CrossPlatform.Common.Interfaces;

    class CommonFileInfo : IFileInfo
    {
        public string Name { get; private set; }
        internal CommonFileInfo(string fileName)
        {
            // The path isn't checked here, so a missing file fails only in OpenRead.
            this.Name = fileName;
        }

        /// <summary>
        /// Opens a file for reading.  Callers are responsible for disposing of
        /// the returned stream.
        /// </summary>
        public Stream OpenRead()
        {
            // Relative paths resolve against the current directory at open time.
            return File.OpenRead(this.Name);
        }
    }
}
