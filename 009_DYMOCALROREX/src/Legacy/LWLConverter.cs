/*
 * Turns label files already parsed by LWLReader into the runtime label model. FindLabelInfo picks
 * the die-cut definition through a chain of fallbacks. In order, these are a fixed paper name
 * resolved by market region, old-to-new name tables loaded once from an embedded XML resource, a
 * paper-name match among known definitions, and last a definition drawn from the file's own
 * regions. Convert then turns each file object into a label object, adding any position offset
 * that a special-case mapping carries in Param. The record structs read their fields from a
 * BinaryReader in stream order, some only for given file versions, and each object struct converts
 * itself through IPrintObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;

using System.Xml;
using System.Xml.XPath;
using System.Reflection;

using System.Drawing; //using (for Rectangle and Point)
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Windows.Resources;
namespace DYMO.CALROREX.Legacy {

    public class LWLConverter {
        /// <summary>
        /// Created on the first call to ConvertCALROREX7LabelName and reused for later lookups on
        /// this instance, so the XML table is parsed at most once per converter.
        /// </summary>
        private CALROREX7LabelNameConverter _calrorex7LabelNameConverter;

        public LWLConverter() { }

        /// <summary>
        /// Keeps the top-left corner and swaps width and height unless the orientation is Portrait;
        /// for example a 100 x 50 rectangle in landscape becomes 50 x 100 at the same location.
        /// </summary>
        private Rect GetOrientedRect(Rect source, PaperOrientation orient) {
            return new Rect(source.Location,
                orient == PaperOrientation.Portrait ? source.Size : new System.Windows.Size(source.Height, source.Width)); 
        }

        /// <summary>
        /// Builds a die-cut definition from the file's own region records, for labels not found by
        /// name. Regions become either separate rectangle commands or one combined path, depending
        /// on what the reader reports as convertible, and the rectangle test is checked first. The
        /// fold line and cutout shapes are appended after the outline. Returns null when neither
        /// form applies.
        /// </summary>
        public DieCutLabelInfo ConvertCALROREXRegions(LWLReader reader) {
            DieCutLabelInfo result = null;
            List<IDrawCommand> drawCommands = new List<IDrawCommand>();

            // Each region becomes its own command here; region types other than the two constants
            // are skipped.
            if (reader.AreRegionsRectangleCovertable()) {
                for (int i = 0; i < reader.RegionsCount(); ++i) {
                    CALROREXRegion region = reader.RegionDef[i];
                    if (region.type == CALROREXRegion.REG_RECTANGLE) {
                        RectangleDrawCommand element = new RectangleDrawCommand(GetOrientedRect(region.Bounds, reader.PaperOrientation));
                        drawCommands.Add(element);
                    } else if (region.type == CALROREXRegion.REG_ROUND_RECTANGLE) {
                        // The stored corner values are halved to get the radii, so RX 10 and RY 6
                        // give radii 5 and 3. If either halved value is zero, a plain rectangle is
                        // used instead of a rounded one.
                        if (region.RX / 2 == 0 || region.RY / 2 == 0) {                            
                            drawCommands.Add(new RectangleDrawCommand(GetOrientedRect(region.Bounds, reader.PaperOrientation)));                            
                        } else {
                            drawCommands.Add(new RoundRectangleDrawCommand(
                                GetOrientedRect(region.Bounds, reader.PaperOrientation),
                                region.RX / 2, region.RY / 2));                            
                        }
                    }
                }
            } else if (reader.AreRegionsPathCovertable()) {
                // All regions are gathered into one path so that overlapping pieces combine into a
                // single outline under the Nonzero fill rule. Here a zero radius is passed through
                // without the plain-rectangle fallback used above.
                List<PathDrawCommand.IPathElement> elements = new List<PathDrawCommand.IPathElement>();
                for (int i = 0; i < reader.RegionsCount(); ++i) {
                    CALROREXRegion region = reader.RegionDef[i];
                    if (region.type == CALROREXRegion.REG_RECTANGLE) {
                        elements.Add(new PathDrawCommand.RectangleElement(GetOrientedRect(region.Bounds, reader.PaperOrientation)));
                    } else if (region.type == CALROREXRegion.REG_ROUND_RECTANGLE) {
                        elements.Add(new PathDrawCommand.RoundRectangleElement(
                            GetOrientedRect(region.Bounds, reader.PaperOrientation),
                            region.RX / 2, region.RY / 2));
                    }   
                }
                PathDrawCommand pathDrawCommand = new PathDrawCommand(elements, FillRule.Nonzero);
                drawCommands.Add(pathDrawCommand);
            } else {                
                return null;
            }

            // hasFoldline is treated as a flag: any positive value adds a dotted fold line built
            // from the Foldline rectangle.
            if (reader.hasFoldline > 0) {
                FoldLineDrawCommand foldline = new FoldLineDrawCommand(
                    reader.Foldline.Left,
                    reader.Foldline.Top,
                    reader.Foldline.Width,
                    reader.Foldline.Height,
                    DYMO.CALROREX.Runtime.DashStyle.Dot);
                drawCommands.Add(foldline);
            }

            // Each cutout's stored radii are halved the same way as region corners, and its pen
            // style from the file sets the dash style.
            if (reader.CutoutShapesCount > 0) {
                for (int i = 0; i < reader.CutoutShapesCount; ++i ) {
                    CutoutShapeDrawCommand ellipse = new CutoutShapeDrawCommand(
                        reader.CutoutShapes[i].shape.Left,
                        reader.CutoutShapes[i].shape.Top,
                        reader.CutoutShapes[i].shape.Width,
                        reader.CutoutShapes[i].shape.Height,
                        reader.CutoutShapes[i].radii.X / 2,
                        reader.CutoutShapes[i].radii.Y / 2,
                        reader.CutoutShapes[i].PenDashStyle);
                    drawCommands.Add(ellipse);
                }
            }

            var localLabels = new ImmutableDictionary<string, string>(new KeyValuePair<string, string>[] {
                new KeyValuePair<string, string>("en-us", reader.LabelName),                               
            });

            // The id is left empty; the file's paper name identifies this generated definition.
            result = new DieCutLabelInfo("", reader.PaperName, drawCommands);            

            return result;
        }
      
        /// <summary>
        /// Maps an old label name through the embedded tables in a fixed order: renamed, then
        /// discontinued, then special cases, and the first hit wins. Renamed and special entries
        /// give CanOpen true, while discontinued entries give CanOpen false; every hit gives
        /// CanConvert true. Special entries also carry their position adjustment as Param. Returns
        /// null when the name is in none of the tables, letting the caller try other ways.
        /// </summary>
        public CALROREX7LabelMappingResult ConvertCALROREX7LabelName(string calrorex7LabelName)
        {
            if (_calrorex7LabelNameConverter == null)
            {
                // Loading failures are caught inside the converter constructor. It then leaves its
                // tables empty or partly filled, so lookups for missing names fall through to
                // null.
                _calrorex7LabelNameConverter = new CALROREX7LabelNameConverter("Resources/CALROREX7LabelNamesMap.xml");
            }
            var infos = new Runtime.LabelInfos();

            // first try to find calrorex8 label name by searching renamed labels
            string calrorex8LabelName = _calrorex7LabelNameConverter.ConvertRenamed(calrorex7LabelName);
            if (!string.IsNullOrEmpty(calrorex8LabelName))
            {
                return new CALROREX7LabelMappingResult(true, true, infos.GetDieCutLabelInfoById(calrorex8LabelName), null);
            }

            // if name is not found, try to search disconinued labels
            calrorex8LabelName = _calrorex7LabelNameConverter.ConvertDiscontinued(calrorex7LabelName);
            if (!string.IsNullOrEmpty(calrorex8LabelName))
            {
                return new CALROREX7LabelMappingResult(false, true, infos.GetDieCutLabelInfoById(calrorex8LabelName), null);
            }

            // if not found try to search special case labels
            var specialCase = _calrorex7LabelNameConverter.ConvertSpecial(calrorex7LabelName);
            if (specialCase != null && !string.IsNullOrEmpty(specialCase.LabelID))
            {
                return new CALROREX7LabelMappingResult(true, true, infos.GetDieCutLabelInfoById(specialCase.LabelID), specialCase.Adjustment);
            }

            return null;
        }

        /// <summary>
        /// Finds the die-cut definition for a file. Each step runs only if the earlier ones found
        /// nothing: a fixed paper name handled by market region, the label-name mapping, an exact
        /// paper-name match among known definitions, then a definition built from the file's
        /// regions. A regions-built definition gives CanOpen false but CanConvert true. If every
        /// step fails, both flags are false and LabelInfo is null.
        /// </summary>
        public CALROREX7LabelMappingResult FindLabelInfo(LWLReader reader) {
            string pantName = reader.PaperName;
            string labelName = reader.LabelName;
            Runtime.LabelInfos infos = new Runtime.LabelInfos();
            
            //backward incompatible change of Large Lever Arch uid -> hack it
            if (pantName == "99019 Large Lever Arch")
            {
                 string uid = string.Empty;
                 if ((L10n.MarketRegion == MarketRegion.Australia) || (L10n.MarketRegion == MarketRegion.US))
                 {
                     uid = "LargeLeverArch";
                 }
                 else
                 {
                     uid = "LargeLeverArch99019";
                 }
                 return new CALROREX7LabelMappingResult(true, true, infos.GetDieCutLabelInfoById(uid), null);
            }

            var result = ConvertCALROREX7LabelName(labelName);
            if (result != null)
            {
                return result;
            }

            //old style label, not in resources
            foreach (DieCutLabelInfo info in infos.DieCutInfos) {
                if (info.PaperName == pantName) {
                    return new CALROREX7LabelMappingResult(true, true, info, null);
                }
            }

            DieCutLabelInfo labelInfo = ConvertCALROREXRegions(reader);
            if (labelInfo != null){
                return new CALROREX7LabelMappingResult(false, true, labelInfo, null);
            }
            return new CALROREX7LabelMappingResult(false, false, null, null);
        }

        /// <summary>
        /// Builds the current label from the file's objects, keeping the file's paper orientation.
        /// Param is applied only when it is a CALROREX7Adjustment.
        /// </summary>
        public static DieCutLabel Convert(LWLReader reader, DieCutLabelInfo labelInfo, object param)
        {
            // The array is sized from ObjectsCount and filled through k in ObjList order. ObjList
            // must not hold more items than ObjectsCount, and objects keep their file order.
            DieCutLabel.ObjectInfo[] infos = new DieCutLabel.ObjectInfo[reader.ObjectsCount];
            int k = 0;
            foreach (object o in reader.ObjList) {
                o.GetType();
                DieCutLabel.ObjectInfo objectInfo = null;
                // PrintObject returns TPrintObject, a struct, so the offsets below change only
                // this local copy. They reach the result through printObject.Bounds, not through
                // the object's own Convert call that follows.
                TPrintObject printObject = ((IPrintObject)o).PrintObject;
                if (param != null && param is CALROREX7Adjustment)
                {
                    // Offsets are added in the same units as FX and FY, before Bounds scales them,
                    // and negative results are clamped to zero. For example, FX 100 with X -150
                    // gives 0, and FY 200 with Y 30 gives 230.
                    printObject.FX = Math.Max(0, printObject.FX + ((CALROREX7Adjustment)param).X);
                    printObject.FY = Math.Max(0, printObject.FY + ((CALROREX7Adjustment)param).Y);
                }

                LabelObject labelObj = ((IPrintObject)o).Convert();
                // Bounds scales the stored position and size with t2u, so the object info gets the
                // scaled rectangle.
                objectInfo = new DieCutLabel.ObjectInfo(labelObj, printObject.Bounds);
  
                infos[k++] = objectInfo;
            }

            // The file's orientation is kept, and the media type is fixed to Default.
            DieCutLabel result = new DieCutLabel(
                reader.PaperOrientation,
                labelInfo,
                infos,
                MediaType.Default,
                false);

            TemplateInfo.FixEmptyObjectTexts(result);
            return result;
        }

    }

    /// <summary>
    /// Outcome of matching an old label. LabelInfo is null when CanConvert is false. Param carries
    /// an optional CALROREX7Adjustment.
    /// </summary>
    public class CALROREX7LabelMappingResult
    {
        /// <summary>
        /// Set once in the constructor and exposed only through getters; no member of this class
        /// changes them afterwards.
        /// </summary>
        private bool _canOpen;
        private bool _canConvert;
        private DieCutLabelInfo _dieCutLabelInfo;
        private object _param;

        public CALROREX7LabelMappingResult(bool canOpen, bool canConvert, DieCutLabelInfo labelInfo, object param)
        {
            _canOpen = canOpen;
            _canConvert = canConvert;
            _dieCutLabelInfo = labelInfo;
            _param = param;
        }

        public DieCutLabelInfo LabelInfo
        {
            get { return _dieCutLabelInfo; }
        }

        public bool CanConvert
        {
            get { return _canConvert; }
        }

        public bool CanOpen
        {
            get { return _canOpen; }
        }

        public object Param
        {
            get { return _param; }
        }
    }

    /// <summary>
    /// Offset that LWLConverter.Convert adds to each object's FX and FY when a special-case mapping
    /// supplies it. The values come from the X and Y attributes of an Adjustment element in the
    /// mapping XML, and are zero when absent or unreadable.
    /// </summary>
    public class CALROREX7Adjustment
    {
        private int _x;
        private int _y;

        public CALROREX7Adjustment(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }
    }

    /// <summary>
    /// Pairs the target definition id of a special-case mapping entry with its position adjustment;
    /// one instance is stored per old label name.
    /// </summary>
    public class CALROREX7SpecialCaseConverter
    {
        private readonly string _labelid;
        private readonly CALROREX7Adjustment _adjustment;

        public CALROREX7SpecialCaseConverter(string labelid, CALROREX7Adjustment adjustment)
        {
            _labelid = labelid;
            _adjustment = adjustment;
        }

        public string LabelID
        {
            get { return _labelid; }
        }

        public CALROREX7Adjustment Adjustment
        {
            get { return _adjustment; }
        }
    }

    /// <summary>
    /// Holds three lookup tables from old label names to new definition ids, filled once from an
    /// embedded XML resource. Lookups use exact keys and return null when the name is absent.
    /// </summary>
    public class CALROREX7LabelNameConverter
    {
        /// <summary>
        /// Expects a root CALROREX7LabelNames with Renamed, Discontinued and Special children, each
        /// holding LabelNameID entries with Name and Id elements. The dictionaries come from field
        /// initializers, which run before this body, so they exist even if loading fails. Any
        /// exception, such as a missing resource or malformed XML, is traced and leaves the tables
        /// with whatever was added before the failure.
        /// </summary>
        public CALROREX7LabelNameConverter(string resourceName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps the document from resolving external resources that the
                // XML might reference.
                doc.XmlResolver = null;
                // Builds a relative WPF pack URI from the assembly's short name and the resource
                // path.
                string sourceUri = string.Format("/{0};component/{1}",
                    Assembly.GetExecutingAssembly().GetName().Name, resourceName);
                // For example, the resource name "Resources/CALROREX7LabelNamesMap.xml" gives the
                // relative URI "/<assembly name>;component/Resources/CALROREX7LabelNamesMap.xml".
                StreamResourceInfo info = Application.GetResourceStream(new Uri(sourceUri, UriKind.Relative));
                doc.Load(info.Stream);

                //first read Renamed items
                XmlNodeList renamedLabels = doc.SelectNodes("CALROREX7LabelNames/Renamed");
                // Several Renamed elements may exist, and all are merged into one table. Because
                // existing keys are skipped, the first entry for a name across the whole file
                // wins.
                foreach (XmlElement item in renamedLabels)
                {
                    AddLabelNameIDPairsIntoDictionary(item, _renamedLabels);
                }

                //then Discontinued items
                XmlNodeList discontinuedLabels = doc.SelectNodes("CALROREX7LabelNames/Discontinued");
                foreach (XmlElement item in discontinuedLabels)
                {
                    AddLabelNameIDPairsIntoDictionary(item, _discontinuedLabels);
                }

                //and finally Special cases
                XmlNodeList specialLabels = doc.SelectNodes("CALROREX7LabelNames/Special");
                foreach (XmlElement item in specialLabels)
                {
                    AddLabelNameIDPairsIntoDictionary(item, _specialLabels);
                }
            }
            catch (Exception)
            {
                Trace.TraceError("Could not load CALROREX7 -> CALROREX8 Mapping Table from resources");
            }
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants, not only direct children, and the first
        /// match in document order supplies the text. A missing element yields an empty string,
        /// which the callers treat as absent.
        /// </summary>
        private string GetElementAsString(XmlElement node, string elementName)
        {
            XmlNodeList elements = node.GetElementsByTagName(elementName);
            if (elements.Count > 0)
            {
                return elements.Item(0).InnerText;
            }
            return String.Empty;
        }

        /// <summary>
        /// Keys use the default case-sensitive string comparer, so name lookups must match exactly.
        /// </summary>
        private readonly Dictionary<string, string> _renamedLabels = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _discontinuedLabels = new Dictionary<string, string>();
        private readonly Dictionary<string, CALROREX7SpecialCaseConverter> _specialLabels = new Dictionary<string, CALROREX7SpecialCaseConverter>();

        /// <summary>
        /// Adds each LabelNameID entry whose Name and Id are both non-empty. An entry whose name is
        /// already present is skipped rather than replacing the earlier id, so Dictionary.Add is
        /// never called with a duplicate key.
        /// </summary>
        private void AddLabelNameIDPairsIntoDictionary(XmlElement item, Dictionary<string, string> dict)
        {
            XmlNodeList pairs = item.SelectNodes("LabelNameID");
            foreach (XmlElement pair in pairs)
            {
                string name = GetElementAsString(pair, "Name");
                string id = GetElementAsString(pair, "Id");
                if (!string.IsNullOrEmpty(name)
                    && !string.IsNullOrEmpty(id)
                    && !dict.ContainsKey(name))
                {
                    dict.Add(name, id);
                }
            }
        }

        /// <summary>
        /// Like the overload above, but each entry may also carry an Adjustment element whose X and
        /// Y attributes become an integer offset. Entries without one get an offset of 0, 0.
        /// </summary>
        private void AddLabelNameIDPairsIntoDictionary(XmlElement item, Dictionary<string, CALROREX7SpecialCaseConverter> dict)
        {
            XmlNodeList pairs = item.SelectNodes("LabelNameID");
            foreach (XmlElement pair in pairs)
            {
                string name = GetElementAsString(pair, "Name");
                string id = GetElementAsString(pair, "Id");
                int xAdj = 0;
                int yAdj = 0;

                try
                {
                    XmlNodeList adjustmentCollection = pair.GetElementsByTagName("Adjustment");
                    if (adjustmentCollection.Count > 0)
                    {
                        XmlAttributeCollection attrCollection = adjustmentCollection.Item(0).Attributes;
                        // At least two attributes are required before X and Y are read. If either
                        // is missing, GetNamedItem returns null and the access throws, and
                        // non-integer text makes Convert.ToInt32 throw. The catch then resets both
                        // values, so a bad Y also discards a valid X.
                        if (attrCollection.Count >= 2)
                        {
                            xAdj = Convert.ToInt32(attrCollection.GetNamedItem("X").InnerText);
                            yAdj = Convert.ToInt32(attrCollection.GetNamedItem("Y").InnerText);
                        }
                    }
                }
                catch
                {
                    xAdj = 0;
                    yAdj = 0;                    
                }

                
                if (!string.IsNullOrEmpty(name)
                    && !string.IsNullOrEmpty(id)
                    && !dict.ContainsKey(name))
                {
                    dict.Add(name, new CALROREX7SpecialCaseConverter(id, new CALROREX7Adjustment(xAdj, yAdj)));
                }
            }
        }

        /// <summary>
        /// Dictionary.ContainsKey throws on a null key, so callers must pass a non-null name; an
        /// absent name returns null.
        /// </summary>
        public string ConvertRenamed(string labelname)
        {
            if ((_renamedLabels != null) && _renamedLabels.ContainsKey(labelname))
            {
                return _renamedLabels[labelname];
            }
            return null;
        }

        public string ConvertDiscontinued(string labelname)
        {
            if ((_discontinuedLabels != null) && _discontinuedLabels.ContainsKey(labelname))
            {
                return _discontinuedLabels[labelname];
            }
            return null;
        }

        /// <summary>
        /// Returns the stored instance itself, so repeated lookups of one name share the same
        /// adjustment object.
        /// </summary>
        public CALROREX7SpecialCaseConverter ConvertSpecial(string labelname)
        {
            if ((_specialLabels != null) && _specialLabels.ContainsKey(labelname))
            {
                return _specialLabels[labelname];
            }
            return null;
        }
    }

    /// <summary>
    /// One region record of the label outline, read as a type byte, a rectangle, a point of corner
    /// values and a region operation byte. LWLConverter draws only the two type constants declared
    /// below.
    /// </summary>
    public struct CALROREXRegion {
        public byte type;       // 1
        public Rectangle bounds;// 16 (4D)
        public System.Drawing.Point radii;     // 8  (2D)
        public byte regionOp;   // 1

        /// <summary>
        /// Both properties copy the same integer rectangle: BoundsF as System.Drawing floats,
        /// Bounds as a WPF Rect in doubles.
        /// </summary>
        public RectangleF BoundsF {
            get {
                return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }

        public Rect Bounds {
            get {
                return new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }

        public float RX {
            get {
                return radii.X;
            }
        }

        public float RY {
            get {
                return radii.Y;
            }
        }


        /// <summary>
        /// Fields are read in stream order, so changing the order here shifts every later read from
        /// the file.
        /// </summary>
        public void Read(System.IO.BinaryReader reader) {
            type = reader.ReadByte();
            bounds = LWLReader.ReadPascalTRect(reader);
            radii = LWLReader.ReadPascalTPoint(reader);
            regionOp = reader.ReadByte();
        }

        public bool IsDrawableRegion {
            get {
                return type == REG_RECTANGLE || type == REG_ROUND_RECTANGLE;
            }
        }

        public const byte REG_RECTANGLE = 1;
        public const byte REG_ROUND_RECTANGLE = 2;
    };

    /// <summary>
    /// A cutout record reads its pen style byte first, then the rectangle and corner point.
    /// CALROREXRegion instead puts its type byte first and adds a byte at the end.
    /// </summary>
    public struct CutoutShape {
        public byte penStyle;
        public System.Drawing.Rectangle shape;
        public System.Drawing.Point radii;

        public void Read(System.IO.BinaryReader reader){
            penStyle = reader.ReadByte();
            shape = LWLReader.ReadPascalTRect(reader);
            radii = LWLReader.ReadPascalTPoint(reader);
        }

        /// <summary>
        /// Maps the stored pen style byte through LWLReader.PascalToDashStyle each time the
        /// property is read.
        /// </summary>
        public DYMO.CALROREX.Runtime.DashStyle PenDashStyle {
            get {
                return LWLReader.PascalToDashStyle(penStyle);
            }
        }
    }

    /// <summary>
    /// Common header of every printable object: name, position, size and a rotation byte. Position
    /// and size are stored in units that t2u scales by 96/1440.
    /// </summary>
    public struct TPrintObject {
        public string name;
        public int FX;
        public int FY;
        public int FWidth;
        public int FHeight;
        public byte FRotation;

        public void Read(System.IO.BinaryReader reader, ushort vMajor, ushort vMinor){
            name = LWLReader.ReadPascalString(reader);
            FX = reader.ReadInt32();
            FY = reader.ReadInt32();
            FWidth = reader.ReadInt32();
            FHeight = reader.ReadInt32();
            FRotation = reader.ReadByte();

        }

        /// <summary>
        /// Multiplies by 96 and divides by 1440 in double arithmetic, so nothing is truncated: 1440
        /// gives 96, 720 gives 48, and 100 gives about 6.67.
        /// </summary>
        public static double t2u(int twips) {
            return ((double)twips)* 96 / 1440;
        }

        public Rect Bounds{
            get{
                return new Rect(t2u(FX), t2u(FY), t2u(FWidth), t2u(FHeight));
            }
        }
    }

    public struct TTextBlock {
        public string FText;
        public DYMO.CALROREX.Runtime.FontInfo font1;
        public DYMO.CALROREX.Runtime.FontInfo font2;
        public byte FJustify;
        public byte FJustifyVert;
        public byte FMirrored;
        public byte FVerticalText;
        public System.Windows.Media.Color TextColor;
        public System.Windows.Media.Color BackgroundColor;
        public byte FShrinkToFit;
        public byte IsRichText;
        public int FEffects;

        /// <summary>
        /// Fields from later file versions are read only when the major version is high enough.
        /// Version 4 or later adds the shrink flag, and 5 or later adds the rich-text flag and an
        /// effects integer. For older files these stay zero, so IsRichText 0 routes text through
        /// the plain-text path in the converters.
        /// </summary>
        public void Read(System.IO.BinaryReader reader, ushort vMajor, ushort vMinor){
            FText = LWLReader.ReadPascalString(reader);
            font1 = LWLReader.ReadPascalStringAsFontInfo(reader);
            font2 = LWLReader.ReadPascalStringAsFontInfo(reader);
            FJustify = reader.ReadByte();
            FJustifyVert = reader.ReadByte();
            FMirrored = reader.ReadByte();
            FVerticalText = reader.ReadByte();
            TextColor = LWLReader.ReadPascalTColor(reader);
            BackgroundColor = LWLReader.ReadPascalTColor(reader);

            if (vMajor >= 4) {
                FShrinkToFit = reader.ReadByte();
            }
            if (vMajor >= 5) {
                IsRichText = reader.ReadByte();
            }
            if (vMajor >= 5) {
                FEffects = reader.ReadInt32();
            }
        }
    }

    public struct TCircularTextBlock {
        public string Text;
        public DYMO.CALROREX.Runtime.FontInfo font1;
        public byte FMirrored;
        public byte FDisplayMode;
        public System.Windows.Media.Color TextColor;
        public System.Windows.Media.Color BackgroundColor;
        public byte FCenteredOnLabel;

        public void Read(System.IO.BinaryReader reader, ushort vMajor, ushort vMinor){
            Text = LWLReader.ReadPascalString(reader);
            font1 = LWLReader.ReadPascalStringAsFontInfo(reader);
            FMirrored = reader.ReadByte();
            FDisplayMode = reader.ReadByte();
            TextColor = LWLReader.ReadPascalTColor(reader);
            BackgroundColor = LWLReader.ReadPascalTColor(reader);
            if (vMajor >= 5) {
                FCenteredOnLabel = reader.ReadByte();
            } else {
                FCenteredOnLabel = 1; //old version has no FCenteredOnLabel - this make default value
            }
        }
    }

    /// <summary>
    /// A plain text object: the common header, a text block, then one byte marking the text as
    /// variable.
    /// </summary>
    public struct TTextObj : IPrintObject{
        public TPrintObject printObj;
        public TTextBlock textBlock;
        public byte BVariable;

        /// <summary>
        /// The version is passed through so the text block can decide which optional fields to read
        /// before the variable flag.
        /// </summary>
        public void Read(System.IO.BinaryReader reader, ushort vMajor, ushort vMinor){
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            textBlock = new TTextBlock();
            textBlock.Read(reader, vMajor, vMinor);

            BVariable = reader.ReadByte();
        }

        public TPrintObject PrintObject {
            get { return printObj; }
        }

        /// <summary>
        /// Builds a TextObject. Rich text is parsed as RTF. Plain text is split into lines, with
        /// the first line in font1 and each later line in font2, prefixed by NLSEPARATOR. For
        /// example, lines A, B, C become A in font1, then separator plus B and separator plus C in
        /// font2. IsRichText values other than 0 or 1, or plain text giving no lines, leave the
        /// styled text as created.
        /// </summary>
        public LabelObject Convert(){
            TextObject textObject =
                new TextObject(printObj.name, string.Empty);
            try {
                if (textBlock.IsRichText == 1) {
                    textObject.StyledText = DymoRichTextBox.DataFormatTextToStyledText(textBlock.FText, DataFormats.Rtf);
                } else if(textBlock.IsRichText == 0){
                    var lines = Tools.SeparateStringToLines(textBlock.FText);
                    if (lines.Count > 1) {
                        StyledText result = new StyledText(lines[0], new TextStyle(textBlock.font1, textBlock.TextColor));
                        for (int i = 1; i < lines.Count; i++ ) {
                            result += new StyledText(DymoRichTextBox.NLSEPARATOR + lines[i], new TextStyle(textBlock.font2, textBlock.TextColor));
                        }
                        textObject.StyledText = result;
                    } else if (lines.Count == 1) {
                        textObject.StyledText = new StyledText(textBlock.FText, new TextStyle(textBlock.font1, textBlock.TextColor));
                    }
                }
            } catch (Exception) {
                // A conversion failure is traced but not rethrown, so the object still gets all
                // the layout and colour settings below, with whatever text it had.
                Trace.TraceError("Could not convert CALROREX 7 Text object:{0}, Content='{1}'", printObj.name, textBlock.FText);
            }
            textObject.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);
            textObject.IsMirrored = (textBlock.FMirrored == 1);
            textObject.ForegroundColor = textBlock.TextColor;
            textObject.BackgroundColor = textBlock.BackgroundColor;
            textObject.HorizontalAlignment = LWLReader.PascalJustifyEnumToTextAlignment(textBlock.FJustify);
            textObject.VerticalAlignment = LWLReader.PascalJustifyVertEnumToTextVerticalAlignment(textBlock.FJustifyVert);
            textObject.Verticalized = textBlock.FVerticalText == 1;
            textObject.IsVariable = (BVariable == 1);
            // Only a stored flag of exactly 1 enables shrink-to-fit; any other value gives None.
            textObject.FitMode = textBlock.FShrinkToFit == 1 ? TextFitMode.ShrinkToFit : TextFitMode.None;
            return textObject;
        }
    }

    /// <summary>
    /// An address object: header, text block, barcode position and a nine-digit flag. In newer
    /// files these are followed by a fixed-address flag and per-line fonts.
    /// </summary>
    public struct TAddressObj : IPrintObject {
        public TPrintObject printObj;
        public TTextBlock textBlock;
        public byte BarCodePos;
        public byte B9DigitOnly;
        public byte FixedAddress;
        public List<DYMO.CALROREX.Runtime.FontInfo> FontCollection;

        public void Read(System.IO.BinaryReader reader, ushort vMajor, ushort vMinor) {
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            textBlock = new TTextBlock();
            textBlock.Read(reader, vMajor, vMinor);

            BarCodePos = reader.ReadByte();
            B9DigitOnly = reader.ReadByte();
            FontCollection = new List<DYMO.CALROREX.Runtime.FontInfo>();
            // The extra fields exist only from version 6.1 on. Files at 6.0 and earlier stop after
            // the nine-digit flag, while 6.1, 7.0 and later read one byte and then ten font
            // strings.
            if (vMajor > 6 || (vMajor == 6 && vMinor > 0)) {
                FixedAddress = reader.ReadByte();
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
                AddAddressFontIntoCollection(reader);
            }
        }

        /// <summary>
        /// Each call consumes one string from the stream even when that string is skipped, which
        /// keeps later reads aligned. The empty-font marker and strings that StringIntoFontInfo
        /// turns into null add nothing, so the list can hold fewer than ten fonts.
        /// </summary>
        private void AddAddressFontIntoCollection(System.IO.BinaryReader reader){
            string font = LWLReader.ReadPascalString(reader);
            if (font != "<Empty Font>") {
                DYMO.CALROREX.Runtime.FontInfo info = LWLReader.StringIntoFontInfo(font);
                if (info != null) {
                    FontCollection.Add(info);
                }
            }
        }

        public TPrintObject PrintObject {
            get { return printObj; }
        }

        /// <summary>
        /// Non-empty text becomes styled text: RTF when the rich flag is 1, otherwise one run in
        /// font1. Empty text creates the object from font1 alone. If rich-text parsing throws, the
        /// empty StyledText created first is kept.
        /// </summary>
        public LabelObject Convert() {
            AddressObject addressObject;
            if (textBlock.FText != string.Empty) {
                StyledText st = new StyledText();
                try{
                    if (textBlock.IsRichText == 1) {
                        st = DymoRichTextBox.DataFormatTextToStyledText(textBlock.FText, DataFormats.Rtf);
                    } else if (textBlock.IsRichText == 0) {
                        st = new StyledText(textBlock.FText, new TextStyle(textBlock.font1, textBlock.TextColor));
                    }
                } catch(Exception){
                    Trace.TraceError("Could not convert CALROREX 7 Address object:{0}, Content='{1}'", printObj.name, textBlock.FText);                
                }
                addressObject = new AddressObject(printObj.name, st, true);
            } else {
                addressObject = new AddressObject(printObj.name, string.Empty, textBlock.font1);
            }
            addressObject.BackgroundColor = textBlock.BackgroundColor;
            addressObject.BarcodePosition = LWLReader.PascalPostnetBarcodePosToCommonType(this.BarCodePos);
            // FitMode is assigned again further down from the shrink flag, and that later value is
            // the one the object keeps.
            addressObject.FitMode = TextFitMode.AlwaysFit;
            addressObject.ForegroundColor = textBlock.TextColor;
            addressObject.IsMirrored = (textBlock.FMirrored == 1);
            // Address objects are always marked variable, regardless of the stored data.
            addressObject.IsVariable = true;
            addressObject.Show9DigitBarcodeOnly = B9DigitOnly == 1;
            addressObject.HorizontalAlignment = LWLReader.PascalJustifyEnumToTextAlignment(textBlock.FJustify);
            addressObject.VerticalAlignment = LWLReader.PascalJustifyVertEnumToTextVerticalAlignment(textBlock.FJustifyVert);
            addressObject.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);
            addressObject.FitMode = textBlock.FShrinkToFit == 1 ? TextFitMode.ShrinkToFit : TextFitMode.None;
            addressObject.LinesFontInfoCollection = FontCollection;        
            return addressObject;
        }
    }

    /// <summary>
    /// An image object: header, file name, embedded picture, border byte and border colour, read in
    /// that order.
    /// </summary>
    public struct TGraphObj : IPrintObject{
        public TPrintObject printObj;
        public string FileName;
        public byte Border;
        public System.Windows.Media.Color BorderColor;
        public BitmapSource Picture;

        public void Read(System.IO.BinaryReader reader, ushort vMajor, ushort vMinor){
            printObj =  new TPrintObject(); 
            printObj.Read(reader, vMajor, vMinor);
            FileName = LWLReader.ReadPascalString(reader);
            Picture = LWLReader.ReadPascalPictureAsBitmapSource(reader);
            Border = reader.ReadByte();
            BorderColor = LWLReader.ReadPascalTColor(reader);
        }

        public TPrintObject PrintObject {
            get { return printObj; }
        }

        public LabelObject Convert() {
            ImageObject image;
            // The embedded picture is used only when it exists and has positive width and height;
            // otherwise the object is built from the stored file name.
            if (Picture != null && Picture.Width > 0 && Picture.Height > 0) {
                image = new ImageObject(printObj.name, Picture);
            } else {
                image = new ImageObject(printObj.name, FileName);
            }
            image.BorderColor = BorderColor;
            image.BorderWidth = LWLReader.PascalTBorderToBorderWidth(Border);
            image.IsMirrored = false;
            image.IsVariable = false;
            // Images always get rotation 0 here; the stored rotation byte is not applied, unlike
            // for text and rectangle objects.
            image.Rotation = WidgetRotation.Rotation0;
            return image;
        }
    }

    public struct TRectObj : IPrintObject {
        public TPrintObject printObj;
        public byte BFilled;
        public byte Border;
        public System.Windows.Media.Color BorderColor;
        public System.Windows.Media.Color FillColor;

        public void Read(System.IO.BinaryReader reader, ushort vMajor, ushort vMinor){
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            BFilled = reader.ReadByte();
            Border = reader.ReadByte();
            BorderColor = LWLReader.ReadPascalTColor(reader);
            FillColor = LWLReader.ReadPascalTColor(reader);
        }

        public TPrintObject PrintObject {
            get {
                return printObj;
            }
        }

        /// <summary>
        /// Builds a rectangle shape whose line width comes from the border byte and whose outline
        /// colour is BorderColor whether filled or not.
        /// </summary>
        public LabelObject Convert() {
            ShapeObject shape = new ShapeObject(printObj.name, Colors.White, Colors.Black, "", ShapeType.Rectangle);
            shape .LineWidth = LWLReader.PascalTBorderToBorderWidth(Border);
            // Zero means unfilled: background and fill become transparent, so only the outline
            // shows. Any non-zero value counts as filled and uses FillColor for both background
            // and fill.
            if (BFilled == 0) {
                shape.BackgroundColor = Colors.Transparent;
                shape.ForegroundColor = BorderColor;
                shape.FillColor = Colors.Transparent;
            } else {
                shape.BackgroundColor = FillColor;
                shape.ForegroundColor = BorderColor;
                shape.FillColor = FillColor;
            }
            shape.IsMirrored = false;
            shape.IsVariable = false;
            shape.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);
            return shape;
        }
    }
}
