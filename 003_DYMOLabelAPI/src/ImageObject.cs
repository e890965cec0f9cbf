/*
 * Holds an image as base64 text and draws it through the drawing context, applying a scale mode,
 * an alignment and an optional color matrix. Setting Data marks a cached byte array dirty. Render
 * decodes the text only when the cache is dirty or empty, so repeated renders reuse the same
 * bytes. Cloning, equality and XML persistence call the BaseLabelObject versions first and then
 * handle Data, ScaleMode and the two alignments, in that order.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Xml;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Resources.Localization;
using SkiaSharp;

namespace DYMO.LabelAPI
{
    [DYMOLabelObjectExport(typeof(ILabelObject), IMAGE_OBJECT, typeof(IImageObject), typeof(LabelObjectNameLoc), "Image", "image", 30)]
    public class ImageObject : BaseLabelObject, IImageObject, IDYMOCloneable, IColorizable
    {
        private const string IMAGE_OBJECT = "ImageObject";
        private const string DATA = "Data";
        private const string SCALE_MODE = "ScaleMode";
        private const string HORIZONTAL_ALIGNMENT = "HorizontalAlignment";
        private const string VERTICAL_ALIGNMENT = "VerticalAlignment";

        /// <summary>
        /// _data is the base64 source, _bytes holds its decoded form, and _dirty records that
        /// _bytes no longer matches _data.
        /// </summary>
        private string _data = null;
        private bool _dirty = true;
        private EScaleMode _scaleMode = EScaleMode.Uniform;
        private EHorizAlignment _horizontalAlignment = EHorizAlignment.Center;
        private EVertAlignment _verticalAlignment = EVertAlignment.Middle;
        private byte[] _bytes;

        #region IImageObject

        public virtual string Data
        {
            get
            {
                return _data;
            }
            set
            {
                // Only a changed string marks the cache dirty and raises a notification, so
                // assigning the same text keeps the decoded bytes.
                if (value != _data)
                {
                    _data = value;
                    _dirty = true;
                    OnContentChanged(null, DATA);
                }
            }
        }

        public virtual EScaleMode ScaleMode
        {
            get
            {
                return _scaleMode;
            }
            set
            {
                // Unlike Data, ScaleMode and both alignments raise OnContentChanged on every
                // assignment, even when the value is the same.
                _scaleMode = value;
                OnContentChanged(null, SCALE_MODE);
            }
        }

        public virtual EHorizAlignment HorizontalAlignment
        {
            get
            {
                return _horizontalAlignment;
            }
            set
            {
                _horizontalAlignment = value;
                OnContentChanged(null, HORIZONTAL_ALIGNMENT);
            }
        }

        public virtual EVertAlignment VerticalAlignment
        {
            get
            {
                return _verticalAlignment;
            }
            set
            {
                _verticalAlignment = value;
                OnContentChanged(null, VERTICAL_ALIGNMENT);
            }
        }

        #endregion IImageObject

        #region ctor

        public ImageObject()
        {
        }

        internal ImageObject(string name, ObjectLayout layout, string data)
        {
            Name = name;
            Layout = layout;
            // Data is set through the property, so the new object starts dirty and raises a
            // content change during construction.
            Data = data;
        }
        #endregion

        #region IDYMOCloneable

        public override object Clone()
        {
            // The clone receives the same Data string and decodes it on its own first Render; it
            // does not share _bytes.
            var clone = new ImageObject(Name, (ObjectLayout)Layout.Clone(), Data);
            CloneHelper(clone);
            return clone;
        }

        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);
            var oldObj = (ImageObject)other;
            oldObj.ScaleMode = ScaleMode;
            oldObj.VerticalAlignment = VerticalAlignment;
            oldObj.HorizontalAlignment = HorizontalAlignment;
        }
        #endregion

        #region IColorizable
        /// <summary>
        /// Passed unchanged into ImageDrawingParameters on each Render. It takes no part in Equals
        /// or in the XML output.
        /// </summary>
        public float[] ColorMatrix { get; set; }
        #endregion IColorizable

        #region IDrawable

        public override void Render(IDrawingContext dc, DYMOSize size)
        {
            // Decoding happens here rather than when Data is set. Convert.FromBase64String throws
            // on null or malformed Data, so a bad value shows up only at render time.
            if (_dirty || _bytes == null)
            {
                //new image data was written to the layout so reload it
                _bytes = Convert.FromBase64String(Data);
                _dirty = false;
            }

            var parameters = new ImageDrawingParameters(size, ScaleMode, HorizontalAlignment, VerticalAlignment, ColorMatrix);
            dc.DrawImage(_bytes, parameters);
        }

        #endregion IDrawable

        #region IEquatable

        public override bool Equals(object obj)
        {
            ImageObject l = obj as ImageObject;
            bool result = base.Equals(obj);
            if (l != null)
            {
                if (result)
                {
                    // Data is compared with string.Equals, so a null Data on either side is allowed.
                    if
                    (
                        !string.Equals(Data, l.Data) ||
                        !ScaleMode.Equals(l.ScaleMode) ||
                        !HorizontalAlignment.Equals(l.HorizontalAlignment) ||
                        !VerticalAlignment.Equals(l.VerticalAlignment)
                    ) result = false;
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion IEquatable

        #region IDYMOXMLSerializable
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // Data is written as plain element text. The element order must match ReadProperties,
            // which reads elements by position rather than by name.
            writer.WriteElementString(DATA, Data);
            writer.WriteElementString(SCALE_MODE, ScaleMode.ToString());
            writer.WriteElementString(HORIZONTAL_ALIGNMENT, HorizontalAlignment.ToString());
            writer.WriteElementString(VERTICAL_ALIGNMENT, VerticalAlignment.ToString());
        }

        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // Going through the Data setter marks the cache dirty, so the next Render decodes the
            // loaded image.
            Data = reader.ReadElementContentAsString();
            // Enum.Parse throws if the stored text is not an EScaleMode member name, and the
            // alignment reads that follow behave the same way.
            ScaleMode = (EScaleMode)Enum.Parse(typeof(EScaleMode), reader.ReadElementContentAsString());
            HorizontalAlignment = (EHorizAlignment)Enum.Parse(typeof(EHorizAlignment), reader.ReadElementContentAsString());
            VerticalAlignment = (EVertAlignment)Enum.Parse(typeof(EVertAlignment), reader.ReadElementContentAsString());
        }

        #endregion IDYMOXMLSerializable
    }
}
