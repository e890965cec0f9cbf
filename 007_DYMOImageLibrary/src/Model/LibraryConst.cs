/*
 * Models the image library: constants for resource locations and XML names, a generic XML-backed
 * item list, the LibraryFile list, and the Item entry. The generic list loads itself from a pack
 * resource through XmlSerializer and its own IXmlSerializable methods, and it subscribes to each
 * item's PropertyChanged. When an item's IsFavorite flag changes, the list adds or removes a copy
 * in the Favorites category (CategoryId 0). A placeholder item with empty names keeps that
 * category from ever being empty. LibraryFile adds the user's own images from a per-user folder,
 * and those images are grayscaled on import.
 */
namespace DYMO.ImageLibrary.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Resources;
    using DYMO.Common;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Media;
    using System.Drawing;
    using DYMO.ImageLibrary.ImageHelper;

    public static class LibraryConst
    {
        /// <summary>
        /// Pack URI base for resources built into the library's own assembly. Item.FilePath and the
        /// warning image path are formed by appending to it.
        /// </summary>
        public const string LibraryPath = "pack://application:,,,/DYMO.ImageLibrary;component/Resources/";
        public const string LibraryFile = "ImageLibrary.xml";

        public const string CategoryId = "CategoryId";
        public const string CategoryName = "CategoryName";
        public const string FileName = "FileName";
        public const string IsFavorite = "IsFavorite";
        public const string BuiltIn = "BuiltIn";
        public const string Unicode = "Unicode";
        public const string ImageFolderName = "ClipArt";
        public const string FolderName = "FolderName";
        public const string CatgSortBy = "CatgSortBy";
        public const string HeaderNode = "LibraryFile";
        public const string ListNode = "ItemList";
        public const string ItemNode = "Item";
        public const string SortBy = "SortBy";

        /// <summary>
        /// Built once, when the type is initialized, from LocalApplicationData, a localized folder
        /// name and Images. It ends in a backslash so that file names can be appended directly, as
        /// AddCustomImage and Item.FilePath do.
        /// </summary>
        public static readonly string CustomImagePath = String.Format(@"{0}\{1}\{2}\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DYMO.ImageLibrary.Resources.LocalizationResources.Categories.DYMO, "Images");
    }

    [Serializable]
    public class XmlListBaseClass<T> : IXmlSerializable where T : IXmlSerializable, IXmlItem, new()
    {
        #region string for serialize
        private string HeadNodeName;
        private string ListNodeName;
        private string ItemNodeName;
        private ResourceManager rm;
        #endregion

        #region properties
        private ObservableCollection<T> _categorizedList;
        /// <summary>
        /// Never returns null: reading it after it was set to null creates a fresh empty
        /// collection.
        /// </summary>
        public ObservableCollection<T> categorizedList
        {
            get
            {
                if (_categorizedList == null)
                {
                    _categorizedList = new ObservableCollection<T>();
                }

                return _categorizedList;
            }

            set
            {
                _categorizedList = value;
            }
        }

        /// <summary>
        /// Pack URI that LoadXML reads. It is set by the Path constructor, by LibraryFile.setPath
        /// or by the two-argument WriteXml.
        /// </summary>
        protected string path { get; set; }
        #endregion

        #region ctors

        public XmlListBaseClass(string Path)
            : this()
        {
            path = Path;
        }

        /// <summary>
        /// XmlSerializer calls this constructor when it deserializes. The node names are read
        /// through IXmlFile, so a subclass must implement IXmlFile or the cast throws
        /// InvalidCastException.
        /// </summary>
        public XmlListBaseClass()
        {
            HeadNodeName = ((IXmlFile)this).HeadNodeName;
            ListNodeName = ((IXmlFile)this).ListNodeName;
            ItemNodeName = ((IXmlFile)this).ItemNodeName;
            // Source of the localized category names used by GetCategoryNameFromFolder.
            rm = new ResourceManager(typeof(DYMO.ImageLibrary.Resources.LocalizationResources.Categories));
            this.categorizedList = new ObservableCollection<T>();
        }
        #endregion

        public void LoadXML()
        {
            try
            {
                // load only if collection is empty
                if (this.categorizedList == null || this.categorizedList.Count < 1)
                {
                    // path is treated as an absolute pack URI. If no path is set, new Uri throws,
                    // and like every other load failure this is only traced, leaving the list
                    // empty.
                    using (Stream FileStream = System.Windows.Application.GetResourceStream(new Uri(path)).Stream)
                    {
                        XmlDocument XMLDoc = new XmlDocument();
                        // With no resolver set, a DTD or external entity that the resource names
                        // is not fetched.
                        XMLDoc.XmlResolver = null;
                        XMLDoc.Load(FileStream);

                        // XmlSerializer builds a new instance of the runtime type, whose ReadXml
                        // fills its own list, and only that list is kept. The items' handlers
                        // belong to that other instance, but its list is the same collection
                        // object now held here, so favorite changes still edit this list for as
                        // long as the collection is not replaced.
                        System.Xml.Serialization.XmlSerializer ObjSerialize = new System.Xml.Serialization.XmlSerializer(this.GetType());

                        this.categorizedList = ((XmlListBaseClass<T>)ObjSerialize.Deserialize(new StringReader(XMLDoc.OuterXml))).categorizedList;
                    }
                }
            }
            catch(Exception exp)
            {
                Trace.TraceError("Unable to load Built in Image Library, use builtin: {0}", DYMO.CALROREX.Runtime.ExceptionUtils.GetExceptionTraceInfo(exp));
            }
        }

        /// <summary>
        /// Any failure is traced, not thrown. For LibraryFile, XmlSerializer names the root element
        /// after the type, which matches HeaderNode, so ReadXml can read the file back. The new
        /// list element name is remembered on this instance, so ReadXml on it expects the same
        /// name.
        /// </summary>
        public void WriteXml(string Path, string _ListNodeName)
        {
            path = Path;
            ListNodeName = _ListNodeName;

            try
            {
                System.Xml.Serialization.XmlSerializer ObjSerialize = new System.Xml.Serialization.XmlSerializer(this.GetType());
                TextWriter Write = new StreamWriter(path);
                ObjSerialize.Serialize(Write, this);
                Write.Close();
            }
            catch (Exception exp)
            {
                Trace.TraceError("Unable to write XML, use builtin: {0}", DYMO.CALROREX.Runtime.ExceptionUtils.GetExceptionTraceInfo(exp));
            }
        }

        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the head start tag, then the list start tag, then item elements until the first
        /// element that is not an item.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {

            reader.ReadStartElement(HeadNodeName);
            reader.ReadStartElement(ListNodeName);

            while (reader.IsStartElement(ItemNodeName))
            {
                // For a reference type default(T) is null, so a new T is created, and T's own
                // ReadXml fills it.
                T item = default(T) == null ? new T() : default(T);

                item.ReadXml(reader);
                // With this subscription, later IsFavorite changes reach
                // XmlListBaseClass_PropertyChanged.
                if (item is INotifyPropertyChanged)
                { 
                    ((INotifyPropertyChanged)item).PropertyChanged += new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                }
                this.categorizedList.Add(item);
                // Item.ReadXml leaves the reader on an attribute. ReadStartElement moves back to
                // the owning element and, because Item.WriteXml writes empty elements, steps past
                // it to the next sibling.
                reader.ReadStartElement(ItemNodeName);
            }

            // Closes the list element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the list element and its items, since XmlSerializer has already written the
        /// root element around them.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ListNodeName);
            foreach (T item in this.categorizedList)
            {
                item.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Setting the flag adds a Favorites clone, while clearing it removes the clone and clears
        /// the flag on the original item. Whenever Favorites would otherwise be empty, a
        /// placeholder item stands in. Events from items that are not in this list are ignored.
        /// </summary>
        internal void XmlListBaseClass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == LibraryConst.IsFavorite)
            {
                T item = (T)sender;
                if (this.categorizedList.Where(rObj => rObj.Equals(item)).Count() > 0 && item != null)
                {
                    // The value is read by reflection from the property named in the event, which
                    // here is IsFavorite.
                    object isFavorite = item.GetType().GetProperty(e.PropertyName).GetValue(item, null);
                    if (isFavorite != null && isFavorite is bool && (bool)isFavorite == true)
                    {
                        #region check the configured image
                        // The placeholder has CategoryId 0 and an empty FileName and FolderName.
                        // It is removed only when exactly one exists, which is the case when the
                        // first real favorite arrives.
                        int _defaultcount = this.categorizedList.Where(rObj => rObj.CategoryId == 0 && rObj.FileName == "" && rObj.FolderName == "").Count();
                        if (_defaultcount == 1)
                        {
                            //remove the configured image
                            T _defaultToRemove = this.categorizedList.Where(rObj => rObj.CategoryId == 0 && rObj.FileName == "" && rObj.FolderName == "").FirstOrDefault();
                            this.categorizedList.Remove(_defaultToRemove);
                        }
                        #endregion

                        //clone an item and add to Favourites category
                        T _item = (T)((IXmlItem)item).CloneToFavorite();
                        ((INotifyPropertyChanged)_item).PropertyChanged += new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                        // The clone's IsFavorite was set in its initializer before this handler
                        // was attached, so adding it raises no nested favorite event.
                        this.categorizedList.Add(_item);
                    }
                    else
                    {
                        //remove the same item with Favourites category
                        T items = this.categorizedList.Where(rObj => rObj.CategoryName == "Favorites" &&
                                                                                                        rObj.CategoryId == 0 &&
                                                                                                        rObj.FileName == item.FileName &&
                                                                                                         rObj.FolderName == item.FolderName).FirstOrDefault();
                        // Matches a Favorites item with the same file and folder; when the clone
                        // itself was unflagged, this match can be the clone. Its handler is
                        // detached before removal.
                        if (items != null)
                        {
                            ((INotifyPropertyChanged)items).PropertyChanged -= new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                            this.categorizedList.Remove(items);
                        }

                        // CategoryId 0 means the item is either a Favorites clone or an original
                        // whose id the IsFavorite setter reset to 0 when it was flagged.
                        if (item.CategoryId == 0)
                        {
                            // Originals are found by the category name that
                            // GetCategoryNameFromFolder derives from the folder. The lambda
                            // detaches the handler around setting IsFavorite to false, so clearing
                            // the flag does not re-enter this method.
                            this.categorizedList
                                                                 .Where(rObj => rObj.CategoryId == item.CategoryId &&
                                                                                              rObj.CategoryName == this.GetCategoryNameFromFolder(item.FolderName) &&
                                                                                               rObj.FileName == item.FileName)
                                                                 .Update(rObj =>
                                                                 {
                                                                     ((INotifyPropertyChanged)rObj).PropertyChanged -= new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                                                                     rObj.IsFavorite = false;
                                                                     ((INotifyPropertyChanged)rObj).PropertyChanged += new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                                                                 });
                        }

                        // Counted after the removal above. If no Favorites item is left, the
                        // placeholder is added back, with no handler attached.
                        int _count = this.categorizedList
                                                       .Where(rObj => rObj.CategoryName == "Favorites" &&
                                                                                     rObj.CategoryId == 0).Count();
                        if (_count < 1)
                        {
                            //add the configured image
                            T _defaultToAdd = (T)((IXmlItem)item).DefaultToFavorite();
                            this.categorizedList.Add(_defaultToAdd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A folder name that contains an underscore is used as a resource key for the current UI
        /// culture, and ResourceManager.GetString returns null for a missing key. Any other name is
        /// returned unchanged; for example, Animals stays Animals.
        /// </summary>
        internal string GetCategoryNameFromFolder(string fName)
        {
            //get the category name from resource for folder names containing _
            string categoryName = fName;
            if (categoryName.Contains("_"))
            {
                categoryName = rm.GetString(categoryName, System.Globalization.CultureInfo.CurrentUICulture);
            }
            return categoryName;
        }
    }

    /// <summary>
    /// Its IXmlFile names are LibraryFile for the root, ItemList for the list and Item for each
    /// element. It also manages the user's images in CustomImagePath.
    /// </summary>
    public class LibraryFile : XmlListBaseClass<Item>, IXmlFile
    {
        /// <summary>
        /// Edge length of the square box that imported images are scaled to; see ScaleSizeToFit.
        /// </summary>
        private const int MAX_IMAGE_DIMENSION = 1000;

        #region ctors
        public LibraryFile()
            : base()
        { }

        public LibraryFile(string Path)
            : base(Path)
        { }
        #endregion

        #region LibraryFile Instance
        private static LibraryFile _instanceProperty;
        /// <summary>
        /// Created on first access through the parameterless constructor, so no path is set until
        /// setPath is called, and LoadXML needs one.
        /// </summary>
        public static LibraryFile Instantce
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
        #endregion

        #region string for serialize
        public string HeadNodeName
        {
            get
            {
                return LibraryConst.HeaderNode;
            }
        }

        public string ListNodeName
        {
            get
            {
                return LibraryConst.ListNode;
            }
        }

        public string ItemNodeName
        {
            get
            {
                return LibraryConst.ItemNode;
            }
        }
        #endregion

        public void AddImagesFromAppSetting(string SelectedFavouriteImages)
        {
            // Contains is a substring test on the whole setting string, and items already in
            // category 0 are skipped. Setting IsFavorite runs the favorites handler on each item
            // that has it attached, which adds that item's Favorites clone.
            this.categorizedList.Where(dbCstInfo => SelectedFavouriteImages.Contains(dbCstInfo.FileName) && dbCstInfo.CategoryId != 0).ToList().ForEach(dbCstInfo => dbCstInfo.IsFavorite = true);
        }

        public ICollection<DYMO.Common.FileType> GetCustomImages()
        {                                               
            ICollection<DYMO.Common.FileType> customImages = null;

            if (Directory.Exists(LibraryConst.CustomImagePath))
            {
                // Files ending in .db, compared case-insensitively, are left out.
                customImages = ((new DYMO.Common.DirectoryType(LibraryConst.CustomImagePath)).TopLevelFiles).Where(p => !p.FileExtension.Equals(".db", StringComparison.CurrentCultureIgnoreCase)).ToList();

            }
            // A missing folder gives an empty collection, never null.
            if (customImages == null)
            {
                return new System.Collections.ObjectModel.Collection<FileType>();
            }
            return customImages;
        }

        /// <summary>
        /// Replaces every non-built-in item. Favorites clones and the placeholder copy BuiltIn from
        /// their source, so clones of custom images are removed here too. ToList takes a snapshot
        /// so the collection is not modified while it is being enumerated.
        /// </summary>
        public void FillCustomImages()
        {
            //remove old custom images
            foreach (Item _item in this.categorizedList.Where(i => !i.BuiltIn).ToList())
                this.categorizedList.Remove(_item);
            //Fill new custom images
            Item _newItem;
            foreach (FileType p in GetCustomImages())
            {
                // Each file becomes a Custom item, with the name without its path as FileName and
                // p.FileName as FolderName. The handler is attached so that flagging the item
                // works as it does for loaded items.
                _newItem = new Item(7, "Custom", false, false, 61374, p.FileNameNoPath, p.FileName, 12, 1);
                _newItem.PropertyChanged += new PropertyChangedEventHandler(XmlListBaseClass_PropertyChanged);
                this.categorizedList.Add(_newItem);
            }
        }

        /// <summary>
        /// Any existing target file is deleted, the source is copied to a Temp_ file, and the image
        /// is scaled to fit the 1000-pixel box. It is then passed through MakeGrayscale, saved, and
        /// the temp copy is removed. Every exception is swallowed, so the caller gets no signal on
        /// failure.
        /// </summary>
        public void AddCustomImage(string FilePath)
        {
            string filePath = LibraryConst.CustomImagePath;
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            try
            {
                // Example: a source named logo.jpg is saved as logo.png in CustomImagePath, with
                // the temporary copy named Temp_logo.jpg.
                filePath = string.Format("{0}{1}", LibraryConst.CustomImagePath, System.IO.Path.GetFileNameWithoutExtension(FilePath) + ".png");
                string tempPath = string.Format("{0}{1}", LibraryConst.CustomImagePath, "Temp_" + System.IO.Path.GetFileName(FilePath));

                Bitmap customImage = new Bitmap(FilePath);
                try
                {
                    if (System.IO.File.Exists(filePath))
                        System.IO.File.Delete(filePath);

                    System.IO.File.Copy(FilePath, tempPath, true);
                    customImage = this.ScaleSizeToFit(customImage, new Size(MAX_IMAGE_DIMENSION, MAX_IMAGE_DIMENSION));
                    Bitmap eligibleImage = BlackAndWhiteConverter.MakeGrayscale(customImage);
                    // This call also disposes eligibleImage.
                    BlackAndWhiteConverter.SaveConvertToBlackAndWhite(eligibleImage, filePath);
                    customImage.Dispose();
                    eligibleImage.Dispose();
                    System.IO.File.Delete(tempPath);
                }
                catch (UnauthorizedAccessException) {
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Errors are ignored per file, so one locked or protected file does not stop the others.
        /// </summary>
        public void DeleteCustomImage(IEnumerable<DYMO.Common.FileType> selectedFiles)
        {
            foreach (FileType file in selectedFiles)
            {
                try
                {
                    System.IO.File.Delete(file.FileName);
                }
                catch (System.IO.IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {

                }
            }
        }

        /// <summary>
        /// Creates the folder when it is missing, so the returned path, which ends in a backslash,
        /// exists.
        /// </summary>
        public string GetCustomImageLocation()
        {
            if (!Directory.Exists(LibraryConst.CustomImagePath))
            {
                Directory.CreateDirectory(LibraryConst.CustomImagePath);
            }
            return LibraryConst.CustomImagePath;
        }

        public void setPath(string strPath)
        {
            path = strPath;
        }

        /// <summary>
        /// Scales so the limiting side touches the box, keeping the aspect ratio with integer
        /// truncation; smaller images are enlarged. Example: 3000x1500 gives ratios 3 and 1.5, so
        /// width wins and the result is 1000x500. 200x400 gives 0.2 and 0.4, so height wins and the
        /// result is 500x1000.
        /// </summary>
        private Bitmap ScaleSizeToFit(Bitmap bitmap, Size maxSize)
        {
            Size sz;
            if ((double)bitmap.Width / maxSize.Width > (double)bitmap.Height / maxSize.Height)
            {
                sz = new Size(maxSize.Width, bitmap.Height * maxSize.Width / bitmap.Width);
            }
            else
            {
                sz = new Size(bitmap.Width * maxSize.Height / bitmap.Height, maxSize.Height);
            }
            return new Bitmap(bitmap, sz);
        }
    }

    /// <summary>
    /// One library entry. It is serialized as a single empty Item element with nine attributes by
    /// its own ReadXml and WriteXml, and it raises PropertyChanged when IsFavorite is set.
    /// </summary>
    [Serializable]
    public class Item : IXmlSerializable, INotifyPropertyChanged, IXmlItem
    {
        #region Fields
        /// <summary>
        /// Pack URI of the fallback image, used when no file is named or loading fails.
        /// </summary>
        private string warningPath = LibraryConst.LibraryPath + LibraryConst.ImageFolderName + "/no-touch.png";
        #endregion

        #region Properties
        [XmlAttribute(LibraryConst.CategoryId, typeof(System.String))]
        public int CategoryId { get; set; }
        

        [XmlAttribute(LibraryConst.CategoryName, typeof(System.String))]
        public string CategoryName
        {
            get
            {
                return CategoryNameProperty;
            }

            set
            {
                CategoryNameProperty = value;
            }
        }
        public string CategoryNameProperty;

        [XmlAttribute(LibraryConst.FolderName, typeof(System.String))]
        public string FolderName { get; set; }

        [XmlAttribute(LibraryConst.CatgSortBy, typeof(System.String))]
        public int CatgSortBy { get; set; }

        [XmlAttribute(LibraryConst.FolderName, typeof(System.String))]
        public string ImageName { get; set; }

        [XmlAttribute(LibraryConst.FileName, typeof(System.String))]
        public string FileName { get; set; }

        [XmlAttribute(LibraryConst.IsFavorite, typeof(System.String))]
        public bool IsFavorite
        {
            get
            {
                return IsFavoriteProperty;
            }

            // Flagging an item moves it to CategoryId 0 before the event fires, while clearing the
            // flag leaves CategoryId unchanged. The event fires on every set, even when the value
            // is the same.
            set
            {
                IsFavoriteProperty = value;
                if (value)
                {
                    CategoryId = 0;
                }
                OnPropertyChanged(LibraryConst.IsFavorite);
            }
        }
        private bool IsFavoriteProperty;

        [XmlAttribute(LibraryConst.BuiltIn, typeof(System.String))]
        public bool BuiltIn { get; set; }

        [XmlAttribute(LibraryConst.Unicode, typeof(System.String))]
        public int Unicode { get; set; }

        [XmlAttribute(LibraryConst.SortBy, typeof(System.String))]
        public int SortBy { get; set; }

        /// <summary>
        /// For built-in items this is a pack URI under ClipArt and FolderName; for example, Animals
        /// and cat.png give Resources/ClipArt/Animals/cat.png. For other items it is a file in
        /// CustomImagePath.
        /// </summary>
        [XmlIgnore()]
        public string FilePath
        {
            get
            {
                string filepath = warningPath;
                if (BuiltIn)
                {
                    filepath = LibraryConst.LibraryPath + LibraryConst.ImageFolderName + "/" + FolderName + "/" + FileName;
                }
                else
                {
                    filepath = LibraryConst.CustomImagePath + FileName;
                }
                return filepath;

            }
        }
        #endregion

        #region Ctor
        public Item()
        { }

        /// <summary>
        /// IsFavorite is assigned after CategoryId, so passing true replaces categoryid with 0. No
        /// handler is attached yet, so none of the favorites logic runs.
        /// </summary>
        public Item(int categoryid, string categoryname, bool isFavorit, bool isBuiltIn, int unicode, string fname, string folderName, int catgSortBy, int sortBy)
        {
            CategoryId = categoryid;
            CategoryName = categoryname;
            IsFavorite = isFavorit;
            BuiltIn = isBuiltIn;
            Unicode = unicode;
            FileName = fname;
            FolderName = folderName;
            this.CatgSortBy = catgSortBy;
            this.SortBy = sortBy;
        }
        #endregion

        #region Image Solve
        /// <summary>
        /// Loaded once and cached in _image, so later changes to FileName or BuiltIn do not refresh
        /// it. The warning image is loaded first and is kept when FileName is empty or a load fails
        /// and is traced. Loading the warning image itself happens outside the try, so its failure
        /// propagates.
        /// </summary>
        [XmlIgnore()]
        public ImageSource Image
        {
            get { 
                if (_image == null)
                {
                    ImageSource returnImageSource = DYMO.CALROREX.Runtime.ImageObject.LoadImageFromStream(System.Windows.Application.GetResourceStream(new Uri(warningPath)).Stream);
                    try
                    {
                        if (this.BuiltIn)
                        {
                            
                            if (this.FileName != "" )
                            {
                                returnImageSource = DYMO.CALROREX.Runtime.ImageObject.LoadImageFromStream(System.Windows.Application.GetResourceStream(new Uri(FilePath)).Stream);
                            }
                        }
                        else if (this.FileName != "" )
                        {
                            returnImageSource =DYMO.CALROREX.Runtime.ImageObject.LoadImageFromFile(this.FilePath);
                        }
                    }
                    catch (Exception exp)
                    {
                        Trace.TraceError("Unable to load Image file Path: {0}, {1}", FilePath, DYMO.CALROREX.Runtime.ExceptionUtils.GetExceptionTraceInfo(exp));
                        returnImageSource = DYMO.CALROREX.Runtime.ImageObject.LoadImageFromStream(System.Windows.Application.GetResourceStream(new Uri(warningPath)).Stream);
                    }

                    _image = returnImageSource;
                }
                return _image;
            }
        }
        ImageSource _image;
        #endregion

        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Attributes are read by name, whatever their order in the source, and an empty CategoryId
        /// becomes 0. The bool and int attributes are parsed strictly, so a malformed value throws
        /// FormatException. Because IsFavorite is read after CategoryId, a favorite ends with
        /// CategoryId 0.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            reader.MoveToAttribute(LibraryConst.CategoryId);
            CategoryId = int.Parse(string.IsNullOrEmpty(reader.Value) ? "0" : reader.Value);
            reader.MoveToAttribute(LibraryConst.CategoryName);
            if (reader != null)
            {
                CategoryName = reader.Value;
            }
            reader.MoveToAttribute(LibraryConst.FolderName);
            FolderName = reader.Value;
            reader.MoveToAttribute(LibraryConst.FileName);
            FileName = reader.Value;
            reader.MoveToAttribute(LibraryConst.IsFavorite);
            IsFavorite = bool.Parse(reader.Value);
            reader.MoveToAttribute(LibraryConst.BuiltIn);
            BuiltIn = bool.Parse(reader.Value);
            reader.MoveToAttribute(LibraryConst.Unicode);
            Unicode = int.Parse(reader.Value);
            reader.MoveToAttribute(LibraryConst.CatgSortBy);
            CatgSortBy = int.Parse(reader.Value);
            reader.MoveToAttribute(LibraryConst.SortBy);
            SortBy = int.Parse(reader.Value);
        }

        /// <summary>
        /// Booleans are written as True or False, which bool.Parse in ReadXml accepts. FolderName
        /// and FileName must not be null, because ToString is called on them.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(LibraryConst.ItemNode);
            writer.WriteAttributeString(LibraryConst.CategoryId, this.CategoryId.ToString());
            writer.WriteAttributeString(LibraryConst.CategoryName, this.CategoryName);
            writer.WriteAttributeString(LibraryConst.FolderName, this.FolderName.ToString());
            writer.WriteAttributeString(LibraryConst.FileName, this.FileName.ToString());
            writer.WriteAttributeString(LibraryConst.IsFavorite, this.IsFavorite.ToString());
            writer.WriteAttributeString(LibraryConst.BuiltIn, this.BuiltIn.ToString());
            writer.WriteAttributeString(LibraryConst.Unicode, this.Unicode.ToString());
            writer.WriteAttributeString(LibraryConst.CatgSortBy, this.CatgSortBy.ToString());
            writer.WriteAttributeString(LibraryConst.SortBy, this.SortBy.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        
        public void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));

            }
        }
        #endregion

        /// <summary>
        /// Copies only the file, the folder, the built-in flag and Unicode, and puts the clone in
        /// the Favorites category with sort keys of 1. The clone has no PropertyChanged subscriber
        /// until the caller attaches one.
        /// </summary>
        public object CloneToFavorite()
        {
            return new Item
            {
                BuiltIn = this.BuiltIn,
                FolderName = this.FolderName,
                CategoryId = 0,
                CategoryName = "Favorites",
                FileName = this.FileName,
                IsFavorite = true,//Of items which are added to Favourites, isFavourite to be true
                Unicode = this.Unicode,
                CatgSortBy = 1,
                SortBy = 1
            };
        }

        /// <summary>
        /// The empty FileName and FolderName are how the favorites handler recognizes this
        /// placeholder and how StoreFavorites leaves it out of the saved file. Its Image is the
        /// warning image.
        /// </summary>
        public object DefaultToFavorite()
        {
            return new Item
            {
                BuiltIn = this.BuiltIn,
                FolderName = string.Empty,
                CategoryId = 0,
                CategoryName = "Favorites",
                FileName = string.Empty,
                IsFavorite = false,//Default "Configured image" item, shouldn't have IsFavorite as true
                Unicode = this.Unicode,
                CatgSortBy = 1,
                SortBy = 1
            };
        }
    }
}
