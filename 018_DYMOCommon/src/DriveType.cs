/*
 * Describes a drive as a directory node, naming it from its volume label and filling its tree from
 * the root directory.
 */
using System;
using System.IO;

namespace DYMO.Common
{
    public class DriveType : DirectoryType
    {
        public DriveType(DriveInfo driveInfo, bool directoriesOnly, int levelsToRecurse) {
            DirectoriesOnly = directoriesOnly;
            LevelsToRecurse = levelsToRecurse;
            var driveName = StripTrailingSlashes(driveInfo.Name);
            try {
                // Reading VolumeLabel throws IOException on an I/O failure, such as a drive that
                // is not ready, so the stripped drive name alone is used then.
                FileName = String.Format("{0}({1})", driveInfo.VolumeLabel, driveName);
            } catch (IOException) {
                FileName = driveName;
            }
            TypeOfDrive = driveInfo.DriveType;
            IsReady = driveInfo.IsReady;
            // Only a ready drive with a root directory is scanned, through ParseAndFill down to
            // LevelsToRecurse levels; the two-argument constructor passes 1.
            if (driveInfo.DriveType != System.IO.DriveType.NoRootDirectory && driveInfo.IsReady) {
                RootDirectory = driveInfo.RootDirectory.FullName;
                ParseAndFill(driveInfo.RootDirectory.FullName, this, LevelsToRecurse);
            }       
        }

        public DriveType(DriveInfo driveInfo, bool directoriesOnly): this (driveInfo, directoriesOnly, 1) {
        }

        public System.IO.DriveType TypeOfDrive { get; protected set; }
        public bool IsReady { get; protected set; }
    }
}
