using System.Collections.Generic;
using System.Text.RegularExpressions;
using DYMO.CrossPlatform.Common.Helpers;
using System.Reflection;
using System.Linq;
using System;
using System.IO;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Services;
using System.Xml.Schema;
using System.Xml;

namespace DYMO.CrossPlatform.Common.Shared.Helpers
{
    /// <summary>
    /// Default implementation of IFileHelper.
    /// </summary>
    [DYMOExport(typeof(IFileHelper), true)]
    public class CommonFileHelper : IFileHelper
    {
        #region Fields

        /// <summary>
        /// Matches runs of characters outside ASCII letters, digits and underscore.
        /// </summary>
        private Regex _filenameRegex = new Regex("[^a-zA-Z0-9_]+");

        private const int MAX_FILENAME_LENGTH = 30;

        #endregion

        #region IFileHelper Members

        /// <summary>
        /// Gets the user's personal folder.
        /// </summary>
        /// <returns>User's personal folder</returns>
        public string GetPersonalFolder()
        {
            return System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        }

        /// <summary>
        /// Gets information about the specified file.
        /// </summary>
        /// <param name="filepath">The file to retrieve information for.</param>
        /// <returns>The DYMOFileInfo instance pertaining to the file.</returns>
        public DYMOFileInfo GetFileInfo(string filepath)
        {
            // The existence check is done first so that a missing file raises
            // FileNotFoundException with the path, instead of the defaults that the File time
            // getters return.
            if (!File.Exists(filepath))
            {
                throw new FileNotFoundException("The specified file could not be found", filepath);
            }

            var creationTime = File.GetCreationTime(filepath);
            var lastWriteTime = File.GetLastWriteTime(filepath);

            return new DYMOFileInfo(filepath, creationTime, lastWriteTime);
        }

        /// <summary>
        /// Gets the collection of DYMOFileInfos in the specified directory and under supplied criteria.
        /// </summary>
        /// <param name="directory">The directory to search within.</param>
        /// <param name="filter">The file filter to apply when determining files to return.</param>
        /// <param name="recursive">Specifies whether to make a recursive search within the specified directory.</param>
        /// <returns>The DYMOFileInfos within the specified directory that adhere to the supplied search parameters.</returns>
        public IEnumerable<DYMOFileInfo> GetFiles(string directory, string filter = "*", bool recursive = false)
        {
            // The method is an iterator, so the directory is listed only when enumeration starts,
            // and GetFileInfo throws if a file vanishes in between.
            var files = DirectoryGetFiles(directory, filter, recursive);
            foreach (var file in files)
            {
                yield return GetFileInfo(file);
            }
        }
        /// <summary>
        /// Gets the collection of filepaths in the specified directory.
        /// </summary>
        /// <param name="directory">The directory to get files from.</param>
        /// <param name="filter">Specific filter to filter files with.</param>
        /// <param name="recursive">Whether to search the directory recursively.</param>
        /// <returns>The list of filepaths in the directory.</returns>
        public IList<string> DirectoryGetFiles(string directory, string filter = "*", bool recursive = false)
        {
            // recursive chooses between AllDirectories and TopDirectoryOnly; filter uses Directory
            // wildcard syntax, not a regex.
            return Directory.EnumerateFiles(directory, filter, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).AsEnumerableCollection();
        }

        /// <summary>
        /// Saves a IDYMOXMLSerializable object to the given filename.
        /// </summary>
        /// <param name="filename">The filename to save to.</param>
        /// <param name="serializable">The object to save.</param>
        public void SaveFile(string filename, IDYMOXMLSerializable serializable)
        {
            //Ensure the directory for the file exists.
            var directoryPath = Path.GetDirectoryName(filename);
            // A bare filename has an empty directory part, and Directory.CreateDirectory would
            // throw on an empty string, so creation is skipped.
            if (!string.IsNullOrEmpty(directoryPath))
            {
                CreateDirectory(directoryPath);
            }

            //Open file stream and XmlWriter
            using (var stream = new FileStream(filename, FileMode.Create))
            {
                // Indentation only affects layout; output encoding is XmlWriter's default, UTF-8.
                var settings = new XmlWriterSettings();
                settings.Indent = true;
                using (var writer = XmlWriter.Create(stream, settings))
                {
                    //Serialize to file.
                    SerializationHelper.Serialize(writer, serializable);
                }
            }
        }

