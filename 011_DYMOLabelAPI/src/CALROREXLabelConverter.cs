/*
 * Reads a source label XML document and builds an equivalent label model. ReadDocument decides
 * from the root element whether the label is continuous or die-cut. CreateLabel then resolves the
 * paper name to a paper and a label description for the current region. LoadContinuous or
 * LoadDynamic hands each object element to CALROREXLabelObjectNodeFactory and sizes or places the
 * result. IsContinuous is instance state that is written at the start of each read and consulted
 * again by CreateLabel and ReadDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI
{
    [DYMOExport(typeof(IDLSLabelConverter), false)]
    public class CALROREXLabelConverter : IDLSLabelConverter
    {
        private const string DIECUTLABEL = @"DieCutLabel";
        private const string CONTINUOUSLABEL = @"ContinuousLabel";
        private const string PAPERORIENTATION = @"PaperOrientation";
        private const string PAPERNAME = @"PaperName";
        private const string OBJECTINFO = @"ObjectInfo";
        private const string ROOTCELL = @"RootCell";
        private const string CELL = @"Cell";
        private const string SUBCELLS = @"Subcells";
        private const string BOUNDS = @"Bounds";
        private const string X = @"X";
        private const string Y = @"Y";
        private const string WIDTH = @"Width";
        private const string HEIGHT = @"Height";
        private const string LENGTH = @"Length";

       
        
        /// <summary>
        /// Filled once per instance by the constructor; Add would throw on a duplicate key, so each
        /// width appears once.
        /// </summary>
        private Dictionary<string, string> _paperRenameDictionary = new Dictionary<string, string>();

        public CALROREXLabelConverter()
        {
            InitializeDictionary();
        }

        private void InitializeDictionary()
        {
            _paperRenameDictionary.Add(@"6mm",  @"6mm D1");
            _paperRenameDictionary.Add(@"9mm",  @"9mm D1");
            _paperRenameDictionary.Add(@"12mm", @"12mm D1");
            _paperRenameDictionary.Add(@"19mm", @"19mm D1");
            _paperRenameDictionary.Add(@"24mm", @"24mm D1");
        }

        /// <summary>
        /// Passed to the object factory for every object, but only image objects receive it.
        /// </summary>
        public bool ConvertImagesToBW { get; set; }

        public ILabel<ILayoutManager> Convert(string filename)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filename);
            return ReadDocument(doc);
        }

        public ILabel<ILayoutManager> Convert(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            return ReadDocument(doc);
        }

        /// <summary>
        /// Set from the root element name of each file read.
        /// </summary>
        private bool IsContinuous { get; set; }

        private ILabel<ILayoutManager> CreateLabel(string paperName)
        {
            // Bare tape widths are renamed before lookup, e.g. PaperName 9mm is looked up as 9mm
            // D1; names not in the dictionary reach GetPaperInfoByName unchanged.
            if (_paperRenameDictionary.Keys.Contains(paperName))
            {
                paperName = _paperRenameDictionary[paperName];
            }

            var paperInfo = PaperInfoFactory.GetPaperInfoByName(paperName);

            if (paperInfo == null)
            {
                throw new NotSupportedException(string.Format("The paper {0} is not yet supported in this converter.", paperName));
            }

            var allLabelInfos = LabelInfoFactory.GetAllLabelInfos();
            EDYMO_Region currentRegion = DYMORegionHelper.CurrentRegion;
            ILabelInfo<IPaperInfo> labelInfo = null;
            // Takes the first label description, in the order GetAllLabelInfos returns them, that
            // matches three tests: the paper name matches, the region is the current one or
            // Global, and there is no background image. If none qualifies, conversion fails with
            // NotSupportedException.
            foreach (var ifo in allLabelInfos)
            {
                if (ifo.PaperInfo.Name.Equals(paperInfo.Name))
                {
                    if (ifo.Region.Equals(currentRegion) || ifo.Region == EDYMO_Region.Global)
                    {
                        if (string.IsNullOrEmpty((ifo.BackgroundImage)))
                        {
                            labelInfo = ifo;
                            break;
                        }
                    }
                }
            }

            if (labelInfo == null)
            {
                throw new NotSupportedException(string.Format("The paper {0} is not yet supported in this converter.", paperName));
            }

            ILabel<ILayoutManager> label = null;

            if (IsContinuous)
            {
                label = LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)labelInfo, 1f);
            }
            else
            {
                label = LabelFactory.CreateDynamicLabel(labelInfo as IDieCutLabelInfo);
            }

            return label;
        }

        private ILabel<ILayoutManager> ReadDocument(XmlDocument document)
        {
            string elementName = document.DocumentElement.Name;

            // Any root other than ContinuousLabel, including DieCutLabel, takes the die-cut path.
            IsContinuous = elementName.Equals(CONTINUOUSLABEL);

            // GetElementsByTagName searches in document order, so index 0 is the root element
            // itself.
            XmlNode labelNode = document.GetElementsByTagName(elementName)[0];

            string paperOrientation = labelNode.SelectSingleNode(PAPERORIENTATION).InnerText;
            string paperName = labelNode.SelectSingleNode(PAPERNAME).InnerText;

            var label = CreateLabel(paperName);
            // Orientation must be set before loading, because continuous cell sizing picks the
            // axis from it. The text must match an ELabelOrientation name exactly.
            label.Orientation = (ELabelOrientation)Enum.Parse(typeof(ELabelOrientation), paperOrientation);

            if (IsContinuous)
            {
                LoadContinuous(labelNode, label);
            }
            else
            {
                LoadDynamic(labelNode, label);
            }

            return label;
        }

        private void LoadContinuous(XmlNode labelNode, ILabel<ILayoutManager> label)
        {
            var continuousLabel = label as ILabel<IContinuousLayoutManager>;
            var rootCellNode = labelNode.SelectSingleNode(ROOTCELL);
            var rootCell = new RootCellNode(rootCellNode);
            // The border is read from the root cell even when the root cell has subcells.
            rootCell.AddBorder(continuousLabel);

            var subCellsNode = rootCellNode.SelectSingleNode(SUBCELLS);

            // Without Subcells, the root cell holds the single object. Otherwise each Cell under
            // Subcells is loaded in document order, and the root cell's own first child is not
            // loaded.
            if (subCellsNode == null)
            {
                LoadObjectForContinuous(rootCellNode, label);
                return;
            }

            foreach (XmlNode cell in subCellsNode.SelectNodes(CELL))
            {
                LoadObjectForContinuous(cell, label);
            }

        }

        private bool LoadObjectForContinuous(XmlNode cellNode, ILabel<ILayoutManager> label)
        {
            // Only the first child element of the cell is treated as the object; an unrecognised
            // element name yields null and the cell is skipped.
            ILabelObject labelObject = CALROREXLabelObjectNodeFactory.Create(cellNode.FirstChild, label.LayoutManager, ConvertImagesToBW);

            if (labelObject == null)
            {
                return false;
            }

            // The cell's Length, converted with TwipsToInches, replaces only the dimension along
            // the tape: the width for landscape and the height otherwise. The other dimension
            // keeps the size the object was created with.
            float newLength = float.Parse(cellNode.SelectSingleNode(LENGTH).InnerText).TwipsToInches();
            label.LayoutManager.AddLabelObject(labelObject);

            DYMOSize newSize = null;

            if (label.Orientation == ELabelOrientation.Landscape)
            {
                newSize = new DYMOSize(newLength, labelObject.Layout.Size.Height);
            }
            else
            {
                newSize = new DYMOSize(labelObject.Layout.Size.Width, newLength);          
            }

            ((IContinuousLayoutManager)label.LayoutManager).ReSize(labelObject, newSize);

            return true;
        }

        private void LoadDynamic(XmlNode labelNode, ILabel<ILayoutManager> label)
        {
            // Each ObjectInfo supplies the object as its first child and its position in a Bounds
            // element. Unrecognised objects are skipped before anything is added to the layout.
            foreach (XmlNode objectInfoNode in labelNode.SelectNodes(OBJECTINFO))
            {
                ILabelObject labelObject = CALROREXLabelObjectNodeFactory.Create(objectInfoNode.FirstChild, label.LayoutManager, ConvertImagesToBW);

                if (labelObject == null)
                {
                    continue;
                }

                label.LayoutManager.AddLabelObject(labelObject);
                DYMORect newLayout = ConvertBounds(objectInfoNode.SelectSingleNode(BOUNDS));

                // Bounds outside the layout area are pulled inside, with a 0.02 margin on the left
                // and top and 0.04 on the right and bottom. Example: bounds at X 0 with Right 2,
                // and an object at x 0 with width 2.1, become x 0.02 and width 2 - 0.02 - 0.04 =
                // 1.94. If the adjusted rectangle still does not fit, conversion stops with
                // NotSupportedException.
                if (!label.LayoutBounds.Contains(newLayout))
                {
                    var layoutBounds = label.LayoutBounds;
                    var background = 0.02f;
                    float x = newLayout.X, y = newLayout.Y, w = newLayout.Size.Width, h= newLayout.Size.Height;
                    if (x < layoutBounds.X + background)
                        x = layoutBounds.X + background;
                    if (y < layoutBounds.Y + background)
                        y = layoutBounds.Y + background;
                    if (layoutBounds.Right < x + w + 2 * background)
                        w = layoutBounds.Right - x - 2 * background;
                    if (layoutBounds.Bottom < y + h + 2 * background)
                        h = layoutBounds.Bottom - y - 2 * background;
                   
                    newLayout = new DYMORect(new DYMOPoint(x, y), new DYMOSize(w, h));
                    if (!label.LayoutBounds.Contains(newLayout))
                        throw new NotSupportedException("Adjusted layout does not fit within the label");
                }
                
                ((IDynamicLayoutManager)label.LayoutManager).Move(labelObject, newLayout.Location);
                ((IDynamicLayoutManager)label.LayoutManager).ReSize(labelObject, newLayout.Size);
            }
        }

        private DYMORect ConvertBounds(XmlNode calrorexNodeBounds)
        {
            // Divides each value by 1440, the number of twips per inch, so X 1440 and Width 2880
            // become x 1.0 and width 2.0.
            float unitConversion = 1.0f / 1440.0f;

            float x = calrorexNodeBounds.FloatAttributeValue(X) * unitConversion;
            float y = calrorexNodeBounds.FloatAttributeValue(Y) * unitConversion;
            float height = calrorexNodeBounds.FloatAttributeValue(HEIGHT) * unitConversion ;
            float width = calrorexNodeBounds.FloatAttributeValue(WIDTH) * unitConversion;
            DYMOPoint newLocation = new DYMOPoint(x, y);
            DYMOSize newSize = new DYMOSize(width, height);
            return new DYMORect(newLocation, newSize);

        }
    }
}
