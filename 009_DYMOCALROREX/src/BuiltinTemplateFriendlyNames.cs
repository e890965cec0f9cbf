/*
 * Loads the built-in label templates' localized names once from the embedded LabelTemplates.xml
 * resource and exposes them through the shared Default instance. Each LabelTemplate element
 * contributes its FileName attribute as the resource name, together with the names read from its
 * Names child. The indexer maps a resource name to the name for the current culture setting.
 */
using System.Collections.Generic;
using System.Xml;
using DYMO.Common;
using DYMO.CALROREX.Properties;
using Tools = DYMO.Common.Tools;

namespace DYMO.CALROREX
{
    public class BuiltinTemplateFriendlyNames
    {
        private readonly List<TemplateFriendlyName> _templates;

        public List<TemplateFriendlyName> Templates { get { return _templates; } }

        private BuiltinTemplateFriendlyNames()
        {
            _templates = LoadTemplates();
        }

        /// <summary>
        /// Only LabelTemplate elements with both a FileName attribute and a Names child element are
        /// kept. Any others are dropped without a log entry, and the result keeps document order.
        /// </summary>
        private static List<TemplateFriendlyName> LoadTemplates()
        {
            var result = new List<TemplateFriendlyName>();

            var document = new XmlDocument();
            document.Load(App.GetResourceStream("LabelTemplates/LabelTemplates.xml").Stream);

            foreach (XmlElement element in document.SelectNodes("/Templates/LabelTemplate"))
            {
                if (element.Attributes["FileName"] != null)
                {
                    var filename = element.Attributes["FileName"].Value;

                    var namesEl = element["Names"];
                    if (namesEl != null)
                    {
                        var names = LabelInfo.GetNames(namesEl);
                      
                        result.Add(new TemplateFriendlyName(filename, names));
                    }
                }
            }

            return result;
        }

        public class TemplateFriendlyName
        {
            private readonly string _resourceName;
            private readonly ImmutableDictionary<string, string> _names;

            public ImmutableDictionary<string, string> Names
            {
                get { return _names; }
            }

            public string ResourceName { get { return _resourceName; } }

            /// <summary>
            /// This is resolved on every read from Settings.Default.CurrentCulture, so a culture
            /// change shows up without reloading the XML.
            /// </summary>
            public string Name { get { return Tools.GetCultureSpecificName(_names, Settings.Default.CurrentCulture); } }
            
            public TemplateFriendlyName(string resourceName, ImmutableDictionary<string, string> names)
            {
                _resourceName = resourceName;
                _names = names;
            }
        }

        /// <summary>
        /// This is built by a static field initializer, so the resource is read on first use of the
        /// type. A load error then surfaces as a TypeInitializationException.
        /// </summary>
        public static BuiltinTemplateFriendlyNames Default = new BuiltinTemplateFriendlyNames();

        public string this[string resourceName]
        {
            get
            {
                // This is a linear, case-sensitive match on ResourceName. If FileName repeats, the
                // first entry wins, and an unknown name returns null.
                var t= FP.Find(_templates, x => x.ResourceName == resourceName).First;

                return t == null ? null : t.Name;
            }
        }
    }
}
