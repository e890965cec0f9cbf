/*
 * Holds one toolbox entry built from an XML element: a tag and an image resource name as plain
 * strings, plus string-keyed dictionaries of titles and descriptions. Title and Description reduce
 * those dictionaries to one string through Tools.GetCultureSpecificName. Titles and Descriptions
 * expose the whole dictionaries.
 */
using System.Collections.Generic;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;
using XmlRetriever = DYMO.CALROREX.Runtime.XmlRetriever;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Defines attributes of a designer object to create a Toolbox.
    /// </summary>
    public class DesignerObject
    {
        private readonly string _tag;
        private readonly string _imageResource;
        private readonly ImmutableDictionary<string, string> _titles;
        private readonly ImmutableDictionary<string, string> _descriptions;

        public string Tag
        {
            get { return _tag; }
        }

        public string ImageResource
        {
            get { return _imageResource; }
        }

        public IDictionary<string, string> Titles
        {
            get { return _titles; }
        }

        public string Title
        {
            get { return Tools.GetCultureSpecificName(_titles); }
        }

        public IDictionary<string, string> Descriptions
        {
            get { return _descriptions; }
        }

        public string Description
        {
            get { return Tools.GetCultureSpecificName(_descriptions); }
        }

        public DesignerObject(XmlRetriever xmlRetriever)
        {
            _tag = xmlRetriever.AsString(Tags.Tag);
            _imageResource = xmlRetriever.AsString(Tags.ImageResource);

            // The Title and Description child elements are each turned into a name dictionary by
            // LabelInfo.GetNames.
            _titles = LabelInfo.GetNames(xmlRetriever.Root[Tags.Title]);
            _descriptions = LabelInfo.GetNames(xmlRetriever.Root[Tags.Description]);
        }

        /// <summary>
        /// Element names read from each entry; they have to match the names used in the XML.
        /// </summary>
        private static class Tags
        {
            internal const string Tag = "Tag";
            internal const string ImageResource = "ImageResource";
            internal const string Title = "Title";
            internal const string Description = "Description";
        }
    }
}
