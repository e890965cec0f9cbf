/*
 * Numeric error codes from 1 to 25 for failures in paper, tape width and printer support, template
 * loading and saving, layout, widget and draw-command deserialization, print queues and print
 * jobs.
 */
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Every member has an explicit value, so adding a member does not renumber the others; keep
    /// existing numbers unchanged wherever codes are compared as integers.
    /// </summary>
    public enum ExceptionId
    {
        PaperIsNotSupported = 1,

        ExceptionDuringPrinting = 2,

        InvalidLayout = 3,

        NoContinuousPaperFound = 4,

        TapeWidthIsNotSupported = 5,
        UnsupportedTapeWidth = 6,

        UnsupportedPaper = 7,

        UnableToSaveLabelTemplate = 8,

        UnableToLoadLabelTemplate = 9,
        UnableToLoadLabelTemplate_NewerVersion = 10,

        UnknownLayoutManagerClassName = 11,

        UnknownPrintWidgetClassName = 12,

        UnableToDeserializeWidget_InvalidRefId = 13,

        UnknownDrawCommand = 14,

        UnknownPathDrawCommandElement = 15,

        ContinuousLabelWidthIsNotTape = 16,

        InvalidPrintQueueName = 17,

        ContinuousLabelWidthIsNotSupported = 18,

        ContinuousLabelIsTooLong = 19,

        InvalidPrinterParams = 20,

        UnsupportedPrinterType = 21,

        UnableToLoadLabelTemplate_XmlValidationFailed = 22,

        ContinuousPaperIsNotSupportedByDriver = 23,
        CustomContinuousPaperIsUnsupported = 24,

        PrintJobNoLabelsToPrint = 25,
    }

    
}
