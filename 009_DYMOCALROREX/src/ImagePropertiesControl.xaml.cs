/*
 * Edits an image label object in a WPF control. InitializeEditor copies the object's image,
 * location, scale mode, alignment and border into private fields and controls. The source radio
 * buttons switch between file, clipboard, logo and webcam, and each loads a working image into
 * _image and the Preview. UpdateProperties later writes these fields back to a label object. For
 * the webcam, a LiveCamHost is created on first use inside the preview panel, paused when another
 * source is chosen, used to capture a frame through the clipboard, and disposed when the device
 * changes or the control unloads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using Clipboard = System.Windows.Clipboard;
using Image = System.Windows.Controls.Image;
using Size = System.Windows.Size;


namespace DYMO.CALROREX
{
    public partial class ImagePropertiesControl : UserControl, IObjectPropertyEditor, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Adds the three scale modes in None, Fill, Uniform order and binds them to the combo box.
        /// The device collection is bound while still empty; EnumerateVideoDevices fills it later.
        /// </summary>
        public ImagePropertiesControl()
        {
            InitializeComponent();

            _scaleModesList.Add(new ScaleModeItem(ScaleMode.None, Properties.Resources.ImagePropertiesScaleModeNone));
            _scaleModesList.Add(new ScaleModeItem(ScaleMode.Fill, Properties.Resources.ImagePropertiesScaleModeFill));
            _scaleModesList.Add(new ScaleModeItem(ScaleMode.Uniform, Properties.Resources.ImagePropertiesScaleModeUniform));
            ScaleComboBox.DataContext = _scaleModesList;

            _devicesList = new VideoDevicesInfoCollection();
            DevicesComboBox.DataContext = _devicesList;
        }

        #endregion

        #region Events

        /// <summary>
        /// Event indicates property changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Member Vars

        /// <summary>
        /// Set by InitializeEditor; null when that call receives an object that is not an
        /// ImageObject. The file-source handler restores its image when no file location has been
        /// chosen.
        /// </summary>
        private ImageObject _targetObject;
        private ScaleModeCollection _scaleModesList = new ScaleModeCollection();

        /// <summary>
        /// Current alignment choices. They are set by the alignment radio-button handlers and
        /// copied out only by UpdateProperties.
        /// </summary>
        private Alignment _horizAlignment;
        private VertAlignment _vertAlignment;
        /// <summary>
        /// Starts at the enum's default value until a source is chosen. UpdateProperties stores its
        /// name in the object's Tag.
        /// </summary>
        private GraphicsSourceSelection _sourceSelector;
        private String _imageLocation;
        /// <summary>
        /// This working image is what UpdateProperties copies to the object; null means the
        /// object's existing image is kept.
        /// </summary>
        private BitmapSource _image; // can be from file, logo or web camera
        private ImageSource _originalImage;
        private Rect _bounds = new Rect();

        /// <summary>
        /// Created on demand by PlayLiveCam for the selected device and set back to null by
        /// CloseLiveCam, so the next play builds a new host.
        /// </summary>
        private LiveCamHost _lchost;
        private VideoDevicesInfoCollection _devicesList;

        #endregion

        #region Public Properties

        public string EditDialogTitle
        {
            get { return Properties.Resources.ImagePropertiesDialogTitle; }
        }

        public int HelpTopicId
        {
            get { return CalrorexHelp.ImageProperties; }
        }

        public LabelObject LabelObject
        {
            get { return _targetObject; }
        }


        public Rect ObjectBounds
        {
            get { return _bounds; }
        }

        public UIElement EditorUI
        {
            get { return this; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Always returns null. Setting IsChecked here raises ImageSourceFileRadioButton_Checked at
        /// once, which switches the selector to File and labels the button Browse before the fields
        /// below are filled.
        /// </summary>
        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, DYMO.CALROREX.Runtime.Label labelTemplate, LabelObject labelObject, Rect bounds)
        {
            _targetObject = labelObject as ImageObject;
            if (_targetObject != null)
            {
                this.ImageSourceFileRadioButton.IsChecked = true;

                if (_targetObject.Image != null)
                {
                    // Cloned so that changes to the working copy stay apart from the object's own
                    // image until UpdateProperties runs.
                    _image = _targetObject.Image.Clone();
                }


                _imageLocation = _targetObject.ImageLocation;
                ScaleComboBox.SelectedItem = _scaleModesList.FindItem(_targetObject.ScaleMode);
                _horizAlignment = _targetObject.HorizontalAlignment;
                _vertAlignment = _targetObject.VerticalAlignment;

                // Any value other than Right or Center checks Left, and the vertical group
                // likewise defaults to Top. The Checked handlers then write the same value back
                // into the fields.
                if (_horizAlignment == Alignment.Right)
                {
                    this.HorizAlignRightRadioButton.IsChecked = true;
                }
                else if (_horizAlignment == Alignment.Center)
                {
                    this.HorizAlignCenterRadioButton.IsChecked = true;
                }
                else
                {
                    this.HorizAlignLeftRadioButton.IsChecked = true;
                }
                if (_vertAlignment == VertAlignment.Bottom)
                {
                    this.VertAlignBottomRadioButton.IsChecked = true;
                }
                else if (_vertAlignment == VertAlignment.Center)
                {
                    this.VertAlignMiddleRadioButton.IsChecked = true;
                }
                else
                {
                    this.VertAlignTopRadioButton.IsChecked = true;
                }
                this.BorderType.SelectedLine = _targetObject.BorderWidth;
                this.BorderColor.SelectedColor = _targetObject.BorderColor;

                Preview.Source = _image;
            }

            // The clipboard source is disabled when the clipboard holds no image at the moment the
            // editor opens.
            if (!Clipboard.ContainsImage())
            {
                this.ImageSourceClipboardRadioButton.IsEnabled = false;
            }

            EnumerateVideoDevices();

            return null;
        }

        /// <summary>
        /// Counts devices as it adds them. With none, the video option and its settings panel are
        /// disabled. Otherwise, selecting index 0 raises DevicesComboBox_SelectionChanged, which
        /// closes any host and starts the camera only if Video is already the chosen source.
        /// </summary>
        private void EnumerateVideoDevices()
        {
            int n = 0;
            foreach (LiveCamAviDeviceInfo videoInfo in LiveCamAvi.GetLiveCamDevicesInfo())
            {
                n++;
                _devicesList.Add(videoInfo);
            }
            if (n == 0)
            {
                this.ImageSourceVideoRadioButton.IsEnabled = false;
                this.VideoSettingsPanel.IsEnabled = false;
            }
            else
            {
                this.DevicesComboBox.SelectedIndex = 0;
            }
        }

        public bool IsVideoDeviceAvailable
        {
            get
            {
                // True once at least one device has been enumerated.
                return (_devicesList.Count == 0 ? false : true);
            }
        }

        public void RefreshUI(LabelObject labelObj)
        {
        }

        /// <summary>
        /// Writes into the object passed in, which need not be _targetObject. A null _image keeps
        /// the object's current image, and a missing combo selection keeps its scale mode. Any
        /// exception from the setters returns false; a non-image object returns true with nothing
        /// changed. The Tag receives the source name, for example "Clipboard".
        /// </summary>
        public bool UpdateProperties(LabelObject labelObj)
        {
            ImageObject imageObj = labelObj as ImageObject;
            if (imageObj != null)
            {
                try
                {
                    if (_image != null)
                    {
                        imageObj.Image = _image;
                    }
                    ScaleModeItem selectedMode = ScaleComboBox.SelectedItem as ScaleModeItem;
                    if (selectedMode != null)
                    {
                        imageObj.ScaleMode = selectedMode.Mode;
                    }
                    imageObj.HorizontalAlignment = _horizAlignment;
                    imageObj.VerticalAlignment = _vertAlignment;
                    imageObj.BorderColor = BorderColor.SelectedColor;
                    imageObj.BorderWidth = BorderType.SelectedLine;

                    imageObj.Tag = Enum.GetName(typeof(GraphicsSourceSelection), _sourceSelector);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Non-public Methods

        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Properties
        public string ImageLocation
        {
            get
            {
                return this._imageLocation;
            }
        }

        public ImageSource ImageSource
        {
            // In File mode, falls back to _originalImage when _image is null. The other modes
            // return _image as it is.
            get { return _sourceSelector == GraphicsSourceSelection.File ? this._image ?? this._originalImage : _image; }
        }

        public GraphicsSourceSelection GraphicSourceSelector
        {
            get { return _sourceSelector; }
            set 
            { 
                // The assignment happens inside the argument, so the field is updated before the
                // matching radio button is checked. That button's Checked handler then calls
                // SetSelector and loads the image for the source. If the button is already
                // checked, no Checked event fires and nothing is reloaded.
                SetImageSourceSelectorControl(_sourceSelector = value); 
            }
        }
        #endregion

        #region Members

        private BitmapImage BitmapImageFromUri(Uri uri)
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.UriSource = uri;
            img.EndInit();
            return img;
        }

        /// <summary>
        /// When loading fails, _image becomes null and the Preview is cleared, and the error text
        /// shows only the file name, so "C:\pics\logo.png" appears as "logo.png". A successful load
        /// does not hide an earlier error; callers clear it first.
        /// </summary>
        private void UpdateBitmapImage(string location)
        {
            BitmapImage image = null;

            try
            {
                image = ImageObject.LoadImageFromUri(location);
            }
            catch(Exception ex)
            {
                Trace.TraceError("Could not load image: {0}. {1}", location, ex.Message);

                // Set error text, make it visible:
                this.PreviewBrokenImageLocation.Text =
                    string.Format(Properties.Resources.ImagePropertiesDialogErrorLoading,
                    Path.GetFileName(location));

                this.PreviewBrokenImageLocation.Visibility = Visibility.Visible;
            }

            this._image = image;
            this.Preview.Source = this._image;
        }

        /// <summary>
        /// With copySource, the bitmap is encoded as BMP into a memory stream and decoded with
        /// OnLoad, so its pixels are read before the using block disposes the stream. Without
        /// copySource, which every caller shown here uses, the same instance is kept as the working
        /// image.
        /// </summary>
        private void UpdateBitmapImage(BitmapSource source, bool copySource = false)
        {
            if (source != null && copySource == true)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    BitmapEncoder encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(source));
                    encoder.Save(ms);

                    ms.Seek(0, SeekOrigin.Begin);

                    BitmapImage img = new BitmapImage();
                    img.BeginInit();
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.StreamSource = ms;
                    img.EndInit();
                    this._image = img;
                }
            }
            else
            {
                this._image = source;
            }

            this.Preview.Source = this._image;
        }

        private void ClearImage()
        {
            _image = null;
            this.Preview.Source = this._image;
        }
        
        #endregion

        /// <summary>
        /// In File mode, opens the image dialog; cancelling keeps the current image and location.
        /// In Video mode the button toggles. While previewing, it pauses, copies the frame to the
        /// clipboard, reads it back as the working image and relabels the button Play. Otherwise it
        /// resumes the preview and relabels it Capture, enabled only if the camera reports a good
        /// status.
        /// </summary>
        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (_sourceSelector == GraphicsSourceSelection.File)
            {
                Option<string> selectedSource = CalrorexDialogs.ShowOpenImageDialog(Window.GetWindow(this));

                if (!selectedSource.HasValue)
                { // No images selected
                    return;
                }
                
                // Clear error message (if there was any):
                if (!String.IsNullOrEmpty(this.PreviewBrokenImageLocation.Text))
                {
                    this.PreviewBrokenImageLocation.Text = string.Empty;
                    this.PreviewBrokenImageLocation.Visibility = Visibility.Hidden;
                }
                
                _imageLocation = selectedSource.Value;

                UpdateBitmapImage(_imageLocation);
            }

            else if (_sourceSelector == GraphicsSourceSelection.Video)
            {
                if (_lchost != null)
                {
                    if (_lchost.LiveCamAvi.IsPrevieving)
                    {
                        StopLiveCam();
                        CopyLiveCam();
                        SetSelectButton(Properties.Resources.ImagePropertiesDialogSelectButtonAsPlay, true);

                        // The captured frame passes through the system clipboard, so it replaces
                        // whatever the user had copied there.
                        if (Clipboard.ContainsImage())
                        {
                            BitmapSource bitmapSource = Clipboard.GetImage();
                            if (bitmapSource != null)
                            {
                                UpdateBitmapImage(bitmapSource);
                            }
                        }
                    }
                    else
                    {
                        bool enabled = PlayLiveCam();
                        SetSelectButton(Properties.Resources.ImagePropertiesDialogSelectButtonAsCapture, enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the chosen file location, then a new clone of the object's image, and clears the
        /// preview when neither exists.
        /// </summary>
        private void ImageSourceFileRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SetSelector(GraphicsSourceSelection.File);

            if (!string.IsNullOrEmpty(_imageLocation))
            {
                UpdateBitmapImage(_imageLocation);
            }
            else if (_targetObject.Image != null)
            {
                this._image = _targetObject.Image.Clone();
                this.Preview.Source = this._image;
            }
            else
            {
                ClearImage();
            }

        }

        /// <summary>
        /// Reads the clipboard at the moment this option is chosen. A null from GetImage leaves the
        /// previous working image in place.
        /// </summary>
        private void ImageSourceClipboardRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Clear error message (if there was any):
            if (!String.IsNullOrEmpty(this.PreviewBrokenImageLocation.Text))
            {
                this.PreviewBrokenImageLocation.Text = string.Empty;
                this.PreviewBrokenImageLocation.Visibility = Visibility.Hidden;
            }
            
            this.SetSelector(GraphicsSourceSelection.Clipboard);

            if (Clipboard.ContainsImage())
            {
                BitmapSource bitmapSource = Clipboard.GetImage();
                if (bitmapSource != null)
                {
                    UpdateBitmapImage(bitmapSource);
                }
            }
            else
            {
                ClearImage();
            }

        }

        /// <summary>
        /// Leaves _image unchanged, so the previous source's image is still what UpdateProperties
        /// would write until a frame is captured.
        /// </summary>
        private void ImageSourceVideoRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Clear error message (if there was any):
            if (!String.IsNullOrEmpty(this.PreviewBrokenImageLocation.Text))
            {
                this.PreviewBrokenImageLocation.Text = string.Empty;
                this.PreviewBrokenImageLocation.Visibility = Visibility.Hidden;
            }
            
            this.SetSelector(GraphicsSourceSelection.Video);
        }

        private void ImageSourceLogoRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Clear error message (if there was any):
            if (!String.IsNullOrEmpty(this.PreviewBrokenImageLocation.Text))
            {
                this.PreviewBrokenImageLocation.Text = string.Empty;
                this.PreviewBrokenImageLocation.Visibility = Visibility.Hidden;
            }
            
            this.SetSelector(GraphicsSourceSelection.Logo);
            
            // Loads the logo from the path in the settings again each time this option is chosen,
            // replacing the working image.
            this.UpdateBitmapImage(App.LoadDefaultLogo(Properties.Settings.Default.DefaultLogoFilePath));
        }

        /// <summary>
        /// For Video, hides the Preview so the camera host in the same panel can be seen, then
        /// starts it. Other sources show the Preview and pause and hide any host without disposing
        /// it, so PlayLiveCam can reuse that host later. The button is enabled as Browse for File
        /// and disabled for Clipboard and Logo.
        /// </summary>
        private void SetSelector(GraphicsSourceSelection source)
        {
            _sourceSelector = source;

            if (source == GraphicsSourceSelection.Video)
            {
                Preview.Visibility = Visibility.Hidden;
                
                bool enabled = PlayLiveCam();
                SetSelectButton(Properties.Resources.ImagePropertiesDialogSelectButtonAsCapture, enabled);
            }
            else
            {
                Preview.Visibility = Visibility.Visible;

                if (_lchost != null)
                {
                    _lchost.LiveCamAvi.Pause();
                    _lchost.Visibility = Visibility.Hidden;
                }

                if (source == GraphicsSourceSelection.File)
                {
                    SetSelectButton(Properties.Resources.ImagePropertiesDialogSelectButtonAsBrowse, true);
                }
                else
                {
                    SetSelectButton("", false);
                }
            }
        }

        private void SetSelectButton(string content, bool enabled)
        {
            // An empty label keeps the previous text, so the disabled button still shows its last
            // caption.
            if (!String.IsNullOrEmpty(content))
            {
                SelectButton.Content = content;
            }
            SelectButton.IsEnabled = enabled;
        }


        /// <summary>
        /// Values outside the four listed reach the default case and check the File button.
        /// </summary>
        private void SetImageSourceSelectorControl(GraphicsSourceSelection selection)
        {
            switch (selection)
            {
                case GraphicsSourceSelection.File:
                default:
                    ImageSourceFileRadioButton.IsChecked = true;
                    break;

                case GraphicsSourceSelection.Clipboard:
                    ImageSourceClipboardRadioButton.IsChecked = true;
                    break;

                case GraphicsSourceSelection.Logo:
                    ImageSourceLogoRadioButton.IsChecked = true;
                    break;

                case GraphicsSourceSelection.Video:
                    ImageSourceVideoRadioButton.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// These handlers run both on user clicks and when InitializeEditor checks the matching
        /// button.
        /// </summary>
        private void HorizAlignLeftRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this._horizAlignment = Alignment.Left;
        }
        private void HorizAlignCenterRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this._horizAlignment = Alignment.Center;
        }
        private void HorizAlignRightRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this._horizAlignment = Alignment.Right;
        }
        private void VertAlignTopRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this._vertAlignment = VertAlignment.Top;
        }
        private void VertAlignMiddleRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this._vertAlignment = VertAlignment.Center;
        }
        private void VertAlignBottomRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this._vertAlignment = VertAlignment.Bottom;
        }

        /// <summary>
        /// The first call builds a host for the selected device, sizes it to the panel and adds it
        /// there, and the finally block restores the cursor even if construction throws. Later
        /// calls show the existing host and resume its preview. Returns false when no device is
        /// selected. A host whose status check fails is hidden and a camera error is shown; true is
        /// returned only for a good status.
        /// </summary>
        private bool PlayLiveCam()
        {
            if (_lchost == null)
            {
                Cursor cursor = this.Cursor;
                this.Cursor = Cursors.Wait;
                try
                {
                    LiveCamAviDeviceInfo videoInfo = DevicesComboBox.SelectedItem as LiveCamAviDeviceInfo;
                    if (videoInfo != null)
                    {
                        _lchost = new LiveCamHost(videoInfo);
                        // The size is taken once, at creation. Before layout has run, ActualWidth
                        // and ActualHeight are 0.
                        _lchost.Width = PreviewPanel.ActualWidth;
                        _lchost.Height = PreviewPanel.ActualHeight;
                        PreviewPanel.Children.Add(_lchost);
                    }
                }
                finally
                {
                    this.Cursor = cursor;
                }
            }
            else
            {
                if (_lchost.Visibility != Visibility.Visible)
                {
                    _lchost.Visibility = Visibility.Visible;
                }
                _lchost.LiveCamAvi.PlayPreview();
            }

            if (_lchost == null)
            {
                return false;
            }
            else
            {
                if (!_lchost.LiveCamAvi.GetStatus())
                {
                    _lchost.Visibility = Visibility.Hidden;
                    this.PreviewBrokenImageLocation.Text = string.Format(Properties.Resources.ImagePropertiesDialogErrorCamera);
                    this.PreviewBrokenImageLocation.Visibility = Visibility.Visible;

                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        private void StopLiveCam()
        {
            if (_lchost != null)
            {
                _lchost.LiveCamAvi.Pause();
            }
        }

        private void CopyLiveCam()
        {
            if (_lchost != null)
            {
                _lchost.LiveCamAvi.CopyFrameIntoClipboard();
            }
        }

        /// <summary>
        /// Disposes the host and clears the field, so the next PlayLiveCam creates a new host for
        /// whichever device is then selected.
        /// </summary>
        private void CloseLiveCam()
        {
            if (_lchost != null)
            {
                _lchost.Dispose();
            }

            _lchost = null;
        }

        /// <summary>
        /// Always drops the current host because it is bound to the previous device, and restarts
        /// the camera only when Video is the active source.
        /// </summary>
        private void DevicesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CloseLiveCam();

            if (_sourceSelector == GraphicsSourceSelection.Video)
            {
                bool enabled = PlayLiveCam();
                SetSelectButton(Properties.Resources.ImagePropertiesDialogSelectButtonAsCapture, enabled);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Releases the camera when the control leaves the visual tree.
            CloseLiveCam();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If Video was chosen before the control loaded, for example through
            // GraphicSourceSelector, the preview starts here.
            if (_sourceSelector == GraphicsSourceSelection.Video)
            {
                bool enabled = PlayLiveCam();
                SetSelectButton(Properties.Resources.ImagePropertiesDialogSelectButtonAsCapture, enabled);
            }
        }
    }
}
