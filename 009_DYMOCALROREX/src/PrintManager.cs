/*
 * Holds print options as WPF dependency properties and derives two read-only values from them.
 * IsPrintFromAddressBook and IsPrintWorkspaceLabel are kept opposite by their change callbacks, so
 * setting either one flips the other. CanPrintFromAddressBook is true only when there are both
 * variable widget names and addresses; replacing either list, or a change in the address count,
 * recomputes it and may switch the print source. Most callbacks end by recomputing
 * TotalPrintCopies from PrintCopies, the print source and the label count for the addresses. Two
 * events report a change of print source and of address-book availability.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Collections;
using DYMO.Common;
using System.Collections.Generic;

namespace DYMO.CALROREX
{
  internal class PrintManager : DependencyObject
  {
    #region Fields

    /// <summary>
    /// Defaults to 1 copy; no coercion is applied, so any int set here goes straight into the
    /// TotalPrintCopies product.
    /// </summary>
    public static readonly DependencyProperty PrintCopiesProperty =
      DependencyProperty.Register("PrintCopies", typeof(int), typeof(PrintManager), new PropertyMetadata(1, PrintCopiesChanged));

    /// <summary>
    /// Read-only outside the class: only the private setter, through this key, can write
    /// TotalPrintCopies. The default of 1 matches the PrintCopies default.
    /// </summary>
    private static readonly DependencyPropertyKey TotalPrintCopiesPropertyKey =
      DependencyProperty.RegisterReadOnly("TotalPrintCopies", typeof(int), typeof(PrintManager), new PropertyMetadata(1));
    public static DependencyProperty TotalPrintCopiesProperty = TotalPrintCopiesPropertyKey.DependencyProperty;

    /// <summary>
    /// Defaults to false and binds two-way, so a bound control sees the value flipped by
    /// IsPrintWorkspaceLabelChanged.
    /// </summary>
    public static readonly DependencyProperty IsPrintFromAddressBookProperty =
      DependencyProperty.Register("IsPrintFromAddressBook", typeof(bool), typeof(PrintManager), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsPrintFromAddressBookChanged));

    /// <summary>
    /// Its change callback raises CanPrintFromAddressBookChanged.
    /// </summary>
    public static readonly DependencyPropertyKey CanPrintFromAddressBookPropertyKey =
      DependencyProperty.RegisterReadOnly("CanPrintFromAddressBook", typeof(bool), typeof(PrintManager), new PropertyMetadata(false, OnCanPrintFromAddressBookChanged));
    public static readonly DependencyProperty CanPrintFromAddressBookProperty = CanPrintFromAddressBookPropertyKey.DependencyProperty;

    /// <summary>
    /// Defaults to true, the opposite of IsPrintFromAddressBook, so the pair starts out in its
    /// opposite state.
    /// </summary>
    public static readonly DependencyProperty IsPrintWorkspaceLabelProperty =
      DependencyProperty.Register("IsPrintWorkspaceLabel", typeof (bool), typeof (PrintManager), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsPrintWorkspaceLabelChanged));

    /// <summary>
    /// Typed as IList so Count is available; if the assigned list also implements
    /// INotifyPropertyChanged, AddressesChanged tracks its Count changes.
    /// </summary>
    public static readonly DependencyProperty AddressesProperty =
      DependencyProperty.Register("Addresses", typeof (IList), typeof (PrintManager), new PropertyMetadata(null, AddressesChanged));

    public static readonly DependencyProperty VariableWidgetNamesProperty =
      DependencyProperty.Register("VariableWidgetNames", typeof (IEnumerable<string>), typeof (PrintManager), new PropertyMetadata(null, VariableWidgetNamesChanged));

    /// <summary>
    /// Remembers the handler attached to the current Addresses list so it can be detached when the
    /// list is replaced; otherwise the old list would keep recomputing this manager's state.
    /// </summary>
    private System.ComponentModel.PropertyChangedEventHandler _addressesCountChangedHandler;
    
    #endregion

    #region Properties

    public int PrintCopies
    {
      get { return (int)GetValue(PrintCopiesProperty); }
      set { SetValue(PrintCopiesProperty, value); }
    }

    public int TotalPrintCopies
    {
      get { return (int)GetValue(TotalPrintCopiesProperty); }
      private set { SetValue(TotalPrintCopiesPropertyKey, value); }
    }

    public bool IsPrintFromAddressBook
    {
      get { return (bool)GetValue(IsPrintFromAddressBookProperty); }
      set { SetValue(IsPrintFromAddressBookProperty, value); }
    }

    public bool CanPrintFromAddressBook
    {
      get { return (bool)GetValue(CanPrintFromAddressBookProperty); }
      private set { SetValue(CanPrintFromAddressBookPropertyKey, value); }
    }

    public bool IsPrintWorkspaceLabel
    {
      get { return (bool)GetValue(IsPrintWorkspaceLabelProperty); }
      set { SetValue(IsPrintWorkspaceLabelProperty, value); }
    }

    public IList Addresses
    {
      get { return (IList)GetValue(AddressesProperty); }
      set { SetValue(AddressesProperty, value); }
    }

    public IEnumerable<string> VariableWidgetNames
    {
      get { return (IEnumerable<string>)GetValue(VariableWidgetNamesProperty); }
      set { SetValue(VariableWidgetNamesProperty, value); }
    }
    
    #endregion

    #region Events

    private EventHandler _printSourceChanged;
    public event EventHandler PrintSourceChanged
    {
      // Lock-free subscribe: combine onto a snapshot of the delegate and publish it only if the
      // field still holds that snapshot. If another thread changed it first, retry with the value
      // it stored, so neither subscription is lost.
      add
      {
        var initial = _printSourceChanged;

        for (;;)
        {
          var result = System.Threading.Interlocked.CompareExchange(ref _printSourceChanged, (EventHandler)Delegate.Combine(initial, value), initial);

          if (result == initial)
            break;

          initial = result;
        }
      }
      // Uses the same compare-and-retry loop as add, removing instead of combining.
      remove
      {
        var initial = _printSourceChanged;

        for (;;)
        {
          var result = System.Threading.Interlocked.CompareExchange(ref _printSourceChanged, (EventHandler)Delegate.Remove(initial, value), initial);

          if (result == initial)
            break;

          initial = result;
        }        
      }
    }

    private EventHandler _canPrintFromAddressBookChanged;
    /// <summary>
    /// Uses the same compare-and-retry accessors as PrintSourceChanged.
    /// </summary>
    public event EventHandler CanPrintFromAddressBookChanged
    {
      add
      {
        var initial = _canPrintFromAddressBookChanged;

        for (; ; )
        {
          var result = System.Threading.Interlocked.CompareExchange(ref _canPrintFromAddressBookChanged, (EventHandler)Delegate.Combine(initial, value), initial);

          if (result == initial)
            break;

          initial = result;
        }
      }
      remove
      {
        var initial = _canPrintFromAddressBookChanged;

        for (; ; )
        {
          var result = System.Threading.Interlocked.CompareExchange(ref _canPrintFromAddressBookChanged, (EventHandler)Delegate.Remove(initial, value), initial);

          if (result == initial)
            break;

          initial = result;
        }
      }
    }

    #endregion

    #region Metods

    /// <summary>
    /// Only the total depends on the copy count, so nothing else is recomputed.
    /// </summary>
    private static void PrintCopiesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      UpdateTotalPrintCopies(d as PrintManager);
    }

    /// <summary>
    /// Losing availability forces the address-book source off, but regaining it does not switch it
    /// back on. AddressesChanged differs, because it sets the source to match availability.
    /// </summary>
    private static void VariableWidgetNamesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var printManager = d as PrintManager;

      bool b = GetCanPrintFromAddressBook(printManager);

      printManager.CanPrintFromAddressBook = b;

      if (!b)
      {
        printManager.IsPrintFromAddressBook = false;
      }

      UpdateTotalPrintCopies(printManager);
    }

    private static void AddressesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var printManager = d as PrintManager;

      // Built on each assignment and closing over this manager; it reacts only to a Count change,
      // such as an ObservableCollection raises on add or remove.
      var handler = new System.ComponentModel.PropertyChangedEventHandler(delegate(object sender, System.ComponentModel.PropertyChangedEventArgs ee)
                                                                            {
                                                                              if (ee.PropertyName == "Count")
                                                                              {
                                                                                bool b = GetCanPrintFromAddressBook(printManager);

                                                                                printManager.CanPrintFromAddressBook = b;
                                                                                // Follows availability both ways: the first address
                                                                                // switches printing to the address book, and
                                                                                // emptying the list switches it back to the
                                                                                // workspace label through
                                                                                // IsPrintFromAddressBookChanged.
                                                                                printManager.IsPrintFromAddressBook = b;

                                                                                UpdateTotalPrintCopies(printManager);
                                                                              }
                                                                            });

      var newPrinterTypes =
        e.NewValue as System.ComponentModel.INotifyPropertyChanged;

      if (newPrinterTypes != null)
      {
        // Attaches to the new list before the old handler is detached. The stored handler is
        // replaced even when the new value cannot raise notifications.
        newPrinterTypes.PropertyChanged += handler;
      }

      var oldPrinterTypes =
        e.OldValue as System.ComponentModel.INotifyPropertyChanged;

      if (oldPrinterTypes != null && printManager._addressesCountChangedHandler != null)
      {
        oldPrinterTypes.PropertyChanged -= printManager._addressesCountChangedHandler;
      }

      printManager._addressesCountChangedHandler = handler;

      bool canPrintFromAddressBook = GetCanPrintFromAddressBook(printManager);

      printManager.CanPrintFromAddressBook = canPrintFromAddressBook;
      printManager.IsPrintFromAddressBook = canPrintFromAddressBook;

      UpdateTotalPrintCopies(printManager);
    }

    /// <summary>
    /// Keeps the pair opposite. With e.NewValue true and IsPrintFromAddressBook also true, the
    /// address-book flag is set false. Its callback then sees IsPrintWorkspaceLabel already true,
    /// opposite to its own new false, and stops, so the mutual updates cannot loop. Setting this
    /// false sets IsPrintFromAddressBook true without consulting CanPrintFromAddressBook.
    /// </summary>
    private static void IsPrintWorkspaceLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var printManager = d as PrintManager;

      if (printManager.IsPrintFromAddressBook == (bool)e.NewValue)
      {
        printManager.IsPrintFromAddressBook = !(bool)e.NewValue;
      }

      UpdateTotalPrintCopies(d as PrintManager);
    }

    /// <summary>
    /// Mirrors IsPrintWorkspaceLabelChanged. The workspace flag is flipped before
    /// PrintSourceChanged is raised, so handlers already see both flags consistent.
    /// </summary>
    private static void IsPrintFromAddressBookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var printManager = d as PrintManager;

      if (printManager.IsPrintWorkspaceLabel == (bool)e.NewValue)
      {
        printManager.IsPrintWorkspaceLabel = !(bool)e.NewValue;
      }

      // Raised on every change, whenever at least one subscriber exists.
      var printSourceChanged = printManager._printSourceChanged;
      // Reading the field into a local first means a concurrent unsubscribe between the null test
      // and the call cannot leave a null delegate to invoke.
      if (printSourceChanged != null)
        printSourceChanged(printManager, EventArgs.Empty);

      UpdateTotalPrintCopies(d as PrintManager);
    }

    private static void OnCanPrintFromAddressBookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var printManager = d as PrintManager;

      // Like PrintSourceChanged, raised only when at least one subscriber exists.
      var canPrintChanged = printManager._canPrintFromAddressBookChanged;
      if (canPrintChanged != null)
        canPrintChanged(printManager, EventArgs.Empty);
    }

    /// <summary>
    /// For example, two widget names with zero addresses give false, and both lists non-empty give
    /// true. A null list counts the same as an empty one.
    /// </summary>
    private static bool GetCanPrintFromAddressBook(PrintManager printManager)
    {
      if (printManager.VariableWidgetNames == null || FP.Count(printManager.VariableWidgetNames) == 0)
      {
        return false;
      }

      if (printManager.Addresses == null || printManager.Addresses.Count == 0)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns early on null because callers pass d as PrintManager.
    /// </summary>
    private static void UpdateTotalPrintCopies(PrintManager printManager)
    {
      if (printManager == null)
        return;

      // For workspace printing the total is just PrintCopies, so 3 copies give 3.
      int count = printManager.PrintCopies;

      // Address-book printing multiplies PrintCopies by the labels count that
      // LabelTemplateUtils.GetLabelsCountForPasting returns for the address count. For example, 2
      // copies with a labels count of 5 give 10.
      if (printManager.IsPrintFromAddressBook)
      {
        int addressesCount = 0;

        if (printManager.Addresses != null)
        {
          addressesCount = printManager.Addresses.Count;
        }
        else
        {
          Trace.TraceWarning("PrintManager.UpdateTotalPrintCopies(): Addresses == null");
        }

        // Stays 0 when VariableWidgetNames is null, which makes the total 0. The traces only log
        // these states and do not stop the computation.
        int labelsCount = 0;

        if (printManager.VariableWidgetNames != null)
        {
          if (FP.Count(printManager.VariableWidgetNames) == 0)
          {
            Trace.TraceWarning("PrintManager.UpdateTotalPrintCopies(): VariableWidgetNames.Count == 0");
          }

          labelsCount = LabelTemplateUtils.GetLabelsCountForPasting(printManager.VariableWidgetNames, addressesCount);
        }
        else
        {
          Trace.TraceWarning("PrintManager.UpdateTotalPrintCopies(): VariableWidgetNames == null");
        }

        count = printManager.PrintCopies * labelsCount;
      }

      // Writes only on a real change, so TotalPrintCopies is not set again to an equal value.
      if (count != printManager.TotalPrintCopies)
      {
        printManager.TotalPrintCopies = count;
      }
    }

    #endregion
  }
}
