/*
 * Defines the image library's constants, a generic XML list that turns favorite flags into list
 * entries, and LibraryFile, which loads the built-in library and manages user images on disk. The
 * XML list is read as head node, list node, then item nodes, and each item's PropertyChanged is
 * hooked to the list. When an item's IsFavorite changes, the list adds or removes a copy under the
 * Favorites category (CategoryId 0). It also keeps a placeholder entry while no favorites exist,
 * then re-raises the change as ItemPropertyChangedEventArgs. LibraryFile supplies the node names
 * and stores custom images as scaled, greyed .png files under CustomImagePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;
using DYMO.ImageLibrary.ImageHelper;
using DYMO.ImageLibrary.Resources;
using DYMO.ImageLibrary.ViewModel;
using DYMO.CALROREX.Runtime;

namespace DYMO.ImageLibrary.Model
{
    /// <summary>
    /// Shared names and paths: the property-name constants are compared against
    /// PropertyChangedEventArgs.PropertyName, and the node names drive XML reading.
    /// </summary>
    public static class LibraryConst
    {

        /// <summary>
        /// Pack URI prefix for resources in the DYMO.ImageLibrary assembly; LoadXML expects a full
        /// URI of this form, such as this prefix plus LibraryFile.
        /// </summary>
        public const string LibraryPath = @"pack://application:,,,/DYMO.ImageLibrary;component/Resources/";
        public const string LibraryFile = @"ImageLibrary.xml";
        public const string CategoryId = @"CategoryId";
        public const string CategoryName = @"CategoryName";
        public const string FileName = @"FileName";
        public const string IsFavorite = @"IsFavorite";
        public const string BuiltIn = @"BuiltIn";
        public const string Unicode = @"Unicode";
        public const string ImageFolderName = @"ClipArt";
        public const string FolderName = @"FolderName";
        public const string CatgSortBy = @"CatgSortBy";
        public const string HeaderNode = @"LibraryFile";
        public const string ListNode = @"ItemList";
        public const string ItemNode = @"Item";
        public const string SortBy = @"SortBy";
        /// <summary>
        /// Per-user folder under local application data; it ends in a backslash, so callers append
        /// file names directly with "{0}{1}".
        /// </summary>
        public static readonly string CustomImagePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
            + string.Format("\\{0}\\{1}\\", LocalizationResources.Categories.DYMO, "Images");

    }

    /// <summary>
    /// Observable list of T that reads and writes itself as XML and turns IsFavorite changes on its
    /// items into Favorites-category entries. Subclasses must implement IXmlFile, because the
    /// parameterless constructor casts this to IXmlFile to get the node names; without it the cast
    /// throws.
    /// </summary>
    [Serializable]
    public class XmlListBaseClass<T> : IXmlSerializable, INotifyPropertyChanged where T : IXmlSerializable, IXmlItem, new()
    {
        /// <summary>
        /// Pack URI that LoadXML reads, or the file path that WriteXml(string, string) last wrote.
        /// </summary>
        protected string path { get; set; }
        private string HeadNodeName;
        private string ListNodeName;
        private string ItemNodeName;
        private ResourceManager rm;
        
        

        /// <summary>
        /// The instance created by the last LoadXML; its item handlers raise events on it, and
        /// those events are forwarded from here.
        /// </summary>
        private XmlListBaseClass<T> _deserializedXmlList;

        public XmlListBaseClass(string Path)
            : this()
        {
            this.path = Path;
        }

        public XmlListBaseClass()
        {
            // Casts this to IXmlFile, so the node names come from the derived class's
            // implementation.
            HeadNodeName = ((IXmlFile)this).HeadNodeName;
            ListNodeName = ((IXmlFile)this).ListNodeName;
            ItemNodeName = ((IXmlFile)this).ItemNodeName;
            rm = new ResourceManager(typeof(LocalizationResources.Categories));
            categorizedList = new System.Collections.ObjectModel.ObservableCollection<T>();
        }

        private System.Collections.ObjectModel.ObservableCollection<T> _categorizedList;

        public System.Collections.ObjectModel.ObservableCollection<T> categorizedList
        {
            get
            {
                // Recreated on demand, so the getter never returns null even after the list is set
                // to null.
                if (_categorizedList == null)
                {
                    _categorizedList = new System.Collections.ObjectModel.ObservableCollection<T>();
                }
                return _categorizedList;
            }
            set { _categorizedList = value; }
        }

        /// <summary>
        /// Loads only while the list is empty, so repeated calls keep the current entries. On
        /// failure the error is traced and the list is left as it was.
        /// </summary>
        public void LoadXML()
        {
            try
            {
                if (categorizedList == null || categorizedList.Count < 1)
                {
                    using (Stream stream = Application.GetResourceStream(new Uri(path)).Stream)
                    {

                        var _d = new XmlDocument();
                        // With no resolver, the loaded document does not fetch external DTDs or
                        // entities.
                        _d.XmlResolver = null;
                        _d.Load(stream);
                        // XmlSerializer builds a new instance of the runtime type, which runs the
                        // constructors and then ReadXml, filling that instance's list.
                        var _serializer = new XmlSerializer(GetType());
                        var result = (XmlListBaseClass<T>)_serializer.Deserialize(new StringReader(_d.OuterXml));
                        // Subscribes to the new instance before dropping the old subscription, so
                        // only the latest deserialized list forwards events here.
                        result.PropertyChanged += this.deserializedXmlList_PropertyChanged;
                        if (this._deserializedXmlList != null)
                        {
                            this._deserializedXmlList.PropertyChanged -= deserializedXmlList_PropertyChanged;
                        }
                        this._deserializedXmlList = result;
                        // Adopts the deserialized instance's collection itself, so item events
                        // raised through that instance concern entries in this list.
                        this.categorizedList = _deserializedXmlList.categorizedList;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Unable to load Built in Image Library, use builtin: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
            }
        }

        /// <summary>
        /// Items were hooked to the deserialized instance in ReadXml, so their events arrive with
        /// it as sender. Swapping in this lets subscribers see the list they hold.
        /// </summary>
        void deserializedXmlList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == _deserializedXmlList)
            {
                sender = this;
            }
            // Safe without a null check because the event starts with an empty delegate.
            PropertyChanged.Invoke(sender, e);
        }
        /// <summary>
        /// Changes ListNodeName for this instance too, so a later ReadXml on it expects the new
        /// list node name. Any error is traced and not rethrown.
        /// </summary>
        public void WriteXml(string Path, string _ListNodeName)
        {
            this.path = Path;
            ListNodeName = _ListNodeName;
            try
            {
                XmlSerializer _WS = new XmlSerializer(GetType());
                TextWriter _TW = new StreamWriter(path);
                _WS.Serialize(_TW, this);
                _TW.Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Unable to write XML, use builtin: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
            }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects head node, list node, then consecutive item nodes. Each item is hooked to this
        /// list's handler before it is added.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement(HeadNodeName);
            reader.ReadStartElement(ListNodeName);
            while (reader.IsStartElement(ItemNodeName))
            {
                T item = new T();
                item.ReadXml(reader);
                if (item is INotifyPropertyChanged)
                    ((INotifyPropertyChanged)item).PropertyChanged += new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                categorizedList.Add(item);
                reader.ReadStartElement(ItemNodeName);
            }
            // Closes the list node only; the head node's end is left for the caller.
            reader.ReadEndElement();
        }

        /// <summary>
        /// The serializer writes the enclosing root element itself, so only the list node and items
        /// are written here.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ListNodeName);
            foreach (var item in categorizedList)
                item.WriteXml(writer);
            writer.WriteEndElement();
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Starts with an empty delegate so raising it never needs a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Change notice that also carries the item, since the sender of these events is the list
        /// rather than the item.
        /// </summary>
        public class ItemPropertyChangedEventArgs : PropertyChangedEventArgs
        {
            private readonly T _item;

            public ItemPropertyChangedEventArgs(T item, string propertyName)
                : base(propertyName)
            {
                _item = item;
            }

            public T Item
            {
                get
                {
                    return _item;
                }
            }
        }

        protected void OnItemPropertyChanged(T item, string propName)
        {
            // Notify attached handlers...     
            PropertyChanged(this,
                            new ItemPropertyChangedEventArgs(item, propName));
        }

        /// <summary>
        /// Handles every item property change and always re-raises it for subscribers. IsFavorite
        /// changes also add or remove Favorites entries. The (T)sender cast requires the sender to
        /// be a T.
        /// </summary>
        internal void XmlListBaseClass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = (T)sender;

            if (e.PropertyName == LibraryConst.IsFavorite)
            {
                // Acts only for items still in the list, so events from removed items only get
                // forwarded.
                if (categorizedList.Where(t => t.Equals(item)).Count() > 0 && item != null)
                {
                    object val = item.GetType().GetProperty(e.PropertyName).GetValue(item, null);

                    if (val != null && ((val is bool) && ((bool)val)))
                    {
                        // Counts placeholder entries (CategoryId 0, empty file and folder names).
                        int fcount = categorizedList.Cast<T>().Where(rObj => rObj.CategoryId == 0
                                        && rObj.FileName == ""
                                        && rObj.FolderName == ""
                                        ).Count();
                        // The placeholder is removed only when exactly one exists, before the
                        // first real favorite copy is added.
                        if (fcount == 1)
                        {
                            T _temp1 = categorizedList.Cast<T>().Where(rObj => rObj.CategoryId == 0
                                       && rObj.FileName == ""
                                       && rObj.FolderName == "").FirstOrDefault();
                            categorizedList.Remove(_temp1);
                        }
                        // The favorite copy gets the same handler, so unfavoriting the copy itself
                        // also comes back through here.
                        var favItem = (T)item.CloneToFavorite();
                        ((INotifyPropertyChanged)favItem).PropertyChanged += new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                        categorizedList.Add(favItem);
                    }
                    else
                    {
                        // Unfavoriting: finds the Favorites copy with the same file and folder
                        // names and unhooks it before removing it.
                        T _removedItem =
                            categorizedList.Cast<T>().Where(
                                rObj =>
                                rObj.CategoryName == "Favorites" && rObj.CategoryId == 0 &&
                                rObj.FileName == item.FileName && rObj.FolderName == item.FolderName).FirstOrDefault();
                        if (_removedItem != null)
                        {
                            ((INotifyPropertyChanged)_removedItem).PropertyChanged -= XmlListBaseClass_PropertyChanged;
                            categorizedList.Remove(_removedItem);
                        }

                        // When the changed item is itself a Favorites entry, matching entries get
                        // IsFavorite cleared as well.
                        if (item.CategoryId == 0)
                        {
                            var _favItem =
                                categorizedList.Cast<T>().Where(
                                    rObj =>
                                    rObj.CategoryId == item.CategoryId &&
                                    rObj.CategoryName == GetCategoryNameFromFolder(item.FolderName) &&
                                    rObj.FileName == item.FileName);
                            // The callback detaches the handler while clearing IsFavorite and
                            // reattaches it afterwards, so that change does not re-enter this
                            // handler.
                            _favItem.Update(rObj =>
                            {
                                ((INotifyPropertyChanged)rObj).PropertyChanged -= XmlListBaseClass_PropertyChanged;
                                rObj.IsFavorite = false;
                                ((INotifyPropertyChanged)rObj).PropertyChanged += XmlListBaseClass_PropertyChanged;
                            });
                        }

                        // When no Favorites entries remain, DefaultToFavorite adds a placeholder
                        // that stands in for the empty category. It is added without a handler.
                        int fcount = categorizedList.Cast<T>().Where(rObj => rObj.CategoryName == "Favorites" 
                                        && rObj.CategoryId == 0
                                        ).Count();

                        if (fcount < 1)
                        {
                            T tempitem = (T)item.DefaultToFavorite();
                            categorizedList.Add(tempitem);
                        }
                    }
                }
            }
            // Proxy the notification to our subscribers...
            OnItemPropertyChanged(item, e.PropertyName);
        }

        /// <summary>
        /// A folder name containing "_" is treated as a resource key and looked up for the current
        /// UI culture; other names come back unchanged. For example "Animals" is returned as is,
        /// while "A_B" becomes its localized string, or null if the resources lack that key.
        /// </summary>
        internal string GetCategoryNameFromFolder(string fName)
        {
            var res = fName;
            if (res.Contains("_"))
            {
                res = rm.GetString(fName, CultureInfo.CurrentUICulture);
            }
            return res;
        }

        
        #endregion
    }

    /// <summary>
    /// The image library list with fixed node names. It adds custom-image handling on disk under
    /// LibraryConst.CustomImagePath.
    /// </summary>
    public class LibraryFile
        : XmlListBaseClass<Item>, IXmlFile
    {

        public LibraryFile()
        {
        }

        public LibraryFile(string Path)
            : base(Path)
        {
        }


        private static LibraryFile _instanceProperty;
        
        /// <summary>
        /// Created on first access without a path, so the path must be set (setPath) before LoadXML
        /// can read the resource.
        /// </summary>
        public static LibraryFile Instance
        {
            get 
            {
                if (_instanceProperty == null)
                {
                    _instanceProperty = new LibraryFile();
                }
                return _instanceProperty;
            }
        }

        #region IXmlFile Members

        public string HeadNodeName
        {
            get { return LibraryConst.HeaderNode; }
        }

        public string ListNodeName
        {
            get { return LibraryConst.ListNode; }
        }

        public string ItemNodeName
        {
            get { return LibraryConst.ItemNode; }
        }

        #endregion

        /// <summary>
        /// Upper bound applied to both width and height when scaling added images.
        /// </summary>
        private const int MAX_IMAGE_DIMENSION = 1000;

        /// <summary>
        /// Marks only non-Favorites entries (CategoryId not 0) whose FileName matches, ignoring
        /// case. Setting IsFavorite triggers the handler, which adds each Favorites copy.
        /// </summary>
        public void MarkImagesAsFavorites(IEnumerable<string> fileNamesWithoutPath)
        {
            var favIcons = categorizedList.Where(item => item.CategoryId != 0 
                                                                    && fileNamesWithoutPath.Contains(
                                                                           item.FileName,
                                                                           StringComparer.CurrentCultureIgnoreCase)).ToList();
            foreach (var item in favIcons)
            {
               item.IsFavorite = true;
            }
        }



        /// <summary>
        /// Lists the top-level files in the custom folder except .db files, and returns an empty
        /// collection when the folder does not exist.
        /// </summary>
        public ICollection<FileType> GetCustomImages()
        {
            ICollection<FileType> images = null;
            if (Directory.Exists(LibraryConst.CustomImagePath))
            {
                images = new DirectoryType(LibraryConst.CustomImagePath).TopLevelFiles.Where(p => !p.FileExtension.Equals(".db",StringComparison.CurrentCultureIgnoreCase)).ToList();    
            }

            if (images == null)
            {
                return new System.Collections.ObjectModel.Collection<FileType>();
            }

            return images;

        }

        /// <summary>
        /// Rebuilds the custom entries: all entries with BuiltIn false are removed, then one entry
        /// is added per file in the custom folder.
        /// </summary>
        public void FillCustomImages()
        {
            // retrieve the current custom images....
            var customItems =
                	categorizedList.Where(i => !i.BuiltIn).ToList();

            // remove the current custom images from the LibraryFile...
            foreach (var item in customItems)
            {
                categorizedList.Remove(item);
            }


            // get the current custom images...
            var customImages = this.GetCustomImages();

            Item newItem;
            // refill the custom images...
            foreach (var customImage in customImages)
            {
                newItem = new Item(ImageCategory.Custom, "Custom", false, false, 0xEFBE, customImage.FileNameNoPath, customImage.FileName,
                  12);

                // Hooked so that favoriting a custom image creates Favorites copies like built-in
                // items do.
                newItem.PropertyChanged += XmlListBaseClass_PropertyChanged;

                categorizedList.Add(newItem);
                
            }
        }

        /// <summary>
        /// Turns a picture file into a custom image: it is scaled to fit 1000x1000, greyed, and
        /// saved under the source's name with a .png extension. Failures are swallowed, so the
        /// caller gets no signal when nothing was saved.
        /// </summary>
        public void AddCustomImage(string FilePath)
        {
            string customImagesFullPath = LibraryConst.CustomImagePath;
            if (!Directory.Exists(customImagesFullPath))
            {
                Directory.CreateDirectory(customImagesFullPath);
            }

            try
            {
                // save the bitmap....
                customImagesFullPath = string.Format(@"{0}{1}", LibraryConst.CustomImagePath, Path.GetFileNameWithoutExtension(FilePath) + ".png");

                // A temporary copy named "Temp_" plus the source file name is made in the custom
                // folder and deleted once the conversion ends.
                string path = string.Format(@"{0}{1}", LibraryConst.CustomImagePath,  "Temp_" + Path.GetFileName(FilePath));

                System.Drawing.Bitmap bitmp = new System.Drawing.Bitmap(FilePath);
                try
                {
                    // Deletes any earlier image of the same name, so the new one replaces it.
                    if (File.Exists(customImagesFullPath)) { File.Delete(customImagesFullPath); }

                    File.Copy(FilePath, path, true);

                    // Result after scaling: a 3000x1500 source becomes 1000x500.
                    bitmp = this.ScaleSizeToFit(bitmp, new System.Drawing.Size(MAX_IMAGE_DIMENSION, MAX_IMAGE_DIMENSION));
                    // MakeGrayscale yields black pixels whose alpha is 255 minus the weighted grey
                    // value, so a white pixel (grey 255) becomes fully transparent and a black one
                    // fully opaque.
                    System.Drawing.Bitmap convertedImage = BlackAndWhiteConverter.MakeGrayscale(bitmp);
                    BlackAndWhiteConverter.SaveConvertToBlackAndWhite(convertedImage, customImagesFullPath);
                    
                    bitmp.Dispose();
                    convertedImage.Dispose();

                    File.Delete(path);               
                }
                catch (UnauthorizedAccessException)
                {
  
                }
            }
            catch (Exception)
            {
            }
        }

        public void DeleteCustomImage(IEnumerable<FileType> selectedFiles)
        {
            // A file that cannot be deleted because of an I/O or access error is skipped, and the
            // remaining files are still processed.
            foreach (FileType customFile in selectedFiles)
            {
                try
                {
                    File.Delete(customFile.FileName);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// Creates the custom folder if needed, so the returned path always exists at return time.
        /// </summary>
        public string GetCustomImageLocation()
        {
            if ( !Directory.Exists(LibraryConst.CustomImagePath))
            {
                Directory.CreateDirectory(LibraryConst.CustomImagePath);
            }
            return LibraryConst.CustomImagePath;
        }

        public void setPath(string strPath)
        {
            this.path = strPath;
        } 


        /// <summary>
        /// Scales by whichever side overshoots more relative to maxSize and keeps the aspect ratio;
        /// images smaller than the bound are enlarged too. For 2000x500 into 1000x1000 the ratios
        /// are 2.0 and 0.5, giving 1000x250; 200x100 gives 1000x500.
        /// </summary>
        private System.Drawing.Bitmap ScaleSizeToFit(System.Drawing.Bitmap bitmap, System.Drawing.Size maxSize)
        {
            System.Drawing.Size size;

            if (((double)bitmap.Width / maxSize.Width) > ((double)bitmap.Height / maxSize.Height))
            {
                // Integer division truncates the derived side, for example 333*1000/999 gives 333.
                size = new System.Drawing.Size(maxSize.Width, (bitmap.Height * maxSize.Width / bitmap.Width));
            }
            else
            {
                size = new System.Drawing.Size((bitmap.Width * maxSize.Height / bitmap.Height), maxSize.Height);
            }

            return new System.Drawing.Bitmap(bitmap, size);
        }
    }
}
