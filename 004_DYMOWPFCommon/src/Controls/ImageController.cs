/*
 * A GraphicController that shows an image library, loaded from an XML resource, in the shared list
 * box and reports the chosen image through Imagevalue and ImagePath. The constructor loads the
 * library data. OnLoad adds the custom images and the favourites named in SelectedFavouriteImages,
 * then binds the list. On mouse leave, the current favourites are written back into
 * SelectedFavouriteImages. On mouse enter, the Custom category is refilled when its count no
 * longer matches the stored custom images. Setting IsOpen scrolls to and focuses the item that
 * matches the current image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.WPFCommon.HelperClasses;
using System.Windows.Input;
using DYMO.WPFCommon.MVVM;
using System.Xml.Serialization;


using DYMO.Common;
using DYMO.WPFCommon.Resources;
using DYMO.ImageLibrary.Model;
using System.Windows.Automation;


namespace DYMO.WPFCommon.Controls
{
    public class ImageController : GraphicController
    {
        /// <summary>
        /// Favourite file names, each followed by '!'; read in OnLoad and rewritten on every mouse
        /// leave.
        /// </summary>
        public static readonly DependencyProperty SelectedFavouriteImagesProperty =
                                    DependencyProperty.Register("SelectedFavouriteImages",
                                    typeof(string), typeof(ImageController),
                                    new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty ImagevalueProperty =
                                    DependencyProperty.Register("Imagevalue",
                                    typeof(ImageSource), typeof(ImageController),
                                    new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty ImagePathProperty =
                                    DependencyProperty.Register("ImagePath",
                                    typeof(string), typeof(ImageController),
                                    new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnImagePathChanged)));

        public static readonly DependencyProperty IsOpenProperty =
                                    DependencyProperty.Register("IsOpen",
                                    typeof(bool), typeof(ImageController),
                                    new FrameworkPropertyMetadata(false,
                                        new PropertyChangedCallback(OnIsOpenChanged)));

        public static readonly DependencyProperty IsSelectedOnMouseOverProperty =
                                    DependencyProperty.Register("IsSelectedOnMouseOver",
                                    typeof(bool), typeof(ImageController));

        public string SelectedFavouriteImages
        {
            get { return this.GetValue(SelectedFavouriteImagesProperty) as string; }
            set { this.SetValue(SelectedFavouriteImagesProperty, value); }
        }

        public ImageSource Imagevalue
        {
            get { return (ImageSource)GetValue(ImagevalueProperty); }
            set { SetValue(ImagevalueProperty, value); }
        }

        public string ImagePath
        {
            get { return (string)GetValue(ImagePathProperty); }
            set { SetValue(ImagePathProperty, value); }
        }

        private static void OnImagePathChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void OnIsOpenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var imageController = obj as ImageController;
            // Does nothing when closing, when no path is set, or when the path is the literal text
            // "None".
            if (imageController != null && imageController.IsOpen && imageController.ImagePath != null && imageController.ImagePath != "None")
            {
                //based on imagepath
                foreach(var item in imageController.symbolListBox.Items)
                {
                    // An item matches when its file path equals ImagePath. When ImagePath has no
                    // '/', it can also match by an image that ImageSourceHelper.CompareImageSource
                    // finds equal.
                    if ( (item as Item).FilePath == imageController.ImagePath.ToString() ||
                        (imageController.ImagePath.Contains("/") == false && imageController.Imagevalue != null &&
                        ImageSourceHelper.CompareImageSource(imageController.Imagevalue as BitmapImage, (item as Item).Image as BitmapImage)))
                        //based on imageSource
                    {
                        // ContainerFromItem gives null for items whose ListBoxItem has not been
                        // generated yet, and the loop then moves on to later matches.
                        var listBoxItem = imageController.symbolListBox.ItemContainerGenerator.ContainerFromItem(item as Item) as ListBoxItem;

                        if (listBoxItem != null)
                        {
                            listBoxItem.BringIntoView();
                            imageController.symbolListBox.ScrollIntoView(listBoxItem);
                            listBoxItem.Focus();
                            // Stops at the first match that has a container.
                            break;
                        }
                    }
                }
            }
        }

        public bool IsSelectedOnMouseOver
        {
            get { return (bool)GetValue(IsSelectedOnMouseOverProperty); }
            set { SetValue(IsSelectedOnMouseOverProperty, value); }
        }

        private DataTemplate _itemTemplate;

        private LibraryFile _libraryFile;

        DelegateCommand _WriteXmlCmd;
        public ICommand WriteXmlCmd
        {
            get
            {
                if (_WriteXmlCmd == null)
                {
                    _WriteXmlCmd = new DelegateCommand(WriteXml);
                }
                return _WriteXmlCmd;
            }
        }

        private void WriteXml()
        {
            _libraryFile.WriteXml("pack://application:,,,/DYMO.ImageLibrary;component/Resources/Symbolfile_ser.xml", "SymbolList");
        }

        public ImageController()
        {
            var themeDictionary = new ResourceDictionary()
            {
                //use this for control template from external resource file
                Source = new Uri("pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/SymbolTemplate.xaml")
            };

            _itemTemplate = themeDictionary["ImageLibraryItemTemplate"] as DataTemplate;

            // All library state comes from the object returned by LibraryFile.Instantce; setPath
            // is called before LoadXML reads the data.
            _libraryFile = LibraryFile.Instantce;
            _libraryFile.setPath("pack://application:,,,/DYMO.ImageLibrary;component/Resources/ImageLibrary.xml");
            this._libraryFile.LoadXML();

            var undefinedItems = from item in _libraryFile.categorizedList
                                 where item.Image == null
                                 select item;

            foreach (var item in undefinedItems.ToList<Item>())
            {
                string title = Convert.ToString(item.Image);
            }
        }

        protected override void OnLoad(object sender, RoutedEventArgs e)
        {
            // Custom images are added before the favourites and before the list is bound.
            _libraryFile.FillCustomImages();
            // Favourites are added only when the stored list is neither null nor empty.
            if (this.SelectedFavouriteImages != null && this.SelectedFavouriteImages != "")
            {
                _libraryFile.AddImagesFromAppSetting(this.SelectedFavouriteImages);
            }       
         
            // The template and source are set here rather than in the constructor, because
            // symbolListBox exists only after the base Loaded handler finds it.
            this.symbolListBox.ItemTemplate = _itemTemplate;
            this.symbolListBox.ItemsSource = _libraryFile.categorizedList;

            // When a path is already set, focus goes to the container of Items[1], so at least two
            // items must be present.
            if (this.ImagePath != null && ImagePath != "None")
            {
                var listBoxItem = symbolListBox.ItemContainerGenerator.ContainerFromItem((Item)symbolListBox.Items[1]) as ListBoxItem;
                if (listBoxItem != null)
                {
                    listBoxItem.Focus();
                }
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // The list is rebuilt from scratch: each favourite in the Favorites category adds its
            // FileName plus '!'. For example, a.png and b.png give "a.png!b.png!".
            this.SelectedFavouriteImages = "";
            var value = "";
            var favourites = from item in _libraryFile.categorizedList
                                 where item.IsFavorite == true && item.CategoryName =="Favorites"
                                 select item;

            foreach (var item in favourites.ToList<Item>())
            {
                value = value + item.FileName + "!";
            }
            this.SelectedFavouriteImages = value;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Counts the Custom items now listed, to compare with the number that GetCustomImages
            // reports.
            var count = (from item in _libraryFile.categorizedList
                         where item.CategoryName == "Custom"
                         select item).ToList<Item>().Count();
            var custimages = _libraryFile.GetCustomImages().Count;

            if (custimages != count)
            {
                // On a mismatch, every Custom item is removed, iterating a ToList copy so the
                // collection is not changed while it is enumerated, and the category is then
                // filled again.
                foreach (var item in (from item in _libraryFile.categorizedList
                                      where item.CategoryName == "Custom"
                                      select item).ToList<Item>())
                {
                    _libraryFile.categorizedList.Remove(item);
                }
                _libraryFile.FillCustomImages();
            }
        }

        protected override void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Copies the new item's image and file path into Imagevalue and ImagePath; a null
            // selection leaves both unchanged, and the selection must be an Item.
            if (this.SelectedItem != null)
            {
                Item symbol = this.SelectedItem as Item;
                this.Imagevalue = symbol.Image;
                this.ImagePath = symbol.FilePath;
            }
        }
    }
}
