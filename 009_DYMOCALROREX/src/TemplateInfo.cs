/*
 * Describes one label template: a file path or resource name, a built-in flag, a market region,
 * optional upgrade data and a Label that is loaded on first use. Built-in templates load from
 * application resources and have their object names and text translated through LabelDictionary;
 * user templates load from disk. A failed load is remembered, so the getter keeps returning null
 * without trying again. CultureUpdated raises change notifications and re-translates a loaded
 * built-in label. Static helpers fill empty text objects with hint text and replace "$" with the
 * currency symbol of the configured location.
 */
using DYMO.Common;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Media;

namespace DYMO.CALROREX
{
    public class TemplateInfo : INotifyPropertyChanged
    {
        string _fileName;
        /// <summary>
        /// Stops the LabelTemplate getter from retrying a load that already failed.
        /// </summary>
        bool _loadingFailed;
        Label _labelTemplate;
        bool _isBuiltIn;
        MarketRegion _marketRegion;
        /// <summary>
        /// When true, empty text objects get hint text right after loading.
        /// </summary>
        bool _isFixEmptyObjectText;
        /// <summary>
        /// This and _upgradeAddFirst are set only by the upgrade constructor; other constructors
        /// leave them at default values.
        /// </summary>
        Version _upgradeVersion;
        bool _upgradeAddFirst;
        public event PropertyChangedEventHandler PropertyChanged;

        public string FileName => _fileName;

