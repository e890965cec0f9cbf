// Stand-in for DYMO.CALROREX.Neptune (LabelManager 500TS over USB): no such device is attached on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DYMO.CALROREX.Runtime;
using DYMO.Common;

namespace DYMO.CALROREX.Neptune
{
    /// <summary>Status read from the device.</summary>
    public class PrinterStatus
    {
        public PnpStatus.Enums.PrintError PrintStatus { get; set; }
        public PnpStatus.Enums.BatteryStatus BatteryStatus { get; set; }
        public PnpStatus.Enums.BatteryError BatteryChargeError { get; set; }
        public TapeWidth? TapeWidth { get; set; }
        public byte BatteryChargedPercentage { get; set; }
    }

    /// <summary>Thrown while the device is busy printing or downloading.</summary>
    public class PrinterBuzyException : Exception
    {
        public PrinterBuzyException(string message) : base(message) { }
    }

    /// <summary>A file or folder on the device.</summary>
    public class PathInfo
    {
        public string Path { get; set; }
        public bool IsFolder { get; set; }
        public bool IsFile { get { return !IsFolder; } }
        public int FileSize { get; set; }
        public DateTime ModificationTime { get; set; }
    }

    /// <summary>The device's file system, as the 500TS wizard and file manager use it.</summary>
    public interface INeptuneDevice
    {
        bool PathExist(string path);
        void CreateFolder(string path);
        string CombinePath(string folder, string name);
        string CombinePath(List<string> parts);
        List<string> SplitPath(string path);
        List<PathInfo> GetSubPaths(string folder);
        PathInfo GetPathInfo(string path);
        void RenamePath(string folder, string oldName, string newName);
        void DeletePath(string path);
        void CopyFile(string source, string destinationFolder);
        string GetPublicDownloadFolder();
        string GetClipartFolder();
        void DownloadFile(string path, byte[] data);
        int GetFreeDiskSpace();
        void DownloadLabel(string path, string labelXml);
        byte[] ReadFile(string path);
    }

    /// <summary>The device opened by printer name. Its file system is kept in memory here.</summary>
    public class NeptuneDevice : IDisposable, INeptuneDevice
    {
        public const int DiskSize = 4 * 1024 * 1024;
        private readonly string _printerName;
        private readonly Dictionary<string, PathInfo> _paths = new Dictionary<string, PathInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public NeptuneDevice(string printerName)
        {
            _printerName = printerName;
            foreach (string folder in new[] { "/Labels", "/Labels/Saved", "/Labels/Printed", GetPublicDownloadFolder(), GetClipartFolder() })
                CreateFolder(folder);
        }

        public bool PathExist(string path) { return _paths.ContainsKey(path); }

        public void CreateFolder(string path)
        {
            if (!PathExist(path))
                _paths[path] = new PathInfo { Path = path, IsFolder = true, ModificationTime = DateTime.Now };
        }

        public string CombinePath(string folder, string name) { return folder.TrimEnd('/') + "/" + name; }

        public string CombinePath(List<string> parts) { return "/" + string.Join("/", parts); }

        public List<string> SplitPath(string path) { return path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }

        public List<PathInfo> GetSubPaths(string folder)
        {
            return _paths.Values.Where(p => string.Equals(Parent(p.Path), folder, StringComparison.OrdinalIgnoreCase)).OrderBy(p => p.Path).ToList();
        }

        public PathInfo GetPathInfo(string path)
        {
            PathInfo info;
            if (!_paths.TryGetValue(path, out info))
                throw new IOException(string.Format("'{0}': no such path on '{1}'", path, _printerName));
            return info;
        }

        public void RenamePath(string folder, string oldName, string newName)
        {
            string from = CombinePath(folder, oldName), to = CombinePath(folder, newName);
            foreach (PathInfo info in _paths.Values.Where(p => p.Path == from || p.Path.StartsWith(from + "/")).ToList())
            {
                string path = to + info.Path.Substring(from.Length);
                Move(info.Path, path);
            }
        }

        public void DeletePath(string path)
        {
            foreach (PathInfo info in _paths.Values.Where(p => p.Path == path || p.Path.StartsWith(path + "/")).ToList())
            {
                _paths.Remove(info.Path);
                _files.Remove(info.Path);
            }
        }

        public void CopyFile(string source, string destinationFolder)
        {
            WriteFile(CombinePath(destinationFolder, SplitPath(source).Last()), ReadFile(source));
        }

        public string GetPublicDownloadFolder() { return "/Labels/Downloads"; }

        public string GetClipartFolder() { return "/Clipart"; }

        public void DownloadFile(string path, byte[] data) { WriteFile(path, data); }

        public int GetFreeDiskSpace() { return DiskSize - _files.Values.Sum(f => f.Length); }

        public void DownloadLabel(string path, string labelXml) { WriteFile(path, Encoding.UTF8.GetBytes(labelXml)); }

        public byte[] ReadFile(string path)
        {
            GetPathInfo(path);
            return _files[path];
        }

        private void WriteFile(string path, byte[] data)
        {
            if (!PathExist(Parent(path)))
                throw new IOException(string.Format("'{0}': no such folder", Parent(path)));
            if (data.Length > GetFreeDiskSpace())
                throw new IOException("the device is full");
            _files[path] = data;
            _paths[path] = new PathInfo { Path = path, FileSize = data.Length, ModificationTime = DateTime.Now };
        }

        private void Move(string from, string to)
        {
            PathInfo info = _paths[from];
            _paths.Remove(from);
            info.Path = to;
            _paths[to] = info;
            byte[] data;
            if (_files.TryGetValue(from, out data))
            {
                _files.Remove(from);
                _files[to] = data;
            }
        }

        private static string Parent(string path)
        {
            int i = path.LastIndexOf('/');
            return i <= 0 ? (path.Length > 1 ? "/" : null) : path.Substring(0, i);
        }

        public PrinterStatus GetStatus()
        {
            throw new IOException(string.Format("'{0}': no LabelManager 500TS device is attached", _printerName));
        }

        public void Dispose()
        {
        }
    }
}
