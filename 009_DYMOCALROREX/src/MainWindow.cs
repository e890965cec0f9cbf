/*
 * Chooses and opens the label shown at startup, loads label files (including the older format read
 * by LWLReader and converted by LWLConverter), and handles the window's events for saved and
 * printed label lists, template context menus, rulers, continuous label length and tab flashing.
 * InitCurrentLabel does its search inside Async and then passes the chosen label to the UI thread
 * through InvokeDispatcher, where OpenLabelFromFile or OpenLabelLayout installs it. LoadLabel and
 * LoadLegacy report each failure in a message box and return null, so callers only test for null.
 * Double-clicking a saved or printed entry whose label type no printer supports removes that entry
 * from its list instead of opening it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.IO;
using System.Diagnostics;
using DYMO.AddressFixer;
using DYMO.Common;
using DYMO.CALROREX;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using System.Security;
using System.ComponentModel;
using System.Windows.Markup;
using DYMO.CALROREX.Legacy;
using System.Reflection;
using System.Xml.Schema;
using System.Resources;
using DYMO.SmartPaste;
using System.Security.Permissions;
using System.Security.Authentication;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.ComponentModel.INotifyPropertyChanged
    {
        #region INITIALIZATION

        /// <summary>
        /// Tries label sources in a fixed priority and keeps the first non-null one, since each
        /// later step runs only while currentLabel is still null. The order is: command-line file,
        /// pnp label file, last used label, best template for the inserted label infos, best
        /// template for the current printer's inserted id, the "Address" template, the "Tape19mm"
        /// template, and then labels built directly from the "Address", "Tape19mm" and "Tape12mm"
        /// types. If every step fails, it logs an error and returns without changing the UI.
        /// </summary>
        private void InitCurrentLabel()
        {
            // The search runs inside Async, so it makes no changes to window state here; all UI
            // updates are deferred to the InvokeDispatcher block further down.
            Async(() =>
            {
                try
                {
                    // get FileToOpen from command line if any
                    string labelFileName = null;
                    // Stays null unless a template or the saved state supplies a name; it is
                    // handed to OpenLabelLayout when no file name is set.
                    string labelLayoutName = null;
                    Label currentLabel = null;
                    if (!string.IsNullOrEmpty(App.CommandLineParams.FileToOpen))
                    {
                        // A file that LoadLabel rejects has already been reported in a message
                        // box; the search then continues with the other sources as if no file had
                        // been given.
                        currentLabel = LoadLabel(App.CommandLineParams.FileToOpen);
                        if (currentLabel != null)
                            labelFileName = App.CommandLineParams.FileToOpen;
                    }

                    // Computed once here; it may be narrowed further down to only the printers
                    // that support the saved label's type.
                    List<Pair<Printer, InsertedLabelInfo>> connectedPrnsAndInsInfos = GetConnectedPrintersAndInsertedLabelInfo(Printers);

                    // If it was not opened from command line params, check for last layout if the label type supports current inserted printer infos.
                    if (currentLabel == null)
                    {
                        LabelFileState savedLabel = null;
                        // The pnp label file takes precedence over the last used label.
                        if (!string.IsNullOrEmpty(App.CommandLineParams.PnpLabelFile)) // pnp to open own labelfile is pnp first - simulate last path
                        {
                            Label lastLabel = LoadLabel(App.CommandLineParams.PnpLabelFile);
                            if (lastLabel != null)
                            {
                                // Wrapping the pnp label with empty file and layout names sends it
                                // through the same compatibility check as a saved label. Because
                                // labelFileName then ends up empty, it is opened as a layout, not
                                // as a file.
                                savedLabel = new LabelFileState("", "", lastLabel);
                            }
                        }
                        if (savedLabel == null)
                        {
                            // Consulted only when no pnp label file was given or the pnp label
                            // failed to load.
                            savedLabel = LoadLastUsedLabel();
                        }

                        if (savedLabel != null)
                        {
                            // The saved snapshot becomes the current label only when
                            // CanUseLabelTypeRightNow accepts its label info against the connected
                            // printers and their inserted labels.
                            if (savedLabel.OpenedLabelSnapshot != null && CanUseLabelTypeRightNow(savedLabel.OpenedLabelSnapshot.Info, connectedPrnsAndInsInfos))
                            {
                                currentLabel = savedLabel.OpenedLabelSnapshot;
                                labelFileName = savedLabel.CurrentFileName;
                                labelLayoutName = savedLabel.CurrentLayoutName;
                            }
                            else if (savedLabel.OpenedLabelSnapshot != null)
                            {
                                // When the saved label cannot be used right now, the template
                                // search below is narrowed to connected printers that support its
                                // type. For example, if one of three connected printers supports
                                // it, only that printer's inserted label is considered. If none
                                // support it, the full list is kept.
                                List<Pair<Printer, InsertedLabelInfo>> printerAndLabels = connectedPrnsAndInsInfos.Where(pi => pi.First.IsLabelTypeSupported(savedLabel.OpenedLabelSnapshot.Info)).ToList();
                                if (printerAndLabels.Count > 0)
                                {
                                    // keep only connected printers supporting the label
                                    connectedPrnsAndInsInfos = printerAndLabels;
                                }
                            }
                        }
                    }

                    RecentTemplates recentTemplates = null;
                    if (currentLabel == null)
                    {
                        // try use PI first
                        List<Runtime.LabelInfo> availableLabels = connectedPrnsAndInsInfos.Where(pi => pi.Second.InsertedKind == InsertedLabelInfo.Kind.Some).Select(pi => pi.Second.LabelInfo).ToList();
                        if (availableLabels.Count > 0)
                        {
                            // RecentTemplates is loaded only when a template search actually runs,
                            // and the same instance is reused by the second search below.
                            recentTemplates = new RecentTemplates();
                            recentTemplates.Load(App.RecentTemplatesXmlPath);

                            TemplateInfo bestTpl = GetBestTemplate(availableLabels, recentTemplates, _labelTemplateManager.Templates);
                            if (bestTpl != null)
                            {
                                // The editor receives a Clone of the template's label rather than
                                // the template's own instance.
                                currentLabel = bestTpl.LabelTemplate.Clone();
                                labelLayoutName = bestTpl.TemplateName;
                            }
                        }
                    }

                    // try use PI second
                    if (currentLabel == null && Printers.CurrentPrinter != null && !string.IsNullOrEmpty(Printers.CurrentPrinter.InsertedLabelInfoId))
                    {
                        // A null label type for the printer's inserted id skips this step.
                        LabelType currentLabelType = LabelTypes.LabelTypeById(Printers.CurrentPrinter.InsertedLabelInfoId);
                        if (currentLabelType != null)
                        {
                            // use RecentTemplates if not loaded yet
                            if (recentTemplates == null)
                            {
                                recentTemplates = new RecentTemplates();
                                recentTemplates.Load(App.RecentTemplatesXmlPath);
                            }

                            TemplateInfo bestTpl = GetBestTemplate(new List<Runtime.LabelInfo> { currentLabelType.LabelInfo.Info }, recentTemplates, _labelTemplateManager.Templates);
                            if (bestTpl != null)
                            {
                                currentLabel = bestTpl.LabelTemplate.Clone();
                                labelLayoutName = bestTpl.TemplateName;
                            }
                        }
                    }

                    if (currentLabel == null)
                    {
                        // Takes the first template, in the manager's order, that belongs to an
                        // included market region, has a label, has the "Address" id and is
                        // supported by some installed printer.
                        TemplateInfo defaultTpl = _labelTemplateManager.Templates
                            .FirstOrDefault(ti => L10n.IsIncluded(ti.MarketRegion) && ti.LabelTemplate != null && ti.LabelTemplate.Info.Id == "Address" && Printers.IsLabelTypeSupported(ti.LabelTemplate.Info));
                        if (defaultTpl != null)
                        {
                            currentLabel = defaultTpl.LabelTemplate.Clone();
                            labelLayoutName = defaultTpl.TemplateName;
                        }
                    }

                    if (currentLabel == null)
                    {
                        // Same search as the previous step, but for the "Tape19mm" id.
                        TemplateInfo defaultTpl = _labelTemplateManager.Templates
                            .FirstOrDefault(ti => L10n.IsIncluded(ti.MarketRegion) && ti.LabelTemplate != null && ti.LabelTemplate.Info.Id == "Tape19mm" && Printers.IsLabelTypeSupported(ti.LabelTemplate.Info));
                        if (defaultTpl != null)
                        {
                            currentLabel = defaultTpl.LabelTemplate.Clone();
                            labelLayoutName = defaultTpl.TemplateName;
                        }
                    }

                    // initializes from types
                    if (currentLabel == null)
                    {
                        // No template matched, so a landscape die-cut label is built directly from
                        // the type's info. The as cast yields null if that info is not a
                        // DieCutLabelInfo.
                        LabelType defaultLabelType = LabelTypes.LabelTypeById("Address");
                        if (defaultLabelType != null)
                            currentLabel = new DieCutLabel(PaperOrientation.Landscape, defaultLabelType.LabelInfo.Info as DieCutLabelInfo, null, MediaType.Default, false);
                    }

                    // Try initialize by another supported label types
                    if (currentLabel == null)
                    {
                        // Continuous label with automatic length and a length argument of 0, built
                        // only when no die-cut "Address" type exists.
                        LabelType fallbackLabelType = LabelTypes.LabelTypeById("Tape19mm");
                        if (fallbackLabelType != null)
                            currentLabel = new ContinuousLabel(PaperOrientation.Landscape, fallbackLabelType.LabelInfo.Info as ContinuousLabelInfo, LabelLengthMode.Auto, 0);
                    }

                    if (currentLabel == null)
                    {
                        // Final fallback with the same construction as the previous step, using
                        // the "Tape12mm" type.
                        LabelType fallbackLabelType2 = LabelTypes.LabelTypeById("Tape12mm");
                        if (fallbackLabelType2 != null)
                            currentLabel = new ContinuousLabel(PaperOrientation.Landscape, fallbackLabelType2.LabelInfo.Info as ContinuousLabelInfo, LabelLengthMode.Auto, 0);
                    }

                    if (currentLabel == null)
                    {
                        // Returning here leaves the window without a newly opened label; nothing
                        // is sent to the dispatcher.
                        Trace.TraceError("InitCurrentLabel(): unable to load any label, check printer/driver installation");
                        return;
                    }

                    // Everything from here on runs on the UI thread, in order: open the label,
                    // paste from the address book if needed, select the pnp printer, then requery
                    // commands.
                    InvokeDispatcher(() =>
                    {
                        // A file name is set only for a label loaded from the command line or a
                        // saved state that recorded one; anything else is opened as a layout, and
                        // its address object text is initialized.
                        if (!string.IsNullOrEmpty(labelFileName))
                        {
                            OpenLabelFromFile(currentLabel, labelFileName);
                        }
                        else
                        {
                            OpenLabelLayout(currentLabel, labelLayoutName);
                            ObjectEditor_InitAddressObjectText();
                        }

                        // If the address book tab is showing at this moment, the selected address
                        // is pasted straight into the newly opened label.
                        if (ContentTabControl.SelectedItem == AddressBookTab && CurrentLabel != null)
                            CurrentLabel.PasteFromAddressBook();

                        // Select pnp printer
                        if (!string.IsNullOrEmpty(App.CommandLineParams.PnpPrinter))
                        {
                            // preselect printer if passed by pnpi command
                            CalrorexPrinter pnpSearchedPrinter = Printers.FirstOrDefault(p => p.Name == App.CommandLineParams.PnpPrinter);
                            if (pnpSearchedPrinter != null)
                            {
                                // The pnp printer is selected only after the label is open. An
                                // unknown printer name leaves the current printer as it was, and
                                // the failure is only traced.
                                Printers.CurrentPrinter = pnpSearchedPrinter;
                            }
                            else
                            {
                                Trace.TraceError("InitCurrentLabel: unable to select printer passed from pnp: {0}", App.CommandLineParams.PnpPrinter);
                            }
                        }
                        // Forces command CanExecute states to be re-evaluated, because the label
                        // and the printer were changed without any user input that would trigger a
                        // requery.
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
                catch (Exception ex)
                {
                    // Any failure during the search is passed to OnException on the UI thread,
                    // because the catch itself runs inside Async.
                    InvokeDispatcher(() => OnException(ex));
                }
            });
        }

        /// <summary>
        /// Picks the reader from the file extension. Files with the older-format extension are
        /// version-checked and then go through LoadLegacy; all other files go through Label.Load. A
        /// label whose type no installed printer supports is rejected. Every rejection and every
        /// caught exception shows a message box.
        /// </summary>
        private Label LoadLabel(string filename)
        {
            Trace.TraceInformation("Loading Label: {0}", filename);

            Label lbl = null;
            try
            {
                // Upper-casing makes the extension test independent of letter case.
                string ext = Path.GetExtension(filename).ToUpper();
                if (Consts.IsCalrorex7LabelFileExtension(ext))
                {
                    // CALROREX 7 or higher versions
                    var version = LWLReader.GetLWLVersion(filename);
                    // A major version of 0 is treated as an unreadable file and reported as
                    // invalid.
                    if (version.Major == 0)
                    {
                        MessageBox.Show(string.Format(Strings.MainWindow_InvalidLWLFile, filename), "DYMO Label", MessageBoxButton.OK, MessageBoxImage.Error);
                        return null;
                    }

                    if (version < new VersionNumber(6, 0, 0, 0))
                    {
                        MessageBox.Show(string.Format(Strings.MainWindow_InvalidLWLVersion, version.Major, version.Minor), "DYMO Label", MessageBoxButton.OK, MessageBoxImage.Error);
                        return null;
                    }

                    LWLReader reader = new LWLReader(filename);
                    lbl = LoadLegacy(reader);
                }
                else
                {
                    lbl = Label.Load(filename);
                }

                // This supported-type check applies to labels from both formats.
                if (lbl != null)
                {
                    // ensure connected printers support label
                    if (!Printers.IsLabelTypeSupported(lbl.Info))
                    {
                        Trace.TraceWarning("Unable to open label file '{0}: label type is not supported by any installed printer", filename);
                        MessageBox.Show(string.Format(Strings.MainWindow_UnableToOpenLabelUnsupportedPrinter, filename), "DYMO Label", MessageBoxButton.OK, MessageBoxImage.Error);
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log gets the full exception trace info, while the user only sees ex.Message.
                Trace.TraceError(string.Format("Unable to open label file '{0}: {1}", filename, ExceptionUtils.GetExceptionTraceInfo(ex)));
                MessageBox.Show(string.Format(Strings.MainWindow_UnableToOpenLabel, filename, ex.Message), "DYMO Label", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return lbl;
        }

        /// <summary>
        /// Has three outcomes. If CanOpen is set with a label info, the label converts silently
        /// using result.Param. If only CanConvert is set, the user is warned that the label is
        /// discontinued and it converts with a null param unless they answer No. Otherwise a
        /// custom-label message is shown and null is returned. CanOpen is tested first, so a result
        /// with both flags converts without asking.
        /// </summary>
        private static DieCutLabel LoadLegacy(LWLReader reader)
        {
            LWLConverter converter = new LWLConverter();
            CALROREX7LabelMappingResult result = converter.FindLabelInfo(reader);
            if (result.CanOpen && result.LabelInfo != null)
                return LWLConverter.Convert(reader, result.LabelInfo, result.Param);

            if (result.CanConvert && result.LabelInfo != null)
            {
                string message = String.Format(Properties.Resources.OpenDiscontinuedLabelWarning,
                    (string.IsNullOrEmpty(reader.LabelName) ? "This label" : string.Format("The label '{0}'", reader.LabelName)));
                MessageBoxResult res = MessageBox.Show(message, Strings.Confirm, MessageBoxButton.YesNo);
                return res == MessageBoxResult.No ? null : LWLConverter.Convert(reader, result.LabelInfo, null);
            }

            MessageBox.Show(Strings.MainWindow_UnableToOpenLabelCustomLabel, "DYMO Label", MessageBoxButton.OK);
            return null;
        }

        /// <summary>
        /// Public entry point for converting an older-format file by path. Unlike LoadLabel, it
        /// does no version check, and it turns any exception into a null result; LoadLegacy can
        /// still show its own message boxes.
        /// </summary>
        public static DieCutLabel ConvertLegacyLabel(string legacyFilePath)
        {
            DieCutLabel resultLabel = null;
            try
            {
                LWLReader reader = new LWLReader(legacyFilePath);
                resultLabel = LoadLegacy(reader);
            }
            catch
            {
                resultLabel = null;
            }

            return resultLabel;
        }

        #endregion

        #region SAVED LABELS EVENTS

        /// <summary>
        /// Opens a clone of the selected saved label under its file name. An entry with no label,
        /// no info or an unsupported type is removed from _savedLabels instead.
        /// </summary>
        private void SavedLabelsListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SavedLabelsListBox.SelectedItem == null || _savedLabels == null)
                return;

            SavedLabelInfo savedLabelInfo = SavedLabelsListBox.SelectedItem as SavedLabelInfo;
            if (savedLabelInfo == null)
                return;

            Label lbl = savedLabelInfo.Label;
            if (lbl == null || lbl.Info == null || !Printers.IsLabelTypeSupported(lbl.Info))
            {
                _savedLabels.Remove(savedLabelInfo);
                return;
            }

            OpenLabelFromFileUI(lbl.Clone(), savedLabelInfo.FileName);

            // After opening, the same entry is added to _savedLabels again through
            // _savedLabelsInitializingQueue rather than directly.
            _savedLabelsInitializingQueue.Run(() => _savedLabels.Add(savedLabelInfo));
        }

#endregion


        /// <summary>
        /// ScrollChanged bubbles up from nested scroll viewers, so only events raised by
        /// DesignScrollViewer itself move the rulers.
        /// </summary>
        private void DesignScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.Source != DesignScrollViewer)
                return;

            // The ruler zero is shifted by the negative offset so that it stays over the label's
            // origin; scrolling 120 to the right puts zero at -120.
            horizontalRuler.ZeroPosition = -e.HorizontalOffset;
            horizontalRuler.InvalidateVisual();

            verticalRuler.ZeroPosition = -e.VerticalOffset;
            verticalRuler.InvalidateVisual();
        }

        #region PRINTED LABELS EVENTS

        /// <summary>
        /// Opens a printed label as a layout named by its FriendlyName, so no file name is attached
        /// to it. Unusable entries are removed from _printedLabels instead.
        /// </summary>
        private void PrintedLabelsListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (PrintedLabelsListBox.SelectedItem == null || _printedLabels == null)
                return;

            // The label is read from the SimpleLabelTemplateElement inside the selected item's
            // generated container, not from the data item. If that container or element is not
            // present, the click does nothing.
            SimpleLabelTemplateElement itemElement = UiUtils.FindVisualChild<SimpleLabelTemplateElement>(PrintedLabelsListBox.ItemContainerGenerator.ContainerFromIndex(PrintedLabelsListBox.SelectedIndex));
            if (itemElement == null)
                return;

            Label label = itemElement.LabelTemplate;
            if (label == null || label.Info == null || !Printers.IsLabelTypeSupported(label.Info))
            {
                _printedLabels.Remove(PrintedLabelsListBox.SelectedItem as PrintedLabelInfo);
                return;
            }

            Label clonedLabel = itemElement.LabelTemplate.Clone();
            OpenLabelLayoutUI(clonedLabel, (PrintedLabelsListBox.SelectedItem as PrintedLabelInfo).FriendlyName);
        }

#endregion

        #region LABEL TYPE INFO EVENTS

        private void LabelTypeInfoPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                LabelTypeInfoPopup.IsOpen = false;
            }
        }

        private void LabelTypeInfoPopupCloseButton_Click(object sender, RoutedEventArgs e)
        {
            LabelTypeInfoPopup.IsOpen = false;
        }

#endregion

        private void HelpAboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            AboutBox aboutBox = new AboutBox();
            aboutBox.Owner = this;
            aboutBox.Build = string.Format(".{0}.{1}.{2}", version.Minor, version.Build, version.Revision);
            aboutBox.ShowDialog();
        }

        /// <summary>
        /// Clicks on the design area reach the object editor only while a label template is loaded.
        /// </summary>
        private void DesignScrollViewer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // First check is there a label
            if (CurrentLabel.LabelTemplate == null)
                return;

            ObjectEditor_MouseDown(sender, e);
        }

        private void DesignScrollViewer_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ObjectEditor_ContextMenuOpening(sender, e);
        }

        #region SAVED LABELS EVENTS

        /// <summary>
        /// Show in Explorer and Delete are enabled only while a saved label is selected.
        /// </summary>
        private void SavedLabelContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            bool itemSelected = (SavedLabelsListBox.SelectedItem != null);
            SavedLabelsShowInExplorerMenuItem.IsEnabled = itemSelected;
            SavedLabelsDeleteMenuItem.IsEnabled = itemSelected;
        }

        private void SavedLabelsDeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedSavedLabel();
        }

        /// <summary>
        /// The entry is removed from the list before the file is deleted. A failed deletion is only
        /// logged, so the entry stays gone from the list while its file remains on disk.
        /// </summary>
        private void DeleteSelectedSavedLabel()
        {
            SavedLabelInfo savedLabelInfo = SavedLabelsListBox.SelectedItem as SavedLabelInfo;
            if (savedLabelInfo == null || _savedLabels == null)
                return;

            _savedLabels.Remove(savedLabelInfo);
            if (!string.IsNullOrEmpty(savedLabelInfo.FileName))
            {
                try
                {
                    File.Delete(savedLabelInfo.FileName);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("DeleteSelectedSavedLabel(): unable to delete saved file '{0}': {1}", savedLabelInfo.FileName, ExceptionUtils.GetExceptionTraceInfo(e));
                }
            }
        }

        /// <summary>
        /// Explorer errors are logged with full trace info and shown to the user as a message box.
        /// </summary>
        private void SavedLabelsShowInExplorerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SavedLabelInfo savedLabelInfo = SavedLabelsListBox.SelectedItem as SavedLabelInfo;
            if (savedLabelInfo == null)
                return;

            try
            {
                UiUtils.ShowInExplorer(savedLabelInfo.FileName);
            }
            catch (Exception exc)
            {
                Trace.TraceError("Unable to open saved file '{0}' in Explorer: {1}", savedLabelInfo.FileName, ExceptionUtils.GetExceptionTraceInfo(exc));
                MessageBox.Show(string.Format(Strings.MainWindow_UnableToOpenExplorer, exc.Message));
            }
        }

#endregion

        /// <summary>
        /// The menu item's Tag names the kind of object to add, placed with an initial Size of 192
        /// by 48. The Insert tab is selected and flashed only if it was not already showing.
        /// </summary>
        private void InsertLabelObject_Click(object sender, RoutedEventArgs e)
        {
            MenuItem eventTarget = sender as MenuItem;
            if (eventTarget != null)
            {
                // add new text object
                ObjectEditor_AddLabelObject(eventTarget.Tag.ToString(), new Size(192, 48), null);

                if (ContentTabControl.SelectedItem != InsertElementsTab)
                {
                    ContentTabControl.SelectedItem = InsertElementsTab;
                    AnimateInsertTab();
                }
            }
        }

        /// <summary>
        /// Does nothing when the EnableAnimation setting is off. Otherwise the tab is set to black
        /// and its color animated from black to white over one second, three times, and the brush
        /// it had before is restored on Completed.
        /// </summary>
        private void AnimateInsertTab()
        {
            if (!Settings.Default.EnableAnimation)
                return;

            Brush oldBrush = InsertElementsTab.Background;

            InsertElementsTab.Background = Brushes.Black;

            ColorAnimation colorAnimation = new ColorAnimation(Colors.Black, Colors.White, new Duration(new TimeSpan(0, 0, 1)));
            colorAnimation.RepeatBehavior = new RepeatBehavior(3);
            Storyboard.SetTargetProperty(colorAnimation, new PropertyPath("Background.Color"));

            Storyboard colorStoryboard = new Storyboard();
            colorStoryboard.Children.Add(colorAnimation);
            colorStoryboard.Completed += (s, e) =>
            {
                InsertElementsTab.Background = oldBrush;
            };

            // Begin the animation
            colorStoryboard.Begin(InsertElementsTab);
        }

        /// <summary>
        /// Same flash as AnimateInsertTab for any control, with a caller-given repeat count and no
        /// check of the animation setting; a count of 3 runs for three seconds before the old brush
        /// returns.
        /// </summary>
        private static void FlashContentCtrlAnimation(System.Windows.Controls.Control contentCtrl, int repeatCount)
        {
            Brush oldBrush = contentCtrl.Background;

            contentCtrl.Background = Brushes.Black;

            ColorAnimation colorAnimation = new ColorAnimation(Colors.Black, Colors.White, new Duration(new TimeSpan(0, 0, 1)));
            colorAnimation.RepeatBehavior = new RepeatBehavior(repeatCount);
            Storyboard.SetTargetProperty(colorAnimation, new PropertyPath("Background.Color"));

            Storyboard colorStoryboard = new Storyboard();
            colorStoryboard.Children.Add(colorAnimation);
            colorStoryboard.Completed += (s, e) =>
            {
                contentCtrl.Background = oldBrush;
            };

            // Begin the animation
            colorStoryboard.Begin(contentCtrl);
        }

        private void BringToFrontMI_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_BringSelectedToFront();
        }

        private void SendToBackMI_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_SendSelectedToBack();
        }

        /// <summary>
        /// Ignores changes made before the window is initialized or while the current label is not
        /// continuous. The combo box SelectedIndex is cast straight to LabelLengthMode, so the item
        /// order must match the enum's values.
        /// </summary>
        private void ContinuousLabelLengthModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsInitialized || CurrentLabel == null || CurrentLabel.LabelTemplate == null)
                return;

            ContinuousLabel continuousLabel = CurrentLabel.LabelTemplate as ContinuousLabel;
            if (continuousLabel == null)
                return;

            LabelLengthMode labelLengthMode = (LabelLengthMode)ContinuousLabelLengthModeComboBox.SelectedIndex;
            if (continuousLabel.ContinuousLabelMode != labelLengthMode)
            {
                // The undo action wraps the change: the state is saved before the change and after
                // it, and then the action is pushed, so undo and redo can restore either side.
                LabelEditAction action = new LabelEditAction(CurrentLabel, "Change label length mode");
                action.SaveUndo(CurrentLabel.LabelTemplate);
                CurrentLabel.SetContinuousLabelMode(labelLengthMode);
                action.SaveRedo(CurrentLabel.LabelTemplate);
                _objEditorUndoStack.AddAction(action);

                ObjectEditor_RefreshPreview(true);
            }

            // Fixed mode enables the length box and focuses it for typing. Auto disables it. Any
            // other mode leaves the box as it was.
            switch (labelLengthMode)
            {
                case LabelLengthMode.Auto:
                    LabelLengthTB.IsEnabled = false;
                    break;
                case LabelLengthMode.Fixed:
                    LabelLengthTB.IsEnabled = true;
                    LabelLengthTB.Focus();
                    LabelLengthTB.SelectAll();
                    break;
            }
        }

        /// <summary>
        /// The typed length is applied when the box loses focus, and also on Enter in the handler
        /// below.
        /// </summary>
        private void LabelLengthTB_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ObjectEditor_UpdateLabelLength();
        }

        private void LabelLengthTB_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Enter applies the length without leaving the box; selecting all the text lets
                // the next value overwrite it.
                ObjectEditor_UpdateLabelLength();
                LabelLengthTB.SelectAll();
            }
        }

        private void ViewAddrBook_Click(object sender, RoutedEventArgs e)
        {
            ContentTabControl.SelectedItem = AddressBookTab;
        }

        private void ViewLabelTypes_Click(object sender, RoutedEventArgs e)
        {
            ContentTabControl.SelectedItem = LabelsTab;
            LabelsTabControl.SelectedItem = LabelTypesTab;
        }

        private void ViewSavedLabels_Click(object sender, RoutedEventArgs e)
        {
            ContentTabControl.SelectedItem = LabelsTab;
            LabelsTabControl.SelectedItem = SavedLabelsTabItem;
        }

        private void ViewPrintedLabels_Click(object sender, RoutedEventArgs e)
        {
            ContentTabControl.SelectedItem = LabelsTab;
            LabelsTabControl.SelectedItem = PrintedLabelsTab;
        }

        private void ViewInsertElements_Click(object sender, RoutedEventArgs e)
        {
            ContentTabControl.SelectedItem = InsertElementsTab;
        }

        private void ViewCurrentLabel_Click(object sender, RoutedEventArgs e)
        {
            CurrentLabel.Focus();
        }

        private void PotraitModeBtn_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_SetLabelOrientation(PaperOrientation.Portrait);
        }

        private void LandscapeModeBtn_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_SetLabelOrientation(PaperOrientation.Landscape);
        }

        /// <summary>
        /// Acts on the highlighted combo box item. Built-in templates are ignored without a
        /// message, and an item with no template is only traced.
        /// </summary>
        private static void ShowTemplateInExplorer(ComboBox comboBox)
        {
            TemplateInfo templateInfo = null;
            ComboBoxItem highlightedItem = GetHighlighedItem(comboBox);
            if (highlightedItem != null)
            {
                templateInfo = comboBox.ItemContainerGenerator.ItemFromContainer(highlightedItem) as TemplateInfo;
            }
            if (templateInfo == null)
            {
                Trace.TraceWarning("ShowTemplateInExplorer(): unable to get TemplateInfo for selected element");
                return;
            }
            if (templateInfo.IsBuiltIn)
                return;

            try
            {
                UiUtils.ShowInExplorer(templateInfo.FileName);
            }
            catch (Exception exc)
            {
                Trace.TraceWarning(string.Format("Unable to show template file '{0}' in Explorer: {1}", templateInfo.FileName, ExceptionUtils.GetExceptionTraceInfo(exc)));
                MessageBox.Show(string.Format(Strings.MainWindow_UnableToOpenExplorer, exc.Message));
            }
        }

        /// <summary>
        /// Returns the first realized ComboBoxItem that is highlighted. Items without a generated
        /// container give null from ContainerFromItem and are skipped, and null is returned when
        /// nothing is highlighted.
        /// </summary>
        private static ComboBoxItem GetHighlighedItem(ComboBox comboBox)
        {
            // find highlighted item
            ComboBoxItem item;
            foreach (object obj in comboBox.Items)
            {
                item = comboBox.ItemContainerGenerator.ContainerFromItem(obj) as ComboBoxItem;
                if (item != null && item.IsHighlighted)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// For the highlighted template, Show in Explorer is enabled only for non-built-in
        /// templates with a file name, while Delete is enabled whenever a file name exists,
        /// built-in or not. With no highlighted template, both are disabled. A missing menu item is
        /// only traced.
        /// </summary>
        private static void TemplateContextMenu_Opened(object sender, ComboBox comboBox)
        {
            TemplateInfo templateInfo = null;
            ComboBoxItem highlightedItem = GetHighlighedItem(comboBox);
            if (highlightedItem != null)
            {
                templateInfo = comboBox.ItemContainerGenerator.ItemFromContainer(highlightedItem) as TemplateInfo;
            }

            bool canShowInExplorer = false;
            bool canDelete = false;
            if (templateInfo != null)
            {
                canShowInExplorer = !templateInfo.IsBuiltIn && !string.IsNullOrEmpty(templateInfo.FileName);
                canDelete = !string.IsNullOrEmpty(templateInfo.FileName);
            }

            ContextMenu contextMenu = sender as ContextMenu;
            MenuItem showInExplorer = GetItemWithName(contextMenu, "ShowInExplorerMenuItem") as MenuItem;
            if (showInExplorer != null)
            {
                showInExplorer.IsEnabled = canShowInExplorer;
            }
            else
            {
                Trace.TraceWarning("TemplateContextMenu_Opened({0}, {1}): unable to find ShowInExplorer", sender.ToString(), comboBox.Name);
            }

            MenuItem deleteMenu = GetItemWithName(contextMenu, "DeleteMenuItem") as MenuItem;
            if (deleteMenu != null)
            {
                deleteMenu.IsEnabled = canDelete;
            }
            else
            {
                Trace.TraceWarning("TemplateContextMenu_Opened({0}, {1}): unable to find Delete", sender.ToString(), comboBox.Name);
            }
        }

        /// <summary>
        /// Looks only at the control's direct Items, not at nested submenus, and returns the first
        /// element whose Name matches, or null if none does.
        /// </summary>
        private static FrameworkElement GetItemWithName(ItemsControl control, string name)
        {
            FrameworkElement frameworkElement;
            foreach (object obj in control.Items)
            {
                frameworkElement = obj as FrameworkElement;
                if (frameworkElement != null && frameworkElement.Name == name)
                {
                    return frameworkElement;
                }
            }
            return null;
        }
    }
}
