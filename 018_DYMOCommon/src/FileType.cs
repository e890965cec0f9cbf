/*
 * Describes one file by path, whole-kilobyte size and a compatibility flag. The path constructor
 * reads the size and last write time from disk. The device constructor takes a device type and a
 * size as given. Both start compatible.
 */
using System;
using System.IO;

namespace DYMO.Common
{
    public class FileType : FileComponent
    {
        public FileType(string fileFullPath) : base()
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(fileFullPath);

            FileName = fileFullPath;
            ModifiedTime = fi.LastWriteTime;
            // Worked: 1,600 bytes is 1.5625 KB, which rounds to 2. If the file does not exist,
            // FileInfo.Length throws FileNotFoundException.
            double sizeKB = fi.Length / 1024.0;
            SizeKB = (long)Math.Round(sizeKB, 0);
            IsCompatible = true;
        }

        public FileType(EDeviceType deviceType, string fileFullPath, double sizeKB) : base()
        {
            DeviceType = deviceType;

            FileName = fileFullPath;
            SizeKB = (long)Math.Round(sizeKB, 0);
            IsCompatible = true;
        }

        public bool IsCompatible { get; set; }
        public string FileExtension { get { return System.IO.Path.GetExtension(FileName); } }
        public string FileNameNoPath { get { return string.Format("{0}{1}", this.FileNameWithoutExtension, this.FileExtension); } }
        public string FileNameWithoutExtension { get { return System.IO.Path.GetFileNameWithoutExtension(FileName); } }
        public long SizeKB { get; set; }
    }
}
