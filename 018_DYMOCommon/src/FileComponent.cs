using System;
using System.Collections.ObjectModel;

namespace DYMO.Common
{
    /// <summary>
    /// Node of the file tree shown by the file pickers: a computer, drive, folder or file.
    /// </summary>
    public abstract class FileComponent
    {
        private readonly ObservableCollection<FileComponent> _children = new ObservableCollection<FileComponent>();

        public string FileName { get; set; }
        public DateTime ModifiedTime { get; set; }
        public string RootDirectory { get; set; }
        public bool DirectoriesOnly { get; set; }
        public EDeviceType DeviceType { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsSelected { get; set; }

        public ObservableCollection<FileComponent> Children
        {
            get { return _children; }
        }

        public void AddChild(FileComponent child)
        {
            _children.Add(child);
        }

        /// <summary>
        /// "C:\a\" gives "C:\a"; a root such as "C:\" gives "C:".
        /// </summary>
        public static string StripTrailingSlashes(string path)
        {
            return path.TrimEnd('\\', '/');
        }
    }

    /// <summary>
    /// Folder listing for the file tree.
    /// </summary>
    public static class DirectoryManager
    {
        public static string[] GetDirectories(string path, string searchPattern)
        {
            return System.IO.Directory.GetDirectories(path, searchPattern);
        }

        public static string[] GetFiles(string path, string searchPattern)
        {
            return System.IO.Directory.GetFiles(path, searchPattern);
        }
    }
}
