// Stand-in for RootLibrary.WPF.Localization.LocalizeDictionary (RootLibrary.WPF, not served by any registry):
// the current UI culture of the localized markup, its culture-changed weak event and the resource lookup.
namespace RootLibrary.WPF.Localization
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Windows;

    public sealed class LocalizeDictionary
    {
        private static readonly LocalizeDictionary _instance = new LocalizeDictionary();
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        private LocalizeDictionary() { }

        public static LocalizeDictionary Instance
        {
            get { return _instance; }
        }

        private event EventHandler CultureChanged;

        /// <summary>
        /// Setting it tells every listener added by AddEventListener.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                _culture = value ?? CultureInfo.InvariantCulture;
                CultureChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddEventListener(IWeakEventListener listener)
        {
            WeakCultureChangedEventManager.AddListener(listener);
        }

        /// <summary>
        /// Looks the key up in the resources "dict" (default "Resources") of the assembly of that name
        /// (default the entry assembly); default(T) where there is none.
        /// </summary>
        public T GetLocizedObject<T>(string assembly, string dict, string key, CultureInfo culture)
        {
            var asm = assembly == null ? System.Reflection.Assembly.GetEntryAssembly()
                : AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assembly) ?? System.Reflection.Assembly.Load(assembly);
            var name = asm?.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + (dict ?? "Resources") + ".resources"));
            if (name == null || key == null)
                return default(T);
            return (T)new ResourceManager(name.Substring(0, name.Length - ".resources".Length), asm).GetObject(key, culture);
        }

        public sealed class WeakCultureChangedEventManager : WeakEventManager
        {
            private static WeakCultureChangedEventManager CurrentManager
            {
                get
                {
                    var manager = (WeakCultureChangedEventManager)GetCurrentManager(typeof(WeakCultureChangedEventManager));
                    if (manager == null)
                    {
                        manager = new WeakCultureChangedEventManager();
                        SetCurrentManager(typeof(WeakCultureChangedEventManager), manager);
                    }
                    return manager;
                }
            }

            internal static void AddListener(IWeakEventListener listener)
            {
                CurrentManager.ProtectedAddListener(Instance, listener);
            }

            protected override void StartListening(object source)
            {
                ((LocalizeDictionary)source).CultureChanged += DeliverEvent;
            }

            protected override void StopListening(object source)
            {
                ((LocalizeDictionary)source).CultureChanged -= DeliverEvent;
            }
        }
    }
}
