using System.Windows;
using System.Windows.Controls;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for ShapePropertiesControl.xaml
    /// </summary>
    public partial class ShapePropertiesControl : UserControl, IObjectPropertyEditor
    {
        public ShapePropertiesControl()
        {
            InitializeComponent();
        }

        public string EditDialogTitle
        {
            get { return Properties.Resources.ShapePropertiesDialogTitle; }
        }

        public int HelpTopicId
        {
            get { return CalrorexHelp.ShapeProperties; }
        }

        public UIElement EditorUI
        {
            get { return this; }
        }

        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject, Rect bounds)
        {
            ShapeObject shape = labelObject as ShapeObject;
            if (shape != null)
            {
                LineWeightCmb.SelectedLine = shape.LineWidth;
                LineColorCmb.SelectedColor = shape.ShapeColors;
                FillColorCmb.SelectedColor = shape.FillColor;
            }
            return LineWeightCmb;
        }

        public void RefreshUI(LabelObject labelObj)
        {
        }

        public bool UpdateProperties(LabelObject labelObj)
        {
            ShapeObject shape = labelObj as ShapeObject;
            if (shape != null)
            {
                shape.LineWidth = LineWeightCmb.SelectedLine;
                shape.ShapeColors = LineColorCmb.SelectedColor;
                shape.FillColor = FillColorCmb.SelectedColor;
            }
            return true;
        }
    }
}
