/*
 * Maps an image element of a CALROREX node onto an IImageObject. GetProperties reads the image
 * string, scale mode, border width, border color and alignments. SetProperties copies them across,
 * first converting the image string to black and white when the constructor was given true.
 */
using System;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Shared.LabelStuff.Nodes;

namespace DYMO.LabelAPI;

internal class ImageLabelObjectNode : BaseLabelObjectNode, IDLSLabelObjectNode
{
    private const string IMAGE = "Image";
    private const string SCALEMODE = "ScaleMode";
    private const string BORDERWIDTH = "BorderWidth";
    private const string BORDERCOLOR = "BorderColor";

    public ImageLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager, bool convertImages)
        : base(calrorexNode, layoutManager)
    {
        ConvertImageToBW = convertImages;
    }

    /// <summary>
    /// Set only in the constructor; SetProperties reads it to decide whether to run the
    /// black-and-white conversion.
    /// </summary>
    private bool ConvertImageToBW { get; set; }

    public ILabelObject CreateLabelObject()
    {
        ILabelObject labelObject = null;

        labelObject = LayoutManager.CreateLabelObject<IImageObject>(Name);
        SetProperties(labelObject);

        return labelObject;
    }

    private string Image { get; set; }

    private EScaleMode ScaleMode { get; set; }

    private float BorderWidth { get; set; }

    private DYMOColor BorderColor { get; set; }

    private EVertAlignment VerticalAlignment { get; set; }

    private EHorizAlignment HorizontalAlignment { get; set; }

    protected override void GetProperties()
    {
        base.GetProperties();

        Image = CALROREXNode.SelectSingleNode(IMAGE).InnerText;
        ScaleMode = (EScaleMode)Enum.Parse(typeof(EScaleMode), CALROREXNode.SelectSingleNode(SCALEMODE).InnerText);
        BorderWidth = float.Parse(CALROREXNode.SelectSingleNode(BORDERWIDTH).InnerText);

        // A stored width of 0 is replaced by 20 before scaling, so it ends up as 1; any other
        // value is scaled as it is.
        if (BorderWidth is 0)
        {
            BorderWidth = 20f;
        }

        // Scales the stored width by 1/20: 40 becomes 2, and 10 becomes 0.5.
        BorderWidth *= 0.05f;

        BorderColor = GetColorFromNode(CALROREXNode.SelectSingleNode(BORDERCOLOR));
        VerticalAlignment = GetVerticalAlignment(CALROREXNode);
        HorizontalAlignment = GetHorizontalAlignment(CALROREXNode);
    }

    protected override void SetProperties(ILabelObject labelObject)
    {
        base.SetProperties(labelObject);

        if (ConvertImageToBW)
        {
            var imageHelper = ServiceLocator.Instance.CreateTypeFromInterface<IImageHelper>();
            // The Image property itself is replaced by the converted string, so later reads see
            // the converted text.
            Image = imageHelper.ConvertColorImageStringToBWString(Image);
        }

        var labelImageObject = (IImageObject)labelObject;
        labelImageObject.Data = Image;
        labelImageObject.ScaleMode = ScaleMode;
        labelImageObject.BorderThickness = BorderWidth;
        labelImageObject.BorderColor = new DYMOSolidColorBrush(BorderColor);
        labelImageObject.VerticalAlignment = VerticalAlignment;
        labelImageObject.HorizontalAlignment = HorizontalAlignment;
    }
}
