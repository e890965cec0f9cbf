using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	[DYMOServiceExport(typeof(IFileService))]
	public class FileService : IFileService
	{
		private IFileHelper _fileHelper;
		private IUserInteractionService _interactionService;
		private const int MAX_FILENAME_LENGTH = 30;

		#region Properties
		/// <summary>
		/// The helper is resolved from the service locator on first use and cached for the
		/// service's lifetime.
		/// </summary>
		private IFileHelper FileHelper => _fileHelper ?? (_fileHelper = ServiceLocator.Instance
			.CreateTypeFromInterface<IFileHelper>());

		/// <summary>
		/// The interaction service is resolved lazily, so it is needed only when an overwrite
		/// prompt actually appears.
		/// </summary>
		protected IUserInteractionService InteractionService => _interactionService ?? (_interactionService = ServiceLocator.Instance
			.CreateServiceFromInterface<IUserInteractionService>().Value);


		public string ApplicationDirectory => FileHelper.GetPersonalFolder();
		#endregion

		#region FileService Members
		/// <summary>
		/// Always returns true. A failure surfaces only as an exception from the helper.
		/// </summary>
		public bool FileCopy(string sourcePath, string destPath)
		{
			FileHelper.FileCopy(sourcePath, destPath);
			return true;
		}
		/// <summary>
		///  This method copies the specified source file to the indicated destination without prompting the user.
		/// </summary>
		/// <param name="sourcePath">The path of the file to be copied</param>
		/// <param name="destPath">The path of the file to replace or create</param>
		/// <returns>Whether or not the file was copied successfully</returns>
		public async Task<bool> CopyFile(string sourcePath, string destPath)
		{
			return await CopyFile(sourcePath, destPath, false);
		}

		/// <summary>
		///  This method copies the specified source file to the indicated destination. It prompts the user if a conflict exists.
		/// </summary>
		/// <param name="sourcePath">The path of the file to be copied</param>
		/// <param name="destPath">The path of the file to replace or create</param>
		/// <param name="promptForOverwrite">Whether or not to warn the user about an existing file</param>
		/// <returns>Whether or not the file was copied successfully</returns>
		public async Task<bool> CopyFile(string sourcePath, string destPath, bool promptForOverwrite)
		{
			// The non-short-circuit '&' means FileExists runs even when no prompt is wanted. The
			// user is asked only when the target exists and prompting was requested.
			if (FileHelper.FileExists(destPath) & promptForOverwrite)
			{
				var result = await InteractionService.ConfirmAsync(ServiceLoc.FileExists, null, ServiceLoc.Replace, ServiceLoc.Rename);
				// Declining the dialog, meaning choosing Rename, skips the copy and reports false
				// so the caller can pick another name.
				if (!result) return false;
			}
			FileHelper.CopyFile(sourcePath, destPath);
			return true;
		}
		public string ChangeExtension(string filepath, string newExtension)
		{
			return FileHelper.ChangeExtension(filepath, newExtension);
		}

		public void DeleteFile(string filepath)
		{
			FileHelper.DeleteFile(filepath);
		}

		public bool FileExists(string filepath)
		{
			return FileHelper.FileExists(filepath);
		}

		/// <summary>
		///  This method gives details about a file
		/// </summary>
		/// <param name="filepath">The path of the file about which to obtain info</param>
		/// <returns>An object containing info about the specified file</returns>
		public DYMOFileInfo GetFileInfo(string filepath)
		{
			return FileHelper.GetFileInfo(filepath);
		}

		/// <summary>
		/// This method returns a list of all files in a directory with an optional filter
		/// </summary>
		/// <param name="directory">The path to the directory whose files are to be searched</param>
		/// <param name="filter">A wildcard expression to seacrh for. "*" is the default parameter, which matches all files</param>
		/// <param name="recursive">The default is false, which means only look in this directory. Enter true to search child directories as well.</param>
		/// <returns>A list holding details on all files found</returns>
		public IEnumerable<DYMOFileInfo> GetFiles(string directory, string filter = "*", bool recursive = false)
		{
			return FileHelper.GetFiles(directory, filter, recursive);
		}

		public string GetFileText(string filename)
		{
			return FileHelper.GetFileText(filename);
		}

		public byte[] GetFileBytes(string filename)
		{
			return FileHelper.GetFileBytes(filename);
		}

		public byte[] GetReducedImgaeFileBytes(string base64String)
		{
			return FileHelper.ReduceImageSize(base64String);
		}

		public string GetFileAsBase64String(string filename)
		{
			return FileHelper.GetFileAsBase64String(filename);
		}

		/// <summary>
		/// This method simply saves to file
		/// </summary>
		/// <param name="filename">The file into which to save</param>
		/// <param name="serializable">The object to be serialized</param>
		/// <returns>Whether or not the file was saved</returns>
		public async Task<bool> SaveFile(string filename, IDYMOXMLSerializable serializable)
		{
			return await SaveFile(filename, serializable, false);
		}

		/// <summary>
		/// This method simply saves to file
		/// </summary>
		/// <param name="filename">The file into which to save</param>
		/// <param name="serializable">The object to be serialized</param>
		/// <param name="promptForOverwrite">Whether or not to prompt that the target file is about to be overwritten if it exists</param>
		/// <returns>Whether or not the file was saved</returns>
		public async Task<bool> SaveFile(string filename, IDYMOXMLSerializable serializable, bool promptForOverwrite)
		{
			// The existence check and the prompt follow the same rule as CopyFile. A declined
			// prompt leaves the existing file untouched.
			if (FileHelper.FileExists(filename) & promptForOverwrite)
			{
				var confirm = await InteractionService.ConfirmAsync(ServiceLoc.FileExists, null, ServiceLoc.Replace, ServiceLoc.Rename);
				if (!confirm) return false;
			}
			FileHelper.SaveFile(filename, serializable);
			return true;
		}

		/// <summary>
		/// This method opens a serialized object from a file synchronously.
		/// </summary>
		/// <typeparam name="T">The type of the object to be opened. The type must implement IDYMOXMLSerializable and have a default constructor</typeparam>
		/// <param name="filename">The file from which to open the object</param>
		/// <returns>The opened, serialized object</returns>
		public T OpenFile<T>(string filename) where T : IDYMOXMLSerializable, new()
		{
			return FileHelper.OpenFile<T>(filename);
		}

		/// <summary>
		/// This method opens a serialized object from a file with schema validation synchronously.
		/// </summary>
		/// <typeparam name="T">The type of the object to be opened. The type must implement IDYMOXMLSerializable and have a default constructor</typeparam>
		/// <param name="filename">The file from which to open the object</param>
		/// <param name="assembly">The assembly that contains the schema file</param>
		/// <param name="schemaPath">The host assembly's path to schema file folder</param>
		/// <param name="schemaNames">The location of the schema file</param>
		/// <returns>The opened, serialized object</returns>
		public T OpenFile<T>(string filename, Assembly assembly, string schemaPath, params string[] schemaNames) where T : IDYMOXMLSerializable, new()
		{
			return FileHelper.OpenFile<T>(filename, assembly, schemaPath, schemaNames);
		}

		/// <summary>
		/// Ensures valid file name after removing invalid characters or changing the size.
		/// </summary>
		/// <param name="filename">Evaluated file name.</param>
		/// <returns>Original file name if one is valid or modified one.</returns>
		public string RepairFilename(string filename)
		{
			// The extension is taken from the raw input, so its length is known before the name is
			// cut and it can be put back unchanged after truncation.
			string extension = FileHelper.GetExtension(filename);
			var result = filename;
			// Every character outside letters, digits, whitespace and the listed punctuation
			// becomes an underscore, so path separators, colons, quotes and wildcards never
			// survive into the name.
			result = Regex.Replace(result, @"[^\p{L}\p{N}\s-.!@#$%^&()_+=';`~\[\]{}]", @"_");
			// Names longer than 30 characters keep the extension and cut the base name. For
			// example, a 40-character name ending in ".dymo" keeps 25 base characters plus
			// ".dymo", giving 30.
			if (result.Length > MAX_FILENAME_LENGTH)
				result = FileHelper.GetFilenameWithoutExtension(result).Substring(0, MAX_FILENAME_LENGTH - extension.Length) + extension;

			return result;
		}
		/// <summary>
		/// Saves the specified stream to a temporary directory or file under a random name, and returns the new path.
		/// </summary>
		/// <param name="stream">The stream to save to a temp directory or file for later retrevial and deletion</param>
		/// <returns>The path of the temp file, or null if it could not be created</returns>
		public string SaveToTempPath(Stream stream)
		{
			return FileHelper.SaveToTempPath(stream);
		}

		/// <summary>
		/// This method obtains the path of a system temporary directory.
		/// </summary>
		/// <returns>The path of a system temporary directory.</returns>
		public string GetTempPath()
		{
			return FileHelper.GetTempPath();
		}

		/// <summary>
		/// This method combines paths
		/// </summary>
		public string Combine(params string[] paths)
		{
			return FileHelper.Combine(paths);
		}
		/// <summary>
		/// This method obtains the filename from a given path.
		/// </summary>
		/// <param name="filepath">The path of the given file</param>
		/// <returns>The filename of the given file</returns>
		public string GetFileName(string filepath)
		{
			return FileHelper.GetFilename(filepath);
		}

		public void CreateDirectory(string directory)
		{
			FileHelper.CreateDirectory(directory);
		}

		public string[] GetDirectories(string filepath)
		{
			return FileHelper.GetDirectories(filepath);
		}

		public string GetExtension(string filepath)
		{
			return FileHelper.GetExtension(filepath);
		}

		public bool DirectoryExists(string directory)
		{
			return FileHelper.DirectoryExists(directory);
		}
		public string GetFilenameWithoutExtension(string filepath)
		{
			return FileHelper.GetFilenameWithoutExtension(filepath);
		}
		#endregion

		#region Directory class equivalents
		public IList<string> DirectoryGetFiles(string directory, string filter = "*", bool recursive = false)
		{
			return FileHelper.DirectoryGetFiles(directory, filter, recursive);
		}
		#endregion

		string[] INVALID_CHARACTERS = new string[] { "<", ">", ":", "\"", "/", "\\", "|", "?", "*", "," };
	}
}
