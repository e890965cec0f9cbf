using System;
using System.Windows.Media;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Describes one kind of label (a catalogue entry or a custom size) by its id. Subclasses add
    /// the paper; the id is the first element saved.
    /// </summary>
    public abstract class LabelInfo : ICloneable
    {
        private readonly string _id;

        protected LabelInfo(string id)
        {
            _id = id;
        }

        protected LabelInfo(XmlRetriever xmlRetriever)
        {
            _id = xmlRetriever.AsString("Id");
        }

        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Set while the label is rendered for a printer, so outlines are drawn thinner.
        /// </summary>
        public bool IsPrinting { get; set; }

        public Color Foreground
        {
            get { return Colors.Black; }
        }

        public Color Background
        {
            get { return Colors.White; }
        }

        public virtual void Save(XmlComposer composer)
        {
            composer.Add("Id", _id);
        }

        public abstract void Visit(ILabelInfoVisitor visitor);

        protected bool EqualsBase(LabelInfo other)
        {
            return other != null && _id == other._id;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