        /// <summary>	
        /// Saves the supplied bytes to the given filepath.	
        /// </summary>	
        /// <param name="filename">Place to store the file</param>	
        /// <param name="rawBytes">Bytes to be saved as a file</param>	
        public void SaveFile(string filename, byte[] rawBytes)
        {
            //Ensure the directory for the file exists.	
            var directoryPath = Path.GetDirectoryName(filename);
            // Same guard as the XML overload: a bare filename writes to the current directory.
            if (!string.IsNullOrEmpty(directoryPath))
            {
                CreateDirectory(directoryPath);
            }

            // FileMode.Create truncates an existing file, so a failed write leaves it shortened.
            using (var stream = new FileStream(filename, FileMode.Create))
            {
                stream.Write(rawBytes, 0, rawBytes.Length);
            }
        }

        /// <summary>
        /// Opens a serialized object located at the given filename.
        /// </summary>
        /// <typeparam name="T">The type of the IDYMOXMLSerializable to serialize/deserialize.</typeparam>
        /// <param name="filename">The file to open.</param>
        /// <returns>The object loaded from file.</returns>
        public T OpenFile<T>(string filename) where T : IDYMOXMLSerializable, new()
        {
            //Open an input stream of our file.
            var settings = new XmlReaderSettings();
            // Whitespace-only nodes are skipped, so Deserialize implementations see element nodes
            // without formatting text in between.
            settings.IgnoreWhitespace = true;
            using (var reader = XmlReader.Create(filename, settings))
            {
                return SerializationHelper.Deserialize<T>(reader);
            }
        }

        /// <summary>
        /// Opens a serialized object located at the given filename
        /// and a folder and an array of filenames of embedded resources where schemas are located
        /// </summary>
        /// <typeparam name="T">The type of the IDYMOXMLSerializable to serialize/deserialize.</typeparam>
        /// <param name="filename">The file to open.</param>
        /// <param name="assembly">The assembly to open the file with</param>
        /// <param name="schemaPath">The path of the schema</param>
        /// <param name="schemaNames">The schema file names</param>
        /// <returns>The object loaded from file.</returns>
        public T OpenFile<T>(string filename, Assembly assembly, string schemaPath, params string[] schemaNames) where T : IDYMOXMLSerializable, new()
        {
            //Open an input stream of our file.
            var settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.ValidationType = ValidationType.Schema;
            // The resolver has to be set before the schemas are added, so that schemaName and any
            // includes are loaded from embedded resources under schemaPath.
            settings.Schemas.XmlResolver = new EmbeddedResourceResolver(assembly, schemaPath);
            // The handler throws on the first warning or error, which aborts deserialization with
            // DYMOSerializationException.
            settings.ValidationEventHandler += new ValidationEventHandler(Settings_ValidationEventHandler);
            // A null or empty schemaNames turns on schema validation with no schemas loaded.
            if (schemaNames != null)
            {
                foreach (var schemaName in schemaNames)
                {
                    // A null target namespace takes the namespace declared in each schema.
                    settings.Schemas.Add(null, schemaName);
                }
            }

            using (var reader = XmlReader.Create(filename, settings))
            {
                return SerializationHelper.Deserialize<T>(reader);
            }
        }

