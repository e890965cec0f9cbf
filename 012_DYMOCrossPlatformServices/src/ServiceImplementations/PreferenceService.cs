/*
 * Stores and reads user preferences through a preference helper that is created on first use. The
 * preferences cover help tips, hints, measurement units, the last used printer and cartridge,
 * default label objects, recent and favorite items, and custom label sizes. Simple values are
 * stored as keyed strings, and tokens and collections are stored as serializable values. Default
 * label objects and per-printer label choices are stored as hand-built XML strings. Printer, label
 * and event services come from the service locator each time they are used. Event objects are
 * cached after their first lookup, and several setters and add/remove methods publish them so
 * listeners can refresh.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    [DYMOServiceExport(typeof(IPreferenceService))]
    public class PreferenceService : IPreferenceService, IPrinterServicePreferences, IConsumableServicePreferences, IDYMOService

    {
        #region Fields
        /// <summary>
        /// Placeholder data that AdjustDefaults writes into barcode defaults, so a saved default
        /// barcode never keeps the data the user typed.
        /// </summary>
        protected const string DEFAULT123 = "123";
        protected const string DEFAULTABC = "";

        /// <summary>
        /// Filled in by the Helper property on first access; every stored-setting read and write in
        /// this class goes through it.
        /// </summary>
        private IApplicationPreferenceHelper _helper;
        /// <summary>
        /// Event backing fields are filled once by the matching protected properties near the end
        /// of the class and then reused.
        /// </summary>
        private UnitOfMeasurementChangedEvent _unitOfMeasurementChangedEvent;
        private ShowRulerChangedEvent _showRulerChangedEvent;
        private ShowGuidesChangedEvent _showGuidesChangedEvent;
        private RecentLabelInfosChangedEvent _recentLabelInfosChangedEvent;
        private FavoriteChangedEvent _favoriteChangedEvent;
        private ResetEvent _resetEvent;

        /// <summary>
        /// Resolved from the service locator on every access rather than cached, so it reflects
        /// whatever the locator currently supplies.
        /// </summary>
        protected IPrinterService PrinterService
        {
            get
            {
                return ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>().Value;
            }
        }

        protected ILabelService LabelService
        {
            get
            {
                return ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value;
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards, so every setting operation shares one
        /// helper instance.
        /// </summary>
        protected IApplicationPreferenceHelper Helper
        {
            get
            {
                if (_helper == null)
                {
                    _helper = ServiceLocator.Instance.CreateTypeFromInterface<IApplicationPreferenceHelper>();
                }

                return _helper;
            }
        }

        #endregion  Fields
        #region Methods

        #region State

        /// <summary>
        /// Keys the tip by view name, so each view remembers its own last tip; two views with the
        /// same Name share one entry.
        /// </summary>
        public void SetLastTip(ViewToken view, HelpTipToken tip)
        {
            var key = HelpViewName(view);
            Helper.AddOrUpdateSerializableValue(key, tip);
        }

        /// <summary>
        /// Returns null when the view has no stored tip.
        /// </summary>
        public HelpTipToken GetLastTip(ViewToken view)
        {
            return Helper.GetSerializableValueOrDefault<HelpTipToken>(HelpViewName(view), null);
        }

        /// <summary>
        /// For a view named "Main", the key is "ViewLastTip:Main".
        /// </summary>
        private string HelpViewName(ViewToken view)
        {
            return string.Format("ViewLastTip:{0}", view.Name);
        }

        /// <summary>
        /// The list under "DontShowHint" holds suppressed hints, so removing a token here makes it
        /// show again. The whole list is read, changed and written back on each call.
        /// </summary>
        public void DoShowHint(HintToken token)
        {
            HintTokens tokens = GetHintTokens();

            tokens.Remove(token);

            Helper.AddOrUpdateSerializableValue("DontShowHint", tokens);
        }

        /// <summary>
        /// Adds the token to the suppression list and rewrites the whole list.
        /// </summary>
        public void DontShowHint(HintToken token)
        {
            HintTokens tokens = GetHintTokens();

            tokens.Add(token);

            Helper.AddOrUpdateSerializableValue("DontShowHint", tokens);
        }

        /// <summary>
        /// A hint shows unless it is in the suppression list; with nothing stored, the empty
        /// default list means every hint shows.
        /// </summary>
        public bool ShouldShowHint(HintToken token)
        {
            HintTokens tokens = GetHintTokens();

            if (!tokens.Contains(token))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The fresh empty list is the fallback returned when no suppression list has been stored
        /// yet.
        /// </summary>
        private HintTokens GetHintTokens()
        {
            HintTokens tokens = new HintTokens();

            tokens = Helper.GetSerializableValueOrDefault<HintTokens>("DontShowHint", tokens);

            return tokens;
        }

        /// <summary>
        /// Kept in the shared settings store as a string rather than in the per-application helper.
        /// A missing value reads as "True", so agreement defaults to on, and a stored value that is
        /// not a boolean string makes bool.Parse throw.
        /// </summary>
        public bool DataCollectionAgreement
        {
            get { return bool.Parse(ServiceLocator.Instance.CreateTypeFromInterface<ISharedSettingHelper>().GetSharedString("DataCollectionAgreement", "True")); }
            set { ServiceLocator.Instance.CreateTypeFromInterface<ISharedSettingHelper>().SetSharedString("DataCollectionAgreement", value.ToString()); }
        }

        /// <summary>
        /// Also kept in shared settings; reads as true until something writes false.
        /// </summary>
        public bool IsFirstRun
        {
            get { return bool.Parse(ServiceLocator.Instance.CreateTypeFromInterface<ISharedSettingHelper>().GetSharedString("IsFirstRun", "True")); }
            set { ServiceLocator.Instance.CreateTypeFromInterface<ISharedSettingHelper>().SetSharedString("IsFirstRun", value.ToString()); }
        }

        /// <summary>
        /// Generated and saved on the first read that finds no value, so later reads return the
        /// same GUID.
        /// </summary>
        public string UniqueUserID
        {
            get
            {
                var id = Helper.GetValueOrDefault<string>("UniqueUserID", string.Empty);
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    Helper.AddOrUpdateValue<string>("UniqueUserID", id);
                }
                return id;
            }
        }

        /// <summary>
        /// Stored per consumable under a key made of the consumable name, the separator and
        /// "LastUsedCartridge"; for example, consumable "X" gives "X$$LastUsedCartridge". Returns
        /// null when the current printer cannot detect consumables, none is inserted, or nothing is
        /// stored.
        /// </summary>
        public ILabelInfo<IPaperInfo> LastUsedCartridgeBySize
        {
            get
            {
                ILabelInfo<IPaperInfo> cartridge = null;
                var detect = PrinterService.CurrentPrinter.PrinterCommunication as IConsumableDetection;

                if (detect != null && detect.CurrentConsumable != null)
                {
                    var key = string.Format("{0}" + Seperator + "{1}", detect.CurrentConsumable.Name, "LastUsedCartridge");

                    var setting = Helper.GetValueOrDefault<string>(key, "");

                    if (!(string.IsNullOrEmpty(setting)))
                    {
                        // The stored name is resolved for the last used printer's driver; when
                        // there is no last printer, a null driver name is passed.
                        cartridge = LabelInfoFactory.GetLabelInfoByNameForPrinter(setting, this.LastUsedPrinter?.DriverName);
                    }
                }

                return cartridge;
            }
            // Saves only when a consumable is detected and is compatible with the value; otherwise
            // the call does nothing. Only the name is stored, and the getter rebuilds the label
            // info from it.
            set
            {
                var detect = PrinterService.CurrentPrinter.PrinterCommunication as IConsumableDetection;

                if (detect != null && detect.CurrentConsumable != null && detect.CurrentConsumable.IsCompatibleWith(value))
                {
                    var key = string.Format("{0}" + Seperator + "{1}", detect.CurrentConsumable.Name, "LastUsedCartridge");

                    Helper.AddOrUpdateValue<string>(key, value.Name);
                }
            }
        }

        /// <summary>
        /// When nothing is stored, or an empty string is stored, reads fall back to English for the
        /// US region and Metric otherwise. A stored string that is not an enum member name makes
        /// Enum.Parse throw.
        /// </summary>
        [Preference(typeof(UnitOfMeasurementChangedEvent))]
        public EMeasurementType CurrentMeasurementType
        {
            get
            {
                var defaultValue = EMeasurementType.Metric;

                // Label will be EnglishUS | EnglishWOutUS
                // Mix and Match
                // This will make it less confusing if a user somehow has Label from EnglishUS and Region set to EnglishWOutUS
                var isRegionUS = DYMORegionHelper.IsRegionUS;

                if (isRegionUS)
                {
                    defaultValue = EMeasurementType.English;
                }

                string measurementType = Helper.GetValueOrDefault<string>("MeasurementUnits", defaultValue.ToString());
                if (string.IsNullOrEmpty(measurementType))
                {
                    measurementType = (isRegionUS) ? "English" : "Metric";
                }

                return (EMeasurementType)Enum.Parse(typeof(EMeasurementType), measurementType);
            }
            set
            {
                //only raise the event once
                if (!value.Equals(this.CurrentMeasurementType))
                {
                    Helper.AddOrUpdateValue<string>("MeasurementUnits", value.ToString());

                    UnitOfMeasurementChangedEvent.Publish(value);
                }
            }
        }

        /// <summary>
        /// Normally stored as a serialized PrinterToken. A stored value that is plain text rather
        /// than XML makes the serializer throw an XmlException whose message starts with the
        /// root-level text. That case is retried as a string through PrinterToken.FromString, and
        /// any other XML error is rethrown.
        /// </summary>
        public IPrinter LastUsedPrinter
        {
            get
            {
                PrinterToken information = null;

                try
                {
                    information = Helper.GetSerializableValueOrDefault<PrinterToken>("LastUsedPrinter", null);
                }
                catch (XmlException x)
                {
                    if (x.Message.StartsWith("Data at the root level is invalid"))
                    {
                        // try to fall back to String
                        var text = Helper.GetValueOrDefault<string>("LastUsedPrinter", string.Empty);
                        // An empty plain value means no printer was stored.
                        if (text.Equals(string.Empty))
                            return null;
                        information = PrinterToken.FromString(text);
                    }
                    else
                    {
                        throw;
                    }
                }

                if (information == null)
                {
                    return null;
                }

                return information.Printer;
            }

            // Wraps the printer in a token and serializes it under the same key the getter reads.
            set
            {
                PrinterToken token = new PrinterToken(value);
                Helper.AddOrUpdateSerializableValue("LastUsedPrinter", token);
            }
        }

        //Used for resetting prefs
        public virtual void ClearPreferences()
        {
            // The in-memory default cache is cleared first; otherwise GetDefaultLabelObject would
            // keep returning defaults from before the reset.
            DefaultLabelObjectCache.Clear();
            Helper.ClearPreferences();

            // With the stored units gone, CurrentMeasurementType returns the region fallback, and
            // that value is published so listeners switch to it.
            UnitOfMeasurementChangedEvent.Publish(this.CurrentMeasurementType);
        }
        #endregion

        #region LabelObjectDefaults

        /// <summary>
        /// A new instance is built on each access: a continuous label on the first roll paper from
        /// the factory, with a white background and black foreground. If the factory returns no
        /// roll paper, First throws.
        /// </summary>
        public ILabelInfo<IPaperInfo> DefaultPropsLabelInfo
        {
            get
            {
                ILabelInfo<IPaperInfo> labelInfo = new ContinuousLabelInfo("drew", (IContinuousPaperInfo)PaperInfoFactory.PapersByPlatform(EPaperPlatform.Roll).First()
                    , DYMOColor.White, DYMOColor.Black);

                return labelInfo;
            }
        }

        /// <summary>
        /// Uses the open label's info for colour adjustment, or DefaultPropsLabelInfo when no label
        /// is open.
        /// </summary>
        public T GetDefaultLabelObject<T>() where T : ILabelObject
        {
            ILabelInfo<IPaperInfo> labelInfo = null;

            //If we're looking for the default of an object on a label, get the paper info for that label
            if (LabelService.CurrentLabel != null)
            {
                labelInfo = LabelService.CurrentLabel.LabelInfo;
            }
            else
            {
                labelInfo = this.DefaultPropsLabelInfo;
            }

            return GetDefaultLabelObject<T>(labelInfo);
        }

        /// <summary>
        /// A shared singleton keyed by label object type, so every PreferenceService instance sees
        /// the same cached defaults.
        /// </summary>
        protected DefaultObjectCache DefaultLabelObjectCache
        {
            get { return DefaultObjectCache.Instance; }
        }


        //specify label info to retrieve it's defaults like when making the default defaults based on platform
        public T GetDefaultLabelObject<T>(ILabelInfo<IPaperInfo> labelInfo, bool ignoreCache = false) where T : ILabelObject
        {
            // Tries three sources in order: the in-memory cache, the XML saved under the type's
            // setting name, and finally a new object added to a clone of the current label.
            // Setting ignoreCache skips the first two sources and always builds a new object.
            T labelObject;

            if (DefaultLabelObjectCache.Keys.Contains(typeof(T)) && (!ignoreCache))
            {
                // The cached entry is cloned so callers can change the result without altering the
                // cached default.
                T defaultInCache = (T)DefaultLabelObjectCache[typeof(T)].Clone();
                labelObject = AdjustDefaultLabelObject<T>(defaultInCache, labelInfo);
            }
            else
            {
                var settingName = GetDefaultSettingName<T>();
                string settingXML = Helper.GetValueOrDefault(settingName, (string)null);
                if (!string.IsNullOrEmpty(settingXML) && (!ignoreCache))
                {
                    using (var stringReader = new StringReader(settingXML))
                    {
                        using (var xmlReader = XmlReader.Create(stringReader))
                        {
                            // The XML written by SaveDefaultLabelObject starts with a declaration,
                            // so the two Read calls move past it onto the root element before the
                            // factory reads the object.
                            xmlReader.Read();
                            xmlReader.Read();
                            labelObject = (T)LabelObjectFactory.Create(xmlReader);
                        }
                    }

                    // A stored name that gets corrected is saved back, so the stored XML ends up
                    // holding the corrected name.
                    var nameChanged = AdjustLabelObjectName(labelObject);

                    // A stored QR code whose fill differs from the label's foreground is saved
                    // again for this label, then replaced by an adjusted clone of the entry that
                    // the save just put in the cache.
                    if (labelObject is IQRCodeObject && (!(labelObject.FillBrush).Equals(new DYMOSolidColorBrush(labelInfo.ForegroundColor))))
                    {
                        SaveDefaultLabelObject(labelObject, labelInfo);
                        if (DefaultLabelObjectCache.Keys.Contains(typeof(T)))
                        {
                            T defaultInCache = (T)DefaultLabelObjectCache[typeof(T)].Clone();
                            labelObject = AdjustDefaultLabelObject<T>(defaultInCache, labelInfo);
                        }
                    }
                    else if (nameChanged)
                    {
                        SaveDefaultLabelObject(labelObject, labelInfo);
                    }

                    // Applied to every object that came from stored XML, including the QR code
                    // path, to map its colours onto the target label.
                    labelObject = AdjustDefaultLabelObject<T>(labelObject, labelInfo);
                }
                else
                {
                    // No stored default exists, so a new object of type T is added to a clone of
                    // the current label, leaving the live label unchanged. This path needs a label
                    // to be open.
                    ILabel<ILayoutManager> newLabel = LabelService.CurrentLabel.Clone() as ILabel<ILayoutManager>;
                    labelObject = (T)newLabel.LayoutManager.AddLabelObject<T>().Clone();
                    var nameChanged = AdjustLabelObjectName(labelObject);
                    // With ignoreCache and an unchanged name, the new object only gets placeholder
                    // content and is not saved. In every other case it is saved as the new default
                    // for its type.
                    if (ignoreCache && (!nameChanged))
                    {
                        AdjustDefaults(labelObject);
                    }
                    else
                    {
                        SaveDefaultLabelObject(labelObject, newLabel.LabelInfo);
                    }
                }
            }

            // Runs on every returned object, whichever source produced it.
            BarcodeHelper.UpdateResolutionHint(labelObject, null);

            return labelObject;
        }

        /// <summary>
        /// Drops a leading "I", so "IText" becomes "Text", but names starting with "Image" are
        /// kept. Returns whether the name changed so callers know to save again.
        /// </summary>
        protected bool AdjustLabelObjectName(ILabelObject labelObject)
        {
            if (labelObject.Name.StartsWith("I") && !labelObject.Name.StartsWith("Image"))
            {
                labelObject.Name = labelObject.Name.Substring(1, labelObject.Name.Length - 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// For black-foreground labels, text stroke and span font brushes that use LabelBlack
        /// become plain Black. If any such change is made, the colour migration is skipped. A null
        /// labelInfo returns the object unchanged.
        /// </summary>
        private T AdjustDefaultLabelObject<T>(T labelObject, ILabelInfo<IPaperInfo> labelInfo) where T : ILabelObject
        {
            bool shouldSave = true;

            if (labelInfo != null)
            {
                var textObject = labelObject as ITextObject;
                if (textObject != null && labelInfo.ForegroundColor.Equals(DYMOColor.Black))
                {
                    if (textObject.StrokeBrush.Equals(DYMOColor.LabelBlack))
                    {
                        textObject.StrokeBrush = new DYMOSolidColorBrush(DYMOColor.Black);
                        textObject.BorderColor = textObject.StrokeBrush;
                        shouldSave = false;
                    }
                    foreach (TextSpan span in textObject.FormattedText.AllTextSpans)
                    {
                        // Expects each span's font brush to be a solid colour brush, because of
                        // this cast.
                        if (((DYMOSolidColorBrush)span.FontInformation.FontBrush).Color.Equals(DYMOColor.LabelBlack))
                        {
                            span.FontInformation.FontBrush = new DYMOSolidColorBrush(DYMOColor.Black);
                            shouldSave = false;
                        }
                    }
                }

                if (shouldSave)
                {
                    // The migration goes from the target label's black-and-white equivalent to the
                    // target label, the reverse of the direction used when saving.
                    ILabelInfo<IPaperInfo> origLabelInfo = ColorUtility.GetBWEquivalent(labelInfo);

                    //See if this object needs to be adjusted for the given labelInfo--Go from B&W to Color
                    ColorUtility.MigrateLabelObject(labelObject, origLabelInfo, labelInfo);
                }
            }

            return labelObject;
        }

        public void SaveDefaultLabelObject<T>(T labelObject, ILabelInfo<IPaperInfo> labelInfo) where T : ILabelObject
        {
            // Works on a clone so the caller's object is not changed. The clone gets its name
            // corrected, its colours mapped to the black-and-white equivalent, and its content
            // replaced by placeholders.
            T clonedLabelObject = (T)labelObject.Clone();

            var changed = this.AdjustLabelObjectName(clonedLabelObject);

            //See if this object needs to be adjusted for the given labelInfo
            ColorUtility.MigrateLabelObject(clonedLabelObject, labelInfo, ColorUtility.GetBWEquivalent(labelInfo));

            AdjustDefaults(clonedLabelObject);
            // The cache key is the generic T, not the runtime type, so saving through an interface
            // type stores the entry under that interface.
            DefaultLabelObjectCache[typeof(T)] = clonedLabelObject;

            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(stringWriter))
                {
                    // The XmlWriter is disposed before the StringWriter is read, so its buffered
                    // output reaches the string.
                    SerializationHelper.Serialize(xmlWriter, clonedLabelObject);
                }
                Helper.AddOrUpdateValue<string>(this.GetDefaultSettingName<T>(), stringWriter.ToString());
            }
        }


        /// <summary>
        /// Replaces user content with neutral defaults but keeps the layout. Barcodes get
        /// placeholder data and a white background, address objects get the default address, and
        /// other text objects, except pre/post text ones, get empty text. The checks are chained
        /// with else, so only the first matching branch runs.
        /// </summary>
        protected void AdjustDefaults(ILabelObject labelObject)
        {
            //if it is barcode object set barcode data to "123"
            if ((labelObject is IBarcodeObject))
            {
                (labelObject as IBarcodeObject).Data = new DataString(DEFAULT123);
                (labelObject as IBarcodeObject).BackgroundBrush = Brushes.White;
            }
           
            //if it is address object set address to default address
            else if ((labelObject is IAddressObject))
            {
                IAddressObject address = (IAddressObject)labelObject;

                // Alignment and orientation are saved here and restored after the new formatted
                // text is assigned. This keeps the object's own layout rather than the centred,
                // middle values the new text is built with.
                EVertAlignment vertAlignment = address.VerticalAlignment;
                EHorizAlignment horizAlignment = address.HorizontalAlignment;
                bool isVertical = address.IsVertical;


                string defaultAddress = DYMO.CrossPlatform.Common.Helpers.Constants.DEFAULT_ADDRESS;
                // Reuses the font of the first span, so the object must have at least one text
                // span.
                DYMOFormattedText newFormattedText = new DYMOFormattedText(string.Empty, address.FormattedText.AllTextSpans[0].FontInformation,
                    EHorizAlignment.Center, EVertAlignment.Middle);
                newFormattedText.SetString(defaultAddress, null);

                newFormattedText.FitMode = address.FitMode;

                address.FormattedText = newFormattedText;
                address.VerticalAlignment = vertAlignment;
                address.HorizontalAlignment = horizAlignment;
                address.IsVertical = isVertical;
            }
            //if it text set the default to empty
            else if (labelObject is ITextObject && !(labelObject is IPrePostTextObject))
            {
                ITextObject textObject = (ITextObject)labelObject;

                EVertAlignment vertAlignment = textObject.VerticalAlignment;
                EHorizAlignment horizAlignment = textObject.HorizontalAlignment;
                bool isVertical = textObject.IsVertical;
                DYMOFormattedText newFormattedText = new DYMOFormattedText("", ((ITextObject)labelObject).FormattedText.AllTextSpans[0].FontInformation,
                    EHorizAlignment.Center, EVertAlignment.Middle);

                newFormattedText.FitMode = textObject.FormattedText.FitMode;

                textObject.FormattedText = newFormattedText;
                textObject.HorizontalAlignment = horizAlignment;
                textObject.VerticalAlignment = vertAlignment;
                textObject.IsVertical = isVertical;
            }


        }

        /// <summary>
        /// For example, T = ITextObject gives "ITextObjectDefaults"; the key follows the generic
        /// argument, not the runtime type.
        /// </summary>
        protected string GetDefaultSettingName<T>() where T : ILabelObject
        {
            return string.Format("{0}Defaults", typeof(T).Name);
        }

        #endregion

        #region LabelFavorites/RecentLabels
        /// <summary>
        /// Reads drop entries that are no longer valid and may rewrite the setting, as
        /// GetCollectionFromSettings shows.
        /// </summary>
        public IEnumerableCollection<FavoriteLabelWrapper> RecentlySavedFiles
        {
            get
            {
                return GetCollectionFromSettings<FavoriteLabelWrapper>("RecentLabels");
            }
            set
            {
                WriteCollectionToSettings("RecentLabels", value);
            }
        }

        public void AddLabelToRecent(FavoriteLabelWrapper label)
        {
            // Puts the label first and keeps at most 20 entries; adding a label that is already
            // there moves it to the front.
            AddToFavoritesCollection(label, () => RecentlySavedFiles.ToList(), p => RecentlySavedFiles = p, 20);
        }

        public void RemoveLabelFromRecent(FavoriteLabelWrapper label)
        {
            RemoveFavoriteFromCollection(label, () => RecentlySavedFiles.ToList(), p => RecentlySavedFiles = p);
        }

        /// <summary>
        /// Returns an empty collection when nothing is stored. Outside callers change it through
        /// AddLabelInfoToRecent.
        /// </summary>
        public RecentLabelInfoCollection RecentlySavedLabelInfos
        {
            get
            {
                return Helper.GetSerializableValueOrDefault<RecentLabelInfoCollection>("RecentLabelInfos", new RecentLabelInfoCollection());
            }
            protected set
            {
                Helper.AddOrUpdateSerializableValue("RecentLabelInfos", value);
            }
        }

        /// <summary>
        /// Loads the whole collection, adds to it and stores it again; any limit or duplicate
        /// handling belongs to RecentLabelInfoCollection.Add. The event is published only when
        /// fireEvent is true.
        /// </summary>
        public void AddLabelInfoToRecent(ILabelInfo<IPaperInfo> labelInfo, bool fireEvent)
        {
            RecentLabelInfoCollection cartridges = this.RecentlySavedLabelInfos;

            cartridges.Add(labelInfo);

            this.RecentlySavedLabelInfos = cartridges;

            if (fireEvent)
            {
                RecentLabelInfosChangedEvent.Publish(labelInfo);
            }
        }

        /// <summary>
        /// Stored as one XML string of the form Printers &gt; Printer[Name] &gt; label name, with
        /// an empty Printers root as the default. Returns the first matching entry's label info, or
        /// null when the printer has no entry. The printer must not be null.
        /// </summary>
        public ILabelInfo<IPaperInfo> GetLastUsedLabelInfoByPrinter(IPrinter printer)
        {
            var doc = XDocument.Parse(Helper.GetValueOrDefault<string>(
                "LastUsedLabelInfoByPrinter",
                new XDocument(new XElement("Printers")).ToString()));

            var printerName = PrinterName(printer);

            foreach (XElement node in doc.Root.Elements())
            {
                if (node.Attribute("Name") != null && node.Attribute("Name").Value.Equals(printerName))
                {
                    return LabelInfoFactory.GetLabelInfoByNameForPrinter(node.Value, printer.DriverName);
                }
            }

            return null;
        }

        /// <summary>
        /// For roll printers, the roll selection's string form is appended to the name, so each
        /// roll selection gets its own entry.
        /// </summary>
        private string PrinterName(IPrinter printer)
        {
            String name = printer.Name;
            IRollSelection rollPrinter = printer.PrinterCommunication as IRollSelection;
            if (rollPrinter != null)
            {
                name += rollPrinter.RollSelection.ToString();
            }
            return name;
        }

        public void SetLastUsedLabelInfoByPrinter(IPrinter printer, ILabelInfo<IPaperInfo> labelInfo)
        {
            // Does nothing when either argument is null or when the printer's communication
            // reports roll status.
            if (labelInfo != null &&
                printer != null &&
                !(printer.PrinterCommunication is IRollStatus))
            {
                var printerName = PrinterName(printer);

                var doc = XDocument.Parse(Helper.GetValueOrDefault<string>(
                    "LastUsedLabelInfoByPrinter",
                    new XDocument(new XElement("Printers")).ToString()));

                var found = false;

                // Updates every element whose name matches; if none matches, a new Printer element
                // is appended below. The whole document is then written back.
                foreach (XElement node in doc.Root.Elements())
                {
                    if (node.Attribute("Name") != null && node.Attribute("Name").Value.Equals(printerName))
                    {
                        node.Value = labelInfo.Name;
                        found = true;
                    }
                }

                if (!found)
                {
                    var node = new XElement("Printer", new XAttribute("Name", printerName));
                    node.Value = labelInfo.Name;
                    doc.Root.Add(node);
                }

                var builder = new System.Text.StringBuilder();
                using (TextWriter writer = new StringWriter(builder))
                {
                    doc.Save(writer);
                }
                Helper.AddOrUpdateValue<string>(
                    "LastUsedLabelInfoByPrinter",
                    builder.ToString());
            }
        }

        #endregion

        #region Clip Art & Images


        [Preference(typeof(RecentImagesChangedEvent))]
        public IEnumerable<RecentImageWrapper> RecentClipArtAndImages
        {
            // The setter stores the list and publishes RecentImagesChangedEvent with this service
            // as the payload.
            get
            {
                return GetCollectionFromSettings<RecentImageWrapper>("RecentClipArtAndImages");
            }
            private set
            {
                WriteCollectionToSettings("RecentClipArtAndImages", value);

                EventService.Value.GetEvent<RecentImagesChangedEvent>().Publish(this);
            }
        }

        [Obsolete("Use AddClipArtOrImageToRecent(RecentImageWrapper, int) instead.")]
        public void AddClipArtOrImageToRecent(RecentImageWrapper wrapper)
        {
            // Passes a limit of 3 to the two-argument overload.
            AddClipArtOrImageToRecent(wrapper, 3);
        }

        public void AddClipArtOrImageToRecent(RecentImageWrapper wrapper, int maxCount)
        {
            // Removes only the first equal entry, inserts the wrapper at the front and keeps the
            // first maxCount items. For example, [A,B,C] with maxCount 3 gives [D,A,B] when D is
            // added and [B,A,C] when B is added. A negative maxCount makes GetRange throw.
            var recentList = RecentClipArtAndImages.ToList();

            var found = recentList.FindIndex(p => p.Equals(wrapper));
            if (found >= 0)
            {
                recentList.RemoveAt(found);
            }

            recentList.Insert(0, wrapper);
            RecentClipArtAndImages = (recentList.Count <= maxCount) ?
                recentList : recentList.GetRange(0, maxCount);
        }

        /// <summary>
        /// Favorites have no count limit. The setter publishes nothing, so the add and remove
        /// methods publish FavoriteChangedEvent themselves.
        /// </summary>
        public IEnumerableCollection<FavoriteLabelWrapper> FavoriteFiles
        {
            get
            {
                return GetCollectionFromSettings<FavoriteLabelWrapper>("FavLabels");
            }
            private set
            {
                WriteCollectionToSettings("FavLabels", value);
            }
        }

        public void AddLabelToFavorites(FavoriteLabelWrapper label)
        {
            AddToFavoritesCollection(label, () => FavoriteFiles.ToList(), p => FavoriteFiles = p);

            // Published even when the label was already a favorite and was only moved to the
            // front.
            FavoriteChangedEvent.Publish(new FavoriteChangedArgs()
            {
                FavType = EFavoriteType.Label,
                Item = label.Item
            });
        }

        public void RemoveLabelFromFavorites(FavoriteLabelWrapper label)
        {
            RemoveFavoriteFromCollection(label, () => FavoriteFiles.ToList(), p => FavoriteFiles = p);

            // Published even when the label was not among the favorites and nothing was written.
            FavoriteChangedEvent.Publish(new FavoriteChangedArgs()
            {
                FavType = EFavoriteType.Label,
                Item = label.Item
            });
        }

        [Preference(typeof(FavoriteClipArtChangedEvent))]
        public IEnumerableCollection<FavoriteClipArtWrapper> FavoriteClipArt
        {
            get { return GetCollectionFromSettings<FavoriteClipArtWrapper>("FavClipArt"); }
            private set
            {
                WriteCollectionToSettings("FavClipArt", value);

                EventService.Value.GetEvent<FavoriteClipArtChangedEvent>().Publish(this);
            }
        }

        public void AddClipArtToFavorites(FavoriteClipArtWrapper image)
        {
            AddToFavoritesCollection(image, () => FavoriteClipArt.ToList(), p => FavoriteClipArt = p);

            FavoriteChangedEvent.Publish(new FavoriteChangedArgs()
            {
                FavType = EFavoriteType.ClipArt,
                Item = image.Item
            });
        }

        public void RemoveClipArtFromFavorites(FavoriteClipArtWrapper image)
        {
            RemoveFavoriteFromCollection(image, () => FavoriteClipArt.ToList(), p => FavoriteClipArt = p);

            FavoriteChangedEvent.Publish(new FavoriteChangedArgs()
            {
                FavType = EFavoriteType.ClipArt,
                Item = image.Item
            });
        }

        [Preference(typeof(FavoriteImagesChangedEvent))]
        public IEnumerableCollection<FavoriteImageWrapper> FavoriteImages
        {
            get
            {
                return GetCollectionFromSettings<FavoriteImageWrapper>("FavImages");
            }

            private set
            {
                WriteCollectionToSettings("FavImages", value);

                EventService.Value.GetEvent<FavoriteImagesChangedEvent>().Publish(this);
            }
        }

        public void AddImageToFavorites(FavoriteImageWrapper image)
        {
            AddToFavoritesCollection(image, () => FavoriteImages.ToList(), p => FavoriteImages = p);

            FavoriteChangedEvent.Publish(new FavoriteChangedArgs()
            {
                FavType = EFavoriteType.Image,
                Item = image.Item
            });
        }

        public void RemoveImageFromFavorites(FavoriteImageWrapper image)
        {
            RemoveFavoriteFromCollection(image, () => FavoriteImages.ToList(), p => FavoriteImages = p);

            FavoriteChangedEvent.Publish(new FavoriteChangedArgs()
            {
                FavType = EFavoriteType.Image,
                Item = image.Item
            });
        }

        #endregion Clip Art & Images

        #region RecentlyOpenedDataFIles
        /// <summary>
        /// AddDataFileToRecent limits this to 10 entries; a direct set stores whatever it is given.
        /// </summary>
        public IEnumerableCollection<DataFileWrapper> RecentlyOpenedDataFiles
        {
            get
            {
                return this.GetCollectionFromSettings<DataFileWrapper>("RecentDataFiles");
            }
            set
            {
                this.WriteCollectionToSettings("RecentDataFiles", value);
            }
        }

        public void AddDataFileToRecent(DataFileWrapper file)
        {
            AddToFavoritesCollection(file, () => RecentlyOpenedDataFiles.ToList(), p => RecentlyOpenedDataFiles = p, 10);
        }

        public void RemoveDataFileFromRecent(DataFileWrapper file)
        {
            RemoveFavoriteFromCollection(file, () => RecentlyOpenedDataFiles.ToList(), p => RecentlyOpenedDataFiles = p);
        }

        #endregion

        #region Favorite/Recent Helpers
        /// <summary>
        /// Removes every equal entry, inserts the item at index 0 and trims the list to maxCount.
        /// For example, [A,B,C,D] with item C and maxCount 3 becomes [A,B,D], then [C,A,B,D], then
        /// [C,A,B]. The default int.MaxValue means no limit.
        /// </summary>
        private void AddToFavoritesCollection<T>(T item, Func<List<T>> getList, Action<EnumerableCollection<T>> setList, int maxCount = int.MaxValue)
        {
            var items = getList();

            // Remove item from collection, if already there
            items.RemoveAll(p => p.Equals(item));

            // Add to front of collection
            items.Insert(0, item);

            // Clamp to max count
            if (items.Count > maxCount)
            {
                items.RemoveRange(maxCount, items.Count - maxCount);
            }

            // Save new collection
            setList(new EnumerableCollection<T>(items));
        }

        /// <summary>
        /// Removes only the first equal entry, and writes back only if one was found; a missing
        /// item leaves settings untouched.
        /// </summary>
        private void RemoveFavoriteFromCollection<T>(T item, Func<List<T>> getList, Action<EnumerableCollection<T>> setList)
        {
            var itemList = getList();

            var findItem = itemList.Where(p => p.Equals(item)).FirstOrDefault();
            if (findItem != null)
            {
                itemList.Remove(findItem);
                setList(new EnumerableCollection<T>(itemList));
            }
        }

        /// <summary>
        /// Reading also prunes: entries whose IsValid returns false are removed and the cleaned
        /// collection is written back, so this getter can change stored settings. Nothing is
        /// written when all entries are valid.
        /// </summary>
        private EnumerableCollection<T> GetCollectionFromSettings<T>(string settingName)
          where T : IDYMOXMLSerializable, IValid, new()
        {
            SerializableCollection<T> collection =
                Helper.GetSerializableValueOrDefault<SerializableCollection<T>>(settingName, new SerializableCollection<T>());

            // Now we should check the retrieved collection for invalid favorites (deleted labels, images, etc...)
            var invalids = collection.Where(p => !p.IsValid()).ToList();
            if (invalids.Count > 0)
            {
                foreach (var invalid in invalids)
                {
                    collection.Remove(invalid);
                }
                WriteCollectionToSettings(settingName, collection);
            }

            return new EnumerableCollection<T>(collection);
        }

        /// <summary>
        /// Copies into a new SerializableCollection so that any enumerable, including the
        /// EnumerableCollection that reads return, can be stored.
        /// </summary>
        private void WriteCollectionToSettings<T>(string settingName, IEnumerable<T> collection)
            where T : IDYMOXMLSerializable, IValid, new()
        {
            SerializableCollection<T> items = new SerializableCollection<T>();
            items.AddRange(collection);
            Helper.AddOrUpdateSerializableValue(settingName, items);
        }
        #endregion

        #endregion Methods

        #region Events

        /// <summary>
        /// Looked up from the locator on every access; the event service is only created when Value
        /// is read.
        /// </summary>
        protected Lazy<IDYMOEventService> EventService
        {
            get
            {
                return ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
            }
        }
        /// <summary>
        /// Looked up once through the event service and kept in the backing field; the other event
        /// properties below follow the same pattern.
        /// </summary>
        protected UnitOfMeasurementChangedEvent UnitOfMeasurementChangedEvent
        {
            get
            {
                if (_unitOfMeasurementChangedEvent == null)
                {
                    _unitOfMeasurementChangedEvent = EventService.Value.GetEvent<UnitOfMeasurementChangedEvent>();
                }
                return _unitOfMeasurementChangedEvent;
            }
        }
        protected ShowRulerChangedEvent ShowRulerChangedEvent
        {
            get
            {
                if (_showRulerChangedEvent == null)
                {
                    _showRulerChangedEvent = EventService.Value.GetEvent<ShowRulerChangedEvent>();
                }
                return _showRulerChangedEvent;
            }
        }
        protected ShowGuidesChangedEvent ShowGuidesChangedEvent
        {
            get
            {
                if (_showGuidesChangedEvent == null)
                {
                    _showGuidesChangedEvent = EventService.Value.GetEvent<ShowGuidesChangedEvent>();
                }
                return _showGuidesChangedEvent;
            }
        }
        protected RecentLabelInfosChangedEvent RecentLabelInfosChangedEvent
        {
            get
            {
                if (_recentLabelInfosChangedEvent == null)
                {
                    _recentLabelInfosChangedEvent = EventService.Value.GetEvent<RecentLabelInfosChangedEvent>();
                }
                return _recentLabelInfosChangedEvent;
            }
        }
        protected FavoriteChangedEvent FavoriteChangedEvent
        {
            get
            {
                if (_favoriteChangedEvent == null)
                {
                    _favoriteChangedEvent = EventService.Value.GetEvent<FavoriteChangedEvent>();
                }
                return _favoriteChangedEvent;
            }
        }
        protected ResetEvent ResetEvent
        {
            get
            {
                if (_resetEvent == null)
                {
                    _resetEvent = EventService.Value.GetEvent<ResetEvent>();
                }
                return _resetEvent;
            }
        }
        #endregion

        #region Custom Labels
        private const string CUSTOMLABELS = "CustomLabels";
        /// <summary>
        /// Separator between the consumable name and the suffix in LastUsedCartridgeBySize keys.
        /// </summary>
        private string Seperator = "$$";

        /// <summary>
        /// Stored as one string: each label's ToString output joined between CustomLabels start and
        /// end tags. Reads parse it back through the custom label factory, and an empty or missing
        /// value returns an empty collection. The setter relies on each ToString giving markup that
        /// CustomLabelsFromString can parse.
        /// </summary>
        public EnumerableCollection<ILabelInfo<IPaperInfo>> CustomLabels
        {
            get
            {
                String customLabelString = Helper.GetValueOrDefault<string>(CUSTOMLABELS, "");
                if (string.IsNullOrEmpty(customLabelString))
                {
                    return new EnumerableCollection<ILabelInfo<IPaperInfo>>();
                }

                return CustomLabelInfoFactory.Instance.CustomLabelsFromString(customLabelString);
            }
            set
            {
                StringBuilder customLabelString = new StringBuilder();
                string customLabelStart = string.Format("<{0}>", CUSTOMLABELS);
                string customLabelEnd = string.Format("</{0}>", CUSTOMLABELS);

                customLabelString.Append(customLabelStart);

                foreach (var customLabel in value)
                {
                    customLabelString.Append(customLabel.ToString());
                }

                customLabelString.Append(customLabelEnd);
                Helper.AddOrUpdateValue<string>(CUSTOMLABELS, customLabelString.ToString());
            }
        }
        #endregion
    }
}
