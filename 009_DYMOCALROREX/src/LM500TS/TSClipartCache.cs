/*
 * Keeps a saved mapping from filenames to clipart names. The mapping is loaded from a binary file
 * under the user's local application data folder when the object is built, and the whole file is
 * rewritten after each add or remove that changes it. Lookups by filename use the dictionary key,
 * while lookups by clipart name scan the values. The file holds an Int32 count followed by key and
 * value string pairs, so loadFromDisk must read in exactly the order Save writes. A file that
 * cannot be read leaves the cache empty instead of failing construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DYMO.CALROREX.LM500TS
{
    public class TSClipartCache
    {
        private Dictionary<string, string> _dictionary;

        // TS cache file
        private string _cacheFilePath;
        /// <summary>
        /// The path is built on first access by joining LocalApplicationData, the subfolder and the
        /// file name, and is then reused.
        /// </summary>
        private string CacheFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(_cacheFilePath))
                {
                    _cacheFilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "DYMO\\CALROREX8");
                    _cacheFilePath = System.IO.Path.Combine(_cacheFilePath, TS_CLIPART_CACHE_FILE);
                }

                return _cacheFilePath;
            }
        }
        private readonly string TS_CLIPART_CACHE_FILE = "TSClipartCache.cache";

        public TSClipartCache()
        {
            if (File.Exists(CacheFilePath))
            {
                try
                {
                    // Any read error discards the whole file, including a duplicate key making
                    // dict.Add throw. The next Save then overwrites the file with whatever is in
                    // memory.
                    _dictionary = loadFromDisk();
                }
                catch (Exception)
                {
                    // cache file is corrupt and cant be read
                }
            }

            if (_dictionary == null)
            {
                _dictionary = new Dictionary<string, string>();
            }
        }

        private Dictionary<string, string> loadFromDisk()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            using (FileStream fs = new FileStream(CacheFilePath, FileMode.Open))
            {
                BinaryReader reader = new BinaryReader(fs);

                // Each ReadString reads a length-prefixed string, matching the format
                // BinaryWriter.Write(string) produces in Save.
                int arrayLength = reader.ReadInt32();
                for (int i = 0; i < arrayLength; i++)
                {
                    string key = reader.ReadString();
                    string val = reader.ReadString();
                    dict.Add(key, val);
                }
                fs.Close();
            }

            return dict;
        }


        public string GetCachedGuidName(string filename)
        {
            string cachedFilename = null;
            if (_dictionary.ContainsKey(filename))
            {
                cachedFilename = _dictionary[filename];
            }

            return cachedFilename;
        }

        public bool ContainsFilename(string filename)
        {
            return _dictionary.ContainsKey(filename);
        }

        /// <summary>
        /// An existing filename is never overwritten; this returns false and skips the disk write.
        /// </summary>
        public bool AddToCache(string filename, string clipartName)
        {
            bool result = false;
            if (!_dictionary.ContainsKey(filename))
            {
                _dictionary.Add(filename, clipartName);
                Save();          
                result = true;
            }

            return result;
        }

        public bool RemoveFromCache(string filename)
        {
            bool result = false;
            if (_dictionary.ContainsKey(filename))
            {
                _dictionary.Remove(filename);
                Save();
                result = true;
            }

            return result;
        }

        public string GetFilenameFromGuidName(string guidName)
        {
            string filename = null;
            if (_dictionary.ContainsValue(guidName))
            {
                // Clipart names need not be unique, so with duplicates the key returned is
                // whichever comes first in dictionary enumeration.
                filename = _dictionary.Where(x => x.Value.Equals(guidName)).First().Key;
            }

            return filename;
        }

        public bool RemoveFromGuidName(string guidName)
        {
            bool result = false;
            if (_dictionary.ContainsValue(guidName))
            {
                // Only one matching entry is removed even if several filenames share this clipart
                // name.
                string filename = _dictionary.Where(x => x.Value.Equals(guidName)).First().Key;       
                _dictionary.Remove(filename);
                Save();
                result = true;
            }

            return result;
        }

        public void Save()
        {
            // FileMode.Create truncates any existing file. Exceptions here are not caught, so
            // callers see them after the dictionary has already changed.
            using (FileStream fs = new FileStream(CacheFilePath, FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(fs);

                writer.Write(_dictionary.Count);
                foreach (KeyValuePair<string, string> pair in _dictionary)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
                writer.Flush();
                fs.Close();
            }
        }
    }
}
