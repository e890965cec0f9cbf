/*
 * Gives the file manager its view of the 500TS device. It builds the label folder tree and the
 * clip-art tree, and passes each folder change to the device. It uses the device that
 * ModelMediator holds when the service is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CALROREX.LM500TS;
using DYMO.CALROREX.LM500TS.Models;

namespace DYMO.CALROREX.Neptune
{
    /// <summary>
    /// The file manager's view of the device of the current 500TS printer: builds the folder trees
    /// and carries out their changes on the device.
    /// </summary>
    public class NeptuneService : IDisposable
    {
        private readonly INeptuneDevice _device;

        public NeptuneService()
        {
            // Null when no printer is set. IsDeviceConnected only reports this captured reference,
            // not the device ModelMediator opens later.
            _device = ModelMediator.Instance.NeptuneDevice;
        }

        public TsFolderItem GetRootFolder()
        {
            TsFolderItem root = TsFolderItem.CreateRoot(this, _device.GetPathInfo("/Labels"), TsFolderItemType.TsFolder);
            foreach (PathInfo info in _device.GetSubPaths(root.FullPath))
            {
                // The public download folder is tested first, then the Saved and Printed folders.
                // Each of these becomes a sub-root named after the last part of its path. Every
                // other child is a plain folder.
                TsFolderItemType type = info.Path == _device.GetPublicDownloadFolder() ? TsFolderItemType.TsFolderDownloads
                    : info.Path == "/Labels/Saved" ? TsFolderItemType.TsFolderSavedLabels
                    : info.Path == "/Labels/Printed" ? TsFolderItemType.TsFolderPrintedLabels : TsFolderItemType.TsFolder;
                if (type == TsFolderItemType.TsFolder)
                    Load(new TsFolderItem(this, root, info, null));
                else
                    Load(TsFolderItem.CreateSubRoot(this, root, GetFileName(info.Path), info, type));
            }
            return root;
        }

        public TsFolderItem GetClipartFolder()
        {
            TsFolderItem root = TsFolderItem.CreateRoot(this, _device.GetPathInfo(_device.GetClipartFolder()), TsFolderItemType.TsFolderClipart);
            Load(root);
            return root;
        }

        /// <summary>
        /// Walks the device depth-first and builds an item under its parent for each entry. The
        /// item itself is not kept here, and folders are loaded recursively.
        /// </summary>
        private void Load(TsFolderItem folder)
        {
            foreach (PathInfo info in _device.GetSubPaths(folder.FullPath))
            {
                TsFolderItem item = new TsFolderItem(this, folder, info, null);
                if (info.IsFolder)
                    Load(item);
            }
        }

        public string GetFileName(string path)
        {
            // If SplitPath returns no parts, the whole path is used as the name.
            return _device.SplitPath(path).LastOrDefault() ?? path;
        }

        public string MakeNewPath(TsFolderItem folder, string name)
        {
            return _device.CombinePath(folder.FullPath, name);
        }

        public PathInfo CreateNewFolder(TsFolderItem folder, string name)
        {
            string path = MakeNewPath(folder, name);
            _device.CreateFolder(path);
            return _device.GetPathInfo(path);
        }

        public void Delete(TsFolderItem folder, string name)
        {
            _device.DeletePath(MakeNewPath(folder, name));
        }

        public void Rename(TsFolderItem folder, string oldName, string newName)
        {
            // The device renames by parent folder path plus the old and new names, not by full
            // paths.
            _device.RenamePath(folder.FullPath, oldName, newName);
        }

        public void Copy(TsFolderItem item, TsFolderItem destination)
        {
            _device.CopyFile(item.FullPath, destination.FullPath);
            // After copying on the device, builds the item for the new path, made from the
            // destination and the source's name, and gives it the source's Clipart.
            new TsFolderItem(this, destination, _device.GetPathInfo(MakeNewPath(destination, item.Name)), item.Clipart);
        }

        public int GetFreeMemory()
        {
            return _device.GetFreeDiskSpace();
        }

        public bool IsDeviceConnected()
        {
            return _device != null;
        }

        /// <summary>
        /// Leaves the device open; ModelMediator.ReleaseNeptuneDevice is what disposes it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
