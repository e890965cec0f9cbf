/*
 * Stores the user's Favorites items in a file in per-user, per-assembly isolated storage and reads
 * them back. StoreFavorites writes each qualifying Item as its own serialized text, joined into
 * one file. GetFromFavorites splits that text on the XML declaration and deserializes each piece,
 * so the two methods must keep this format in step.
 */
namespace DYMO.ImageLibrary.ImageHelper
{
    using System;
    using System.IO.IsolatedStorage;
    using System.IO;
    using DYMO.ImageLibrary.Model;
    using DYMO.Common;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    public static class SaveToFavorite
    {
        /// <summary>
        /// The write and the read both use this one file name.
        /// </summary>
        private static string FILENAME = "SaveAsFavorite.xml";
        public static void StoreFavorites(ObservableCollection<Item> newItemList)
        {
            // Get Isolated Storage file for user and assembly
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);

            // Create a StreamWriter to write data to a file in isolated storage.
            StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(FILENAME, FileMode.Create, isoStore));
            // Because FileMode.Create truncates the file, every call replaces the whole file, and
            // an empty list leaves an empty file.
            String dataToSave = "";
             
            try
            {
                // Keeps only Favorites items with CategoryId 0. Requiring non-empty names leaves
                // out the placeholder that DefaultToFavorite creates.
                ObservableCollection<Item> _collection = new ObservableCollection<Item>((from i in newItemList
                                                                 where i.CategoryName == "Favorites" && i.CategoryId == 0 && i.FileName != "" && i.FolderName != ""
                                                                 select i).ToList<Item>());
                foreach (var item in _collection)
                {
                    // GetFromFavorites splits the joined text on "<?xml", so each item's
                    // serialized text must begin with an XML declaration.
                    dataToSave += XMLSerializationHelpers.SerializeToString(item);
                }
                writer.Write(dataToSave);
            }
            finally
            {
                // Close the writer
                writer.Flush();
                writer.Close();
            }
        }

        public static ObservableCollection<Item> GetFromFavorites()
        {
            ObservableCollection<Item> rvalue = null;

            IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
            IsolatedStorageFileStream istream = null;

            try
            {
                String path = isoStore.GetType().GetField("m_RootDir", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(isoStore).ToString();

                // OpenOrCreate creates an empty file on first use, and an empty file yields an
                // empty collection.
                istream = new IsolatedStorageFileStream(FILENAME, FileMode.OpenOrCreate, isoStore);
                StreamReader reader = new StreamReader(istream);
                rvalue = new ObservableCollection<Item>();
                // StoreFavorites wrote one serialized document per item, each wrapping the Item
                // element that Item.ReadXml reads.
                foreach (String itemXml in reader.ReadToEnd().Split(new[] { "<?xml" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Split removed the "<?xml" prefix from each piece, so it is put back before
                    // parsing.
                    System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(new StringReader("<?xml" + itemXml));
                    xmlReader.MoveToContent();
                    xmlReader.ReadToDescendant(LibraryConst.ItemNode);
                    rvalue.Add(XMLSerializationHelpers.Deserialize<Item>(xmlReader));
                }
            }
            catch(InvalidOperationException)
            { }
            finally
            { 
                // Close the stream
                if (istream != null)
                    istream.Close();
            }

            return rvalue;
        }
    }
}
