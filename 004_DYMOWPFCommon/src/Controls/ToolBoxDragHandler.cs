/*
 * Builds the drag payload when an item is dragged out of the toolbox. It checks the source
 * element's type and name and wraps a new LabelObject in a ToolboxDragDropObject. Menus named
 * TextMenuObject or BarcodeMenuObject give a text or barcode object. Buttons named after a shape
 * give that shape. An ImageController gives an image object built from its selected item's file
 * path.
 */
using DYMO.CALROREX.Runtime;
using DYMO.ImageLibrary.Model;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
  public class ToolBoxDragHandler: ISetDragData<LabelObject>
  {
    public IDragDropData<LabelObject> SetDragData(UIElement source)
    {
          ToolboxDragDropObject data = new ToolboxDragDropObject();

          if (source is Menu)
          {
              Menu sourceMenu = source as Menu;

              if (sourceMenu.Name == "TextMenuObject")
              {
                  data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Text, "", "");

              }              
              else if (sourceMenu.Name == "BarcodeMenuObject")
              {
                  // The default barcode type is read from the nearest ToolBox ancestor in the
                  // visual tree.
                  ToolBox tb = sourceMenu.FindVisualParent<ToolBox>();
                  data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Barcode, "", tb.DefaultBarcodeType);
              }
              
          }
          else if (source is Button)
          {
              Button sourceButton = source as Button;
              // Each recognised button name is passed on unchanged as the shape description, and
              // any other name leaves Data null.
              switch (sourceButton.Name)
              {
                  case "Rectangle":
                      data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Shape, "Rectangle", "");
                      break;
                  case "Ellipse":
                      data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Shape, "Ellipse", "");
                      break;
                  case "Triangle":
                      data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Shape, "Triangle", "");
                      break;
                  case "VerticalLine":
                      data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Shape, "VerticalLine", "");
                      break;
                  case "RectangleRounded":
                      data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Shape, "RectangleRounded", "");
                      break;
                  case "Diamond":
                      data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Shape, "Diamond", "");
                      break;
                  case "HorizontalLine":
                      data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Shape, "HorizontalLine", "");
                      break;

                  default:
                      data.Data = null;
                      break;
              }
          }
          else if (source is ImageController)
          {
             ImageController sourceController = source as ImageController;
              // If nothing is selected in the image list, Data stays null.
              if (sourceController.SelectedItem != null)
              {
                  data.Data = LabelObjectHelpers.CreateLabelObject(ToolboxItemType.Image, "", ((Item)sourceController.SelectedItem).FilePath);
              }
          }
          // Returns null instead of an empty payload whenever no label object was created, such as
          // for an unrecognised menu name, an unknown button name or a source of any other type.
          return data.Data != null ? data : null;
    }
  }
}
