/*
 * Resolves a requested label file name to a .label file in a "Compatibility Labels" subfolder of
 * the given folder, using names and aliases read from filemap.xml. The constructor runs
 * Initialize, which creates the folder and, when filemap.xml is absent, writes out the assembly's
 * manifest resources before the map is parsed. ReadMappingFile fills a table from file names and
 * aliases to target names. GetMappedFileName reads that table and the enabled flag, both set
 * during construction.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.XPath;
using System.Xml;
using System.Collections;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
	internal class CALROREX7FileMapping
	{
        private const string ctLabelsFolder = "Compatibility Labels";
        private const string ctMapFileName = "filemap.xml";
        private string _labelFilesFolder = string.Empty;
		/// <summary>
		/// Keys are entry file names and their aliases; each value is the entry's file name without
		/// extension, which GetMappedFileName turns into a .label path.
		/// </summary>
		private Hashtable _mappedNames;
		/// <summary>
		/// Stays true unless the root MapEntries element has Enabled equal to "false" after
		/// trimming and lower-casing; when false the table is left empty and every lookup returns
		/// an empty string.
		/// </summary>
		private bool _enableMapping = true;

		public CALROREX7FileMapping(string labelFilesFolder)
		{
            _labelFilesFolder = Path.Combine(labelFilesFolder,ctLabelsFolder);
            Initialize();
		}

        private void CopyResourceFiles()
        {
            Assembly thisAssembly = Assembly.GetAssembly(typeof( CALROREX7FileMapping));
            // Resource names carry underscores where the folder name has spaces, so the prefix is
            // built the same way; a resource named with this prefix followed by "filemap.xml" is
            // written as filemap.xml.
            string ResourcePrefix = (typeof(CALROREX7FileMapping).Namespace + ".Compatibility Labels.").Replace(' ','_');
            foreach (String iResourceName in thisAssembly.GetManifestResourceNames())
            {
                using (Stream iStream = thisAssembly.GetManifestResourceStream(iResourceName))
                {
                    string resourceFileName = Path.Combine(_labelFilesFolder, iResourceName.Replace(ResourcePrefix, ""));
                    // Files that already exist are left untouched; only missing ones are written.
                    if (!File.Exists(resourceFileName))
                    {
                        byte[] buff = new byte[iStream.Length];
                        int count = (int)iStream.Length;
                        int readCount=0;
                        int byteCount;
                        // Read may return fewer bytes than asked, so reading repeats until the
                        // whole length is in the buffer or Read returns 0.
                        while (count > 0)
                        {
                            byteCount = iStream.Read(buff, readCount, count);
                            if (byteCount == 0)
                            { break; }
                            readCount += byteCount;
                            count -= byteCount;
                        }
                        using (FileStream iFs = new FileStream(resourceFileName, FileMode.OpenOrCreate))
                        {
                            iFs.Write(buff, 0, (int)iStream.Length);
                        }
                    }
                    
                }
            }
 
        }

		private void ReadMappingFile(string filePath)
		{
			if (_mappedNames == null)
			{
				_mappedNames = new Hashtable();
			}
			// Clearing makes each call replace, rather than add to, earlier entries.
			_mappedNames.Clear();

            XPathDocument iPathDoc;
            XmlReaderSettings iSettings = new XmlReaderSettings();
            // DTDs are skipped and no resolver is set, so no external resources are fetched while
            // the map is parsed.
            iSettings.DtdProcessing = DtdProcessing.Ignore;
            iSettings.XmlResolver = null;
            using (XmlReader iReader = XmlReader.Create(filePath, iSettings))
            {
                iPathDoc = new XPathDocument(iReader);
            }
			XPathNavigator iPathNavigator = iPathDoc.CreateNavigator();
			if (iPathNavigator != null)
			{
				// The path is relative to the document root, so only a root element named
				// MapEntries matches; a missing Enabled attribute reads as "" and leaves mapping
				// on.
				XPathNodeIterator iXpathNodeIterator = iPathNavigator.Select("MapEntries");
				if (iXpathNodeIterator.MoveNext())
				{
					_enableMapping =  iXpathNodeIterator.Current.GetAttribute("Enabled","").Trim().ToLower() != "false"; 
				}
				if (_enableMapping)
				{
					iXpathNodeIterator = iPathNavigator.Select("MapEntries/MapEntry");
					while (iXpathNodeIterator.MoveNext())
					{
						string iLabelName = iXpathNodeIterator.Current.GetAttribute("FileName","");
						// An entry's own file name maps to itself; a repeated file name keeps its
						// first value.
						if (!_mappedNames.ContainsKey(iLabelName ) )
						{
							_mappedNames.Add(iLabelName,iLabelName);
						}
						// Finds alias elements at any depth under the entry, not only direct
						// children.
						XPathNodeIterator iXPathNodes =  iXpathNodeIterator.Current.SelectDescendants(XPathNodeType.Element,false);
						while (iXPathNodes.MoveNext())
						{
							if (iXPathNodes.Current.Name == "alias")
							{
								string iAlias = iXPathNodes.Current.Value;
								// Empty aliases are skipped, and a name that is already a key,
								// either a file name or an earlier alias, keeps its first target.
								if (!string.IsNullOrEmpty(iAlias) && !_mappedNames.Contains(iAlias))
								{
									_mappedNames.Add(iAlias,iLabelName);
								}
							}
						}
					}
				}

			}

		}

		/// <summary>
		/// The folder has to exist before resources are written into it, and resources are only
		/// written when filemap.xml is missing, so deleted label files are not restored while the
		/// map remains.
		/// </summary>
		protected void Initialize()
		{
            if (!Directory.Exists(_labelFilesFolder))
            {
                Directory.CreateDirectory(_labelFilesFolder);
            }
            string mapFileName = Path.Combine(_labelFilesFolder, ctMapFileName);
            if (!File.Exists(mapFileName))
            {
                CopyResourceFiles();
            }
			ReadMappingFile(mapFileName);
            
		}
		
		/// <summary>
		/// Directory and extension are ignored: for "C:\x\Addr.lwl" with an alias "Addr" under an
		/// entry whose FileName is "Address", the result is the labels folder combined with
		/// "Address.label"; unknown names, or an entry with an empty FileName, give an empty
		/// string.
		/// </summary>
		public string GetMappedFileName(string fileName)
		{
			if (_enableMapping)
			{
				string iMappedName = string.Empty;
				string iSourceFileName = Path.GetFileNameWithoutExtension(fileName);
				if (_mappedNames.Contains(iSourceFileName ))
				{
					iMappedName = (string)_mappedNames[iSourceFileName];
				}
				if (!string.IsNullOrEmpty(iMappedName))
				{
                    return Path.Combine(_labelFilesFolder, iMappedName + ".label");
				}
			}
			return string.Empty;
		}
	}
}
