using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX {
  /// <summary>
  /// Picks the printer for a label by narrowing the given printers with successive preferences.
  /// printers and labelInfo must be non-null.
  /// </summary>
  public class PrinterSelection {
    public delegate void ChangePrinterAction(ICalrorexPrinter bestMatchPrinter);

    private readonly IEnumerable<ICalrorexPrinter> _printers;
    private readonly ICalrorexPrinter _currentPrinter;
    private readonly Runtime.LabelInfo _labelInfo;

    public PrinterSelection(IEnumerable<ICalrorexPrinter> printers, ICalrorexPrinter currentPrinter, Runtime.LabelInfo labelInfo) {
      Validate(printers,labelInfo);
      _printers = printers;
      _currentPrinter = currentPrinter;
      _labelInfo = labelInfo;
    }

    private static void Validate(IEnumerable<ICalrorexPrinter> printers, Runtime.LabelInfo labelInfo)
    {
      if (printers == null)
      {
        throw new ArgumentNullException("printers");
      }
      if (labelInfo == null)
      {
        throw new ArgumentNullException("labelInfo");
      }
    }

    /// <summary>
    /// Each filter below narrows the candidates only when it leaves at least one, so a later
    /// preference never discards every supporting printer. Returns null only when no printer
    /// supports the label.
    /// </summary>
    public ICalrorexPrinter GetBestMatchPrinter() {
      IEnumerable<ICalrorexPrinter> matches = _printers.Where(p => p.IsLabelTypeSupported(_labelInfo));
      if (!matches.Any())
        return null;

      //  Try to pick only those printers that are online
      var onlinePrinters = matches.Where(p => p.IsConnected);
      if (onlinePrinters.Any()) {
        matches = onlinePrinters;
      }

      //  Try to pick those printers that already have this label inserted
      var readyPrinters = matches.Where(p => p.InsertedLabelInfoId == _labelInfo.Id);
      if (readyPrinters.Any())
        matches = readyPrinters;

      //  Is current printer among the matching ones?
      if (matches.Contains(_currentPrinter))
        return _currentPrinter;

      //  Pick the printer that is already insterted and this labelinfo is auto-detected
      readyPrinters = matches.Where(p => {
        var insertedLabelInfo = p.GetInsertedLabelInfo();
        bool hasLabelInserted = insertedLabelInfo.InsertedKind == InsertedLabelInfo.Kind.Some;
        if (!hasLabelInserted) return false;

        bool matchesLabel = insertedLabelInfo.LabelInfo.Id == _labelInfo.Id;
        return matchesLabel;
      });

      if (readyPrinters.Any())
        matches = readyPrinters;

      //  Return the first matching printer
      return matches.FirstOrDefault();
    }

    /// <summary>
    /// When no printer supports the label, the best match is null. If the current printer is not
    /// null, the action is then called with null.
    /// </summary>
    public void ChangePrinter(bool isSwitchEnabled, ChangePrinterAction changePrinter) {
      //  Select the best matching printer
      ICalrorexPrinter bestMatchPrinter = GetBestMatchPrinter();
      //  No change of printer is necessary
      if (bestMatchPrinter == _currentPrinter)
        return;

      // With switching disabled, a current printer that still supports the label is kept even if a
      // better match exists.
      if (!isSwitchEnabled && _currentPrinter != null && _currentPrinter.IsLabelTypeSupported(_labelInfo)) {
        return;
      }

      changePrinter(bestMatchPrinter);
    }
  }
}
