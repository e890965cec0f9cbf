/*
 * Holds the available interface languages and the current language, both read lazily from
 * LanguageControlHelpers on first access. Setting CurrentLanguage saves it, raises
 * PropertyChanged, and then raises OnLanguageControlChanged with the property name.
 * LanguageControl subscribes to that event. OnLanguageControlModelChanged is the argument type
 * carrying that name.
 */
using System;
using System.Collections.Generic;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls
{
    public class LanguageControlModel : BasePropertyNotify
    {
        private IEnumerable<string> _languages;
        private string _currentLanguage;

        public delegate void OnLanguageControlModelChangedHandler(object sender, OnLanguageControlModelChanged e);
        public event OnLanguageControlModelChangedHandler OnLanguageControlChanged;

        public LanguageControlModel()
        {
        }

        public IEnumerable<string> Languages
        {
            get
            {
                if (_languages == null)
                {
                    _languages = LanguageControlHelpers.LoadInterfaceLanguages();
                }

                return _languages;
            }
        }

        public string CurrentLanguage
        {
            get
            {
                // If the loader returns null, the field stays null, and every read calls the
                // loader again.
                if (_currentLanguage == null)
                {
                    _currentLanguage = LanguageControlHelpers.LoadCurrentCulture();
                }

                return _currentLanguage;
            }
            set
            {
                _currentLanguage = value;

                // There is no equality check, so assigning the same value still saves it and
                // raises both notifications.
                LanguageControlHelpers.SaveCurrentCulture(_currentLanguage);


                OnPropertyChanged("CurrentLanguage");

                AddEventHandler("CurrentLanguage");
            }
        }

        private void AddEventHandler(string _PropertyName)
        {
            if (OnLanguageControlChanged != null)
            {
                // An exception from any subscriber is swallowed. Because a multicast delegate
                // stops at the first throw, handlers after it in the list are not called.
                try
                {
                    OnLanguageControlChanged(this, new OnLanguageControlModelChanged(_PropertyName));
                }
                catch
                {
                    //do nothing
                }
            }
        }

    }

    public class OnLanguageControlModelChanged : EventArgs
    {
        public string propertyName { get; set; }
        public OnLanguageControlModelChanged() : this(string.Empty)
        {

        }

        public OnLanguageControlModelChanged(string _PropertyName)
        {
            propertyName = _PropertyName;
        }
    }
}