        /// <summary>
        /// Validates the file at the given filename against the specified schema.
        /// </summary>
        /// <param name="filename">The file to open.</param>
        /// <param name="schemaName">The schema reference location.</param>
        /// <param name="resourcePath">Path of the resource</param>
        /// <param name="assembly">Assembly of resource</param>
        /// <returns>true if the file is valid</returns>
        public bool IsValidFile(string filename, string schemaName, string resourcePath, Assembly assembly)
        {
            var settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.XmlResolver = new EmbeddedResourceResolver(assembly, resourcePath);
            // No ValidationEventHandler is attached, so XmlReader throws
            // XmlSchemaValidationException on errors, which is converted below; warnings pass
            // silently.
            settings.Schemas.Add(null, schemaName);

            using (var reader = XmlReader.Create(filename, settings))
            {
                try
                {
                    // Reading to the end is what validates; the method returns true or throws,
                    // never false.
                    while (reader.Read())
                    {
                    }
                    return true;
                }
                catch (XmlException e)
                {
                    throw new DYMOSerializationException(e.Message, e);
                }
                catch (XmlSchemaValidationException e)
                {
                    throw new DYMOSerializationException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Copies the file to the specified destination.
        /// </summary>
        /// <param name="sourcePath">The path of the file to copy.</param>
        /// <param name="destPath">The destination of the copy operation.</param>
        public void FileCopy(string sourcePath, string destPath)
        {
            // File.Copy throws if destPath already exists, and it keeps the bytes unchanged.
            File.Copy(sourcePath, destPath);
        }

        /// <summary>
        /// Copies the text of the file to the specified destination.
        /// </summary>
        /// <param name="sourcePath">The path of the file to copy.</param>
        /// <param name="destPath">The destination of the copy operation.</param>
        public void CopyFile(string sourcePath, string destPath)
        {
            // Unlike FileCopy, this rewrites the text: it decodes by byte order mark or as UTF-8
            // and writes UTF-8 without a mark, overwriting the destination.
            var contents = File.ReadAllText(sourcePath);
            File.WriteAllText(destPath, contents);
        }

        /// <summary>
        /// Changes the extension on a file path and renames the physical file. If file doesn't exist,
        /// no renaming occurs, but a new path with the new extension is returned.
        /// </summary>
        /// <param name="filepath">The original filepath.</param>
        /// <param name="newExtension">The target extension.</param>
        /// <returns>The new filepath with the specified extension.</returns>
        public string ChangeExtension(string filepath, string newExtension)
        {
            // The new path is returned even when nothing is moved; File.Move throws if newPath
            // already exists.
            var newPath = Path.ChangeExtension(filepath, newExtension);
            if (File.Exists(filepath))
            {
                File.Move(filepath, newPath);
            }
            return newPath;
        }

        /// <summary>
        /// Gets the text of the file located at the specified filepath.
        /// </summary>
        /// <param name="filename">The path of the file to retrieve the text from.</param>
        /// <returns>The contents of the file.</returns>
        public string GetFileText(string filename)
        {
            return File.ReadAllText(filename);
        }

        /// <summary>
        /// Gets the bytes of the file located at the specified filepath.
        /// </summary>
        /// <param name="filename">The path of the file to retrieve bytes from.</param>
        /// <returns>The contents of the file.</returns>
        public virtual byte[] GetFileBytes(string filename)
        {
            return File.ReadAllBytes(filename);
        }

        /// <summary>
        /// Loads a file and returns its base64 string representation.
        /// </summary>
        /// <param name="filename">The file to load.</param>
        /// <returns>The file's string representation.</returns>
        public string GetFileAsBase64String(string filename)
        {
            return Convert.ToBase64String(GetFileBytes(filename));
        }

        /// <summary>
        /// Deletes the file at the specified filepath.
        /// </summary>
        /// <param name="filepath">The specific filepath of the file to delete.</param>
        public void DeleteFile(string filepath)
        {
            // A missing file is ignored instead of raising an error.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
        }

        /// <summary>
        /// Checks whether the specified file exists.
        /// </summary>
        /// <param name="filepath">The filepath of the file to check for.</param>
        /// <returns>A boolean specifying whether the file exists.</returns>
        public bool FileExists(string filepath)
        {
            return File.Exists(filepath);
        }

        /// <summary>
        /// Gets the filename including the extension.
        /// </summary>
        /// <param name="filepath">The original filepath.</param>
        /// <returns>The filename of the file.</returns>
        public string GetFilename(string filepath)
        {
            return Path.GetFileName(filepath);
        }

        /// <summary>
        /// Gets the extension of the file without the filename.
        /// </summary>
        /// <param name="filepath">The original filepath.</param>
        /// <returns>The extension of the file.</returns>
        public string GetExtension(string filepath)
        {
            return Path.GetExtension(filepath);
        }

        /// <summary>
        /// Gets the filename without the extension.
        /// </summary>
        /// <param name="filepath">The original filepath.</param>
        /// <returns>The filename of the file without the extension.</returns>
        public string GetFilenameWithoutExtension(string filepath)
        {
            return Path.GetFileNameWithoutExtension(filepath);
        }

        /// <summary>
        /// Gets the directories within the specified directory.
        /// </summary>
        /// <param name="filepath">The path to get the directories from.</param>
        /// <returns>The string array containing all the directories.</returns>
        public string[] GetDirectories(string filepath)
        {
            return Directory.GetDirectories(filepath);
        }

        /// <summary>
        /// Gets the directory from a given filepath.
        /// </summary>
        /// <param name="filepath">The path of the file to retrieve the directory from.</param>
        /// <returns>The directory.</returns>
        public string GetDirectory(string filepath)
        {
            return Path.GetDirectoryName(filepath);
        }

        /// <summary>
        /// Creates the supplied directory.
        /// </summary>
        /// <param name="directory">The path of the directory to create.</param>
        public void CreateDirectory(string directory)
        {
            Directory.CreateDirectory(directory);
        }

        /// <summary>
        /// Gets whether a directory exists with the supplied path.
        /// </summary>
        /// <param name="directory">The path of the directory.</param>
        /// <returns>Whether a directory exists with the supplied path.</returns>
        public bool DirectoryExists(string directory)
        {
            return Directory.Exists(directory);
        }

        /// <summary>
        /// Combines the given paths into a single filepath adhering to platform conventions.
        /// </summary>
        /// <param name="paths">The paths to combine.</param>
        /// <returns>The combined filepath.</returns>
        public string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        /// <summary>
        /// Saves the provided stream to a temporary file.
        /// </summary>
        /// <param name="stream">The stream to save as a temp file.</param>
        /// <returns>The filepath of the temp file.</returns>
        public string SaveToTempPath(Stream stream)
        {
            // GetTempFileName creates an empty file, and FileMode.Create then overwrites it; the
            // stream is copied from its current position.
            var tempPath = Path.GetTempFileName();
            using (var tempStream = new FileStream(tempPath, FileMode.Create))
            {
                stream.CopyTo(tempStream);
            }
            return tempPath;
        }

        /// <summary>
        /// Gets a temporary path location.
        /// </summary>
        /// <returns>The path to a temporary file.</returns>
        public string GetTempPath()
        {
            // This also creates a zero-byte file on disk; the caller must delete it.
            return Path.GetTempFileName();
        }

        /// <summary>
        /// Converts the base64 image to its bytes. Derived classes may reduce the image size
        /// using a system-appropriate method.
        /// </summary>
        /// <param name="base64Image">The base64 image to reduce in size</param>
        /// <returns>A byte array containing the image data</returns>
        public virtual byte[] ReduceImageSize(string base64Image)
        {
            // The base version only decodes the Base64, and malformed input throws
            // FormatException.
            return Convert.FromBase64String(base64Image);
        }

        /// <summary>
        /// Handle XML Schema validation event.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Args describe event</param>
        private void Settings_ValidationEventHandler(object sender, ValidationEventArgs args)
        {
            // Throwing from here aborts the current reader call and carries only the message text.
            throw new DYMOSerializationException(args.Message);
        }
        #endregion
    }
}
