using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.DataTracking;
using Encoding = System.Text.Encoding;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX
{
  /// <summary>
  ///   Utilitites for working with the Label and related runtime classes.
  /// </summary>
  public static class LabelTemplateUtils
  {
    #region Public methods

    /// <summary>
    ///   Returns label rendering params based on the specified label template and printer.
    /// </summary>
    public static LabelRenderParams
      GetLabelTemplateRenderParams(Label labelTemplate, CalrorexPrinter printer, DrawingContext drawingContext,
                                   FlowDirection flowDirection)
    {
      Resolution printerResolution = FP.First(printer.Printer.Resolutions);
      if (labelTemplate.PaperOrientation == PaperOrientation.Landscape)
      {
        // For landscape the X and Y resolution are swapped to match the rotated label. Only the
        // first resolution the printer reports is used.
        printerResolution = new Resolution(printerResolution.Y, printerResolution.X);
      }

      if (labelTemplate is DieCutLabel)
      {
        // Die-cut labels need no continuous metrics and no length limits.
        return new LabelRenderParams(drawingContext, false, null, printerResolution, flowDirection);
      }
      // Metrics stay null for printers that are neither tape nor LabelWriter printers, and are
      // passed on as null.
      ContinuousLabel.ContinuousLabelMetrics continuousLabelMetrics = null;
      TapePrinter tapePrinter = printer.Printer as TapePrinter;
      LabelWriterPrinter mlsPrinter = printer.Printer as LabelWriterPrinter;
      if (tapePrinter != null)
      {
        // The cast throws if a tape printer is given a label whose Info is not
        // ContinuousLabelInfo.
        continuousLabelMetrics = new ContinuousLabel.ContinuousLabelMetrics(tapePrinter,
                                                                            ((ContinuousLabelInfo)
                                                                             labelTemplate.Info).PaperName,
                                                                            Settings.Default.TapePrintersAlignment);
      }
      else if (mlsPrinter != null)
      {
        continuousLabelMetrics = new ContinuousLabel.ContinuousLabelMetrics(mlsPrinter,
                                                                            labelTemplate.Info as ContinuousLabelInfo);
      }
      return new ContinuousLabel.RenderParams(drawingContext, false, continuousLabelMetrics, null, printerResolution,
                                              flowDirection, printer.Printer.MinContinuousLength,
                                              printer.Printer.MaxContinuousLength);
    }

    /// <summary>
    ///   Creates a visual representation of the specified label template.
    /// </summary>
    /// <returns>A created DrawingVisual object that represents the label template</returns>
    public static DrawingVisual GetLabelTemplateVisual(Label label, CalrorexPrinter printer, FlowDirection flowDirection,
                                                       bool clipContinuousIfLong,
                                                       double clipContinuousLength, double shadowDepth)
    {
      var visual = new DrawingVisual();
      using (DrawingContext g = visual.RenderOpen())
      {
        LabelRenderParams renderParams = GetLabelTemplateRenderParams(label, printer, g, flowDirection);

        // for continuous labels, we need to do clipping
        StreamGeometry clipGeometry = null;
        if (clipContinuousIfLong)
        {
          ContinuousLabelInfo continuousInfo = label.Info as ContinuousLabelInfo;
          if (continuousInfo != null)
          {
            clipGeometry = new StreamGeometry();
            // Width is read from the continuous metrics and widened by the shadow depth so the
            // clip does not cut off the drawn shadow. The cast assumes a continuous label leads to
            // ContinuousLabel.RenderParams, which the render params method returns for any
            // non-die-cut label.
            double widthCm = ((ContinuousLabel.RenderParams) renderParams).
                               ContinuousLabelMetrics.Width + shadowDepth;

            // build a straight rectangle for clipping, using the bezier curves to make
            // it look like a ragged paper label edge
            double cm = widthCm / 4.0;
            using (StreamGeometryContext clipGeometryContext = clipGeometry.Open())
            {
              // The figure is closed, so the last LineTo needs no explicit return to the origin.
              clipGeometryContext.BeginFigure(new Point(0.0, 0), true /* filled */, true /* closed */);

              // In landscape the length runs along X and the width along Y; in portrait the axes
              // swap, so the same curve is built on the other axis.
              if (label.PaperOrientation == PaperOrientation.Landscape)
              {
                clipGeometryContext.LineTo(new Point(clipContinuousLength, 0),
                                     true /* isStroked */, false /* isSmoothJoin */);
                clipGeometryContext.BezierTo(new Point(clipContinuousLength + cm, widthCm / 4),
                                       new Point(clipContinuousLength - cm, widthCm * 3 / 4),
                                       new Point(clipContinuousLength, widthCm),
                                       true /* isStroked */, false /* isSmoothJoin */);
                clipGeometryContext.LineTo(new Point(0, widthCm), true /* isStroked */, false /* isSmoothJoin */);
              }
              else
              {
                clipGeometryContext.LineTo(new Point(0, clipContinuousLength),
                                     true /* isStroked */, false /* isSmoothJoin */);
                clipGeometryContext.BezierTo(new Point(widthCm / 4, clipContinuousLength + cm),
                                       new Point(widthCm * 3 / 4, clipContinuousLength - cm),
                                       new Point(widthCm, clipContinuousLength),
                                       true /* isStroked */, false /* isSmoothJoin */);
                clipGeometryContext.LineTo(new Point(widthCm, 0), true /* isStroked */, false /* isSmoothJoin */);
              }
            }
          }
        }

        if (clipGeometry != null)
        {
          // The clip must be pushed before Draw so it applies to everything drawn for the label;
          // the using block closing the context ends it.
          g.PushClip(clipGeometry);
        }

        label.Draw(renderParams, Colors.White, ShadowColor,
                  shadowDepth);
      }

      return visual;
    }

    /// <summary>
    ///   Returns the label template drawing with the shadow
    /// </summary>
    internal static System.Windows.Media.Drawing GetLabelTemplateDrawing(Label labelTemplate, CalrorexPrinter printer,
                                                          FlowDirection flowDirection)
    {
      // No clipping, and a shadow depth of 3 for the preview.
      DrawingVisual labelTemplateVisual = GetLabelTemplateVisual(labelTemplate, printer, flowDirection, false, 0, 3);
      return labelTemplateVisual.Drawing;
    }

    /// <summary>
    ///   Returns the label template drawing image with the shadow
    /// </summary>
    internal static DrawingImage
      GetLabelTemplateDrawingImage(Label labelTemplate, CalrorexPrinter printer, FlowDirection flowDirection)
    {
      return new DrawingImage(GetLabelTemplateDrawing(labelTemplate, printer, flowDirection));
    }

    /// <summary>
    ///   Returns label widget targets where data from a clipboard should be pasted to.
    /// </summary>
    /// <remarks>
    ///   <para>
    ///     If there are Address objects in the label template returns them, otherwise
    ///     returns text objects. If there are no any address or text objects, returns
    ///     any variable widgets. Otherwise if there are no any variable widgets, returns
    ///     an empty collection.
    ///   </para>
    /// </remarks>
    public static IEnumerable<LabelObject> GetPasteTargets(Label labelTemplate)
    {
      List<LabelObject> result = new List<LabelObject>();

      if (labelTemplate != null)
      {
        bool hasVarAddress = false;
        bool hasVarText = false;
        bool hasVarBarcode = false;
        bool hasVarObject = false;
        foreach (var widget in labelTemplate.LabelObjects)
        {
          if (widget is AddressObject)
          {
            if (widget.IsVariable)
              hasVarAddress = true;
          }
          else if (widget is TextObject)
          {
            if (widget.IsVariable)
              hasVarText = true;
          }
          else if (widget is BarcodeObject)
          {
            // Barcodes linked to another object take their value from it, so only unlinked ones
            // count as targets. Trim throws if LinkedObjectName is null, so it is expected to be
            // non-null.
            if (String.IsNullOrEmpty(widget.LinkedObjectName.Trim()) &&
                widget.IsVariable)

              hasVarBarcode = true;
          }
          else
          {
            if(widget.IsVariable)
              hasVarObject = true;
          }
        }

        // Only one kind of target is returned, chosen by priority: variable addresses, then
        // variable text, then unlinked variable barcodes, then any variable object. Each list
        // keeps the label's object order, which sets the order strings are pasted in.
        foreach (var widget in labelTemplate.LabelObjects)
        {
          if (hasVarAddress)
          {
            if ((widget is AddressObject) &&
                widget.IsVariable)
              result.Add(widget);
          }
          else if (hasVarText)
          {
            if ((widget is TextObject) &&
                widget.IsVariable)
              result.Add(widget);
          }
          else if (hasVarBarcode)
          {
            if ((widget is BarcodeObject) &&
                String.IsNullOrEmpty(widget.LinkedObjectName.Trim()) &&
                widget.IsVariable)

              result.Add(widget);
          }
          else
          {
            if (hasVarObject && widget.IsVariable)
              result.Add(widget);
          }
        }
      }

      return result;
    }

    /// <summary>
    ///   Applies data of a template over another
    /// </summary>
    internal static void ApplyDataBetweenTemplates(Label fromTemplate, Label toTemplate)
    {
      ApplyDataBetweenWidgets(fromTemplate.LabelObjects, toTemplate.LabelObjects);
    }

    /// <summary>
    ///   Applies data of the widgets of a template over another applying the following rules:
    /// 
    ///   a) if widgets have same types and names then data is applied
    /// 
    ///   b) if widgets have same types but have different names, the data is applied
    ///      to widgets with the same types, if also the widget type is single in the label
    ///      (i.e. there is no other widgets of that type)
    ///   
    /// </summary>
    internal static void ApplyDataBetweenWidgets(IEnumerable<LabelObject> fromWidgets, IEnumerable<LabelObject> toWidgets)
    {
      List<Type> processedWidgetTypes = new List<Type>();

      foreach (LabelObject rawFromWidget in fromWidgets)
      {
        Type widgetType = rawFromWidget.GetType();

        // Each widget type is handled once; later widgets of an already seen type are covered by
        // the lists built on first sight.
        if (processedWidgetTypes.IndexOf(widgetType) < 0)
        {
          processedWidgetTypes.Add(widgetType);
          List<LabelObject> fromWidgetsWithType = new List<LabelObject>(fromWidgets.Filter(w => w.GetType() == widgetType));
          List<LabelObject> toWidgetsWithType = new List<LabelObject>(toWidgets.Filter(w => w.GetType() == widgetType));

          // When both sides have exactly one widget of a type, data moves across regardless of
          // names.
          if (fromWidgetsWithType.Count == 1 && toWidgetsWithType.Count == 1)
          {
            if (fromWidgetsWithType[0].Data != null)
            {
              TextData data = fromWidgetsWithType[0].Data as TextData;
              // Empty text never overwrites existing data; non-text data is copied whenever it is
              // not null.
              if (data == null || !String.IsNullOrEmpty(data.Text))
              {
                // The data object itself is assigned, not copied, so both widgets refer to the
                // same instance afterwards.
                toWidgetsWithType[0].Data = fromWidgetsWithType[0].Data;
              }
            }
          }
          else
          {
            foreach (LabelObject fromWidgetWithType in fromWidgetsWithType)
            {
              // Unnamed widgets and names used more than once on either side are skipped, since
              // they cannot be paired unambiguously.
              if (!String.IsNullOrEmpty(fromWidgetWithType.Name))
              {
                // from widgets with the same names must to go with their peers
                if (FP.Count(fromWidgetsWithType, w => w.Name == fromWidgetWithType.Name) <= 1)
                {
                  // to widgets with the same names must to go with their peers
                  if (FP.Count(toWidgetsWithType, w => w.Name == fromWidgetWithType.Name) <= 1)
                  {
                    LabelObject widget = toWidgetsWithType.Find(w => w.Name == fromWidgetWithType.Name);
                    if (widget != null)
                    {
                      if (fromWidgetWithType.Data != null)
                      {
                        TextData data = fromWidgetWithType.Data as TextData;
                        if (data == null || !String.IsNullOrEmpty(data.Text))
                        {
                          widget.Data = fromWidgetWithType.Data;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    ///   Pastes strings data into the given label template.
    /// </summary>
    internal static void PasteDataIntoTemplate(Label labelTemplate, IEnumerable<string> strings, int lastSelectedIndex)
    {
      PasteDataIntoTemplate(labelTemplate,
       strings.Map(s => (IText)new SimpleText(s, null)), lastSelectedIndex);
    }

    /// <summary>
    ///   Pastes strings data into the given label template.
    /// </summary>
    internal static void PasteDataIntoTemplate(Label labelTemplate, IEnumerable<IText> strings, int lastSelectedIndex)
    {
      List<LabelObject> widgets = new List<LabelObject>(GetPasteTargets(labelTemplate));
      int copyIndex = 0;
      // With no paste targets copyIndex stays 0, which also keeps the division from running with a
      // zero divisor.
      if (widgets.Count > 0)
        copyIndex = lastSelectedIndex / widgets.Count;
      // Only the first record produced is applied (the loop breaks after one pass), so one paste
      // fills a single label. Skipping copyIndex * widgets.Count strings starts at the record that
      // holds lastSelectedIndex, e.g. 3 targets and index 7 skip 6 strings and fill from the third
      // record.
      foreach (ITextRecord rec in GetTextSetForPasting2(widgets.Map(w => w.Name), strings.Skip(copyIndex * widgets.Count)))
      {
        foreach (KeyValuePair<string, IText> pair in rec)
        {
          widgets.Mapply(w => w.TextData = pair.Value, ww => ww.Name == pair.Key);
        }
        break;
      }
    }

    /// <summary>
    ///   Returns set of strings that should be pasted into the given label template.
    /// </summary>
    public static IEnumerable<ITextRecord> GetTextSetForPasting(Label labelTemplate, IEnumerable<string> strings)
    {
      return GetTextSetForPasting(GetPasteTargets(labelTemplate).Map(w => w.Name), strings.Map(s => (IText)new SimpleText(s, null)));
    }

    /// <summary>
    ///   Returns set of strings that should be pasted into widgets with the given names.
    /// </summary>
    internal static IEnumerable<ITextRecord> GetTextSetForPasting(IEnumerable<string> widgetNames,
                                                                  IEnumerable<IText> strings)
    {
      return GetTextSetForPasting2(widgetNames, strings).FoldAcc(
        (r, acc) => { acc.Records.Add(r); }, new TextSet());
    }

    /// <summary>
    ///   Returns set of strings that should be pasted into widgets with the given names.
    /// </summary>
    internal static IEnumerable<ITextRecord> GetTextSetForPasting2(IEnumerable<string> widgetNames,
                                                                  IEnumerable<IText> strings)
    {
      // Targets with empty names cannot be matched by name later, so they take no strings here and
      // the records for each label shrink accordingly.
      List<string> names = new List<string>(widgetNames.Filter(n => !String.IsNullOrEmpty(n)));
      if (names.Count > 0)
      {
        TextRecord rec = new TextRecord();
        int j = 0;

        foreach (IText str in strings)
        {
          // A record is handed out only when the next string arrives and the current one is full,
          // so a full last record is not yielded empty. With 3 names and 7 strings the records
          // hold 3, 3 and 1 strings.
          if (j >= names.Count)
          {
            yield return rec;

            rec = new TextRecord();
            j = 0;
          }

          rec.Add(names[j++], str);
        }

        // Only a partly or fully filled last record is yielded; with no strings nothing is
        // returned at all.
        if (rec.Fields.Count > 0)
        {
          yield return rec;
        }
      }
    }

    internal static int GetLabelsCountForPasting(Label labelTemplate, int stringCount)
    {
      return GetLabelsCountForPasting(GetPasteTargets(labelTemplate).Map(w => w.Name), stringCount);
    }

    internal static int GetLabelsCountForPasting(IEnumerable<string> widgetNames, int stringCount)
    {
      List<string> names = new List<string>(widgetNames.Filter(n => !String.IsNullOrEmpty(n)));
      if (names.Count > 0)
      {
        // This is a ceiling division: 7 strings over 3 names give 3 labels, 6 strings give 2. With
        // no named targets the count is 0.
        if ((stringCount % names.Count) == 0)
          return stringCount / names.Count;
        else
          return ((stringCount / names.Count) + 1);
      }
      return 0;
    }

    /// <summary>
    ///   Generates unique file name for the label.
    /// </summary>
    public static string GenerateUniqueLabelFileName(string folder, Label label)
    {
      string fileName = label.Info.Id;

      List<LabelObject> labelObjects = new List<LabelObject>(label.LabelObjects);
      String additionalText = "";
      if (labelObjects.Count > 0)
      {
        // Objects are ordered so named address objects come first, then unnamed addresses, named
        // text, unnamed text, and all others. Only the first object's text is used, so the name
        // follows the highest ranked object.
        labelObjects.Sort((LabelObject obj1, LabelObject obj2) => GetLabelObjectRank(obj1) - GetLabelObjectRank(obj2));

        object data = labelObjects[0].Data;
        if (data is IText)
        {
          IText text = (IText)data;
          // Styled text is preferred when present, otherwise the plain text is used.
          additionalText = (text.StyledText != null) ? text.StyledText.String : text.Text;
        }
      }

      if (!String.IsNullOrEmpty(additionalText))
      {
        // Only include the first line of the string
        additionalText = Tools.SeparateStringToLines(additionalText)[0];
      }

      if (!String.IsNullOrEmpty(additionalText))
      {
        fileName += "-" + additionalText;
      }

      // Remove invalid chars
      fileName = Tools.ReplaceChars(fileName, Path.GetInvalidFileNameChars(), "");
      
      return Tools.GenerateUniqueFileName(folder, fileName + ".label");
    }

    /// <summary>
    ///   Rank determines the type of label objects for generating the unique part of the label file.
    /// </summary>
    private static int GetLabelObjectRank(LabelObject obj)
    {
      AddressObject addressObject = obj as AddressObject;

      if (addressObject != null)
      {
        if (!String.IsNullOrEmpty(addressObject.Name))
        {
          return 0;
        }
        else
        {
          return 1;
        }
      }
      else
      {
        TextObject textObject = obj as TextObject;
        if (textObject != null)
        {
          if (!String.IsNullOrEmpty(textObject.Name))
          {
            return 2;
          }
          else
          {
            return 3;
          }
        }
      }
      return 4;
    }

    /// <summary>
    ///   Converts LabelWriterPrintQuality value into PrintQuality value.
    /// </summary>
    /// <remarks>
    ///   Certain logic is being used to do automatic selection of print quality.
    /// </remarks>
    public static PrintQuality LabelWriterPrintQualityToPrintQuality(LabelWriterPrintQuality value, Label label, Printer printer)
    {
      switch (value)
      {
        case LabelWriterPrintQuality.Text:
          return PrintQuality.Text;

        case LabelWriterPrintQuality.BarcodeAndGraphics:
          return PrintQuality.Barcode;

        // Tag media and any label holding a barcode get the barcode quality; everything else
        // prints as text.
        case LabelWriterPrintQuality.Auto:
          if ((label is DieCutLabel) &&
              ((DieCutLabel)label).MediaType == MediaType.Durable)
          {
            return PrintQuality.Barcode;
          }
          if (label.LabelObjects.OfType<BarcodeObject>().Any())
          {
            return PrintQuality.Barcode;
          }
          else
          {
            return PrintQuality.Text;
          }

        // Values not handled above fall back to text quality.
        default:
          return PrintQuality.Text;
      }
    }

    /// <summary>
    ///   Checks printer status, shows message box if there are issues
    /// </summary>
    public static bool PrintLabelUI(Label label, CalrorexPrinter printer, IEnumerable<ITextRecord> textSet, int printCopies,
                                    FlowDirection flowDirection, bool printInBackground,
                                    PrintingExceptionHandler backgroundPrintingExceptionHandler)
    {
      if (!CheckLabelBeforePrinting(label, printer))
        return false;

      PrintLabel(label, printer, textSet, printCopies, flowDirection, printInBackground, backgroundPrintingExceptionHandler);

      return true;
    }

    /// <summary>
    ///   Checks a projected print job for problems with printer/label configuration.
    /// </summary>
    private static bool CheckLabelBeforePrinting(Label label, CalrorexPrinter printer)
    {
      // Status is refreshed first so the inserted label and availability flags read below reflect
      // the current printer state.
      printer.UpdateAvalibilityStatus(label);
      InsertedLabelInfo insertedLabelInfo = printer.GetInsertedLabelInfo();
      switch (insertedLabelInfo.InsertedKind)
      {
        case InsertedLabelInfo.Kind.Empty:
          {
            MessageBox.Show(Strings.Print_NoLabelsInPrinter, Strings.Error, MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
            return false;
          }
        case InsertedLabelInfo.Kind.Invalid:
          {
            MessageBox.Show(Strings.Print_InvalidLabelsInPrinter, Strings.Error, MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
            return false;
          }
        case InsertedLabelInfo.Kind.Some:
          {
            bool supportsMixedTapes = printer.Printer.CanPrintOnMismatchLabel;

            // A mismatch prompts only when confirmation is enabled and the ids really differ;
            // otherwise printing carries on as success.
            if (!Settings.Default.DisableLabelMismatchConfirmation &&
                insertedLabelInfo.LabelInfo.Id != label.Info.Id)
            {
              if (supportsMixedTapes)
              {
                LabelInfos labelInfos = new LabelInfos(null);

                if (MessageBox.Show(string.Format(Strings.Print_LabelTypeMismatch,
                  labelInfos.LabelInfoById(label.Info.Id).Name, labelInfos.LabelInfoById(insertedLabelInfo.LabelInfo.Id).Name),
                  Strings.Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                  return false;
                }
                // After the user agrees to print on the other label, the checks for a changed
                // label and for power still run.
                goto case InsertedLabelInfo.Kind.Unknown;
              }
              else
              {
                MessageBox.Show(Strings.Print_TapeCassetteMismatch_Text,
                    Strings.Print_TapeCassetteMismatch_Caption, MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return false;
              }
            }
            goto case InsertedLabelInfo.Kind.Unknown;
          }
        case InsertedLabelInfo.Kind.Unknown:
          {
            if (!Settings.Default.DisableLabelMismatchConfirmation &&
                (printer.AvailabilityStatus & CalrorexPrinterAvailabilityStatus.LastPrintedLabelMismatch) == CalrorexPrinterAvailabilityStatus.LastPrintedLabelMismatch)
            {
              if (MessageBox.Show(Strings.Print_LabelTypeChanged,
                  Strings.Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
              {
                return false;
              }
            }
            // The power checks apply only to these printers. An MlsCalrorexPrinter always returns from
            // its own branch, so the PnP status check is reached only for other printers.
            if (printer.IsPnpPrinter || printer.IsNeptunePrinter)
            {
              MlsCalrorexPrinter mlsCalrorexPrinter = printer as MlsCalrorexPrinter;
              if (mlsCalrorexPrinter != null)
              {
                MlsStatus status = mlsCalrorexPrinter.LastKnownMlsStatus;
                if (status != null
                    // the battery ran out during printing
                    && ((status.PrintStatus == MlsStatus.Enums.PrintStatus.Error &&
                         status.Error == MlsStatus.Enums.ErrorCode.NotEnoughPowerToPrint) ||
                        // a printer attempting to print while the power cable is unplugged
                        // may report that it is charging
                        ((status.ChargingStatus == MlsStatus.Enums.ChargingStatus.Charging ||
                          status.ChargingStatus == MlsStatus.Enums.ChargingStatus.TrickleCharging) &&
                         status.BatteryStatus == MlsStatus.Enums.BatteryStatus.Empty)))
                {
                  MessageBox.Show(Strings.Print_PnpNoPowerToPrint,
                      Strings.Error, MessageBoxButton.OK,
                      MessageBoxImage.Exclamation);
                  return false;
                }
                return true;
              }
              if (printer.LastKnownPnpStatus != null &&
                  printer.LastKnownPnpStatus.PrintError == PnpStatus.Enums.PrintError.NoPowerToPrint)
              {
                MessageBox.Show(Strings.Print_PnpNoPowerToPrint,
                    Strings.Error, MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return false;
              }
            }
            return true;
          }
        // Any kind not listed ends the check with an exception instead of printing.
        default:
          throw new InvalidOperationException(
              String.Format("Unhandled InsertedLabelInfo.Kind '{0}", insertedLabelInfo.InsertedKind));
      }
    }

    /// <summary>
    ///   Prints the specified label template with the specified parameters.
    /// </summary>
    public static void PrintLabel(Label label, CalrorexPrinter printer, IEnumerable<ITextRecord> textSet, int printCopies,
                                  FlowDirection flowDirection, bool printInBackground,
                                  PrintingExceptionHandler backgroundPrintingExceptionHandler)
    {
      LabelPrintParams printParams = null;
      // For printers that are neither LabelWriter nor tape, printParams stays null and is passed
      // on as null.
      if (printer.Printer is LabelWriterPrinter)
      {
        printParams = new LabelWriterPrintParams("",
                                                  printCopies, textSet,
                                                  Strings.Print_JobName, flowDirection,
                                                  printer.UseAutoRoll?RollSelection.Auto:printer.Roll,
                                                  LabelWriterPrintQualityToPrintQuality(
                                                  Settings.Default.LabelWriterPrintQuality, label, printer.Printer),
                                                  label is DieCutLabel ? (((DieCutLabel)label).MediaType ?? MediaType.Default) : MediaType.Default);
      }
      else if (printer.Printer is TapePrinter)
      {
        printParams = new TapePrintParams("", printCopies, textSet,
                                           Strings.Print_JobName, flowDirection,
                                           Settings.Default.TapePrintersAlignment, Settings.Default.TapePrintersCutMode, TapeCasetteColor.BlackOnWhite);
      }
      // A clone is printed so that a background job keeps its own copy while the user edits the
      // original.
      Label labelToPrint = label.Clone();
      if (printInBackground)
      {
        BackgroundPrinting.AddPrintJob(printer.Printer, printParams, labelToPrint, backgroundPrintingExceptionHandler);
      }
      else
      {
        labelToPrint.Print(printer.Printer, printParams, true);
      }

      // NOTE: We could determine this from print invokation result
      // However,  the result can be false if printInBackground parameter is true
      printer.InsertedLabelInfoId = label.Info.Id;
      printer.UpdateAvalibilityStatus(label);

      // Update counters for dynamic counter text widgets
      label.UpdateCounters(printParams);
    }

    /// <summary>
    ///   Notify the data tracking session that a label print has occurred.
    /// </summary>
    public static void TrackPrinting(this DataTrackingSession session, CalrorexPrinter printer, Label label, int numberOfCopies)
    {
      session.TrackPrinting(printer.DriverName, printer.Printer.IsLocal, label.Info.Id, numberOfCopies);
    }

    /// <summary>
    ///   clear variable data from the given label and returning a new one stripped
    /// </summary>
    internal static Label StripVariableLabelData(Label label)
    {
      Label clonedLabel = label.Clone();

      // strip out paste targets
      foreach (LabelObject target in GetPasteTargets(clonedLabel))
      {
        // Paste targets are cleared first, then every other variable object; the clone leaves the
        // given label untouched.
        target.Data = "";
      }

      // strip out any variable data
      foreach (LabelObject obj in clonedLabel.LabelObjects)
      {
        if (obj.IsVariable)
        {
          obj.Data = "";
        }
      }

      return clonedLabel;
    }

    #endregion

    /// <summary>
    /// Half transparent grey, used for the label shadow in previews.
    /// </summary>
    internal static Color ShadowColor = Color.FromArgb(127, 127, 127, 127);

    #region Public delegates

    /// <summary>
    ///   Represents a method that handles exceptions in this class.
    /// </summary>
    public delegate void PrintingExceptionHandler(Exception e);

    #endregion
  }
}
