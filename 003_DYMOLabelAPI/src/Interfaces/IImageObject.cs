/*
 * Contract for a label object that holds its image data as a string, with a scale mode and
 * horizontal and vertical alignment.
 */
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IImageObject : ILabelObject
    {
        string Data { get; set; }
        EScaleMode ScaleMode { get; set; }
        EHorizAlignment HorizontalAlignment { get; set; }
        EVertAlignment VerticalAlignment { get; set; }
    }
}
