/*
 * Settable properties of a text block: the styled text and a separate verticalized copy,
 * horizontal and vertical alignment, fit mode, whether to use the full font height, a verticalized
 * flag, and watermark instruction text.
 */
namespace DYMO.CALROREX.Runtime
{
    public interface IDymoTextBlock
    {
        StyledText                  StyledText              { get; set; }
        
        StyledText                  VerticalizedStyledText  { get; set; }

        TextAlignment               HorizontalAlignment     { get; set; }

        TextVerticalAlignment       VerticalAlignment       { get; set; }

        TextFitMode                 FitMode                 { get; set; }

        bool                        UseFullFontHeight       { get; set; }

        bool                        Verticalized            { get; set; }

        string                      WaterMarkInstructionText{ get; set; }
    }
}
