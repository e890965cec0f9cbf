/*
 * Wires the print panel to a PrintManager, runs the print command against the current printer, and
 * manages printer selection, status and continuous-label tape width and length. PrintManager holds
 * the copy count, the print source and the addresses. Its events keep the two source radio buttons
 * and the address-book option in step, while bindings show copies and totals. A DispatcherTimer
 * starts a background status refresh every five seconds, but only when the previous refresh has
 * finished. A successful print adds a clone of the label to the printed-labels history with the
 * total copy count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DYMO.CALROREX.AddressBook;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using DYMO.Common;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Printing and printers of the main window: the print command (current label or the selected
    /// addresses), copies, the printer list and its option pop-ups, adding a printer, the tape width
    /// and label length of the current printer's labels.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Holds copies, print source and addresses; the bindings set up in OnInitialized read it
        /// as their source.
        /// </summary>
        private readonly PrintManager _printManager = new PrintManager();

        internal PrintManager PrintManager { get { return _printManager; } }

        // Printer status (battery, network and Bluetooth printers' connection) is read off the UI thread.
        private readonly DispatcherTimer _printersStatusTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
        /// <summary>
        /// Starts as a completed task so the first timer tick can start a refresh.
        /// </summary>
        private Task _printersStatusUpdate = Task.FromResult(0);

        // The print panel follows the print manager and the printers list made in mainWindow_Initialized.
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // The configured default copy count seeds PrintCopies before the text box is bound to
            // it.
            _printManager.PrintCopies = Settings.Default.DefaultPrintCopies;
            _printManager.PrintSourceChanged += PrintManager_PrintSourceChanged;
            _printManager.CanPrintFromAddressBookChanged += PrintManager_CanPrintFromAddressBookChanged;
            // Printing starts from the current label; the address-book option stays disabled until
            // CanPrintFromAddressBookChanged enables it.
            PrintCurrentLabelRBtn.IsChecked = true;
            PrintAllAddressesRBtn.IsEnabled = false;
            // UpdateSourceTrigger.PropertyChanged pushes each keystroke into PrintCopies, so the
            // one-way TotalPrintCopies text follows while typing.
            PrintCopiesTextBox.SetBinding(TextBox.TextProperty, new Binding("PrintCopies") { Source = _printManager, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            PrintTotalTextBlock.SetBinding(TextBlock.TextProperty, new Binding("TotalPrintCopies") { Source = _printManager });
            PrintButton.Command = ApplicationCommands.Print;

            SelectPrinterComboBox.ItemsSource = _printers;
            // Two-way, so picking a printer in the combo box sets _printers.CurrentPrinter. The
            // auto-roll path goes through CurrentPrinter, so it follows whichever printer is
            // current.
            SelectPrinterComboBox.SetBinding(Selector.SelectedItemProperty, new Binding("CurrentPrinter") { Source = _printers, Mode = BindingMode.TwoWay });
            UseAutoRollCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("CurrentPrinter.UseAutoRoll") { Source = _printers, Mode = BindingMode.TwoWay });
            _printers.CurrentPrinterChanged += Printers_CurrentPrinterChanged;
            _printersStatusTimer.Tick += delegate
            {
                // The check keeps refreshes from overlapping. The list is a snapshot taken on the
                // UI thread, so the pool thread never enumerates the live collection.
                if (_printersStatusUpdate.IsCompleted)
                {
                    List<CalrorexPrinter> printers = _printers.ToList();
                    _printersStatusUpdate = Task.Run(() => printers.ForEach(p => p.UpdatePrinterStatus()));
                }
            };
            _printersStatusTimer.Start();
            // Each template change recomputes the names of the paste-target widgets, or sets null
            // when there is no template.
            CurrentLabel.UpdateTemplate += delegate
            {
                _printManager.VariableWidgetNames = CurrentLabel.LabelTemplate == null ? null
                    : LabelTemplateUtils.GetPasteTargets(CurrentLabel.LabelTemplate).Select(w => w.Name).ToList();
            };
        }

        #region Print
        private void PrintCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The print command is available only with a printer list, a current printer and a
            // label template.
            e.CanExecute = _printers != null && _printers.CurrentPrinter != null && CurrentLabel.LabelTemplate != null;
        }

        /// <summary>
        /// Also called with a null e (paste and print). Prints in the background; the label goes
        /// into the printed labels history.
        /// </summary>
        private void PrintCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Label label = CurrentLabel.LabelTemplate;
            CalrorexPrinter printer = _printers.CurrentPrinter;
            if (label == null || printer == null)
                return;

            // A total of 0 copies shows an error and prints nothing.
            if (_printManager.TotalPrintCopies == 0)
            {
                MessageBox.Show(this, Strings.Print_InvalidNumberOfCopies, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            IEnumerable<ITextRecord> textSet = null;
            // In address-book mode, only AddressBookEntry items pass OfType, and their values
            // become the text set; otherwise textSet stays null.
            if (_printManager.IsPrintFromAddressBook)
            {
                textSet = LabelTemplateUtils.GetTextSetForPasting(label, _printManager.Addresses.OfType<AddressBookEntry>().Select(a => a.Value));
            }

            // PrintLabelUI gets the per-label PrintCopies. A false result skips the history entry.
            if (!LabelTemplateUtils.PrintLabelUI(label, printer, textSet, _printManager.PrintCopies, FlowDirection, true, PrintingException))
                return;

            // The history entry is a clone saved under a unique file name in the printed-labels
            // folder, and it records TotalPrintCopies.
            _printedLabels.Add(label.Clone(), LabelTemplateUtils.GenerateUniqueLabelFileName(App.PrintedLabelsMruFolder, label), _printManager.TotalPrintCopies);
        }

        // Background print jobs fail on their printer's thread.
        private void PrintingException(Exception ex)
        {
            // BeginInvoke moves the error form onto the UI thread without blocking the thread that
            // failed.
            Dispatcher.BeginInvoke(new Action(() => ExceptionErrorForm.Show(this, Strings.Error, ex)));
        }

        // Enter leaves the box (copies, font size) so its value is taken.
        private void PrintCopiesTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Focus moves to the label so the text box loses focus; the key is marked handled
                // so it goes no further.
                Keyboard.Focus(CurrentLabel);
                e.Handled = true;
            }
        }

        private void PrintAllAddressesRBtn_Checked(object sender, RoutedEventArgs e)
        {
            // Changing the source raises PrintSourceChanged, whose handler syncs both radio
            // buttons.
            _printManager.IsPrintFromAddressBook = true;
        }

        private void PrintCurrentLabelRBtn_Checked(object sender, RoutedEventArgs e)
        {
            _printManager.IsPrintWorkspaceLabel = true;
        }

        private void PrintManager_PrintSourceChanged(object sender, EventArgs e)
        {
            PrintAllAddressesRBtn.IsChecked = _printManager.IsPrintFromAddressBook;
            PrintCurrentLabelRBtn.IsChecked = _printManager.IsPrintWorkspaceLabel;
        }

        private void PrintManager_CanPrintFromAddressBookChanged(object sender, EventArgs e)
        {
            PrintAllAddressesRBtn.IsEnabled = _printManager.CanPrintFromAddressBook;
        }
        #endregion

        #region Printers
        private void Printers_CurrentPrinterChanged(object sender, CurrentPrinterChangedEventArgs e)
        {
            // The options button shows only for a current printer that has options. The rest runs
            // only when a label is open.
            _btnTSWizard.Visibility = e.NewPrinter != null && e.NewPrinter.HasOptions ? Visibility.Visible : Visibility.Collapsed;
            if (CurrentLabel.LabelTemplate == null)
                return;
            // Availability is checked for the new printer, then dimensions and the tape-width list
            // follow it.
            if (e.NewPrinter != null)
                e.NewPrinter.UpdateAvalibilityStatus(CurrentLabel.LabelTemplate);
            CurrentLabel.UpdateTemplateDimensions();
            UpdateTapeWidthCombo();
        }

        /// <summary>
        /// The best printer for the opened label: the current one is kept while it takes the label.
        /// </summary>
        private void ChangePrinter()
        {
            Label label = CurrentLabel.LabelTemplate;
            if (label == null || label.Info == null)
                return;
            // The flag passed is true when no printer is current. The callback sets the chosen
            // printer, and a non-CalrorexPrinter choice becomes null. Availability is then
            // refreshed for every printer.
            new PrinterSelection(_printers.Cast<ICalrorexPrinter>(), _printers.CurrentPrinter, label.Info)
                .ChangePrinter(_printers.CurrentPrinter == null, p => _printers.CurrentPrinter = p as CalrorexPrinter);
            _printers.UpdateAvalibilityStatus(label);
        }

        private static List<Pair<Printer, InsertedLabelInfo>> GetConnectedPrintersAndInsertedLabelInfo(Printers printers)
        {
            // Pairs each connected printer with the label it reports as inserted.
            return printers.Where(p => p.IsConnected)
                .Select(p => new Pair<Printer, InsertedLabelInfo>(p.Printer, p.GetInsertedLabelInfo())).ToList();
        }

        /// <summary>
        /// A connected printer takes the label type and has no other label inserted.
        /// </summary>
        private static bool CanUseLabelTypeRightNow(Runtime.LabelInfo labelInfo, List<Pair<Printer, InsertedLabelInfo>> connectedPrinters)
        {
            // Example: a supporting printer with Kind.Some and a different inserted Id fails, but
            // the same Id passes; any other kind passes whenever the type is supported.
            return connectedPrinters.Any(pi => pi.First.IsLabelTypeSupported(labelInfo) &&
                (pi.Second.InsertedKind != InsertedLabelInfo.Kind.Some || pi.Second.LabelInfo.Id == labelInfo.Id));
        }

        private void SelectPrinterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SelectPrinterComboBox.Focus();
            // The menu item focuses the combo box and opens its list.
            SelectPrinterComboBox.IsDropDownOpen = true;
        }

        private void AddPrinterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            App.LaunchNetworkPrinterWizard();
        }

        // The current printer's option pop-up (LabelManager 500TS, mobile labeler, wireless LabelWriter).
        private void PrinterOptions_Click(object sender, RoutedEventArgs e)
        {
            // With no current printer or no pop-up, nothing opens; otherwise the pop-up is placed
            // at the clicked element.
            Popup popup = _printers.CurrentPrinter == null ? null : _printers.CurrentPrinter.GetOptionsPopup();
            if (popup == null)
                return;
            popup.PlacementTarget = sender as UIElement;
            popup.IsOpen = true;
        }

        private void UseBothRollsHyperlink_Click(object sender, RoutedEventArgs e)
        {
            CalrorexHelp.Show(CalrorexHelp.UseBothRolls);
        }
        #endregion

        #region Tape width and label length
        private void TapeWidthComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LabelType labelType = TapeWidthComboBox.SelectedItem as LabelType;
            ContinuousLabel label = CurrentLabel.LabelTemplate as ContinuousLabel;
            // Only a continuous label with a different label Id is changed, so reselecting the
            // current width records no edit.
            if (labelType == null || label == null || label.Info.Id == labelType.LabelInfo.Info.Id)
                return;
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                // The label info is cast to ContinuousLabelInfo; any other type throws
                // InvalidCastException.
                label.LabelInfo = (ContinuousLabelInfo)labelType.LabelInfo.Info;
            });
            CurrentLabel.UpdateTemplateDimensions();
            ObjectEditor_RefreshPreview(true);
        }

        // The length steps by a tenth of the shown unit (0.1" or 1 mm).
        private double LabelLengthStep
        {
            // Lengths are in units of 96 per inch: 96/25.4 ≈ 3.78 is one millimetre, and 9.6 is a
            // tenth of an inch.
            get { return Settings.Default.MeasurementUnits == MeasureUnits.Metric ? 96 / 25.4 : 9.6; }
        }

        private void LabelLengthTB_UpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The text box is rewritten with the new length before ObjectEditor_UpdateLabelLength
            // runs.
            UpdateLabelLengthTB(LabelLengthStep);
            ObjectEditor_UpdateLabelLength();
        }

        private void LabelLengthTB_DownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UpdateLabelLengthTB(-LabelLengthStep);
            ObjectEditor_UpdateLabelLength();
        }

        /// <summary>
        /// Shows the continuous label's length plus delta (96 per inch) in the measure units.
        /// </summary>
        private void UpdateLabelLengthTB(double delta)
        {
            ContinuousLabel label = CurrentLabel.LabelTemplate as ContinuousLabel;
            if (label == null)
                return;
            // Lengths are clamped at 0. Example: 192 + 9.6 = 201.6 shows as 2.10", and 192 in
            // metric shows as 192 / 37.795 ≈ 5.08 cm (N gives the culture's default two decimals).
            double length = Math.Max(0, label.ContinuousLabelLength + delta);
            LabelLengthTB.Text = Settings.Default.MeasurementUnits == MeasureUnits.Metric
                ? string.Format("{0:N} cm", length / (96 / 2.54))
                : string.Format("{0:N}\"", length / 96);
        }
        #endregion
    }
}
