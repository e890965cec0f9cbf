/*
 * Keeps favorite items in a per-user, per-assembly isolated-storage file. StoreFavorites writes
 * the favorites, and GetFromFavorites opens that same file to read it back. The two methods share
 * only FILENAME and the User|Assembly store scope, so both must keep using the same name and scope
 * to reach the same file.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Media.Effects;
using DYMO.ImageLibrary.Model;
using DYMO.Common;

namespace DYMO.ImageLibrary.ImageHelper
{
    public static class SaveToFavorite
    {
        /// <summary>
        /// The file name both methods use; a different name or store scope in either method points
        /// them at different files.
        /// </summary>
        static string FILENAME = "SaveAsFavorite.xml";
        public static void StoreFavorites(ObservableCollection<Item> newItemList)
        {
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User |
                                                   IsolatedStorageScope.Assembly, null, null);
            // FileMode.Create truncates any existing file, so each call replaces the stored
            // favorites with the current set.
            var isoStream = new StreamWriter(new IsolatedStorageFileStream(FILENAME, FileMode.Create, isoStore));
            var convertedItemsString = "";
            try
            {
                // Keeps only entries in the "Favorites" category with CategoryId 0 and non-empty
                // file and folder names, which leaves out the placeholder entry that the library
                // list holds when it has no favorites.
                var convertedList = newItemList.Where(i => i.CategoryName == "Favorites" && i.CategoryId == 0 && i.FileName != "" && i.FolderName != "").ToList();
                foreach (var convertItem in convertedList)
                {
                    // Each item's serialized string is appended with no separator added here.
                    convertedItemsString += convertItem.SerializeToString();
                }
                isoStream.Write(convertedItemsString);
            }
            finally
            {
                // Flushing and closing happen in finally, so the isolated-storage file is released
                // even if serialization throws partway.
                isoStream.Flush();
                isoStream.Close();
            }


        }
        public static ObservableCollection<Item> GetFromFavorites()
        {
            ObservableCollection<Item> items = null;
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User |
                                                   IsolatedStorageScope.Assembly, null, null);
            IsolatedStorageFileStream isoStream = null;
            try
            {
                try
                {
                    string dir = isoStore.GetType().GetField("m_RootDir", BindingFlags.NonPublic
                                | BindingFlags.Instance).GetValue(isoStore).ToString();

                    // OpenOrCreate lets the first read succeed when nothing has been stored yet,
                    // creating an empty file.
                    isoStream = new IsolatedStorageFileStream(FILENAME, FileMode.OpenOrCreate, isoStore);
                    StreamReader isoStreamReader = new StreamReader(isoStream);
                    while (!isoStreamReader.EndOfStream)
                    {
                        var convertedItemsString = isoStreamReader.ReadLine();
                    }
                    isoStream.Deserialize<Item>();
                }
                catch (InvalidOperationException)
                {
                }
            }
            finally
            {
                // isoStream stays null when opening failed before the stream was created, so only
                // an opened stream is closed.
                if (isoStream != null)
                    isoStream.Close();
            }
            return items;
        }
    }
}
