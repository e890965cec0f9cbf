/*
 * Formatting-bar model for shape label objects. It binds line thickness, dash pattern and fill
 * color to the LabelObject properties LineWidth, DashPenPattern and FillColor. Thickness relies on
 * the base class's special case for the name ShapeThickness, which converts between points and DIP
 * in both directions. The model also supplies the option lists for the bar: a cached thickness
 * list and a fill-color list built from ForegroundColor and BackgroundColor. IsLineObjectIncluded
 * is computed from the current selection, so RunPropertyChangeAfterLabelObjectChanged raises its
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses;
using System.Collections.ObjectModel;
using DYMO.Common;
namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class ShapeFormattingModel : BaseFormattingModel
    {
        #region properties Name
        /// <summary>
        /// These are the binded properties of the Widget
        /// They are also used to register the LabelObject properties to update with these Widget properties
        /// </summary>

        private const string ShapeThicknessName = "ShapeThickness";
        private const string ShapeStyleName = "ShapeStyle";
        private const string SelectedColorName = "SelectedColor";

        #endregion
        #region properties
        /// <summary>
        /// properties binded to it
        /// </summary>
        public double? ShapeThicknessProperty = null;
        /// <summary>
        /// The value held here is in points, while the entry's stored value and the label object's
        /// LineWidth are in DIP.
        /// </summary>
        public double? ShapeThickness
        {
            get
            {
                return ShapeThicknessProperty ;
            }
            set
            {
                ShapeThicknessProperty  = value;
                SetValue(ShapeThicknessName, value);
            }
        }
        public ShapeStrokeDashPattern? ShapeStyleProperty = null;
        public ShapeStrokeDashPattern? ShapeStyle
        {
            get
            {
                return ShapeStyleProperty;
            }
            set
            {
                ShapeStyleProperty = value;
                SetValue(ShapeStyleName, value);
            }
        }
        /// <summary>
        /// True when the current object or any selected ShapeObject is a horizontal or vertical
        /// line. Non-shape objects in the selection are ignored, and the result is false with no
        /// current object.
        /// </summary>
        public bool IsLineObjectIncluded
        {
            get
            {
                bool retVal = false;
                if (CurrentObject != null)
                {
                    // Casts without checking, so CurrentObject must be a ShapeObject whenever it
                    // is set on this model.
                    retVal = ((ShapeObject)CurrentObject).ShapeType == ShapeType.HorizontalLine || ((ShapeObject)CurrentObject).ShapeType == ShapeType.VerticalLine;
                    if (!retVal && this.SelectedjectList != null)
                    {
                        retVal = this.SelectedjectList.Where(o => o is ShapeObject && 
                                                            (((ShapeObject)o).ShapeType == ShapeType.VerticalLine || 
                                                            ((ShapeObject)o).ShapeType == ShapeType.HorizontalLine)).Count() > 0;
                    }
                }
                return retVal;
            }
        }
        public Color SelectedColorProperty=Colors.Transparent;
        public Color SelectedColor
        {
            get
            {
                return SelectedColorProperty;
            }
            set
            {
                SelectedColorProperty= value;
                SetValue(SelectedColorName, value);
            }
        }

        #endregion
        #region ItemsSource
        private List<ItemDescriptor<ShapeStrokeThickness>> thicknessListProperty ;
        public List<ItemDescriptor<ShapeStrokeThickness>> thicknessList
        {
            get
            {
                if (thicknessListProperty == null)
                {
                    // Built once on first read and then cached for the model's lifetime.
                    thicknessListProperty = ItemDescriptorList.DrawLineGetListOfDescripter<ShapeStrokeThickness>();
                }
                return thicknessListProperty;
            }
        }
        private ObservableCollection<Color> FillColorsProperty;
        public ObservableCollection<Color> FillColors
        {
            get
            {
                // A new collection is built on every read, so it reflects the current
                // ForegroundColor and BackgroundColor.
                FillColorsProperty = new ObservableCollection<Color>();

                // Multiplied by 10 below, so BlendWithColor receives 100 and then 0, and the list
                // ends with Transparent, giving three entries.
                int[] blendPercents = new int[] { 10, 0 };
                for (int i = 0; i < 2 ; i++)
                {
                    FillColorsProperty.Add(Tools.BlendWithColor( ForegroundColor, BackgroundColor, blendPercents[i] * 10));
                }
                FillColorsProperty.Add(Colors.Transparent);
                return FillColorsProperty;
            }
        }
        /// <summary>
        /// Neither color setter raises change notification, so both must be set before FillColors
        /// is read.
        /// </summary>
        private Color BackgroundColorProperty;
        public Color BackgroundColor
        {
            get { return BackgroundColorProperty; }
            set { BackgroundColorProperty = value; }
        }
        private Color ForegroundColorProperty;
        public Color ForegroundColor
        {
            get { return ForegroundColorProperty; }
            set { ForegroundColorProperty = value; }
        }

        #endregion ItemsSource

       
        public  ShapeFormattingModel()
        {

            registerLabelObjectProperty(ShapeThicknessName, "LineWidth", null);
            registerLabelObjectProperty(ShapeStyleName, "DashPenPattern", null);
            // Transparent is the ambiguous fill, so SelectedColor becomes Transparent when the
            // selected shapes have different fill colors.
            registerLabelObjectProperty(SelectedColorName, "FillColor", Colors.Transparent);
           
        }

        public override void RunPropertyChangeAfterLabelObjectChanged()
        {
            this.OnPropertyChanged("IsLineObjectIncluded");
        }
    }
}
