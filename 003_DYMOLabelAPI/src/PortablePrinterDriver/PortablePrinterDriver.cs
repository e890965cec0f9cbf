using System;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  public static class PortablePrinterDriver
  {
    /// <summary>
    /// Picks the driver for a model. Twin, wireless and plain LabelWriter share one driver class and
    /// differ only in roll selection.
    /// </summary>
    public static IPortablePrinterDriver FromPrinterModel(EPrinterModel printerModel, JobProperty jobProperty)
    {
      switch (printerModel)
      {
        case EPrinterModel.MobileLabeler:
          return new MobileLabelerPrinterDriver(jobProperty);
        case EPrinterModel.LM640:
          return new LM640PrinterDriver(jobProperty);
        case EPrinterModel.LabelWriter:
        case EPrinterModel.LabelWriterWireless:
          return new LabelWriterPrinterDriver(jobProperty, false);
        case EPrinterModel.LabelWriterTwin:
          return new LabelWriterPrinterDriver(jobProperty, true);
        default:
          throw new InvalidOperationException(string.Format("Unknown printer model: {0}", printerModel));
      }
    }
  }
}
