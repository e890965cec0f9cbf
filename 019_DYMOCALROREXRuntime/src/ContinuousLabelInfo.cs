using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// A continuous label (roll or tape) based upon a paper of the catalogue or a custom paper.
    /// Custom paper is stored in twips and held as 96-dpi pixels, like die-cut custom paper.
    /// </summary>
    public class ContinuousLabelInfo : LabelInfo, IEquatable<ContinuousLabelInfo>
    {
        private readonly string _paperName;
        private readonly string _displayName;
        private readonly ECassettePlatform _cassettePlatform;
        private readonly ContinuousPaperInfo _customPaperInfo;
        private readonly bool _symetricLabel;

        public ContinuousLabelInfo(string id, string paperName)
            : base(id)
        {
            if (string.IsNullOrEmpty(paperName))
                throw new ArgumentNullException("paperName");

            _paperName = paperName;
            _displayName = paperName;
        }

        public ContinuousLabelInfo(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
            _paperName = xmlRetriever.AsString("PaperName", string.Empty);
            _displayName = xmlRetriever.AsString("DisplayName", _paperName);
            _cassettePlatform = xmlRetriever.AsEnum("CassettePlatform", ECassettePlatform.D1);
            _symetricLabel = xmlRetriever.AsBool("SymetricLabel", false);
            if (IsCustomPaper)
            {
                var r = new XmlRetriever(xmlRetriever.Root["CustomPaper"], xmlRetriever);
                _customPaperInfo = new ContinuousPaperInfo(string.Empty, r.AsDouble("Leader").ToPixels(), r.AsDouble("Trailer").ToPixels(),
                    r.AsDouble("Width").ToPixels(), r.AsDouble("PrintableWidth").ToPixels(), r.AsPoint("Offset").ToPixels());
            }
        }

        public string PaperName
        {
            get { return _paperName; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public ECassettePlatform CassettePlatform
        {
            get { return _cassettePlatform; }
        }

        /// <summary>
        /// A symmetric label has a trailer as long as its leader.
        /// </summary>
        public bool SymetricLabel
        {
            get { return _symetricLabel; }
        }

        public ContinuousPaperInfo CustomPaperInfo
        {
            get { return _customPaperInfo; }
        }

        /// <summary>
        /// Custom paper is defined by an empty paper name.
        /// </summary>
        public bool IsCustomPaper
        {
            get { return string.IsNullOrEmpty(_paperName); }
        }

        /// <summary>
        /// Width of the paper in 96-dpi pixels: the custom paper's, else the first catalogue paper
        /// of that name; 0 when none is known.
        /// </summary>
        public double GetWidth()
        {
            if (IsCustomPaper)
                return _customPaperInfo.Width;

            var paper = VirtualPapers.Instance.ContinuousPapers.SelectMany(g => g).FirstOrDefault(p => p.Name == _paperName);
            return paper == null ? 0 : paper.Width;
        }

        /// <summary>
        /// A strip as wide as the paper and the given length (96-dpi pixels), running along X in
        /// landscape, painted over its shadow like a die-cut label shape.
        /// </summary>
        public Drawing GetLabelShape(PaperOrientation orientation, Color labelColor, Color shadowColor, double shadowOffset, double length)
        {
            double width = GetWidth();
            var rect = orientation == PaperOrientation.Landscape ? new Rect(0, 0, length, width) : new Rect(0, 0, width, length);
            var drawingGroup = new DrawingGroup();
            if (shadowOffset != 0)
                drawingGroup.Children.Add(new GeometryDrawing(new SolidColorBrush(shadowColor), null, new RectangleGeometry(Rect.Offset(rect, new Vector(shadowOffset, shadowOffset)))));
            drawingGroup.Children.Add(new GeometryDrawing(LabelColors.getBackgroundBrush(labelColor), null, new RectangleGeometry(rect)));
            return drawingGroup;
        }

        public override void Save(XmlComposer composer)
        {
            base.Save(composer);
            if (IsCustomPaper == false)
            {
                composer.Add("PaperName", _paperName);
                return;
            }

            var customPaperComposer = new XmlComposer(composer.Add("CustomPaper"), composer);
            customPaperComposer.Add("Leader", _customPaperInfo.Leader.ToTwips());
            customPaperComposer.Add("Trailer", _customPaperInfo.Trailer.ToTwips());
            customPaperComposer.Add("Width", _customPaperInfo.Width.ToTwips());
            customPaperComposer.Add("PrintableWidth", _customPaperInfo.PrintableWidth.ToTwips());
            customPaperComposer.Add("Offset", _customPaperInfo.Offset.ToTwips());
        }

        public override void Visit(ILabelInfoVisitor visitor)
        {
            visitor.VisitContinuousLabelInfo(this);
        }

        public bool Equals(ContinuousLabelInfo other)
        {
            return EqualsBase(other) && _paperName == other._paperName;
        }
    }
}
