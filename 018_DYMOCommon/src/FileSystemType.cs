/*
 * Builds a root node, labelled with the localized My Computer text, that holds one child with the
 * same label. Each drive from DriveInfo.GetDrives becomes a DriveType under that child, and the
 * directories-only flag is passed down to every level.
 */
using DYMO.Common.Resources;

namespace DYMO.Common
{
    public class FileSystemType : FileComponent
    {
        public FileSystemType(bool directoriesOnly) : base()
        {
            DirectoriesOnly = directoriesOnly;

            FileName = DYMOCommonResources.MyComputer;
            FileSystemType myComputer = new FileSystemType();
            myComputer.FileName = FileName;
            myComputer.DirectoriesOnly = DirectoriesOnly;

            this.AddChild(myComputer);
            foreach (System.IO.DriveInfo driveInfo in System.IO.DriveInfo.GetDrives())
            {
                myComputer.AddChild(new DriveType(driveInfo, directoriesOnly));
            }
        }

        protected FileSystemType() : base() { }
    }

}
