using System;
using System.IO;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Calls the given action whenever the watched file is written, created or renamed; watching
    /// starts at construction and can be stopped and started again.
    /// </summary>
    internal class FileWatcher
    {
        private readonly FileSystemWatcher _watcher;
        private readonly Action _onChanged;

        public FileWatcher(string fileName, Action onChanged)
        {
            _onChanged = onChanged;
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(folder);
            _watcher = new FileSystemWatcher(folder, Path.GetFileName(fileName));
            _watcher.Changed += (s, e) => _onChanged();
            _watcher.Created += (s, e) => _onChanged();
            _watcher.Renamed += (s, e) => _onChanged();
            Start();
        }

        public void Start()
        {
            _watcher.EnableRaisingEvents = true;
        }

        public void Stop()
        {
            _watcher.EnableRaisingEvents = false;
        }
    }
}
