/*
 * Maps a shape element of a CALROREX node onto either a line or a shape label object.
 * GetProperties decides from the ShapeType text whether the element is a line and in which
 * direction, and reads the fill color and stroke width. CreateLabelObject uses that IsLineType
 * decision to ask the layout manager for an ILineObject or an IShapeObject. SetProperties then
 * casts to the same interface.
 */
using System;
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Shared.LabelStuff.Nodes;

namespace DYMO.LabelAPI;

internal class ShapeLabelObjectNode : BaseLabelObjectNode, IDLSLabelObjectNode
{
    private const string FILLCOLOR = "FillColor";
    private const string SHAPETYPE = "ShapeType";
    private const string LINEWIDTH = "LineWidth";

    public ShapeLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager)
        : base(calrorexNode, layoutManager)
    {
    }

    public ILabelObject CreateLabelObject()
    {
        ILabelObject labelObject = null;

        if (IsLineType)
        {
            labelObject = LayoutManager.CreateLabelObject<ILineObject>(Name);
        }
        else
        {
            labelObject = LayoutManager.CreateLabelObject<IShapeObject>(Name);
        }

        SetProperties(labelObject);

        return labelObject;
    }

    private EShapeType ShapeType { get; set; }

    private ELineType LineType { get; set; }

    private DYMOColor FillColor { get; set; }

    private float LineWidth { get; set; }

    protected override void GetProperties()
    {
        base.GetProperties();

        FillColor = GetColorFromNode(CALROREXNode.SelectSingleNode(FILLCOLOR));

        string shapeString = CALROREXNode.SelectSingleNode(SHAPETYPE).InnerText;
        // Any ShapeType text containing LINE, in any case, counts as a line. "HorizontalLine"
        // gives Horizontal, every other line text gives Vertical, and ShapeType stays at its
        // default.
        if (shapeString.ToUpper().Contains("LINE"))
        {
            IsLineType = true;
            if (shapeString.ToUpper().Contains("HORIZ"))
            {
                LineType = ELineType.Horizontal;
            }
            else
            {
                LineType = ELineType.Vertical;
            }
        }
        else
        {
            IsLineType = false;
            // Text that is not a line must name an EShapeType member exactly, or Enum.Parse
            // throws.
            ShapeType = (EShapeType)Enum.Parse(typeof(EShapeType), shapeString);
        }

        LineWidth = float.Parse(CALROREXNode.SelectSingleNode(LINEWIDTH).InnerText);
        // The stored width is scaled by 1/20 and then raised to at least 1: 40 becomes 2, while 10
        // becomes 0.5 and is raised to 1.
        LineWidth *= 0.05f;

        if (LineWidth < 1f)
        {
            LineWidth = 1f;
        }
    }

    private bool IsLineType { get; set; }

    protected override void SetProperties(ILabelObject labelObject)
    {
        base.SetProperties(labelObject);

        labelObject.FillBrush = new DYMOSolidColorBrush(FillColor);

        if (IsLineType)
        {
            ((ILineObject)labelObject)!.LineType = LineType;
            ((ILineObject)labelObject).StrokeWidth = LineWidth;
        }
        else
        {
            ((IShapeObject)labelObject).ShapeType = ShapeType;
            ((IShapeObject)labelObject).StrokeWidth = LineWidth;
        }
    }
}
