using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The mapping control of a LabelManager 500TS label: one mapping box per text and barcode
    /// object of the label (named as the object, which the label's data mappings target), over
    /// the label's area. Its DataMappings follow what is typed or dropped into the boxes.
    /// </summary>
    public class LM500LabelMappingControl : BaseLabelMappingControl
    {
        public static readonly DependencyProperty MappedObjectsProperty =
            DependencyProperty.Register("MappedObjects", typeof(IEnumerable<LabelObject>), typeof(LM500LabelMappingControl),
                new PropertyMetadata(null, (d, e) => ((LM500LabelMappingControl)d).BuildMapping()));

        public IEnumerable<LabelObject> MappedObjects
        {
            get { return (IEnumerable<LabelObject>)GetValue(MappedObjectsProperty); }
            set { SetValue(MappedObjectsProperty, value); }
        }

        /// <summary>
        /// The boxes share the control's height, a barcode box showing the barcode placeholder.
        /// </summary>
        private void BuildMapping()
        {
            LabelSize = new Size(double.IsNaN(Width) ? 0 : Width, double.IsNaN(Height) ? 0 : Height);
            InitializeMapping(new Border { Width = LabelSize.Width, Height = LabelSize.Height, Background = Brushes.White });
            List<LabelObject> objects = MappedObjects == null ? new List<LabelObject>()
                : MappedObjects.Where(o => o is TextObject || o is BarcodeObject).ToList();
            double height = objects.Count == 0 ? 0 : LabelSize.Height / objects.Count;
            for (int i = 0; i < objects.Count; i++)
                AddMapEditBox(objects[i].Name, new Size(LabelSize.Width, height), 0, i * height, objects[i] is TextObject, objects[i] is BarcodeObject);
            ApplyMappingToEditControls();
        }
    }
}