        /// <summary>
        /// Loads only when no label is held yet, a file name exists and no earlier load has failed.
        /// A label supplied to a constructor is returned as given. A built-in label comes from the
        /// resource stream and is translated with its text treated as English; a user label is read
        /// from disk. On an exception the error is logged, the failure flag is set, and whatever
        /// _labelTemplate holds is returned.
        /// </summary>
        public Label LabelTemplate
        {
            get
            {
                if (_labelTemplate == null && !string.IsNullOrEmpty(_fileName) && !_loadingFailed)
                {
                    try
                    {
                        if (_isBuiltIn)
                        {
                            _labelTemplate = DYMO.CALROREX.Runtime.Label.Load(App.GetResourceStream(_fileName).Stream);
                            if (_labelTemplate != null)
                            {
                                UpdateObjectNameAndText(_labelTemplate, true);
                            }
                        }
                        else
                        {
                            using (FileStream fs = new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                _labelTemplate = DYMO.CALROREX.Runtime.Label.Load(fs);
                            }
                        }
                        // Runs for both built-in and user templates.
                        if (_isFixEmptyObjectText)
                        {
                            FixEmptyObjectTexts(_labelTemplate);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(string.Format("Unable to load template from file '{0}': {1}", _fileName, ExceptionUtils.GetExceptionTraceInfo(ex)));
                        _loadingFailed = true;
                    }

                }
                return _labelTemplate;
            }
        }

        public bool IsBuiltIn => _isBuiltIn;

        public MarketRegion MarketRegion => _marketRegion;

        /// <summary>
        /// A user template's name is its file name without extension, so "C:\T\Price Tag.label"
        /// gives "Price Tag". Built-in names come from BuiltinTemplateFriendlyNames keyed by the
        /// resource name.
        /// </summary>
        public string TemplateName
        {
            get
            {
                if (!_isBuiltIn)
                {
                    return Path.GetFileNameWithoutExtension(_fileName);
                }
                return BuiltinTemplateFriendlyNames.Default[_fileName];
            }
        }
        /// <summary>
        /// For each address, text or circular text object, the first matching type wins, and only
        /// empty text is replaced.
        /// </summary>
        public static void FixEmptyObjectTexts(Label labelTemplate)
        {
            foreach (DYMO.CALROREX.Runtime.LabelObject widget in labelTemplate.LabelObjects)
            {
                if (widget is AddressObject)
                {
                    FixObjectText(widget, Resources.HintForEmptyAddressObject);
                }
                else if (widget is DYMO.CALROREX.Runtime.TextObject)
                {
                    FixObjectText(widget, Resources.HintForEmptyTextObject);
                }
                else if (widget is DYMO.CALROREX.Runtime.CircularTextObject)
                {
                    FixObjectText(widget, Strings.ObjectDefaultText_CircularText);
                }
            }
        }

        private static void FixObjectText(DYMO.CALROREX.Runtime.LabelObject widget, string text)
        {
            if (string.IsNullOrEmpty(widget.TextData.Text))
            {
                // Replaces the whole text data with the hint, styled as Arial 24 in black.
                widget.TextData = new SimpleText(text, new StyledText(text, new TextStyle(new FontInfo("Arial", 24.0, default(FontInfo.Style), true), Colors.Black)));
            }
        }

        public bool IsFixEmptyObjectText => _isFixEmptyObjectText;

        internal TemplateInfo(string fileName, bool isBuiltIn, bool isFixEmptyObjectText, MarketRegion marketRegion)
        {
            _fileName = fileName;
            _isBuiltIn = isBuiltIn;
            _isFixEmptyObjectText = isFixEmptyObjectText;
            _marketRegion = marketRegion;
        }

        /// <summary>
        /// Wraps a label already in memory as a user template valid in all market regions.
        /// </summary>
        internal TemplateInfo(Label labelTemplate, string fileName)
        {
            _labelTemplate = labelTemplate;
            _fileName = fileName;
            _isBuiltIn = false;
            _isFixEmptyObjectText = false;
            _marketRegion = MarketRegion.All;
        }

        internal TemplateInfo(Label labelTemplate, string fileName, bool isBuildIn)
        {
            _labelTemplate = labelTemplate;
            _fileName = fileName;
            _isBuiltIn = isBuildIn;
            _isFixEmptyObjectText = false;
            _marketRegion = MarketRegion.All;
        }

        /// <summary>
        /// No file name is set, so LabelTemplate never loads, and for a non-built-in entry
        /// TemplateName passes null to Path.GetFileNameWithoutExtension, which returns null.
        /// </summary>
        internal TemplateInfo(Label labelTemplate, bool isBuiltIn)
        {
            _isBuiltIn = isBuiltIn;
            _labelTemplate = labelTemplate;
            _isFixEmptyObjectText = false;
            _marketRegion = MarketRegion.All;
        }

        internal TemplateInfo(Label labelTemplate, bool isBuiltIn, MarketRegion marketRegion)
        {
            _isBuiltIn = isBuiltIn;
            _labelTemplate = labelTemplate;
            _isFixEmptyObjectText = false;
            _marketRegion = marketRegion;
        }

        /// <summary>
        /// Lazy file-based template that also carries upgrade data: the version and whether the
        /// template should be added first.
        /// </summary>
        internal TemplateInfo(string fileName, bool isBuiltIn, MarketRegion marketRegion, Version upgradeVersion, bool upgradeAddFirst)
        {
            _fileName = fileName;
            _isBuiltIn = isBuiltIn;
            _isFixEmptyObjectText = false;
            _marketRegion = marketRegion;
            _upgradeVersion = upgradeVersion;
            _upgradeAddFirst = upgradeAddFirst;
        }

        public Version UpgradeVersion => _upgradeVersion;

        public bool UpgradeAddFirst => _upgradeAddFirst;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// TemplateName is re-notified because built-in names depend on the culture. A built-in
        /// label is re-translated with assumeTextIsEnglish false only if it is already loaded; an
        /// unloaded one is translated when it is first loaded.
        /// </summary>
        internal void CultureUpdated()
        {
            NotifyPropertyChanged("TemplateName");
            if (_isBuiltIn && _labelTemplate != null)
            {
                UpdateObjectNameAndText(_labelTemplate, false);
                NotifyPropertyChanged("LabelTemplate");
            }
        }

        /// <summary>
        /// Builds a RegionInfo from the CurrentLocation setting, so "GB" gives "£". If that name is
        /// rejected, the exception is logged and the current culture's symbol is used instead.
        /// </summary>
        private static string GetCurrencySymbol()
        {
            RegionInfo curLocation = null;
            try
            {
                curLocation = new RegionInfo(DYMO.CALROREX.Properties.Settings.Default.CurrentLocation);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Unable to get currency symbol from location {0}: {1}", Settings.Default.CurrentLocation, ExceptionUtils.GetExceptionTraceInfo(ex));
            }
            if (curLocation != null)
            {
                return curLocation.CurrencySymbol;
            }
            return CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
        }

        /// <summary>
        /// For every object, translates the name and linked name through LabelDictionary, then the
        /// text fields that belong to the object's type. uiText maps null or empty input to an
        /// empty string and replaces every "$" after translation: a dictionary result "Total $"
        /// with location "GB" becomes "Total £". The currency symbol is looked up again for each
        /// string.
        /// </summary>
        internal static void UpdateObjectNameAndText(Label labelTemplate, bool assumeTextIsEnglish)
        {
            Func<string, string> uiText = ((string s) =>
            {
                string l = !string.IsNullOrEmpty(s) ? LabelDictionary.Default[s, assumeTextIsEnglish] : string.Empty;
                l = l.Replace("$", GetCurrencySymbol());
                return l;
            });

            foreach (DYMO.CALROREX.Runtime.LabelObject widget in labelTemplate.LabelObjects)
            {
                widget.Name = LabelDictionary.Default[widget.Name, assumeTextIsEnglish];
                if (!string.IsNullOrEmpty(widget.LinkedObjectName))
                {
                    widget.LinkedObjectName = LabelDictionary.Default[widget.LinkedObjectName, assumeTextIsEnglish];
                }
                if (widget is CounterObject)
                {
                    CounterObject counter = (CounterObject)widget;
                    counter.PreText = uiText(counter.PreText);
                    counter.PostText = uiText(counter.PostText);
                }
                else if (widget is DateTimeObject)
                {
                    DateTimeObject counter = (DateTimeObject)widget;
                    counter.PreText = uiText(counter.PreText);
                    counter.PostText = uiText(counter.PostText);
                }
                else if (widget is BarcodeObject)
                {
                    BarcodeObject barcodeObj = (BarcodeObject)widget;
                    barcodeObj.BarcodeText = uiText(barcodeObj.BarcodeText);
                }
                else if (widget is CircularTextObject)
                {
                    CircularTextObject circularTextObj = (CircularTextObject)widget;
                    circularTextObj.Text = uiText(circularTextObj.Text);
                }
                else if (widget is TextBasedObject)
                {
                    TextBasedObject textBased = (TextBasedObject)widget;
                    // Plain text is translated as a whole; styled text is rebuilt run by run,
                    // keeping each run's attributes.
                    if (textBased.TextData.StyledText == null)
                    {
                        textBased.TextData = new TextData(uiText(textBased.TextData.Text));
                    }
                    else
                    {
                        StyledTextBuilder builder = new StyledTextBuilder();
                        foreach (AttributedStringElement<TextStyle> element in textBased.TextData.StyledText.Elements)
                        {
                            builder.Append(uiText(element.String), element.Attributes);
                        }
                        textBased.TextData = new TextData(builder.StyledText);
                    }
                }
            }
        }
    }
}
