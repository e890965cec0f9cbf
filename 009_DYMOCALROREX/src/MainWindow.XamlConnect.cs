/*
 * Connects the main window's XAML elements to this partial class while WPF loads the window's
 * markup. For each element that needs it, the XAML loader calls IComponentConnector.Connect with
 * that element's connection ID and the live object it created. Each case casts the object to the
 * control type it expects. It stores the object in a field where one is declared and subscribes
 * handler methods defined in the class's other parts. Once loading is done, the rest of the class
 * can reach these controls through the fields, and user actions arrive through the handlers
 * subscribed here.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Represents the <see cref="Window"/> of the DYMO LabelSet Editor.
    ///
    /// This class is the core class of the application. It provides the related
    /// user interface, handling the initialization and related core operations.
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged, IComponentConnector
    {
        /// <summary>
        /// EditorBrowsable(Never) hides the method from IntelliSense, and DebuggerNonUserCode lets
        /// the debugger step over it when Just My Code is on. Because Connect is an explicit
        /// interface implementation, callers can reach it only through an IComponentConnector
        /// reference, so it is not part of MainWindow's public surface.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Every case in this switch ends in return, so nothing after the switch runs for a
            // recognised ID. An ID with no case, such as 2, 137 or 211, skips all wiring and falls
            // through to the flag assignment at the end. Each cast uses the C# cast operator, so a
            // target of the wrong type throws InvalidCastException instead of producing null.
            switch (connectionId)
            {
            // ID 1 is the window object itself. Its lifecycle events are hooked here, and WPF
            // raises them in this order: Initialized, SourceInitialized once the native window
            // handle exists, then Loaded after the first layout. SizeChanged follows on each
            // resize. Closing can cancel a close by setting e.Cancel, and Closed runs only after a
            // close has gone ahead.
            case 1:
                // The mainWindow field gets a typed reference to the window, so code can use it
                // the same way it uses the other named elements. The subscriptions that follow go
                // through this field, so it must be assigned first.
                this.mainWindow = ((DYMO.CALROREX.MainWindow)(target));
                this.mainWindow.Closed += new System.EventHandler(this.mainWindow_Closed);
                this.mainWindow.Closing += new System.ComponentModel.CancelEventHandler(this.mainWindow_Closing);
                this.mainWindow.Loaded += new System.Windows.RoutedEventHandler(this.mainWindow_Loaded);
                this.mainWindow.Initialized += new System.EventHandler(this.mainWindow_Initialized);
                this.mainWindow.SizeChanged += new System.Windows.SizeChangedEventHandler(this.mainWindow_SizeChanged);
                this.mainWindow.SourceInitialized += new System.EventHandler(this.mainWindow_SourceInitialized);
                return;
            // From here, each CommandBinding case keeps the binding in a field and pairs an
            // Executed handler with a CanExecute handler. WPF queries CanExecute again whenever it
            // suggests a requery, such as after focus or input changes. Menu items and buttons
            // bound to the command are disabled while CanExecute reports false.
            case 5:
                this.SaveCommand = ((System.Windows.Input.CommandBinding)(target));
                this.SaveCommand.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SaveCommand_Executed);
                this.SaveCommand.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.SaveCommand_CanExecute);
                return;
            // Save As follows the same pattern as Save. Each binding has its own handler pair, so
            // one command can be enabled while the other is disabled.
            case 6:
                this.SaveAsCommand = ((System.Windows.Input.CommandBinding)(target));
                this.SaveAsCommand.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SaveAsCommand_Executed);
                this.SaveAsCommand.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.SaveAsCommand_CanExecute);
                return;
            case 7:
                this.OpenCommand = ((System.Windows.Input.CommandBinding)(target));
                this.OpenCommand.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.OpenCommand_Executed);
                this.OpenCommand.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.OpenCommand_CanExecute);
                return;
            // The print command's CanExecute decides whether print controls that use this command
            // are enabled. Executed runs only while that handler reports true.
            case 8:
                this.PrintCommand = ((System.Windows.Input.CommandBinding)(target));
                this.PrintCommand.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.PrintCommand_Executed);
                this.PrintCommand.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PrintCommand_CanExecute);
                return;
            case 9:
                this.SaveAsTemplateCommandBinding = ((System.Windows.Input.CommandBinding)(target));
                this.SaveAsTemplateCommandBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SaveAsTemplateCommand_Executed);
                this.SaveAsTemplateCommandBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.SaveAsTemplateCommand_CanExecute);
                return;
            // This binding has only an Executed handler. A CommandBinding with an Executed handler
            // and no CanExecute handler reports the command as executable, so the help command
            // stays enabled in every state.
            case 10:
                this.HelpContentCommand = ((System.Windows.Input.CommandBinding)(target));
                this.HelpContentCommand.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.HelpContentCommand_Executed);
                return;
            // No field keeps this binding, so the subscription made here is the only link this
            // class makes to it. As in case 10, the missing CanExecute handler leaves the command
            // always executable.
            case 11:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.HelpIndexCommand_Executed);
                return;
            // This is another binding kept in no field and given no CanExecute handler. Its
            // handler runs whenever the command is invoked in the binding's scope.
            case 12:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.DymoOnlineCommand_Executed);
                return;
            case 13:
                this.SaveToAddressBookCommandBinding = ((System.Windows.Input.CommandBinding)(target));
                this.SaveToAddressBookCommandBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SaveIntoAddressBookCommand_Executed);
                this.SaveToAddressBookCommandBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.SaveIntoAddressBookCommand_CanExecute);
                return;
            // Inserting the default return address has a CanExecute handler, so the command is
            // disabled in any state where that handler reports false.
            case 14:
                this.InsertDefaultReturnAddressCommandBinding = ((System.Windows.Input.CommandBinding)(target));
                this.InsertDefaultReturnAddressCommandBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.InsertDefaultReturnAddressCommand_Executed);
                this.InsertDefaultReturnAddressCommandBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.InsertDefaultReturnAddressCommand_CanExecute);
                return;
            // The address-search clear command is always executable, because only Executed is
            // wired. The binding is not kept in a field.
            case 15:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.AddressSearchClearCommand_Executed);
                return;
            // The target is cast twice, once for each event subscription. Both casts refer to the
            // same object, so Executed and CanExecute are attached to one binding even though no
            // field holds it.
            case 16:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.FixAddressObjectCommand_Executed);
                ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.FixAddressObjectCommand_CanExecute);
                return;
            // CanExecute is subscribed before Executed here, the reverse of the earlier cases. The
            // two are separate events, so the order of subscription does not change behaviour.
            case 17:
                this.NewLabelCmdBinding = ((System.Windows.Input.CommandBinding)(target));
                this.NewLabelCmdBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.NewLabelCommand_CanExecute);
                this.NewLabelCmdBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.NewLabelCommand_Executed);
                return;
            // The smart-paste commands for clipboard and file each have their own binding and
            // handler pair. This lets one source be available while the other is not.
            case 18:
                this.SmartPasteFromClipboardCmdBinding = ((System.Windows.Input.CommandBinding)(target));
                this.SmartPasteFromClipboardCmdBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.SmartPasteFromClipboardCmdBinding_CanExecute);
                this.SmartPasteFromClipboardCmdBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SmartPasteFromClipboardCmdBinding_Executed);
                return;
            case 19:
                this.SmartPasteFromFileCmdBinding = ((System.Windows.Input.CommandBinding)(target));
                this.SmartPasteFromFileCmdBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.SmartPasteFromFileCmdBinding_CanExecute);
                this.SmartPasteFromFileCmdBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SmartPasteFromFileCmdBinding_Executed);
                return;
            // The paste-and-print and screen-grab bindings follow the same CanExecute and Executed
            // pattern. Their fields let other code refer to the bindings directly.
            case 20:
                this.PasteAndPrintCommandBinding = ((System.Windows.Input.CommandBinding)(target));
                this.PasteAndPrintCommandBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PasteAndPrintCommandBinding_CanExecute);
                this.PasteAndPrintCommandBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.PasteAndPrintCommandBinding_Executed);
                return;
            case 21:
                this.ScreenGrabCommandBinding = ((System.Windows.Input.CommandBinding)(target));
                this.ScreenGrabCommandBinding.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ScreenGrabCommandBinding_CanExecute);
                this.ScreenGrabCommandBinding.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.ScreenGrabCommandBinding_Executed);
                return;
            // From here on, many menu items are only stored in fields and get no handler. For
            // those items, whatever a click does is not wired in this method. The fields let other
            // code change their state, for example whether they are enabled, checked or visible.
            case 22:
                this.MainMenu = ((System.Windows.Controls.Menu)(target));
                return;
            case 23:
                this.FileMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 24:
                this.FileOpenMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 25:
                this.FileSaveMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 26:
                this.FileSaveLabelAsMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 27:
                this.SaveAsTemplateMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 28:
                this.LaunchDymoStampsMI = ((System.Windows.Controls.MenuItem)(target));
                this.LaunchDymoStampsMI.Click += new System.Windows.RoutedEventHandler(this.LaunchDymoStampsMI_Click);
                return;
            // SubmenuOpened is raised each time this submenu opens, before its items are shown.
            // The handler therefore runs on every opening, not just the first.
            case 29:
                this.MergePrintFromDBMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.MergePrintFromDBMenuItem.SubmenuOpened += new System.Windows.RoutedEventHandler(this.MergePrintFromDBMenuItem_SubmenuOpened);
                return;
            // This menu item is not kept in a field, and its Click handler is attached directly to
            // the cast object. The handler can identify the clicked item only through sender or
            // the event arguments.
            case 30:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MergePrintDeleteMruItem_Click);
                return;
            case 31:
                this.MergePrintFromDB_NewMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.MergePrintFromDB_NewMenuItem.Click += new System.Windows.RoutedEventHandler(this.MergePrintFromDB_NewMenuItem_Click);
                return;
            // The second submenu that handles opening, together with the unnamed items in cases 33
            // to 36, is wired the same way as cases 29 to 31. Its SubmenuOpened handler runs on
            // every opening, and its child items report clicks without being stored in fields.
            case 32:
                this.TSImportMenu = ((System.Windows.Controls.MenuItem)(target));
                this.TSImportMenu.SubmenuOpened += new System.Windows.RoutedEventHandler(this.TSImport_SubmenuOpened);
                return;
            case 33:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.TSImportDeleteItem_Click);
                return;
            case 34:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.TSImport_NewMenuItem_Click);
                return;
            case 35:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.TSDownloadClipArt_Click);
                return;
            case 36:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.TSManageFiles_Click);
                return;
            case 37:
                this.FilePrintMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            // The menu item's field name and its handler's name differ: FileChangePrinterMenuItem
            // is wired to SelectPrinterMenuItem_Click. When tracing the behaviour, go by this
            // subscription rather than by either name.
            case 38:
                this.FileChangePrinterMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.FileChangePrinterMenuItem.Click += new System.Windows.RoutedEventHandler(this.SelectPrinterMenuItem_Click);
                return;
            case 39:
                this.FileAddPrintMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.FileAddPrintMenuItem.Click += new System.Windows.RoutedEventHandler(this.AddPrinterMenuItem_Click);
                return;
            // ExitMenuItem_Click is the only wiring this method gives the Exit item. Closing the
            // window through it still raises the Closing event hooked in case 1, which can cancel
            // the close.
            case 40:
                this.ExitMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.ExitMenuItem.Click += new System.Windows.RoutedEventHandler(this.ExitMenuItem_Click);
                return;
            // The Edit menu items from 41 to 51 are only stored in fields. No Click, Checked or
            // submenu handler is attached to them in this method.
            case 41:
                this.EditMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 42:
                this.EditUndoMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 43:
                this.EditRedoMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 44:
                this.EditCutMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 45:
                this.EditCopyMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 46:
                this.EditPasteMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 47:
                this.EditDeleteMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 48:
                this.EditSelectAllMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 49:
                this.SmartPasteFromClipboardMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 50:
                this.SmartPasteFromFileMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 51:
                this.ObjectPropertiesMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 52:
                this.PreferencesMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.PreferencesMenuItem.Click += new System.Windows.RoutedEventHandler(this.PreferencesMenuItem_Click);
                return;
            case 53:
                this.ViewMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            // Each View item from 54 to 59 has its own Click handler. Each one is matched to one
            // panel or tab name, so changing one item does not affect the others.
            case 54:
                this.ViewLabelTypes = ((System.Windows.Controls.MenuItem)(target));
                this.ViewLabelTypes.Click += new System.Windows.RoutedEventHandler(this.ViewLabelTypes_Click);
                return;
            case 55:
                this.ViewSavedLabels = ((System.Windows.Controls.MenuItem)(target));
                this.ViewSavedLabels.Click += new System.Windows.RoutedEventHandler(this.ViewSavedLabels_Click);
                return;
            case 56:
                this.RecentTemplatesMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.RecentTemplatesMenuItem.Click += new System.Windows.RoutedEventHandler(this.RecentTemplatesMenuItem_Click);
                return;
            case 57:
                this.ViewPrintedLabels = ((System.Windows.Controls.MenuItem)(target));
                this.ViewPrintedLabels.Click += new System.Windows.RoutedEventHandler(this.ViewPrintedLabels_Click);
                return;
            case 58:
                this.ViewInsertElements = ((System.Windows.Controls.MenuItem)(target));
                this.ViewInsertElements.Click += new System.Windows.RoutedEventHandler(this.ViewInsertElements_Click);
                return;
            case 59:
                this.ViewAddrBook = ((System.Windows.Controls.MenuItem)(target));
                this.ViewAddrBook.Click += new System.Windows.RoutedEventHandler(this.ViewAddrBook_Click);
                return;
            case 60:
                this.EditZoomMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.EditZoomMenuItem.Click += new System.Windows.RoutedEventHandler(this.EditZoomMenuItem_Click);
                return;
            case 61:
                this.EditZoomToFitMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 62:
                this.ViewZoomWindowMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            // ValueChanged passes RoutedPropertyChangedEventArgs<double> with the old and new
            // slider values. It is raised whenever Value changes, including when code sets Value,
            // so the handler also runs during updates made by the program.
            case 63:
                this.InterfaceZoomSlider = ((System.Windows.Controls.Slider)(target));
                this.InterfaceZoomSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.InterfaceZoomSlider_ValueChanged);
                return;
            // The Format menu items from 64 to 80 are stored in fields only. Font, fit, style and
            // alignment items have no handlers attached here, so their state must be driven
            // through these fields or through bindings.
            case 64:
                this.FormatMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 65:
                this.FormatFontFamilyMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 66:
                this.FormatFontSizeMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 67:
                this.FormatTextFitModeMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 68:
                this.FormatBoldMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 69:
                this.FormatItalicMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 70:
                this.FormatUnderlineMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 71:
                this.FormatStrikeoutMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 72:
                this.FormatHorizontalAlignmentMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 73:
                this.FormatHorizAlignLeftMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 74:
                this.FormatHorizAlignRightMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 75:
                this.FormatHorizAlignCenterMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 76:
                this.FormatHorizAlignCenterBlockMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 77:
                this.FormatVertAlignMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 78:
                this.FormatVertAlignTopMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 79:
                this.FormatVertAlignMiddleMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 80:
                this.FormatVertAlignBottomMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            // The Insert menu's SubmenuOpened handler runs every time the menu opens, before the
            // insert items below are shown.
            case 81:
                this.InsertMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertMenuItem.SubmenuOpened += new System.Windows.RoutedEventHandler(this.ObjectEditor_Insert_SubmenuOpened);
                return;
            // Nine items, IDs 82 through 90, share InsertLabelObject_Click. The handler must
            // therefore tell them apart by sender or event source. Adding another insert item with
            // this handler only works if the handler recognises the new sender. The symbol item in
            // case 91 has a separate handler.
            case 82:
                this.InsertAddressMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertAddressMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 83:
                this.InsertTextMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertTextMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 84:
                this.InsertBarcodeMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertBarcodeMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 85:
                this.InsertCounterMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertCounterMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 86:
                this.InsertDateTimeMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertDateTimeMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 87:
                this.InsertShapeMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertShapeMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 88:
                this.InsertCircularTextMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertCircularTextMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 89:
                this.InsertFromClipartLibMI = ((System.Windows.Controls.MenuItem)(target));
                this.InsertFromClipartLibMI.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 90:
                this.InsertImageMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertImageMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertLabelObject_Click);
                return;
            case 91:
                this.InsertSymbolMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.InsertSymbolMenuItem.Click += new System.Windows.RoutedEventHandler(this.InsertSymbolMenuItem_Click);
                return;
            case 92:
                this.LayoutMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.LayoutMenuItem.SubmenuOpened += new System.Windows.RoutedEventHandler(this.LayoutMenuItem_SubmenuOpened);
                return;
            // LayoutLabelOrientationMenuItem_Click is subscribed to SubmenuOpened, not to Click.
            // Going by the code, it runs whenever the orientation submenu opens.
            case 93:
                this.LayoutLabelOrientationMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.LayoutLabelOrientationMenuItem.SubmenuOpened += new System.Windows.RoutedEventHandler(this.LayoutLabelOrientationMenuItem_Click);
                return;
            // Portrait and landscape menu items have their own handlers. The toolbar radio buttons
            // in cases 219 and 220 use a separate pair of handlers for the same two orientations.
            case 94:
                this.PortraitOrientationMI = ((System.Windows.Controls.MenuItem)(target));
                this.PortraitOrientationMI.Click += new System.Windows.RoutedEventHandler(this.PortraitOrientationMI_Click);
                return;
            case 95:
                this.LandscapeOrientationMI = ((System.Windows.Controls.MenuItem)(target));
                this.LandscapeOrientationMI.Click += new System.Windows.RoutedEventHandler(this.LandscapeOrientationMI_Click);
                return;
            // BorderStyle_Click is shared by this menu item and the toolbar item in case 218. A
            // change to that handler affects both entry points.
            case 96:
                this.miBorderType = ((System.Windows.Controls.MenuItem)(target));
                this.miBorderType.Click += new System.Windows.RoutedEventHandler(this.BorderStyle_Click);
                return;
            // Align, rotate and resize items from 97 to 103, including the four fixed rotation
            // items, are stored without handlers.
            case 97:
                this.AlignObjectsMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 98:
                this.RotateObjectMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 99:
                this.Rotate0 = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 100:
                this.Rotate90 = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 101:
                this.Rotate180 = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 102:
                this.Rotate270 = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 103:
                this.ResizeObjectMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            // Bring to front and send to back each have a dedicated Click handler.
            case 104:
                this.BringToFrontMI = ((System.Windows.Controls.MenuItem)(target));
                this.BringToFrontMI.Click += new System.Windows.RoutedEventHandler(this.BringToFrontMI_Click);
                return;
            case 105:
                this.SendToBackMI = ((System.Windows.Controls.MenuItem)(target));
                this.SendToBackMI.Click += new System.Windows.RoutedEventHandler(this.SendToBackMI_Click);
                return;
            // The address-book menu items from 106 to 116 mix plain fields with Click handlers.
            // The source submenu, case 109, refreshes through SubmenuOpened each time it opens.
            case 106:
                this.AddressBookMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 107:
                this.AddressBookAddressFixerMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 108:
                this.InsertDefaultResturnAddressMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 109:
                this.AddressBookSourceMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.AddressBookSourceMenuItem.SubmenuOpened += new System.Windows.RoutedEventHandler(this.AddressBookSourceMenuItem_SubmenuOpened);
                return;
            // Cases 110 and 111 choose the address source, and each has its own Click handler. No
            // code here makes the two items exclusive, so any exclusion must happen in the
            // handlers.
            case 110:
                this.UseOutlookContactsMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.UseOutlookContactsMenuItem.Click += new System.Windows.RoutedEventHandler(this.UseOutlookContactsMenuItem_Click);
                return;
            case 111:
                this.UseDymoAddressBookMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.UseDymoAddressBookMenuItem.Click += new System.Windows.RoutedEventHandler(this.UseAddressBookMenuItem_Click);
                return;
            case 112:
                this.SaveToABMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 113:
                this.NewABMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.NewABMenuItem.Click += new System.Windows.RoutedEventHandler(this.NewAddressBookMenuItem_Click);
                return;
            case 114:
                this.OpenABMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.OpenABMenuItem.Click += new System.Windows.RoutedEventHandler(this.OpenAddressBookMenuItem_Click);
                return;
            case 115:
                this.ImportABMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.ImportABMenuItem.Click += new System.Windows.RoutedEventHandler(this.ImportAddressBookMenuItem_Click);
                return;
            case 116:
                this.ExportABMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.ExportABMenuItem.Click += new System.Windows.RoutedEventHandler(this.ExportAddressBookMenuItem_Click);
                return;
            case 117:
                this.HelpMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 118:
                this.HelpContentsMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 119:
                this.HelpUserGuidesMenu = ((System.Windows.Controls.MenuItem)(target));
                this.HelpUserGuidesMenu.Click += new System.Windows.RoutedEventHandler(this.HelpUserGuideMenuItem_Click);
                return;
            case 120:
                this.HelpDymoOnlineMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            // BuyLabelsButton_Click is shared by this Help menu item and the toolbar button in
            // case 132. A click on either one runs the same code.
            case 121:
                this.HelpBuyLabelsMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.HelpBuyLabelsMenuItem.Click += new System.Windows.RoutedEventHandler(this.BuyLabelsButton_Click);
                return;
            case 122:
                this.HelpTechnicalSupportMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.HelpTechnicalSupportMenuItem.Click += new System.Windows.RoutedEventHandler(this.TechnicalSupport_Click);
                return;
            case 123:
                this.CheckForUpdateMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.CheckForUpdateMenuItem.Click += new System.Windows.RoutedEventHandler(this.CheckForUpdateMenuItem_Click);
                return;
            case 124:
                this.RegisterMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.RegisterMenuItem.Click += new System.Windows.RoutedEventHandler(this.RegisterMenuItem_Click);
                return;
            case 125:
                this.HelpAboutMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.HelpAboutMenuItem.Click += new System.Windows.RoutedEventHandler(this.HelpAboutMenuItem_Click);
                return;
            // The image gets three mouse handlers. Left button down acts on a click, and enter and
            // leave track when the pointer is over the image.
            case 126:
                this.RssNewsAvalilableImage = ((System.Windows.Controls.Image)(target));
                this.RssNewsAvalilableImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.RssNewsAvalilableImage_MouseLeftButtonDown);
                this.RssNewsAvalilableImage.MouseEnter += new System.Windows.Input.MouseEventHandler(this.RssNewsAvalilableImage_MouseEnter);
                this.RssNewsAvalilableImage.MouseLeave += new System.Windows.Input.MouseEventHandler(this.RssNewsAvalilableImage_MouseLeave);
                return;
            // The Border here, kept in no field, also sends MouseLeave to
            // RssNewsAvalilableImage_MouseLeave. That handler therefore runs when the pointer
            // leaves either the image or this border, with sender being an Image in one case and a
            // Border in the other.
            case 127:
                ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.RssNewsAvalilableImage_MouseLeave);
                return;
            case 128:
                this.SoftwareUpdateAvalilableImage = ((System.Windows.Controls.Image)(target));
                this.SoftwareUpdateAvalilableImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.SoftwareUpdateAvalilableImage_MouseLeftButtonDown);
                this.SoftwareUpdateAvalilableImage.MouseEnter += new System.Windows.Input.MouseEventHandler(this.SoftwareUpdateAvalilableImage_MouseEnter);
                this.SoftwareUpdateAvalilableImage.MouseLeave += new System.Windows.Input.MouseEventHandler(this.SoftwareUpdateAvalilableImage_MouseLeave);
                return;
            // This mirrors cases 126 and 127 for the software-update image. Its Border also routes
            // MouseLeave into the image's leave handler.
            case 129:
                ((System.Windows.Controls.Border)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.SoftwareUpdateAvalilableImage_MouseLeave);
                return;
            // The RadioButton bnDesign and the button in case 131 are stored without handlers.
            case 130:
                this.bnDesign = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 131:
                this.DymoOnlineButton = ((System.Windows.Controls.Button)(target));
                return;
            case 132:
                this.BuyLabelsButton = ((System.Windows.Controls.Button)(target));
                this.BuyLabelsButton.Click += new System.Windows.RoutedEventHandler(this.BuyLabelsButton_Click);
                return;
            case 133:
                this.DymoStampsButton = ((System.Windows.Controls.Button)(target));
                this.DymoStampsButton.Click += new System.Windows.RoutedEventHandler(this.DymoStampsButton_Click);
                return;
            // The popup registers for Keyboard.KeyDownEvent through AddHandler. The handler
            // receives key-down routed events that reach the Popup.
            case 134:
                this.LabelTypeInfoPopup = ((System.Windows.Controls.Primitives.Popup)(target));
                this.LabelTypeInfoPopup.AddHandler(System.Windows.Input.Keyboard.KeyDownEvent, new System.Windows.Input.KeyEventHandler(this.LabelTypeInfoPopup_KeyDown));
                return;
            case 135:
                this.LabelTypeInfoPopupCloseButton = ((System.Windows.Controls.Button)(target));
                this.LabelTypeInfoPopupCloseButton.Click += new System.Windows.RoutedEventHandler(this.LabelTypeInfoPopupCloseButton_Click);
                return;
            // LabelVariationsListView, designView and the other fields that follow are only
            // stored. Code elsewhere uses them by name.
            case 136:
                this.LabelVariationsListView = ((System.Windows.Controls.ListView)(target));
                return;
            case 138:
                this.designView = ((System.Windows.Controls.Grid)(target));
                return;
            // The content TabControl handles Loaded once it is laid out, and it handles
            // SelectionChanged. SelectionChanged bubbles, so selection changes in selectors nested
            // inside this TabControl also reach ContentTabControl_SelectionChanged unless they are
            // marked handled.
            case 139:
                this.ContentTabControl = ((System.Windows.Controls.TabControl)(target));
                this.ContentTabControl.Loaded += new System.Windows.RoutedEventHandler(this.TabControl_Loaded);
                this.ContentTabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ContentTabControl_SelectionChanged);
                return;
            case 140:
                this.LabelsTab = ((System.Windows.Controls.TabItem)(target));
                return;
            case 141:
                this.LabelsTabDockPanel = ((System.Windows.Controls.DockPanel)(target));
                return;
            case 142:
                this.LabelTemplatesAndTypesCaption = ((System.Windows.Controls.Label)(target));
                return;
            // LabelsTabControl has its own SelectionChanged handler. A change there can also
            // bubble to ContentTabControl_SelectionChanged if it is not marked handled.
            case 143:
                this.LabelsTabControl = ((System.Windows.Controls.TabControl)(target));
                this.LabelsTabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.LabelsTabControl_SelectionChanged);
                return;
            case 144:
                this.LabelTypesTab = ((System.Windows.Controls.TabItem)(target));
                return;
            case 145:
                this.LabelTypeShowLabel = ((System.Windows.Controls.Label)(target));
                return;
            // Changing the label-type category raises this ComboBox's SelectionChanged, which is
            // also a bubbling event.
            case 146:
                this.LabelTypeCategoryCmb = ((System.Windows.Controls.ComboBox)(target));
                this.LabelTypeCategoryCmb.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.LabelTypeCategoryCmb_SelectionChanged);
                return;
            // TapeWidthInfoBlock and LabelTypeListBox are custom controls from this application's
            // namespace. The casts require the XAML elements to be exactly these types or derived
            // from them.
            case 147:
                this.tapeWidthInfoBlock = ((DYMO.CALROREX.TapeWidthInfoBlock)(target));
                return;
            case 148:
                this.LabelTypesListBox = ((DYMO.CALROREX.LabelTypeListBox)(target));
                return;
            case 152:
                this.SavedLabelsTabItem = ((System.Windows.Controls.TabItem)(target));
                return;
            // MouseDoubleClick on a ListBox is raised for a double click anywhere inside it, not
            // only on an item. KeyDown gives keyboard access to the saved labels.
            case 153:
                this.SavedLabelsListBox = ((System.Windows.Controls.ListBox)(target));
                this.SavedLabelsListBox.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.SavedLabelsListBox_MouseDoubleClick);
                this.SavedLabelsListBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.SavedLabelsListBox_KeyDown);
                return;
            // The context menu's Opened handler runs each time the menu appears. The
            // show-in-explorer and delete items below have their own Click handlers.
            case 154:
                this.SavedLabelContextMenu = ((System.Windows.Controls.ContextMenu)(target));
                this.SavedLabelContextMenu.Opened += new System.Windows.RoutedEventHandler(this.SavedLabelContextMenu_Opened);
                return;
            case 155:
                this.SavedLabelsShowInExplorerMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.SavedLabelsShowInExplorerMenuItem.Click += new System.Windows.RoutedEventHandler(this.SavedLabelsShowInExplorerMenuItem_Click);
                return;
            case 156:
                this.SavedLabelsDeleteMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.SavedLabelsDeleteMenuItem.Click += new System.Windows.RoutedEventHandler(this.SavedLabelsDeleteMenuItem_Click);
                return;
            case 157:
                this.PrintedLabelsTab = ((System.Windows.Controls.TabItem)(target));
                return;
            // The printed-labels list handles double click like the saved-labels list but has no
            // KeyDown handler. Its context menu, cases 159 to 162, offers show-in-explorer, delete
            // and delete-all, each with a separate handler.
            case 158:
                this.PrintedLabelsListBox = ((System.Windows.Controls.ListBox)(target));
                this.PrintedLabelsListBox.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.PrintedLabelsListBox_MouseDoubleClick);
                return;
            case 159:
                this.PrintedLabelsContextMenu = ((System.Windows.Controls.ContextMenu)(target));
                this.PrintedLabelsContextMenu.Opened += new System.Windows.RoutedEventHandler(this.PrintedLabelsContextMenu_Opened);
                return;
            case 160:
                this.PrintedLabelsShowInExplorerMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.PrintedLabelsShowInExplorerMenuItem.Click += new System.Windows.RoutedEventHandler(this.PrintedLabelsShowInExplorerMenuItem_Click);
                return;
            case 161:
                this.PrintedLabelsDeleteMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.PrintedLabelsDeleteMenuItem.Click += new System.Windows.RoutedEventHandler(this.PrintedLabelsDeleteMenuItem_Click);
                return;
            case 162:
                this.PrintedLabelsDeleteAllMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.PrintedLabelsDeleteAllMenuItem.Click += new System.Windows.RoutedEventHandler(this.PrintedLabelsDeleteAllMenuItem_Click);
                return;
            // The Insert Elements tab fields from 163 to 167 are only stored.
            case 163:
                this.InsertElementsTab = ((System.Windows.Controls.TabItem)(target));
                return;
            case 164:
                this.InsertTabCaption = ((System.Windows.Controls.Label)(target));
                return;
            case 165:
                this.InsertTabGrid = ((System.Windows.Controls.Grid)(target));
                return;
            case 166:
                this.InsertObjectsDescriptionTextBlock = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 167:
                this.LabelObjectsItemsControl = ((System.Windows.Controls.ItemsControl)(target));
                return;
            // DragCompleted is raised once when the user releases the splitter, not during the
            // drag. The handler therefore sees only the final position.
            case 169:
                this.InsertLabelObjectsSplitter = ((System.Windows.Controls.GridSplitter)(target));
                this.InsertLabelObjectsSplitter.DragCompleted += new System.Windows.Controls.Primitives.DragCompletedEventHandler(this.InsertLabelObjectsSplitter_DragCompleted);
                return;
            case 170:
                this.ClipartLibHeaderPanel = ((System.Windows.Controls.Label)(target));
                return;
            case 171:
                this.ClipartControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 172:
                this.ClipartShowAllButton = ((System.Windows.Controls.Button)(target));
                this.ClipartShowAllButton.Click += new System.Windows.RoutedEventHandler(this.ClipartShowAllButton_Click);
                return;
            case 173:
                this.ClipartHideAllButton = ((System.Windows.Controls.Button)(target));
                this.ClipartHideAllButton.Click += new System.Windows.RoutedEventHandler(this.ClipartHideAllButton_Click);
                return;
            case 174:
                this.ClipartItemsControl = ((System.Windows.Controls.ListBox)(target));
                return;
            // This context-menu item, kept in no field, and the Button in case 177 both run
            // ClipartDeleteButton_Click. The handler's sender is a MenuItem in one case and a
            // Button in the other.
            case 175:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.ClipartDeleteButton_Click);
                return;
            case 177:
                this.ClipartDeleteButton = ((System.Windows.Controls.Button)(target));
                this.ClipartDeleteButton.Click += new System.Windows.RoutedEventHandler(this.ClipartDeleteButton_Click);
                return;
            // Show all, hide all and add each have their own Click handler. ClipartItemsControl is
            // a ListBox despite its name.
            case 178:
                this.ClipartAddButton = ((System.Windows.Controls.Button)(target));
                this.ClipartAddButton.Click += new System.Windows.RoutedEventHandler(this.ClipartAddButton_Click);
                return;
            case 179:
                this.AddressBookTab = ((System.Windows.Controls.TabItem)(target));
                return;
            case 180:
                this.AddressPanel = ((System.Windows.Controls.DockPanel)(target));
                return;
            case 181:
                this.AddressBookSearchLabel = ((System.Windows.Controls.Label)(target));
                return;
            case 182:
                this.AddressBookFilterPatternTextBlock = ((System.Windows.Controls.TextBlock)(target));
                return;
            // TextChanged is raised on every change to the search pattern, including changes made
            // by code. A handler that resets the text therefore runs this handler again.
            case 183:
                this.AddressSearchPattern = ((System.Windows.Controls.TextBox)(target));
                this.AddressSearchPattern.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.AddressSearchPattern_TextChanged);
                return;
            // The clear button is stored without a handler. Clearing is wired through the command
            // binding in case 15.
            case 184:
                this.AddressSearchPatternClearButton = ((System.Windows.Controls.Button)(target));
                return;
            case 185:
                this.AddressSearchPatternOptions = ((System.Windows.Controls.Button)(target));
                this.AddressSearchPatternOptions.Click += new System.Windows.RoutedEventHandler(this.AddressSearchPatternOptions_Click);
                return;
            case 186:
                this.AddressFilterOptionsMenu = ((System.Windows.Controls.MenuItem)(target));
                return;
            // These two unnamed filter items route Click into handlers whose names end in
            // _Checked. They run on every click, whether or not any checked state changes.
            case 187:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.AddressFilterOptionsMenuAll_Checked);
                return;
            case 188:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.AddressFilterOptionsMenuAny_Checked);
                return;
            // AddressBooksList handles both SelectionChanged and DropDownOpened. The opening
            // handler runs before the list is shown.
            case 189:
                this.AddressBooksList = ((System.Windows.Controls.ComboBox)(target));
                this.AddressBooksList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.AddressBooksList_SelectionChanged);
                this.AddressBooksList.DropDownOpened += new System.EventHandler(this.AddressBooksList_DropDownOpened);
                return;
            case 190:
                // A CheckBox raises Checked or Unchecked as its state changes. Each direction of
                // the select-all box has its own handler.
                this.AddressSelectAll = ((System.Windows.Controls.CheckBox)(target));
                this.AddressSelectAll.Checked += new System.Windows.RoutedEventHandler(this.AddressSelectAll_Checked);
                this.AddressSelectAll.Unchecked += new System.Windows.RoutedEventHandler(this.AddressSelectAll_Unchecked);
                return;
            case 191:
                this.AddressEditPanel = ((System.Windows.Controls.StackPanel)(target));
                return;
            case 192:
                this.AddressListCount = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 193:
                this.AddressSelectedCount = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 194:
                this.AddressTools = ((System.Windows.Controls.DockPanel)(target));
                return;
            // The address delete, new, save and cancel buttons, cases 195 and 199 to 201, each
            // have a dedicated Click handler. The editor panels and counters between them are
            // stored only.
            case 195:
                this.AddressDeleteButton = ((System.Windows.Controls.Button)(target));
                this.AddressDeleteButton.Click += new System.Windows.RoutedEventHandler(this.AddressDeleteButton_Click);
                return;
            case 196:
                this.AddressEditor = ((System.Windows.Controls.Grid)(target));
                return;
            case 197:
                this.editorHint = ((System.Windows.Controls.TextBlock)(target));
                return;
            // Like the search box, AddressTextBox raises TextChanged on every change, including
            // text set by code.
            case 198:
                this.AddressTextBox = ((System.Windows.Controls.TextBox)(target));
                this.AddressTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.AddressTextBox_TextChanged);
                return;
            case 199:
                this.AddressNewButton = ((System.Windows.Controls.Button)(target));
                this.AddressNewButton.Click += new System.Windows.RoutedEventHandler(this.AddressNewButton_Click);
                return;
            case 200:
                this.AddressSaveButton = ((System.Windows.Controls.Button)(target));
                this.AddressSaveButton.Click += new System.Windows.RoutedEventHandler(this.AddressSaveButton_Click);
                return;
            case 201:
                this.AddressCancelButton = ((System.Windows.Controls.Button)(target));
                this.AddressCancelButton.Click += new System.Windows.RoutedEventHandler(this.AddressCancelButton_Click);
                return;
            case 202:
                this.AddressFileAsControl = ((System.Windows.Controls.StackPanel)(target));
                return;
            // An editable ComboBox has no TextChanged event of its own. AddHandler with
            // TextBoxBase.TextChangedEvent catches TextChanged as it bubbles up from the
            // ComboBox's internal text box. PreviewKeyDown sees keys before that text box handles
            // them.
            case 203:
                this.AddressFileAsComboBox = ((System.Windows.Controls.ComboBox)(target));
                this.AddressFileAsComboBox.DropDownOpened += new System.EventHandler(this.FileAsComboBox_DropDownOpened);
                this.AddressFileAsComboBox.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new System.Windows.Controls.TextChangedEventHandler(this.FileAsComboBox_TextChanged));
                this.AddressFileAsComboBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.AddressFileAsComboBox_PreviewKeyDown);
                return;
            // AddressListBox receives four handlers. The preview mouse and key events tunnel, so
            // they run before the list items react to the same input. A left click reaches both
            // PreviewMouseDown and PreviewMouseLeftButtonDown.
            case 204:
                this.AddressListBox = ((System.Windows.Controls.ListBox)(target));
                this.AddressListBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.AddressListBox_SelectionChanged);
                this.AddressListBox.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.AddressListBox_PreviewMouseLeftButtonDown);
                this.AddressListBox.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.AddressListBox_PreviewMouseDown);
                this.AddressListBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.AddressListBox_PreviewKeyDown);
                return;
            case 205:
                this.AddressListContextMenu = ((System.Windows.Controls.ContextMenu)(target));
                this.AddressListContextMenu.Opened += new System.Windows.RoutedEventHandler(this.AddressListContextMenu_Opened);
                return;
            // The address context menu handles Opened, and its unnamed item runs
            // AddressListContextMenu_SelectNone on click.
            case 206:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.AddressListContextMenu_SelectNone);
                return;
            case 207:
                this.NewLabelToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            // The recent-templates ComboBox handles both the opening and the closing of its
            // drop-down. Closing is raised whether or not a new item was chosen.
            case 208:
                this.RecentTemplatesComboBox = ((System.Windows.Controls.ComboBox)(target));
                this.RecentTemplatesComboBox.DropDownOpened += new System.EventHandler(this.RecentTemplatesComboBox_DropDownOpened);
                this.RecentTemplatesComboBox.DropDownClosed += new System.EventHandler(this.RecentTemplatesComboBox_DropDownClosed);
                return;
            // The toolbar buttons from 207 and 212 to 217 are stored without handlers.
            case 212:
                this.SaveToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            case 213:
                this.PrintToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            case 214:
                this.PasteToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            case 215:
                this.UndoToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            case 216:
                this.ScreenGrabToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            case 217:
                this.FixAddressToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            // This is the second entry point for BorderStyle_Click, shared with case 96.
            case 218:
                this.BorderToolbarContextMenu = ((System.Windows.Controls.MenuItem)(target));
                this.BorderToolbarContextMenu.Click += new System.Windows.RoutedEventHandler(this.BorderStyle_Click);
                return;
            // RadioButton Click is raised on every click, even when the button is already checked.
            // These handlers therefore run on repeated clicks as well, unlike Checked.
            case 219:
                this.PotraitModeBtn = ((System.Windows.Controls.RadioButton)(target));
                this.PotraitModeBtn.Click += new System.Windows.RoutedEventHandler(this.PotraitModeBtn_Click);
                return;
            case 220:
                this.LandscapeModeBtn = ((System.Windows.Controls.RadioButton)(target));
                this.LandscapeModeBtn.Click += new System.Windows.RoutedEventHandler(this.LandscapeModeBtn_Click);
                return;
            case 221:
                this.EditToolbar = ((System.Windows.Controls.ToolBar)(target));
                return;
            case 222:
                this.FontFamilyComboBox = ((System.Windows.Controls.ComboBox)(target));
                return;
            // FontSizeComboBox uses PrintCopiesTextBox_PreviewKeyDown for PreviewKeyDown, so that
            // handler receives keys from both this ComboBox and whatever else it serves.
            // PreviewTextInput sees typed characters before the editable box inserts them, so
            // marking the event handled there blocks the input.
            case 223:
                this.FontSizeComboBox = ((System.Windows.Controls.ComboBox)(target));
                this.FontSizeComboBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.PrintCopiesTextBox_PreviewKeyDown);
                this.FontSizeComboBox.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.FontSizeComboBox_PreviewTextInput);
                return;
            case 224:
                this.DecreaseFontSizeToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            case 225:
                this.IncreaseFontSizeToolbarButton = ((System.Windows.Controls.Button)(target));
                return;
            case 226:
                this.TextFitComboBox = ((System.Windows.Controls.ComboBox)(target));
                return;
            // The text-style toggles and alignment buttons from 226 to 240 are stored without
            // handlers.
            case 227:
                this.BoldButton = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                return;
            case 228:
                this.ItalicButton = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                return;
            case 229:
                this.UnderlineButton = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                return;
            case 230:
                this.StrikeoutButton = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                return;
            case 231:
                this.HorizAlignToolbarMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 232:
                this.HorizAlignLeftButton = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 233:
                this.HorizAlignCenterButton = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 234:
                this.HorizAlignRightButton = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 235:
                this.HorizAlignCenterBlockButton = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 236:
                this.VertAlignToolbarMenuItem = ((System.Windows.Controls.MenuItem)(target));
                return;
            case 237:
                this.VertAlignTopButton = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 238:
                this.VertAlignMiddleButton = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 239:
                this.VertAlignBottomButton = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 240:
                this.MoreOptionsBtn = ((System.Windows.Controls.Button)(target));
                return;
            case 241:
                this.PrintGrid = ((System.Windows.Controls.Grid)(target));
                return;
            case 242:
                this.PrintersListGlowingBorder = ((System.Windows.Controls.Grid)(target));
                return;
            case 243:
                this.SelectPrinterComboBox = ((DYMO.CALROREX.ComboBoxEx)(target));
                return;
            // Checked is raised only when a radio button becomes selected. When the user switches
            // between print-current-label and print-all-addresses, only the newly selected
            // button's handler runs.
            case 244:
                this.PrintCurrentLabelRBtn = ((System.Windows.Controls.RadioButton)(target));
                this.PrintCurrentLabelRBtn.Checked += new System.Windows.RoutedEventHandler(this.PrintCurrentLabelRBtn_Checked);
                return;
            case 245:
                this.PrintAllAddressesRBtn = ((System.Windows.Controls.RadioButton)(target));
                this.PrintAllAddressesRBtn.Checked += new System.Windows.RoutedEventHandler(this.PrintAllAddressesRBtn_Checked);
                return;
            // The field _btnTSWizard is wired to PrinterOptions_Click. Any code change should
            // follow this subscription rather than the field name.
            case 246:
                this._btnTSWizard = ((System.Windows.Controls.Button)(target));
                this._btnTSWizard.Click += new System.Windows.RoutedEventHandler(this.PrinterOptions_Click);
                return;
            case 247:
                this.UseAutoRollCheckBox = ((System.Windows.Controls.CheckBox)(target));
                return;
            case 248:
                this.UseBothRollsHyperlink = ((System.Windows.Documents.Hyperlink)(target));
                this.UseBothRollsHyperlink.Click += new System.Windows.RoutedEventHandler(this.UseBothRollsHyperlink_Click);
                return;
            case 249:
                this.mediaTypeContainer = ((System.Windows.Controls.StackPanel)(target));
                return;
            // Both media-type radio buttons share MediaType_Checked. The handler must read which
            // button sent the event, or which one is now checked.
            case 250:
                this.mediaTypeDefault = ((System.Windows.Controls.RadioButton)(target));
                this.mediaTypeDefault.Checked += new System.Windows.RoutedEventHandler(this.MediaType_Checked);
                return;
            case 251:
                this.mediaTypeDurable = ((System.Windows.Controls.RadioButton)(target));
                this.mediaTypeDurable.Checked += new System.Windows.RoutedEventHandler(this.MediaType_Checked);
                return;
            // IntSpinTextBox, like the ComboBoxEx in case 243, is a custom control type from this
            // application's namespace. The print copies, button and total fields are stored only.
            case 252:
                this.PrintCopiesTextBox = ((DYMO.CALROREX.IntSpinTextBox)(target));
                return;
            case 253:
                this.PrintButton = ((System.Windows.Controls.Button)(target));
                return;
            case 254:
                this.PrintTotalTextBlock = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 255:
                this.StatusBar = ((System.Windows.Controls.Border)(target));
                return;
            // This button is kept in no field and runs LabelTypeInfoBtn_Click.
            case 256:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.LabelTypeInfoBtn_Click);
                return;
            case 257:
                this.ContinuousLabelLengthPanel = ((System.Windows.Controls.StackPanel)(target));
                return;
            case 258:
                this.TapeWidthPanel = ((System.Windows.Controls.StackPanel)(target));
                return;
            case 259:
                this.TapeWidthLabel = ((System.Windows.Controls.Label)(target));
                return;
            // Changing the tape width or the continuous length mode raises a bubbling
            // SelectionChanged, and each of the two has its own handler.
            case 260:
                this.TapeWidthComboBox = ((System.Windows.Controls.ComboBox)(target));
                this.TapeWidthComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.TapeWidthComboBox_SelectionChanged);
                return;
            case 261:
                this.SizeModeLbl = ((System.Windows.Controls.Label)(target));
                return;
            case 262:
                this.ContinuousLabelLengthModeComboBox = ((System.Windows.Controls.ComboBox)(target));
                this.ContinuousLabelLengthModeComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ContinuousLabelLengthModeComboBox_SelectionChanged);
                return;
            case 263:
                this.LabelLengthTB = ((DYMO.CALROREX.SpinTextBox)(target));
                return;
            // The two spin-box commands have only Executed handlers and no fields. Under the
            // CommandBinding rule noted for case 10, up and down are therefore always executable.
            case 264:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.LabelLengthTB_UpCommandExecuted);
                return;
            case 265:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.LabelLengthTB_DownCommandExecuted);
                return;
            case 266:
                this.DesignZoomText = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 267:
                this.DesignZoomSlider = ((DYMO.CALROREX.ZoomSlider)(target));
                return;
            // ZoomToFitButton, like the select-all check box, has separate handlers for Checked
            // and Unchecked.
            case 268:
                this.ZoomToFitButton = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                this.ZoomToFitButton.Checked += new System.Windows.RoutedEventHandler(this.ZoomToFitButton_Checked);
                this.ZoomToFitButton.Unchecked += new System.Windows.RoutedEventHandler(this.ZoomToFitButton_Unchecked);
                return;
            case 269:
                this.DesignGrid = ((System.Windows.Controls.Grid)(target));
                return;
            case 270:
                this.horizontalRuler = ((DYMO.CALROREX.Ruler)(target));
                return;
            case 271:
                this.verticalRuler = ((DYMO.CALROREX.Ruler)(target));
                return;
            // ScrollChanged is raised for offset, extent and viewport changes, and its arguments
            // give the change for each. ContextMenuOpening runs before any context menu opens, and
            // marking the event handled cancels the opening.
            case 272:
                this.DesignScrollViewer = ((System.Windows.Controls.ScrollViewer)(target));
                this.DesignScrollViewer.ScrollChanged += new System.Windows.Controls.ScrollChangedEventHandler(this.DesignScrollViewer_ScrollChanged);
                this.DesignScrollViewer.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.DesignScrollViewer_MouseDown);
                this.DesignScrollViewer.ContextMenuOpening += new System.Windows.Controls.ContextMenuEventHandler(this.DesignScrollViewer_ContextMenuOpening);
                return;
            // Drop is raised only when AllowDrop is true on the canvas, a setting it can inherit
            // from its ancestors.
            case 273:
                this.DesignCanvas = ((System.Windows.Controls.Canvas)(target));
                this.DesignCanvas.Drop += new System.Windows.DragEventHandler(this.DesignCanvas_Drop);
                return;
            // CurrentLabel has the type PreviewLabelTemplateElement, from another namespace than
            // the other custom controls here.
            case 274:
                this.CurrentLabel = ((DYMO.WPFCommon.PreviewLabelTemplateElement)(target));
                return;
            }
            // Every case returns, so this assignment runs only for connection IDs that match no
            // case.
            this._contentLoaded = true;
        }
    }
}
