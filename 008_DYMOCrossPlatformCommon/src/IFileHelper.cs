/*
 * Declares the file-system operations the shared code calls. Implementations cover path parsing
 * and combining, directory listing and creation, copying, deleting and reading files as text,
 * bytes or Base64, and saving or loading IDYMOXMLSerializable objects. Loading can check a file
 * against schemas found in an assembly's resources. A Stream can be written to a temporary
 * location, and the resulting path is returned.
 */
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common
{
    public interface IFileHelper
    {
        string GetPersonalFolder();
        DYMOFileInfo GetFileInfo(string filepath);
        /// <summary>
        /// By default, filter "*" matches every name, and recursive false lists only the top
        /// directory. This overload returns DYMOFileInfo entries; DirectoryGetFiles returns plain
        /// path strings.
        /// </summary>
        IEnumerable<DYMOFileInfo> GetFiles(string directory, string filter = "*", bool recursive = false);
        IList<string> DirectoryGetFiles(string directory, string filter = "*", bool recursive = false);
        void SaveFile(string filename, IDYMOXMLSerializable serializable);
        void SaveFile(string filename, byte[] rawBytes);
        /// <summary>
        /// The new() constraint lets an implementation create a T before filling it from the file.
        /// </summary>
        T OpenFile<T>(string filename) where T : IDYMOXMLSerializable, new();
        /// <summary>
        /// The params schemaNames array lets a caller pass any number of schemas, all found under
        /// schemaPath in the given assembly.
        /// </summary>
        T OpenFile<T>(string filename, Assembly assembly, string schemaPath, params string[] schemaNames) where T : IDYMOXMLSerializable, new();
        bool IsValidFile(string filename, string schemaName, string resourcePath, Assembly assembly);
        void FileCopy(string sourcePath, string destPath);
        void CopyFile(string sourcePath, string destPath);
        string ChangeExtension(string filepath, string newExtension);
        string GetFileText(string filename);
        byte[] GetFileBytes(string filename);
        string GetFileAsBase64String(string filename);
        void DeleteFile(string filepath);
        bool FileExists(string filepath);

        string GetFilename(string filepath);
        string GetExtension(string filepath);
        string GetFilenameWithoutExtension(string filepath);
        string[] GetDirectories(string filepath);
        string GetDirectory(string filepath);
        void CreateDirectory(string directory);
        bool DirectoryExists(string directory);
        string Combine(params string[] paths);
        string SaveToTempPath(Stream stream);
        string GetTempPath();
        byte[] ReduceImageSize(string base64Image);
    }
}
