/*
 * Backs the page where a tape label's layout, length, barcode and clip art are edited, with most
 * settings of Model.CurrentLabel mirrored as bindable properties. Most setters write their value
 * into the label, or rebuild the whole barcode or clip art object from the related properties, and
 * then call render, which asks the view to redraw the label viewer. InitProps works the other way:
 * it reads a label into the properties while rendering is held back. It runs on the first load,
 * and can run when the shared ModelMediator announces a new label while the page is not shown. On
 * unload the edited label is handed back to the mediator.
 */
using DYMO.Common;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using DYMO.CALROREX.LM500TS.Views;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.MVVM.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DYMO.CALROREX.Properties;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    /// <summary>
    /// RenderRequested meets IRequestRender here; the page raises it with the name of the control
    /// that should redraw.
    /// </summary>
    public class TSModifyLabelPageViewModel : TSWizardPageBaseViewModel, IRequestRender
    {
        #region properties
        /// <summary>
        /// Set by unloaded; while it is true, Instance_PropertyChanged skips InitProps and leaves
        /// the sync to the next loaded call.
        /// </summary>
        private bool _suppressUpdate = false;
        /// <summary>
        /// True from loaded until unloaded; while it is true, label changes announced by the
        /// mediator are ignored, so the label being edited is not re-read.
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// Held true by InitProps so that the many setters it calls do not each raise
        /// RenderRequested; render still caches the auto length while it is set.
        /// </summary>
        private bool _preventRender = false;
        private bool _isMetric;
        /// <summary>
        /// Clip art last picked in the selection dialog; it is null until a pick is made and is
        /// reset when a new label arrives, so createClipArtFromProps then falls back to the label's
        /// own clip art.
        /// </summary>
        private ClipartInfo _selectedClipartInfo;
        private TsClipartObject _defaultClipart;
        /// <summary>
        /// Raised by the BarcodeSize setter with the new size, after the label has been updated and
        /// a render requested.
        /// </summary>
        public event BarcodeSizeChangedHandler BarcodeSizeChanged;
        public event RenderRequestedHandler RenderRequested;

        private void render()
        {
            // Nothing is raised while InitProps holds _preventRender or when no handler is
            // attached; the auto length caching below runs either way.
            if (RenderRequested != null && !_preventRender)
                RenderRequested("labelViewerControl");
                
            // In autolength mode, cache the current length in inches and prevent it
            // from displaying an uncached value.
            if(LabelLengthMode == LabelLengthMode.Auto)
            {
                _fixedLengthAutoMode = Model.CurrentLabel.GetCachedLabelSize().Width;
                // The FixedLength getter returns this cache in Auto mode, so the raised notice
                // lets a bound field show the width the render produced.
                this.OnPropertyChanged("FixedLength");
            }
        }

        private TSModifyLabelPageModel _model;
        public TSModifyLabelPageModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        private bool _clipartAccordionExpanded;
        public bool ClipartAccordionExpanded
        {
            get { return _clipartAccordionExpanded; }
            set
            {
                _clipartAccordionExpanded = value;
                OnPropertyChanged("ClipartAccordionExpanded");
            }
        }

        private bool _barcodeAccordionExpandedd;
        public bool BarcodeAccordionExpanded
        {
            get { return _barcodeAccordionExpandedd; }
            set
            {
                _barcodeAccordionExpandedd = value;
                OnPropertyChanged("BarcodeAccordionExpanded");
            }
        }

        private ObservableCollection<PopupListItemWrapper> _layoutDirections;
        public ObservableCollection<PopupListItemWrapper> LayoutDirections
        {
            get { return _layoutDirections; }
            set
            {
                _layoutDirections = value;
                OnPropertyChanged("LayoutDirections");
            }
        }

        private ObservableCollection<PopupListItemWrapper> _alignments;
        public ObservableCollection<PopupListItemWrapper> Alignments
        {
            get { return _alignments; }
            set
            {
                _alignments = value;
                OnPropertyChanged("Alignments");
            }
        }

        private ObservableCollection<PopupListItemWrapper> _borderStyles;
        public ObservableCollection<PopupListItemWrapper> BorderStyles
        {
            get { return _borderStyles; }
            set
            {
                _borderStyles = value;
                OnPropertyChanged("BorderStyles");
            }
        }

        private PopupListItemWrapper _layoutDirectionWrapper;
        public PopupListItemWrapper LayoutDirectionWrapper
        {
            get { return _layoutDirectionWrapper; }
            set
            {
                _layoutDirectionWrapper = value;
                // The wrapper's Value is cast to TsLayoutDirection, so value must be a non-null
                // item taken from LayoutDirections.
                Model.CurrentLabel.LayoutDirection = (TsLayoutDirection)value.Value;
                if (Model.CurrentLabel.LayoutDirection == TsLayoutDirection.Vertical)
                {
                    // Vertical text is forced to centre alignment through the AlignmentWrapper
                    // setter, which also writes the label and renders; First relies on loadLists
                    // having added a Center item.
                    AlignmentWrapper = Alignments.Cast<PopupListItemWrapper>().Where(wrapper => (Alignment)wrapper.Value == Alignment.Center).First();
                }
                OnPropertyChanged("LayoutDirectionWrapper");
                render();
            }
        }

        private PopupListItemWrapper _alignmentWrapper;
        public PopupListItemWrapper AlignmentWrapper
        {
            get { return _alignmentWrapper; }
            set
            {
                _alignmentWrapper = value;
                Model.CurrentLabel.Alignment = (Alignment)value.Value;

                OnPropertyChanged("AlignmentWrapper");
                render();
            }
        }

        private PopupListItemWrapper _borderStyleWrapper;
        public PopupListItemWrapper BorderStyleWrapper
        {
            get { return _borderStyleWrapper; }
            set
            {
                _borderStyleWrapper = value;
                Model.CurrentLabel.Border = (TsBorderType)value.Value;
                OnPropertyChanged("BorderStyleWrapper");
                render();
            }
        }

        private TapeWidth _tapeWidth;
        public TapeWidth TapeWidth
        {
            get { return _tapeWidth; }
            set
            {
                _tapeWidth = value;
                // Changing tape width also renders, which in Auto mode refreshes the cached
                // length.
                Model.CurrentLabel.TapeWidth = value;
                OnPropertyChanged("TapeWidth");
                render();
            }
        }

        private LabelLengthMode _labelLengthMode;
        public LabelLengthMode LabelLengthMode
        {
            get { return _labelLengthMode; }
            set
            {
                _labelLengthMode = value;
                // The field is set and a render made before the length is touched, so when
                // switching to Auto, render first caches the current width.
                OnPropertyChanged("LabelLengthMode");
                render();

                if (value == LabelLengthMode.Auto)
                {
                    // Auto mode stores a fixed length of 0; the FixedLength getter then shows the
                    // cached auto width instead.
                    FixedLength = 0;
                }
                else
                {
                    // With no cached auto width, the stored length is converted to display units
                    // and set back, so it is kept: a stored 6.25 shows as 2 inches or 50.8 mm and
                    // converts back to 6.25. Otherwise the width last measured in Auto mode
                    // becomes the starting fixed length.
                    if (_fixedLengthAutoMode == 0)
                    {
                        double length = _model.CurrentLabel.FixedLength / 3.125;
                        if (_isMetric)
                        {
                            length *= 25.4;
                        }

                        FixedLength = length;
                    }
                    else
                    {
                        double length = _fixedLengthAutoMode;
                        if (_isMetric)
                        {
                            length *= 25.4;
                        }

                        FixedLength = length;
                    }
                }

            }
        }

        public string UnitSuffix
        {
            // Suffix for length values: a space and the localized millimetre text in metric, an
            // inch mark otherwise.
            get
            {
                if (_isMetric)
                {
                    return string.Format(" {0}", TSModifyLabelPageLoc.MillimeterSuffix);
                }
                else
                {
                    return "\"";
                }
            }
        }

        public double UnitDelta
        {
            get
            {
                // Step for length changes in display units: 10 mm in metric, 0.1 inch otherwise.
                return _isMetric ? 10 : 0.1;
            }
        }

        /// <summary>
        /// Width cached by render while in Auto mode; 0 means none is cached, which InitProps
        /// restores for each new label.
        /// </summary>
        private double _fixedLengthAutoMode;
        public double FixedLength
        {
            get
            {
                double length = 0;
                // In Auto mode the shown length is the cached width; in Fixed mode it is the
                // label's cached rendered width, falling back to the stored length divided by
                // 3.125 when that width is 0.
                if (LabelLengthMode == LabelLengthMode.Auto)
                {
                    length = _fixedLengthAutoMode;
                }
                else
                {
                    double currentLabelWidth = Model.CurrentLabel.GetCachedLabelSize().Width;
                    length = (currentLabelWidth == 0) ? Model.CurrentLabel.FixedLength / 3.125 : currentLabelWidth;
                }

                // The value is in inches up to here; metric display multiplies by 25.4, so 2
                // inches shows as 50.8.
                if (_isMetric)
                {
                    length *= 25.4;
                }

                return length;
            }
            set
            {
                // Undoes the getter's conversion: 2 inches is stored as 2 × 3.125 = 6.25, and 50.8
                // mm as 50.8 × 3.125 / 25.4 = 6.25.
                double length = value;
                length *= 3.125;
                if (_isMetric)
                {
                    length /= 25.4;
                }

                Model.CurrentLabel.FixedLength = length;
                OnPropertyChanged("FixedLength");
                render();
            }
        }

        private bool _includeBarcode;
        public bool IncludeBarcode
        {
            get { return _includeBarcode; }
            set
            {
                _includeBarcode = value;
                // Switching on builds a fresh barcode from the current data, type, size and text
                // position; switching off removes it from the label while the properties keep
                // their values for the next switch on.
                Model.CurrentLabel.Barcode = IncludeBarcode ? createBarcodeFromProps() : null;
                OnPropertyChanged("IncludeBarcode");
                render();
            }
        }
        private TsBarcodeType _barcodeType;
        public TsBarcodeType BarcodeType
        {
            get { return _barcodeType; }
            set
            {
                _barcodeType = value;
                // Rebuilds the barcode, then replaces its data with a sample that suits the new
                // type, so that switching type keeps the barcode valid. BarcodeData takes the
                // sample too, so later rebuilds (size, text position) keep it.
                Model.CurrentLabel.Barcode = IncludeBarcode ? createBarcodeFromProps() : null;

                // No sample is applied while the barcode is off, so BarcodeData keeps its old text
                // until it is switched on again.
                if (Model.CurrentLabel.Barcode != null)
                {
                    BarcodeData = getBarcodeData(value);
                }
                OnPropertyChanged("BarcodeType");
                render();
            }
        }

        private TsBarcodeSize _barcodeSize;
        public TsBarcodeSize BarcodeSize
        {
            get { return _barcodeSize; }
            set
            {
                _barcodeSize = value;
                // Size is part of the barcode object, so the whole barcode is rebuilt.
                Model.CurrentLabel.Barcode = IncludeBarcode ? createBarcodeFromProps() : null;
                OnPropertyChanged("BarcodeSize");
                render();

                if (BarcodeSizeChanged != null)
                {
                    BarcodeSizeChanged(value);
                }
            }
        }

        private HumanReadablePosition _hrp;
        public HumanReadablePosition HRP
        {
            get { return _hrp; }
            set
            {
                _hrp = value;
                Model.CurrentLabel.Barcode = IncludeBarcode ? createBarcodeFromProps() : null;
                OnPropertyChanged("HRP");
                render();
            }
        }

        private string _barcodeData;
        public string BarcodeData
        {
            get { return _barcodeData; }
            set
            {
                _barcodeData = value;
                // Each rebuild reads all four barcode properties, so the order in which InitProps
                // sets them decides what the label ends up with.
                Model.CurrentLabel.Barcode = IncludeBarcode ? createBarcodeFromProps() : null;
                OnPropertyChanged("BarcodeData");
                render();
            }
        }

        private TsBarcodePosition _barcodePosition;

        /// <summary>
        /// True at construction and whenever a new label arrives from the mediator; InitProps
        /// applies default barcode and clip art settings only while it is true, then clears it.
        /// </summary>
        private bool _isFirstLoad = true;
        public TsBarcodePosition BarcodePosition
        {
            get { return _barcodePosition; }
            set
            {
                _barcodePosition = value;
                // Barcode position is stored on the label, not on the barcode object, so no
                // rebuild is needed.
                Model.CurrentLabel.BarcodePosition = value;
                OnPropertyChanged("BarcodePosition");
                render();
            }
        }

        private bool _includeClipArt;
        public bool IncludeClipArt
        {
            get { return _includeClipArt; }
            set
            {
                _includeClipArt = value;
                // createClipArtFromProps yields null without an image source, so switching on can
                // still leave the label without clip art.
                Model.CurrentLabel.Clipart = IncludeClipArt ? createClipArtFromProps() : null;
                OnPropertyChanged("IncludeClipArt");
                render();
            }
        }

        private ImageSource _clipArtImageSource;

        public ImageSource ClipArtImageSource
        {
            get { return _clipArtImageSource; }
            set
            {
                _clipArtImageSource = value;
                // The rebuild reads _selectedClipartInfo, so a new pick must be stored there
                // before this setter runs.
                Model.CurrentLabel.Clipart= IncludeClipArt ? createClipArtFromProps() : null;
                OnPropertyChanged("ClipArtImageSource");
                render();
            }
        }

        private TsClipartPosition _clipArtPosition;
        public TsClipartPosition ClipArtPosition
        {
            get { return _clipArtPosition; }
            set
            {
                _clipArtPosition = value;
                Model.CurrentLabel.ClipartPosition = value;
                OnPropertyChanged("ClipArtPosition");
                render();
            }
        }
        #endregion

        #region commands
        /// <summary>
        /// The command parameter is the name of the checked size radio button; radioButtonChecked
        /// maps it to a size.
        /// </summary>
        private DelegateCommand<object> _barcodeSizeCheckedCommand;
        public ICommand BarcodeSizeCheckedCommand
        {
            get
            {
                if (_barcodeSizeCheckedCommand == null)
                    _barcodeSizeCheckedCommand = new DelegateCommand<object>(radioButtonChecked);
                return _barcodeSizeCheckedCommand;
            }
        }

        private DelegateCommand _chooseClipArtCommand;
        public ICommand ChooseClipArtCommand
        {
            get
            {
                if (_chooseClipArtCommand == null)
                    _chooseClipArtCommand = new DelegateCommand(chooseClipArt);
                return _chooseClipArtCommand;
            }
        }

        /// <summary>
        /// Bound to the view's load and unload; together they mark when the page is shown and when
        /// the label goes back to the mediator.
        /// </summary>
        private DelegateCommand _loadedCommand;
        public ICommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new DelegateCommand(loaded);
                return _loadedCommand;
            }
        }

        private DelegateCommand _unloadedCommand;
        public ICommand UnloadedCommand
        {
            get
            {
                if (_unloadedCommand == null)
                    _unloadedCommand = new DelegateCommand(unloaded);
                return _unloadedCommand;
            }
        }
        #endregion

        #region constructors

        public TSModifyLabelPageViewModel()
        {
            // The lists are filled before any label is read, as InitProps and the wrapper setters
            // look up items in them.
            Model = new TSModifyLabelPageModel();
            LayoutDirections = new ObservableCollection<PopupListItemWrapper>();
            Alignments = new ObservableCollection<PopupListItemWrapper>();
            BorderStyles = new ObservableCollection<PopupListItemWrapper>();
            loadLists();

            // A weak event handler with an empty property name receives every property change of
            // the mediator, without the singleton keeping this view model alive.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(ModelMediator.Instance, Instance_PropertyChanged, string.Empty);
            // The unit is read only here, so a later settings change does not reach an existing
            // view model.
            _isMetric = (Settings.Default.MeasurementUnits == MeasureUnits.Metric);
        }

        void Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a label that arrives while the page is not shown is taken in; changes during
            // editing, including the page's own hand-back in unloaded, are ignored.
            if (!_isLoaded && e.PropertyName.Equals("CurrentLabel"))
            {
                _isFirstLoad = true;
                // Keeps the label's incoming clip art so that it can be restored when clip art is
                // switched back on before anything has been picked. A pick made for an earlier
                // label is dropped, so the new label's clip art is rebuilt from its own.
                _defaultClipart = Model.CurrentLabel.Clipart;
                _selectedClipartInfo = null;
                // When unloaded has set _suppressUpdate, the sync is left to loaded, which runs
                // InitProps because _isFirstLoad was just set.
                if (!_suppressUpdate)
                {
                    InitProps();
                    _suppressUpdate = false;
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Copies the current label into the properties and does nothing when there is no label.
        /// The setters it calls write back to the label, so their order keeps the label's values;
        /// _preventRender keeps each from raising a render, so the caller renders afterwards, as
        /// loaded does.
        /// </summary>
        public void InitProps()
        {
            if (Model.CurrentLabel != null)
            {
                _preventRender = true;
                TapeWidth = Model.CurrentLabel.TapeWidth;

                // Cleared after the TapeWidth setter, whose render may have cached the previous
                // label's width, so the length starts from the new label.
                _fixedLengthAutoMode = 0;
                // The field is set directly because the LabelLengthMode setter would overwrite the
                // label's stored fixed length.
                _labelLengthMode = Model.CurrentLabel.LabelLengthMode;
                OnPropertyChanged("LabelLengthMode");
                // A label value with no matching item leaves the previous wrapper selected. A
                // vertical label gets Center alignment from the LayoutDirectionWrapper setter
                // before the alignment loop reads it.
                foreach (PopupListItemWrapper layoutDirItem in LayoutDirections)
                {
                    if ((TsLayoutDirection)layoutDirItem.Value == Model.CurrentLabel.LayoutDirection)
                    {
                        LayoutDirectionWrapper = layoutDirItem;
                        break;
                    }
                }

                foreach (PopupListItemWrapper alignItem in Alignments)
                {
                    if ((Alignment)alignItem.Value == Model.CurrentLabel.Alignment)
                    {
                        AlignmentWrapper = alignItem;
                        break;
                    }
                }

                foreach (PopupListItemWrapper borderItem in BorderStyles)
                {
                    if ((TsBorderType)borderItem.Value == Model.CurrentLabel.Border)
                    {
                        BorderStyleWrapper = borderItem;
                        break;
                    }
                }

                // A copy is read because setting IncludeBarcode rebuilds the label's barcode from
                // the old properties and the BarcodeType setter swaps in sample data, both
                // replacing what the label had.
                var labelCopy = Model.CurrentLabel.DeepCopy();
                IncludeBarcode = labelCopy.Barcode != null;
                if (IncludeBarcode)
                {
                    BarcodeType = labelCopy.Barcode.Type;
                    BarcodeSize = labelCopy.Barcode.Size;
                    HRP = labelCopy.Barcode.HRTPosition;
                    BarcodePosition = labelCopy.BarcodePosition;
                    // Data is set last so that it replaces the sample the BarcodeType setter
                    // applied.
                    BarcodeData = labelCopy.Barcode.Data;
                }
                else if(_isFirstLoad)
                {
                    // A first load without a barcode gets these defaults for when it is switched
                    // on; with IncludeBarcode false the setters leave the label without a barcode.
                    BarcodeType = TsBarcodeType.CODE128B;
                    BarcodeSize = TsBarcodeSize.medium;
                    HRP = HumanReadablePosition.Bottom;
                    BarcodePosition = TsBarcodePosition.Above;
                    BarcodeData = "12345";
                }
                if (labelCopy.Clipart != null)
                {
                    // The field is set directly so that the setter does not rebuild the label's
                    // clip art before IncludeClipArt does.
                    _clipArtImageSource = labelCopy.Clipart.ImageSource;
                    OnPropertyChanged("ClipArtImageSource");
                }
                else if (_isFirstLoad)
                {
                    // Clears an image left from an earlier label; the rebuild in the setter then
                    // gives null, as there is no image.
                    ClipArtImageSource = null;
                }
                // Reads the live label, which the clip art steps above left unchanged; switching
                // on rebuilds its clip art from its symbol or image file.
                IncludeClipArt = Model.CurrentLabel.Clipart != null;
                ClipArtPosition = labelCopy.ClipartPosition;

                // The barcode section opens when there is a barcode; the clip art section is
                // opened only when it does not.
                BarcodeAccordionExpanded = IncludeBarcode;
                if (!BarcodeAccordionExpanded)
                {
                    ClipartAccordionExpanded = IncludeClipArt;
                }
                _isFirstLoad = false;
                _preventRender = false;
            }
        }
        #endregion


        #region private functions

        /// <summary>
        /// Guaranties a valid barcode data (TSBarcodeObject.Validate())
        /// </summary>
        /// <param name="type">the TSBarcodeType for which the data should be valid</param>
        /// <returns>a vaidated barcode data for a certain barcode type</returns>
        private string getBarcodeData(TsBarcodeType type)
        {
            string data = string.Empty;

            // Types not listed give an empty string.
            switch (type)
            {
                case TsBarcodeType.UPCA:
                    data = "12345654321";
                    break;

                case TsBarcodeType.UPCE:
                    data = "123456";
                    break;

                case TsBarcodeType.CODE39:
                case TsBarcodeType.CODE128B:
                    data = "12345";
                    break;

                case TsBarcodeType.EAN13:
                    data = "123456765432";
                    break;

                case TsBarcodeType.EAN8:
                    data = "1234567";
                    break;
            }

            return data;
        }

        /// <summary>
        /// Fills the three popup lists from the constructor; each Value is boxed as the enum that
        /// the matching wrapper setter casts to.
        /// </summary>
        private void loadLists()
        {
            LayoutDirections.Add(new PopupListItemWrapper()
            {
                Description = (TSModifyLabelPageLoc.LayoutDirHorizontal),
                ImageSource = "../../Resources/TextHorizontal.png",
                Value = TsLayoutDirection.LeftToRight
            });
            LayoutDirections.Add(new PopupListItemWrapper()
            {
                Description = (TSModifyLabelPageLoc.LayoutDirVertical),
                ImageSource = "../../Resources/TextVertical.png",
                Value = TsLayoutDirection.Vertical
            });
            LayoutDirections.Add(new PopupListItemWrapper()
            {
                Description = (TSModifyLabelPageLoc.LayoutDirMirror),
                ImageSource = "../../Resources/TextMirror.png",
                Value = TsLayoutDirection.Mirrored
            });

            Alignments.Add(new PopupListItemWrapper()
            {
                Description = (TSModifyLabelPageLoc.AlignmentLeft),
                ImageSource = "../../Resources/AlignLeft.png",
                Value = Alignment.Left
            });
            Alignments.Add(new PopupListItemWrapper()
            {
                Description = (TSModifyLabelPageLoc.AlignmentCenter),
                ImageSource = "../../Resources/AlignCenter.png",
                Value = Alignment.Center
            });
            Alignments.Add(new PopupListItemWrapper()
            {
                Description = (TSModifyLabelPageLoc.AlignmentRight),
                ImageSource = "../../Resources/AlignRight.png",
                Value = Alignment.Right
            });

            // The no-border item shows text; the other border items show only an image.
            BorderStyles.Add(new PopupListItemWrapper()
            {
                Description = (TSModifyLabelPageLoc.BorderStyleNone),
                Value = TsBorderType.none
            });
            BorderStyles.Add(new PopupListItemWrapper()
            {
                ImageSource = "../../Resources/SingleBorder.png",
                Value = TsBorderType.Single
            });
            
            BorderStyles.Add(new PopupListItemWrapper()
            {
                ImageSource = "../../Resources/ThickBorder.png",
                Value = TsBorderType.Thick
            });
            BorderStyles.Add(new PopupListItemWrapper()
            {
                ImageSource = "../../Resources/DoubleBorder.png",
                Value = TsBorderType.Double
            });
            BorderStyles.Add(new PopupListItemWrapper()
            {
                ImageSource = "../../Resources/RoundedBorder.png",
                Value = TsBorderType.Rounded
            });
            BorderStyles.Add(new PopupListItemWrapper()
            {
                ImageSource = "../../Resources/DashedBorder.png",
                Value = TsBorderType.Dashed
            });
        }

        private TsBarcodeObject createBarcodeFromProps()
        {
            return new TsBarcodeObject(BarcodeData, BarcodeType, BarcodeSize,HRP);
        }

        private TsClipartObject createClipArtFromProps()
        {
            // Stays null without an image source.
            TsClipartObject clipart = null;
            if (ClipArtImageSource != null)
            {
                // A pick from the dialog takes precedence over the label's own clip art.
                if (_selectedClipartInfo != null)
                {
                    if (_selectedClipartInfo.IsBuiltin)
                    {
                        clipart = new TsClipartObject(_selectedClipartInfo.Unicode);
                    }
                    else
                    {
                        // Keeps the part after the last backslash, so a\b\cat.png gives cat.png; a
                        // name with no backslash is kept whole, as LastIndexOf gives -1.
                        string filename = _selectedClipartInfo.FileName.Substring(_selectedClipartInfo.FileName.LastIndexOf('\\') + 1);
                        clipart = new TsClipartObject(ClipArtImageSource as BitmapSource, filename);
                    }
                }
                else
                {
                    // With no pick, clip art that was switched off falls back to _defaultClipart;
                    // otherwise a fresh object is built from the label's symbol or image, and clip
                    // art that is neither gives null.
                    if (Model.CurrentLabel.Clipart == null)
                    {
                        clipart = _defaultClipart;
                    }
                    else if (Model.CurrentLabel.Clipart.IsSymbol)
                        clipart = new TsClipartObject(Model.CurrentLabel.Clipart.SymbolUnicode);
                    else if (Model.CurrentLabel.Clipart.IsImage)
                        clipart = new TsClipartObject(ClipArtImageSource as BitmapSource, Model.CurrentLabel.Clipart.ImageFilename);
                }
            }
            return clipart;
        }

        private void chooseClipArt()
        {
            // The dialog's view model gets the dialog window as its parent and this page's window
            // as owner; ShowDialog blocks until it closes.
            TSSelectClipArtView selectClipArtView = new TSSelectClipArtView();
            ((selectClipArtView.DataContext) as BaseViewModel).ParentWindow = selectClipArtView;
            selectClipArtView.Owner = this.ParentWindow;
            selectClipArtView.ShowDialog();

            ClipartInfoViewModel selectedClipartInfo = ((selectClipArtView.DataContext) as TSSelectClipArtViewModel).SelectedClipArt;
            // A null selection leaves the clip art as it was.
            if (selectedClipartInfo != null)
            {
                if (!selectedClipartInfo.IsBuiltin)//the clipart will be set on export
                    Model.CurrentLabel.CustomClipartLoc = selectedClipartInfo.ClipartInfo.FileName;
                // Stored before ClipArtImageSource, whose setter rebuilds the clip art from it.
                _selectedClipartInfo = selectedClipartInfo.ClipartInfo;
                ClipArtImageSource = selectedClipartInfo.Image;
            }
        }

        private void radioButtonChecked(object p)
        {
            // Null or unknown names leave the size unchanged; each known name goes through the
            // BarcodeSize setter, which rebuilds the barcode and raises BarcodeSizeChanged.
            if (p != null)
            {
                switch(p.ToString())
                {
                    case "smallBarcode":
                        BarcodeSize = TsBarcodeSize.small;
                        break;
                    case "mediumBarcode":
                        BarcodeSize = TsBarcodeSize.medium;
                        break;
                    case "largeBarcode":
                        BarcodeSize = TsBarcodeSize.large;
                        break;        
                }    
            }
        }

        /// <summary>
        /// The first load syncs all the properties, and as InitProps leaves rendering allowed
        /// without raising a render itself, redraws once after it. Later loads only redraw.
        /// </summary>
        private void loaded()
        {
            // Set first so that mediator label changes are ignored while the page is shown.
            _isLoaded = true;
            if (_isFirstLoad)
            {
                // Taken before InitProps, whose IncludeClipArt step may replace the label's clip
                // art object with a rebuilt one.
                _defaultClipart = Model.CurrentLabel.Clipart;
                InitProps();
                render();
                return;
            }
            render();
        }

        private void unloaded()
        {
            // Set before the hand-back so that mediator updates from now on leave the sync to the
            // next loaded.
            _suppressUpdate = true;
            // _isLoaded is cleared only after this assignment, so any change notice it causes is
            // ignored by Instance_PropertyChanged.
            ModelMediator.Instance.CurrentLabel = Model.CurrentLabel;
            _isLoaded = false;
        }
        #endregion
    }

    /// <summary>
    /// One entry in the layout, alignment or border popups: an image path, a text and the enum
    /// value that the matching setter applies.
    /// </summary>
    public class PopupListItemWrapper
    {
        public string ImageSource { get; set; }
        public string Description { get; set; }
        public object Value { get; set; }
    }
}
