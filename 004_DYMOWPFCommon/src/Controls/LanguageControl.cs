/*
 * A templated control that keeps SelectedCultureInfo in step with a LanguageControlModel. Every
 * instance shares one style, loaded from the pack URI the first time it is needed. Unless another
 * model is assigned, every instance also shares one default model, created lazily with the saved
 * current culture. When the model raises OnLanguageControlChanged, the handler turns the model's
 * CurrentLanguage into a supported CultureInfo. Reassigning languageControlModel moves the handler
 * from the old model to the new one in the property-changed callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls
{
    public class LanguageControl : Control
    {
        private const string Template_URL = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/LanguageControlTemplate.xaml";

        /// <summary>
        /// This is shared by all instances. If the dictionary has no "languageControlStyle" entry,
        /// the cast yields null, and the lookup is then repeated on every construction.
        /// </summary>
        private static Style _style;

        private static LanguageControlModel _dDefaultLanguageControlModel;
        internal static LanguageControlModel DefaultLanguageControlModel
        {
            get
            {
                // The setter lets a different default replace this one for controls built
                // afterwards. Controls that already exist stay subscribed to the model they got.
                if (_dDefaultLanguageControlModel == null)
                {
                    _dDefaultLanguageControlModel = new LanguageControlModel()
                    {
                        CurrentLanguage = LanguageControlHelpers.LoadCurrentCulture()
                    };
                }

                return _dDefaultLanguageControlModel;
            }
            set
            {
                _dDefaultLanguageControlModel = value;
            }
        }
        
        public LanguageControl()
        {
            if (_style == null)
            {
                _style = (new ResourceDictionary { Source = new Uri(Template_URL) })["languageControlStyle"] as Style;
            }
            this.Style = _style;

            if(languageControlModel == null)
            {
                // The dependency property's default is null, so a new instance always takes this
                // branch. SetValue runs the change callback, which already subscribes the handler.
                languageControlModel = DefaultLanguageControlModel;
            }

            // Subscribes in the constructor, so the default model keeps a reference to each
            // control created; a model set later on the property is subscribed by its change callback.
            languageControlModel.OnLanguageControlChanged -= new LanguageControlModel.OnLanguageControlModelChangedHandler(languageControlModel_OnlanguageControlChanged);
            // The removal just above cancels the subscription the change callback added, so this
            // leaves exactly one handler per control on the model.
            languageControlModel.OnLanguageControlChanged += new LanguageControlModel.OnLanguageControlModelChangedHandler(languageControlModel_OnlanguageControlChanged);
        }

        public static readonly DependencyProperty languageControlModelProperty = DependencyProperty.Register(
            "languageControlModel",
            typeof(LanguageControlModel),
            typeof(LanguageControl),
            new FrameworkPropertyMetadata(null, OnlanguageControlModelPropertyChanged));

        private static void OnlanguageControlModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Old value null, as happens on the constructor's first assignment, skips the removal.
            // New value null leaves the control with no model subscription.
            LanguageControl control = (LanguageControl)d;
            LanguageControlModel oldModel = e.OldValue as LanguageControlModel;
            if (oldModel != null)
            {
                oldModel.OnLanguageControlChanged -= new LanguageControlModel.OnLanguageControlModelChangedHandler(control.languageControlModel_OnlanguageControlChanged);
            }
            LanguageControlModel newModel = e.NewValue as LanguageControlModel;
            if (newModel != null)
            {
                newModel.OnLanguageControlChanged += new LanguageControlModel.OnLanguageControlModelChangedHandler(control.languageControlModel_OnlanguageControlChanged);
            }
        }

        public LanguageControlModel languageControlModel
        {
            get { return (LanguageControlModel)GetValue(languageControlModelProperty); }
            set { SetValue(languageControlModelProperty, value); }
        }

        private void languageControlModel_OnlanguageControlChanged(object sender, OnLanguageControlModelChanged e)
        {
            LanguageControlModel _languageControlModel = sender as LanguageControlModel;
            if(_languageControlModel != null)
            {
                // SelectedCultureInfo is changed only here, when the model raises its event; the
                // constructor does not set it. A sender that is not a LanguageControlModel is
                // ignored.
                SelectedCultureInfo = LanguageControlHelpers.GetSupportedCultureInfo(_languageControlModel.CurrentLanguage);
            }
        }

        public static readonly DependencyProperty SelectedCultureInfoProperty = DependencyProperty.Register(
            "SelectedCultureInfo",
            typeof(CultureInfo),
            typeof(LanguageControl),
            new FrameworkPropertyMetadata(null));

        public CultureInfo SelectedCultureInfo
        {
            get { return (CultureInfo)GetValue(SelectedCultureInfoProperty); }
            set { SetValue(SelectedCultureInfoProperty, value); }
        }

    }
}
