/*
 * Wraps file, directory and path operations from System.IO behind IFileHelper and adds XML load
 * and save of IDYMOXMLSerializable objects through SerializationHelper. The schema-checked loaders
 * fetch schemas from embedded assembly resources via EmbeddedResourceResolver, and a validation
 * error becomes a DYMOSerializationException. Both SaveFile overloads create the target directory
 * first and replace any existing file.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Services;

namespace DYMO.CrossPlatform.Common.Shared.Services
{
    [DYMOExportAttribute(typeof(IFileHelper), true)]
    public class FileHelper : IFileHelper
    {
        const int MAX_FILENAME_LENGTH = 30;
        const int DEFAULT_IMG_SIZE = 400;

        Regex _filenameRegex = new Regex("[^a-zA-Z0-9_]+");

        public string GetPersonalFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public DYMOFileInfo GetFileInfo(string filepath)
        {
            // Checked first so a missing file fails with its path; File.GetCreationTime on a
            // missing path returns a fixed default time instead of throwing.
            if (!File.Exists(filepath))
            {
                throw new FileNotFoundException("The specified file could not be found", filepath); 
            }

            DateTime creationTime = File.GetCreationTime(filepath);
            DateTime modifiedTime = File.GetLastWriteTime(filepath);

            return new DYMOFileInfo(filepath, creationTime, modifiedTime);
        }

        public IEnumerable<DYMOFileInfo> GetFiles(string directory, string filter = "*", bool recursive = false)
        {
            var searchOption = recursive ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly;
            // All matching paths are gathered up front, but GetFileInfo runs lazily as the caller
            // enumerates, so a file removed in between throws FileNotFoundException
            // mid-enumeration.
            string[] files = Directory.GetFiles(directory, filter, searchOption);
            foreach (var item in files)
                yield return GetFileInfo(item);
        }

        public void SaveFile(string filename, IDYMOXMLSerializable serializable)
        {
            string directory = Path.GetDirectoryName(filename);
            // A bare file name has an empty directory part, so nothing is created and the file
            // lands in the current directory.
            if (!string.IsNullOrEmpty(directory)) CreateDirectory(directory);

            using (FileStream filestream = new FileStream(filename, FileMode.Create))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                // The writer is disposed before the file stream, so its buffered XML is flushed
                // into the file before the file closes.
                using (XmlWriter writer = XmlWriter.Create(filestream, settings))
                {
                    SerializationHelper.Serialize(writer, serializable);
                }
            }
        }

        public void SaveFile(string filename, byte[] rawBytes)
        {
            string directory = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(directory)) CreateDirectory(directory);

            using (FileStream filestream = new FileStream(filename, FileMode.Create))
            {
                filestream.Write(rawBytes, 0, rawBytes.Length);
            }
        }

        public T OpenFile<T>(string filename) where T : IDYMOXMLSerializable, new()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(filename, settings))            
            {
                return SerializationHelper.Deserialize<T>(reader);
            }
        }

        public T OpenFile<T>(string filename, Assembly assembly, string schemaPath, params string[] schemaNames) where T : IDYMOXMLSerializable, new()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;   
            settings.ValidationType = ValidationType.Schema;
            // Schemas named below, and any they include or import, are loaded from embedded
            // resources under schemaPath.
            settings.Schemas.XmlResolver = new EmbeddedResourceResolver(assembly, schemaPath);
            // The handler throws on the first validation error, stopping the reader so the
            // exception leaves through Deserialize.
            settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(Settings_ValidationEventHandler);
            if (schemaNames != null)
            {
                foreach(string schemaName in schemaNames)
                {
                    // Each name is resolved as a URI through the resolver above, so only its last
                    // segment picks the resource; a null array adds no schemas.
                    settings.Schemas.Add(null, schemaName);
                }
            }
            using (XmlReader reader = XmlReader.Create(filename, settings))
            {
                return SerializationHelper.Deserialize<T>(reader);
            }
        }

				/// <summary>
				/// With no handler attached, validation errors are thrown by Read and wrapped; the
				/// method returns true or throws, never false.
				/// </summary>
				public bool IsValidFile(string filename, string schemaName, string resourcePath, Assembly assembly)
				{
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.IgnoreWhitespace = true;   
					settings.ValidationType = ValidationType.Schema;
					settings.Schemas.XmlResolver = new EmbeddedResourceResolver(assembly, resourcePath);
					settings.Schemas.Add(null, schemaName);
					using (XmlReader reader = XmlReader.Create(filename, settings))
					{
						try
						{
							while(reader.Read());
						}
						catch (XmlException ex)
						{
							throw new DYMOSerializationException(ex.Message);
						}
						catch (System.Xml.Schema.XmlSchemaValidationException ex)
						{
							throw new DYMOSerializationException(ex.Message);
						}
					}
					return true;
				}

        private void Settings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            throw new DYMOSerializationException(e.Message);
        }

        public void CopyFile(string sourcePath, string destPath)
        {
            // Content round-trips through a string: the source is decoded with byte-order-mark
            // detection and written as UTF-8 without one, replacing any existing destination.
            File.WriteAllText(destPath, File.ReadAllText(sourcePath));
        }

        public string ChangeExtension(string filepath, string newExtension)
        {
            // Renames on disk as well as computing the path: "dir/label.xml" with "bak" becomes
            // "dir/label.bak", and File.Move throws if that file already exists.
            string newPath = Path.ChangeExtension(filepath, newExtension);
            File.Move(filepath, newPath);
            return newPath;
        }

				public string GetFileText(string filename)
				{
					return File.ReadAllText(filename);
				}

				public Byte[] GetFileBytes(string filename)
				{
					return File.ReadAllBytes(filename);
				}

				public string GetFileAsBase64String(string filename)
				{
					var fileBytes = GetFileBytes(filename);
					return Convert.ToBase64String(fileBytes);
				}

				public void DeleteFile(string filepath)
				{
					// A missing file is ignored, so deleting the same path twice is harmless.
					if (File.Exists(filepath))
					{
						File.Delete(filepath);
					}
				}

				public bool FileExists(string filepath)
				{
					return File.Exists(filepath);
				}

        public string GetFilename(string filepath)
        {
            return Path.GetFileName(filepath);
        }

		public string GetExtension(string filepath)
		{
			return Path.GetExtension(filepath);
		}

        public string GetFilenameWithoutExtension(string filepath)
        {
            return Path.GetFileNameWithoutExtension(filepath);
        }

        public string GetDirectory(string filepath)
        {
            return Path.GetDirectoryName(filepath);
        }

        public void CreateDirectory(string directory)
        {
            if (!Directory.Exists(directory))
            {
                // Directory.CreateDirectory also creates any missing parent directories along the
                // path.
                Directory.CreateDirectory(directory);
            }
        }

        public string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public string SaveToTempPath(Stream stream)
        {
            // GetTempFileName creates an empty, uniquely named file, which is then filled from the
            // stream's current position; the caller is left to delete it.
            string tempPath = Path.GetTempFileName();
            using (FileStream filestream = new FileStream(tempPath, FileMode.Create))
            {
                stream.CopyTo(filestream);
            }
            return tempPath;
        }

        public string GetTempPath()
        {
            // This creates an empty file on disk and returns its full path, not the temporary
            // directory.
            return Path.GetTempFileName();
        }

       public byte[] ReduceImageSize(string base64Image)
        {
			// Only decodes the Base64 text and returns those bytes; invalid Base64 throws
			// FormatException.
			return Convert.FromBase64String(base64Image);
        }
    }
}
