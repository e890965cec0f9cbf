/*
 * File-access contract covering path helpers, directory and file queries, and text, byte and
 * base64 reads. It also covers XML save and open for IDYMOXMLSerializable, copying, deletion and
 * temp storage. Save and copy are async and report success as a bool, with overloads that add an
 * overwrite-prompt flag.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IFileService : IDYMOService
    {
        string ApplicationDirectory { get; }

        DYMOFileInfo GetFileInfo(string filepath);

        /// <summary>
        /// GetFiles returns DYMOFileInfo objects, while DirectoryGetFiles, with the same defaults,
        /// returns an IList&lt;string&gt;.
        /// </summary>
        IEnumerable<DYMOFileInfo> GetFiles(string directory, string filter = "*", bool recursive = false);

        Task<bool> SaveFile(string filename, IDYMOXMLSerializable serializable);

        Task<bool> SaveFile(string filename, IDYMOXMLSerializable serializable, bool promptForOverwrite);

        /// <summary>
        /// The new() constraint lets an implementation create T itself before filling it. The
        /// second overload adds an assembly, a schema path and any number of schema names.
        /// </summary>
        T OpenFile<T>(string filename) where T : IDYMOXMLSerializable, new();

        T OpenFile<T>(string filename, Assembly assembly, string schemaPath, params string[] schemaNames) where T : IDYMOXMLSerializable, new();

        /// <summary>
        /// FileCopy is synchronous, unlike the Task-returning CopyFile overloads.
        /// </summary>
        bool FileCopy(string sourcePath, string destPath);

        Task<bool> CopyFile(string sourcePath, string destPath);

        Task<bool> CopyFile(string sourcePath, string destPath, bool promptForOverwrite);

        string ChangeExtension(string filepath, string newExtension);

        string GetFileText(string filename);

        byte[] GetFileBytes(string filename);

        byte[] GetReducedImgaeFileBytes(string base64String);

        string GetFileAsBase64String(string filename);

        void DeleteFile(string filepath);

        bool FileExists(string filepath);

        string RepairFilename(string filename);

        string SaveToTempPath(Stream stream);

        string GetTempPath();

        string Combine(params string[] paths);

        string GetFileName(string filepath);

        void CreateDirectory(string directory);

        string[] GetDirectories(string filepath);

        string GetExtension(string filepath);

        bool DirectoryExists(string directory);

        string GetFilenameWithoutExtension(string filepath);

        IList<string> DirectoryGetFiles(string directory, string filter = "*", bool recursive = false);
    }
}
