/*
 * Extends the WPF DataGrid to edit a table from a DataView as plain text columns, with each grid
 * column rebuilt from the table's DataColumns whenever ItemsSource changes. Lazily created
 * DelegateCommands let templates add and remove rows and columns, run an attached layout command,
 * and react to mouse-over and mouse-out on cells, row headers and column headers. Those handlers
 * set attached DataGridProperties flags that the styles use to draw highlights, along with hover
 * indices and a column name. Setting that name drives a static callback that marks or clears one
 * label-editor cell. Keyboard handlers added on Loaded, together with edit-start and edit-end
 * events, handle Tab, Enter, arrow keys and Escape through the flags _isCurrentCellEdited and
 * _isManualEditCommit. Several static fields are shared by every instance: the TextBox that
 * receives symbol text, the marked label-editor cell, and the highlight-suppression flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Data;
using System.Data;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.Helpers;
using System.ComponentModel;
using DYMO.WPFCommon.HelperClasses;
using System.Reflection;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Interactivity;

namespace DYMO.WPFCommon.Controls
{
  /// <summary>
  /// The add, remove and row commands cast ItemsSource to DataView and work on its Table, so those
  /// commands expect a DataView-backed source. Columns are always DataGridTextColumn instances
  /// bound by column name.
  /// </summary>
  public class RhinoDataGrid : DataGrid
  {
    #region Private fields

    /// <summary>
    /// Becomes the grid's ContextMenu in OnPropertyChanged whenever IsReadOnly changes to false,
    /// and is replaced by null when it becomes true.
    /// </summary>
    private ContextMenu _columnMenu;
    /// <summary>
    /// While true, RhinoDataGrid_CellEditEnding skips its forced row commit. The handler sets it
    /// around its own CommitEdit call so the nested CellEditEnding does not commit again. Escape or
    /// Ctrl+Enter in a cell TextBox also sets it, so the default edit ending runs without the
    /// forced commit.
    /// </summary>
    private bool _isManualEditCommit;
    /// <summary>
    /// Always set together with _isManualEditCommit. TextGotFocusHandler clears both only when both
    /// are true.
    /// </summary>
    private bool _isEscapePressed;
    /// <summary>
    /// True from PreparingCellForEdit until the edit ends. While it is true, AddColumn, AddRow and
    /// a focus move out of the grid commit the row first.
    /// </summary>
    private bool _isCurrentCellEdited;
    /// <summary>
    /// Display index of the column header or cell last hovered. It is -1 until the first hover, and
    /// RemoveSelectedColumn and the column-header button commands read it.
    /// </summary>
    private int _selectedColumnIndex = -1;
    /// <summary>
    /// Row index of the row header last hovered. RowHeaderButtonOver and RowHeaderButtonOut read
    /// it, so they act on the row whose header set it.
    /// </summary>
    private int _selectedRowIndex = -1;

    /// <summary>
    /// Starts true so RhinoDataGrid_LayoutUpdated does nothing. OnItemsSourceChanged clears it when
    /// CanUserAddColumns is set, and the next layout pass applies read-only styles once and sets it
    /// back to true.
    /// </summary>
    private bool _ignoreHeaderEvents = true;

    /// <summary>
    /// Created once in RhinoDataGrid_Loaded. When IsSerializationApplied becomes true it fires once
    /// after three seconds, and timer_Tick stops it.
    /// </summary>
    private System.Windows.Threading.DispatcherTimer _timer;

    /// <summary>
    /// Each command field starts null and is filled on the first read of its property, so every
    /// binding to a command gets the same instance for the life of the grid.
    /// </summary>
    private DelegateCommand _addColumnCommand;
    private DelegateCommand _removeSelectedColumnCommand;
    private DelegateCommand _removeSelectedRowCommand;
    private DelegateCommand _addRowCommand;
    private DelegateCommand _rowHeaderButtonMOver;
    private DelegateCommand _rowHeaderButtonMOut;
    private DelegateCommand _colHeaderButtonMOver;
    private DelegateCommand _colHeaderButtonMOut;
    private DelegateCommand _executeChangeLayoutCommand;
    private DelegateCommand _scrollBarMouseOverCommand;
    private DelegateCommand<object> _columnHeaderMouseOverCommand;
    private DelegateCommand<object> _columnHeaderMouseOutCommand;
    private DelegateCommand<object> _rowHeaderMouseOverCommand;
    private DelegateCommand<object> _rowHeaderMouseOutCommand;
    private DelegateCommand<object> _dataGridCellMouseOverCommand;
    private DelegateCommand<object> _dataGridCellMouseOutCommand;
    private DelegateCommand<object> _dataGridCellMouseLeftButtonPressedCommand;
    private DelegateCommand<object> _rowHeaderButtonPressedCommand;
    private DelegateCommand<object> _sizeChangedSCPCommand;

    /// <summary>
    /// cell 內容提示所用的字型
    /// </summary>
    public FontFamily _dymoFont = new FontFamily(new Uri("pack://application:,,,/DYMO.FontLibrary;Component/"), "./#Dymo Swiss");

    /// <summary>
    /// 製作 EConnect symbol Texttype 屬性
    /// 增加一個DP 來set get SelectedSymbolItem
    /// </summary>
    private static TextBox _eTextSymbol = null;

    /// <summary>
    /// 夾層名稱標示中的行
    /// </summary>
    private static int _selectedLabelEditorRowIndex = -1;

    /// <summary>
    /// 夾層名稱標示中的夾層
    /// </summary>
    private static int _selectedLabelEditorColumnIndex = -1;

    /// <summary>
    /// Static, so it is shared by all grids. Hover and edit handlers set it to true just before
    /// writing LabelEditorSelectedColumnName, which sends OnColumnValueChanged to its clear branch
    /// instead of marking a cell. The mouse-out handlers reset it to false.
    /// </summary>
    private static bool _ignoreHighlights = false;

    #region DataGrid Properties

    #region Private Styles

    // 第二版視覺規格
    private Style _dymoDataGridTextBoxStyle;

    // 非使用中的 column header 與 datagrid cell 的背景
    private Brush _activeItemBrush;
    /// <summary>
    /// Each cached resource field starts null and is filled by its property below the first time
    /// that property is read.
    /// </summary>
    private Brush _activeItemToBackgroundBrush;

    // 使用中的 column header 與 datagrid cell 的邊緣上下框線
    private Brush _activeItemShadowBrush;

    // 在非使用伊使中的 datagrid cell 的背景還有邊緣上下線
    private Brush _contentOutofFocusBrush;

    // cell 內容右鍵功能表
    private ContextMenu _cellContextMenu;

    //第二版視覺規格的新 style
    private Style _rowHeaderNoCloseButton;
    private Style _lastColumnHeader;
    private Style _lastDataGridCell;
    private Style _columnHeaderNoCloseButton;
    private Style _dataGridCellWithNoTextBox;

    /// <summary>
    /// FindResource searches this element, its ancestors and then the application resources, and
    /// throws if the key is missing. The result is stored so the lookup runs once per grid
    /// instance. The other style, brush and menu properties below follow the same pattern.
    /// </summary>
    private Style DymoDataGridTextBoxStyle
    {
      get
      {
        if (_dymoDataGridTextBoxStyle == null)
        {
          _dymoDataGridTextBoxStyle = (Style)FindResource("DymoDataGridTextBoxStyle");
        }
        return _dymoDataGridTextBoxStyle;
      }
    }

    private Brush ActiveItemBrush
    {
      get
      {
        if (_activeItemBrush == null)
        {
          _activeItemBrush = (Brush)FindResource("ActiveItemBrush");
        }
        return _activeItemBrush;
      }
    }

    private Brush ActiveItemToBackgroundBrush
    {
      get
      {
        if (_activeItemToBackgroundBrush == null)
        {
          _activeItemToBackgroundBrush = (Brush)FindResource("ActiveItemToBackgroundBrush");
        }
        return _activeItemToBackgroundBrush;
      }
    }

    private Brush ActiveItemShadowBrush
    {
      get
      {
        if (_activeItemShadowBrush == null)
        {
          _activeItemShadowBrush = (Brush)FindResource("ActiveItemShadowBrush");
        }
        return _activeItemShadowBrush;
      }
    }

    private Brush ContentOutofFocusBrush
    {
      get
      {
        if (_contentOutofFocusBrush == null)
        {
          _contentOutofFocusBrush = (Brush)FindResource("ContentOutofFocusBrush");
        }
        return _contentOutofFocusBrush;
      }
    }

    /// <summary>
    /// The same menu instance is attached to whichever cell TextBox was right-clicked last, in
    /// RhinoDataGrid_PreviewMouseRightButtonDown.
    /// </summary>
    private ContextMenu CellContextMenu
    {
      get
      {
        if (_cellContextMenu == null)
        {
          _cellContextMenu = (ContextMenu)FindResource("cellContextMenu");
        }
        return _cellContextMenu;
      }
    }

    private Style RowHeaderNoCloseButton
    {
      get
      {
        if (_rowHeaderNoCloseButton == null)
        {
          _rowHeaderNoCloseButton = (Style)FindResource("RowHeaderNoCloseButton");
        }
        return _rowHeaderNoCloseButton;
      }
    }

    private Style LastColumnHeader
    {
      get
      {
        if (_lastColumnHeader == null)
        {
          _lastColumnHeader = (Style)FindResource("LastColumnHeader");
        }
        return _lastColumnHeader;
      }
    }

    private Style LastDataGridCell
    {
      get
      {
        if (_lastDataGridCell == null)
        {
          // Resource keys are matched exactly, so the key string here, and not the property name,
          // must match the dictionary entry.
          _lastDataGridCell = (Style)FindResource("LastDatagridCell");
        }
        return _lastDataGridCell;
      }
    }

    private Style ColumnHeaderNoCloseButton
    {
      get
      {
        if (_columnHeaderNoCloseButton == null)
        {
          _columnHeaderNoCloseButton = (Style)FindResource("ColumnHeaderNoCloseButton");
        }
        return _columnHeaderNoCloseButton;
      }
    }

    private Style DataGridCellWithNoTextBox
    {
      get
      {
        if (_dataGridCellWithNoTextBox == null)
        {
          // As with LastDataGridCell, the dictionary must hold this exact key spelling.
          _dataGridCellWithNoTextBox = (Style)FindResource("DatagridCellWithNoTextbox");
        }
        return _dataGridCellWithNoTextBox;
      }
    }

    #endregion
    #endregion

    #endregion

    #region Events

    /// <summary>
    /// 夾層集合即將改變時發生
    /// </summary>
    public event CollectionChangeEventHandler ColumnCollectionChanging;

    #endregion

    #region Attached Dependency properties

    /// <summary>
    /// 改變夾層的 ICommand 物件
    /// </summary>
    public static readonly DependencyProperty ChangeLayoutCommandProperty =
        DependencyProperty.RegisterAttached("ChangeLayoutCommand", typeof(ICommand), typeof(RhinoDataGrid),
            new FrameworkPropertyMetadata(
                null, new PropertyChangedCallback(OnChangeLayoutCommandChanged)));
    #endregion

    #region Helper Attached Property WrapperMethods

    /// <summary>
    /// 取得設定的夾層改變動作
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static ICommand GetChangeLayoutCommand(DependencyObject obj)
    {
      // Read by both OnExecuteChangeLayout and CanExecuteChangeLayout on this grid, so setting it
      // on the grid wires the layout command.
      return (ICommand)obj.GetValue(ChangeLayoutCommandProperty);
    }

    /// <summary>
    /// 設定夾層改變動作
    /// </summary>
    /// <param name="obj"></param>
    public static void SetChangeLayoutCommand(DependencyObject obj, ICommand command)
    {
      // Stores the command as an attached value on any DependencyObject. Only the value stored on
      // the grid itself is read by this class.
      obj.SetValue(ChangeLayoutCommandProperty, command);
    }

    /// <summary>
    /// 夾層有改變時執行
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    private static void OnChangeLayoutCommandChanged
        (DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
    }
    #endregion

    #region Dependency Properties

    /// <summary>
    /// Mouse handlers write a fixed marker string here, on a left click anywhere on the grid and on
    /// column header hover.
    /// </summary>
    public static readonly DependencyProperty EDropTypeProperty =
      DependencyProperty.Register("EDropType", typeof(string), typeof(RhinoDataGrid));
    /// <summary>
    /// Kept in step with the SelectedText of the current cell editor by textCell_SelectionChanged.
    /// </summary>
    public static readonly DependencyProperty DataGridSelectedTextProperty =
      DependencyProperty.Register("DataGridSelectedText", typeof(string), typeof(RhinoDataGrid));

    /// <summary>
    /// 說明是否開啟 Datagrid 的老師泡泡
    /// </summary>
    public static readonly DependencyProperty IsHelpBalloonOpenProperty =
      DependencyProperty.Register("IsHelpBalloonOpen", typeof(bool), typeof(RhinoDataGrid), new PropertyMetadata(false));

    /// <summary>
    /// 說明是否開啟 設定前置資料 的老師泡泡
    /// </summary>
    public static readonly DependencyProperty IsHelpBalloonOpen2Property =
      DependencyProperty.Register("IsHelpBalloonOpen2", typeof(bool), typeof(RhinoDataGrid), new PropertyMetadata(false));

    /// <summary>
    /// 製作 EConnect可允許增加夾層的DP
    /// </summary>
    public static readonly DependencyProperty CanUserAddColumnsProperty =
      DependencyProperty.Register("CanUserAddColumns", typeof(bool), typeof(RhinoDataGrid));

    /// <summary>
    /// 製作 EConnect symbol Texttype 屬性,取得夾層資訊
    /// </summary>
    public static readonly DependencyProperty SelectedSymbolItemProperty =
        DependencyProperty.Register("SelectedSymbolItem", typeof(string), typeof(RhinoDataGrid), new PropertyMetadata("Hello", new PropertyChangedCallback(OnValueChanged)));

    /// <summary>
    /// 製作 EConnect symbol Texttype 屬性
    /// 增加一個DP 來set get SelectedSymbolItem
    /// </summary>
    private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      // Cast the object
      RhinoDataGrid DataGrid = obj as RhinoDataGrid;

      // do whatever you need to do with 'datagrid';
      string Wording = DataGrid.SelectedSymbolItem;
      //因 Binding 會執行兩次所以做此判斷
      if (!string.IsNullOrEmpty(Wording))
      {
        // Inserts the new wording at the caret of the TextBox last right-clicked in any grid, then
        // moves the caret forward by exactly one position whatever the wording's length. Example:
        // text "AB" with caret 1 and wording "X" gives "AXB" with caret 2.
        int currentPos = _eTextSymbol.CaretIndex;
        _eTextSymbol.Text = _eTextSymbol.Text.Insert(_eTextSymbol.CaretIndex, Wording);
        _eTextSymbol.CaretIndex = currentPos + 1;
      }
    }

    /// <summary>
    /// 製作 EConnect可允許刪除夾層的DP
    /// </summary>
    public static readonly DependencyProperty CanUserDeleteColumnsProperty =
      DependencyProperty.Register("CanUserDeleteColumns", typeof(bool), typeof(RhinoDataGrid));

    /// <summary>
    /// When true, column-header and cell hover keep the Arrow cursor and leave the header's drag
    /// icon hidden.
    /// </summary>
    public static readonly DependencyProperty PreventAddDeleteColumnsProperty =
      DependencyProperty.Register("PreventAddDeleteColumns", typeof(bool), typeof(RhinoDataGrid), new PropertyMetadata(false));

    /// <summary>
    /// Prefix for generated column names in GetNewColumnName, and for the single column re-added
    /// after the last one is removed.
    /// </summary>
    public static readonly DependencyProperty DefaultColumnHeaderProperty =
      DependencyProperty.Register("DefaultColumnHeader", typeof(string), typeof(RhinoDataGrid));

    /// <summary>
    /// Starts as "Hello". The callback runs only when the value actually changes, so writing the
    /// same name twice marks nothing new. "" and "-1" act as clear requests.
    /// </summary>
    public static readonly DependencyProperty LabelEditorSelectedColumnNameProperty =
      DependencyProperty.Register("LabelEditorSelectedColumnName", typeof(string), typeof(RhinoDataGrid), new PropertyMetadata("Hello", new PropertyChangedCallback(OnColumnValueChanged)));
    #endregion

    #region Normal Properties for Binding

    #region DataGridSelectedText

    /// <summary>
    /// 記錄編輯中的文字
    /// </summary>
    public string DataGridSelectedText
    {
      get { return (string)GetValue(DataGridSelectedTextProperty); }
      set { SetValue(DataGridSelectedTextProperty, value); }
    }
    #endregion

    #region EdropType

    /// <summary>
    /// Edrop  Type, 供 drag column 用，表明此夾層為 Datagrid
    /// </summary>
    /// <value>如果是夾層，此 etorpType = Datagrid</value>
    public string EDropType
    {
      get { return (string)GetValue(EDropTypeProperty); }
      set { SetValue(EDropTypeProperty, value); }
    }

    #endregion

    #region IsHelpBalloonOpen

    /// <summary>
    /// 說明是否開啟 Datagrid 的老師泡泡
    /// </summary>
    public bool IsHelpBalloonOpen
    {
      get
      {
        return (bool)GetValue(IsHelpBalloonOpenProperty);
      }
      set
      {
        SetValue(IsHelpBalloonOpenProperty, value);
      }
    }

    /// <summary>
    /// 說明是否開啟 設定前置資料 的老師泡泡
    /// </summary>
    public bool IsHelpBalloonOpen2
    {
      get
      {
        return (bool)GetValue(IsHelpBalloonOpen2Property);
      }
      set
      {
        SetValue(IsHelpBalloonOpen2Property, value);
      }
    }
    #endregion

    #region CanUserAddColumns

    /// <summary>
    /// 取得或設定「新增夾層」的屬性
    /// </summary>
    public bool CanUserAddColumns
    {
      get
      {
        return (bool)GetValue(CanUserAddColumnsProperty);
      }
      set
      {
        SetValue(CanUserAddColumnsProperty, value);
      }
    }
    #endregion

    #region SelectedSymbolItem

    /// <summary>
    /// 取得夾層資訊
    /// </summary>
    public string SelectedSymbolItem
    {
      get { return (string)GetValue(SelectedSymbolItemProperty); }
      set { SetValue(SelectedSymbolItemProperty, value); }
    }

    #endregion

    #region CanUserDeleteColumns
    /// <summary>
    /// 取得或設定「刪除夾層」的屬性
    /// </summary>
    public bool CanUserDeleteColumns
    {
      get
      {
        return (bool)GetValue(CanUserDeleteColumnsProperty);
      }
      set
      {
        SetValue(CanUserDeleteColumnsProperty, value);
      }
    }
    #endregion

    #region PreventAddDeleteColumns
    /// <summary>
    /// 指定標記欄位的 Control 實體於 PPE 設定時能否被增加與刪除
    /// </summary>
    public bool PreventAddDeleteColumns
    {
      get
      {
        return (bool)GetValue(PreventAddDeleteColumnsProperty);
      }
      set
      {
        SetValue(PreventAddDeleteColumnsProperty, value);
      }
    }
    #endregion

    #region DefaultColumnHeader
    /// <summary>
    /// 取得或設定「夾層顯示名稱」
    /// </summary>
    public string DefaultColumnHeader
    {
      get
      {
        return GetValue(DefaultColumnHeaderProperty) as string;
      }
      set
      {
        SetValue(DefaultColumnHeaderProperty, value);
      }
    }
    #endregion

    #region LabelEditorSelectedColumnName

    /// <summary>
    /// 要顯示內容的夾層名稱
    /// </summary>
    public string LabelEditorSelectedColumnName
    {
      get { return (string)GetValue(LabelEditorSelectedColumnNameProperty); }
      set
      {
        SetValue(LabelEditorSelectedColumnNameProperty, value);
      }
    }

    /// <summary>
    /// 夾層名稱改變時，標示或取消標示對應的行與夾層
    /// </summary>
    private static void OnColumnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      // The callback reads the new name from the property, not from e.NewValue.
      RhinoDataGrid theDataGrid = obj as RhinoDataGrid;
      string strColumnName = theDataGrid.LabelEditorSelectedColumnName;

      // Marks a cell only for a real column name while highlights are not suppressed. Any other
      // case falls to the clear branch, which acts only if a cell was marked earlier.
      if (strColumnName != "" && strColumnName != "-1" && !_ignoreHighlights)
      {
        // Compares header text exactly with the name. If several headers match, the first in
        // Columns order wins.
        var p = from DataGridColumn dc in theDataGrid.Columns
                where dc.Header != null && dc.Header.ToString() == strColumnName
                select dc;

        DataGridColumn selectedCol = p.FirstOrDefault();
        if (selectedCol != null)
        {
          // The marked cell lies in the grid's currently selected row. If the helper returns no
          // cell, the method returns without changing the recorded indices.
          DataGridCell selectedCell = DataGridHelper.GetCell(theDataGrid, theDataGrid.SelectedIndex, selectedCol.DisplayIndex);
          if (selectedCell == null)
          {
            return;
          }

          // 該行的屬性設定
          DataGridRow row = DataGridHelper.GetRow(selectedCell);
          // Sets the row flag to true and turns on the row and column header flags, which the
          // styles use to draw the marked row and column.
          row.SetValue(DataGridProperties.IsDataGridRowNotSelectedProperty, true);

          DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(row);
          if (rowHeader != null)
            rowHeader.SetValue(DataGridProperties.IsMouseOverHeaderButtonProperty, true);

          // 該列的 datagridColumnHeader 屬性設定
          DataGridColumnHeader columnHeader = DataGridHelper.GetColumnHeader(theDataGrid, selectedCol.DisplayIndex);
          if (columnHeader != null)
            columnHeader.SetValue(DataGridProperties.IsMouseOverHeaderButtonProperty, true);

          // Kept in static fields so that a later clear on any grid undoes this row and header.
          _selectedLabelEditorRowIndex = theDataGrid.SelectedIndex;
          _selectedLabelEditorColumnIndex = selectedCol.DisplayIndex;
        }
      }
      else if (_selectedLabelEditorRowIndex != -1)
      {
        // 取消先前的標示
        DataGridRow row = DataGridHelper.GetRow(theDataGrid, _selectedLabelEditorRowIndex);
        // Undoes exactly what the marking branch set, using the indices recorded there, then
        // resets them to -1 so a second clear does nothing.
        row.SetValue(DataGridProperties.IsDataGridRowNotSelectedProperty, false);

        DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(row);
        if (rowHeader != null)
          rowHeader.SetValue(DataGridProperties.IsMouseOverHeaderButtonProperty, false);

        DataGridColumnHeader columnHeader = DataGridHelper.GetColumnHeader(theDataGrid, _selectedLabelEditorColumnIndex);
        if (columnHeader != null)
          columnHeader.SetValue(DataGridProperties.IsMouseOverHeaderButtonProperty, false);

        _selectedLabelEditorRowIndex = -1;
        _selectedLabelEditorColumnIndex = -1;
      }
    }
    #endregion

    #region CurrentMouseOverRowIndex

    /// <summary>
    /// 現在滑鼠選取到的行
    /// </summary>
    public int CurrentMouseOverRowIndex
    {
      // Set by cell hover, row header hover and edit start. Column header hover sets it to -1. The
      // right-click handler uses it as the fallback row.
      get { return (int)GetValue(CurrentMouseOverRowIndexProperty); }
      set { SetValue(CurrentMouseOverRowIndexProperty, value); }
    }

    /// <summary>
    /// CurrentMouseOverRowIndex 的 dependency property
    /// </summary>
    public static readonly DependencyProperty CurrentMouseOverRowIndexProperty =
    DependencyProperty.Register("CurrentMouseOverRowIndex", typeof(int), typeof(RhinoDataGrid),
    new PropertyMetadata(0));

    #endregion

    #region CurrentColumnIndex

    /// <summary>
    /// 滑鼠移動前所在行
    /// </summary>
    public int CurrentColumnIndex
    {
      // Default -1. Right-click, cell press and column header hover write a display index here,
      // scrollbar hover writes -1, and a row header button press writes 0.
      get { return (int)GetValue(CurrentColumnIndexProperty); }
      set { SetValue(CurrentColumnIndexProperty, value); }
    }

    /// <summary>
    /// CurrentColumnIndex 的 dependency property
    /// </summary>
    public static readonly DependencyProperty CurrentColumnIndexProperty =
    DependencyProperty.Register("CurrentColumnIndex", typeof(int), typeof(RhinoDataGrid),
    new PropertyMetadata(-1));

    #endregion

    #region viewPortHeight

    /// <summary>
    /// 取得viewport高度
    /// </summary>
    public double viewPortHeight
    {
      get { return (double)GetValue(viewPortHeightProperty); }
      set { SetValue(viewPortHeightProperty, value); }
    }

    /// <summary>
    /// viewPortHeight 的 dependency property
    /// </summary>
    public static readonly DependencyProperty viewPortHeightProperty =
    DependencyProperty.Register("viewPortHeight", typeof(double), typeof(RhinoDataGrid),
    new PropertyMetadata((double)0));

    #endregion
  
    #region ListOfInvalidRows
    /// <summary>
    /// Dependeny Property used to raise fake property change throughh OneWayToSource binding.
    /// This property will help the Masterpaage decide whether to accept/decline the delete rule.
    /// </summary>
    public List<DataRow> ListOfInvalidRows
    {
      get { return (List<DataRow>)GetValue(ListOfInvalidRowsProperty); }
      set { SetValue(ListOfInvalidRowsProperty, value); }
    }

    /// <summary>
    /// The DP used for the above property.
    /// </summary>
    public static readonly DependencyProperty ListOfInvalidRowsProperty =
      DependencyProperty.Register("ListOfInvalidRows", typeof(List<DataRow>), typeof(RhinoDataGrid),
      new PropertyMetadata(null, new PropertyChangedCallback(RowValidationStatusChanged)));

    /// <summary>
    /// Fake callback function.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="e"></param>
    private static void RowValidationStatusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
    }
    #endregion

    #region IsSerializationApplied

    /// <summary>
    /// 檢查工具列上的序列選取是否開啟
    /// </summary>
    public bool IsSerializationApplied
    {
      get { return (bool)GetValue(IsSerializationAppliedProperty); }
      set { SetValue(IsSerializationAppliedProperty, value); }
    }

    /// <summary>
    /// 檢查工具列上的序列選取是否開啟的DP
    /// </summary>
    public static readonly DependencyProperty IsSerializationAppliedProperty =
      DependencyProperty.Register("IsSerializationApplied", typeof(bool), typeof(RhinoDataGrid), new PropertyMetadata(false,
          new PropertyChangedCallback(OnColumnHeaderStyleChanged)));

    /// <summary>
    /// Turning the flag on marks cell (0,0) and starts the three-second timer. timer_Tick later
    /// sets the flag back to false, which runs this callback again through the else branch and
    /// clears the mark. A left click on the grid also sets it to false.
    /// </summary>
    private static void OnColumnHeaderStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      // Cast the object
      RhinoDataGrid theDataGrid = obj as RhinoDataGrid;

      // 是否show 地一排旁的 裁切說明泡泡，在第一次select和狀態改變才show
      if (theDataGrid.IsSerializationApplied)
      {
        // 顯示 裁切說明泡泡  
        DataGridCell firstCellInControl = DataGridHelper.GetCell(theDataGrid, 0, 0);
        
        //先去設定   再把 定時器打開
        if (firstCellInControl != null)
          firstCellInControl.SetValue(DataGridProperties.IsMouseOverParentColumnProperty, true);

        // The timer only exists after RhinoDataGrid_Loaded has run, so this branch relies on the
        // grid having loaded first.
        theDataGrid._timer.Interval = TimeSpan.FromSeconds(3);
        // Timer將開始
        theDataGrid._timer.Start();
      }
      else
      {
        DataGridCell firstCellInControl = DataGridHelper.GetCell(theDataGrid, 0, 0);
        
        // 再關掉不能顯現
        if (firstCellInControl != null)
          firstCellInControl.SetValue(DataGridProperties.IsMouseOverParentColumnProperty, false);
      }
    }

    /// <summary>
    /// Runs on the UI thread, because DispatcherTimer ticks through the dispatcher that created it,
    /// so dependency properties can be set here directly.
    /// </summary>
    private void timer_Tick(object sender, EventArgs e)
    {
      if (sender is DispatcherTimer)
      {
        ShowSerializeHelpBalloon = true;
        // 停監聽器
        ((DispatcherTimer)sender).Stop();
      }
      // Resetting the flag re-enters OnColumnHeaderStyleChanged, which clears the mark on the
      // first cell.
      IsSerializationApplied = false;
    }
    #endregion

    #region ShowSerializeHelpBalloon

    /// <summary>
    /// 要不要show 裁切泡泡說明，全部狀態下
    /// </summary>
    public bool ShowSerializeHelpBalloon
    {
      get { return (bool)GetValue(ShowSerializeHelpBalloonProperty); }
      set { SetValue(ShowSerializeHelpBalloonProperty, value); }
    }

    /// <summary>
    /// ShowSerializeHelpBalloon的DP
    /// </summary>
    public static readonly DependencyProperty ShowSerializeHelpBalloonProperty =
      DependencyProperty.Register("ShowSerializeHelpBalloon", typeof(bool), typeof(RhinoDataGrid), new PropertyMetadata(false));
    #endregion

    #endregion

    #region ICommands
    
    #region AddColumnCommand

    /// <summary>
    /// 增加夾層的 ICommand 物件
    /// </summary>
    public ICommand AddColumnCommand
    {
      get
      {
        if (this._addColumnCommand == null)
        {
          _addColumnCommand = new DelegateCommand(AddColumn, CanAddColumn);
        }

        return _addColumnCommand;
      }
    }

    /// <summary>
    /// 增加夾層
    /// </summary>
    private void AddColumn()
    {
      // 若正處於 editing 狀態則 先 commit 以確保資料不會遺失
      if (_isCurrentCellEdited)
      {
        // Committing before the schema change writes any pending cell text into its DataRow first.
        CommitEdit(DataGridEditingUnit.Row, true);
        _isCurrentCellEdited = false;
      }

      // The cast gives null if ItemsSource is not a DataView.
      DataView data = this.ItemsSource as DataView;
      // The name comes from GetNewColumnName, for example "Col3" when the prefix is "Col" and
      // Col1, Col2 and Col4 exist.
      DataColumn dataColumn = new DataColumn(this.GetNewColumnName(), typeof(string));
      CollectionChangeEventArgs arg = new CollectionChangeEventArgs(CollectionChangeAction.Add, dataColumn);
      // Subscribers are told before the table changes, so they still see the old column set.
      OnColumnCollectionChanging(arg);
      // Adding to Table.Columns raises its CollectionChanged event. When OnItemsSourceChanged
      // subscribed to it, Columns_CollectionChanged appends the matching grid column.
      data.Table.Columns.Add(dataColumn);
      // Scrolls to the first item and the last grid column so the new column is visible. This
      // indexes Items[0], so it expects at least one row.
      ScrollIntoView(this.Items[0], this.Columns[this.Columns.Count - 1]);
    }

    /// <summary>
    /// 通知夾層集合即將改變
    /// </summary>
    /// <param name="args"></param>
    private void OnColumnCollectionChanging(CollectionChangeEventArgs args)
    {
      // With no subscribers the event is skipped.
      if (this.ColumnCollectionChanging != null)
      {
        this.ColumnCollectionChanging(this, args);
      }
    }

    /// <summary>
    /// 在新增夾層可用的時候，最後一筆Column的header不會不見
    /// </summary>
    /// <returns></returns>
    private bool CanAddColumn()
    {
      // Both the user-add flag and editability are required.
      return (CanUserAddColumns && !IsReadOnly);
    }
    #endregion

    #region RemoveSelectedColumnCommand

    /// <summary>
    /// 刪除夾層的 ICommand 物件
    /// </summary>
    public ICommand RemoveSelectedColumnCommand
    {
      get
      {
        if (this._removeSelectedColumnCommand == null)
        {
          _removeSelectedColumnCommand = new DelegateCommand(RemoveSelectedColumn, CanRemoveColumn);
        }

        return _removeSelectedColumnCommand;
      }
    }
    
    /// <summary>
    /// 刪除夾層
    /// </summary>
    private void RemoveSelectedColumn()
    {
      // 刪選中的欄位
      DataGridColumn selectedColumn = this.Columns[_selectedColumnIndex];

      // Unlike AddColumn, the Remove notification carries the DataGridColumn and not the
      // DataColumn.
      DataView data = this.ItemsSource as DataView;
      CollectionChangeEventArgs arg = new CollectionChangeEventArgs(CollectionChangeAction.Remove, selectedColumn);
      OnColumnCollectionChanging(arg);
      // The table column is removed by header text, which equals the DataColumn name for columns
      // built here. DataColumnCollection.Remove(string) throws ArgumentException when no column
      // has that name. The removal fires CollectionChanged, and Columns_CollectionChanged then
      // drops the grid column.
      data.Table.Columns.Remove(selectedColumn.Header.ToString());

      // Keeps at least one column. The new name joins the prefix and "1" with a space, so prefix
      // "Col" gives "Col 1", while GetNewColumnName would give "Col1".
      if (this.Columns.Count == 0)
      {
        data.Table.Columns.Add(this.DefaultColumnHeader + " 1");
      }
    }

    /// <summary>
    /// 刪除夾層的動作
    /// </summary>
    /// <returns></returns>
    private bool CanRemoveColumn()
    {
      // Same as !IsReadOnly.
      return !IsReadOnly? true : false;
    }
    #endregion

    #region RemoveSelectedRowCommand

    /// <summary>
    /// 取得「刪除選取的行」
    /// 刪除行的 ICommand 物件
    /// </summary>
    public ICommand RemoveSelectedRowCommand
    {
      get
      {
        if (this._removeSelectedRowCommand == null)
        {
          _removeSelectedRowCommand = new DelegateCommand(RemoveSelectedRow, CanRemoveRow);
        }
        return _removeSelectedRowCommand;
      }
    }
    
    /// <summary>
    /// 刪除選取的行
    /// </summary>
    private void RemoveSelectedRow()
    {
      // The DataView is used only at the end, to refill an empty table.
      DataView data = this.ItemsSource as DataView;
      //進行多選
      if (this.SelectedItems.Count > 1)
      {
        // With several rows selected, the DataRows are copied first because each Delete changes
        // the view and therefore SelectedItems.
        int b = this.SelectedItems.Count;
        List<DataRow> selectRows = new List<DataRow>();
        //先記錄選取的DataRow
        for (int i = 0; i < b; i++)
        {
          selectRows.Add(((DataRowView)this.SelectedItems[i]).Row);
        }

        //根據記錄删除
        for (int i = b - 1; i >= 0; i-- )
        {
          DataRow dr = selectRows[i];
          // DataRow.Delete removes an Added row outright and marks other rows Deleted. A default
          // DataView hides Deleted rows, so they drop out of Items.
          dr.Delete();
        }
        selectRows.Clear();
        selectRows = null;
      }
      else if (this.SelectedItem is DataRowView) //進行單選
        ((DataRowView)this.SelectedItem).Row.Delete();

      // Keeps at least one row: when the view is empty after deletion, a blank row is appended.
      if (this.Items.Count == 0)
        data.Table.Rows.Add(data.Table.NewRow());
    }

    /// <summary>
    /// 刪除行的動作
    /// </summary>
    /// <returns></returns>
    private bool CanRemoveRow()
    {
      return !IsReadOnly ? true : false;
    }
    #endregion
    
    #region AddRowCommand

    /// <summary>
    /// 增加行
    /// </summary>
    public ICommand AddRowCommand
    {
      get
      {
        if (this._addRowCommand == null)
        {
          this._addRowCommand = new DelegateCommand(AddRow, CanAddRow);
        }

        return _addRowCommand;
      }
    }

    /// <summary>
    /// 增加行
    /// </summary>
    private void AddRow()
    {
      // 若正處於 editing 狀態則 先 commit 以確保資料不會遺失
      if (this._isCurrentCellEdited)
      {
        // The pending edit is committed first so its text is not lost when the new row is added.
        CommitEdit(DataGridEditingUnit.Row, true);
        _isCurrentCellEdited = false;
      }

      DataGridRow editingRow = DataGridHelper.GetRow(this, this.SelectedIndex);

      // Ends editing on every cell of the selected row so no editor stays open as the row set
      // changes.
      for (int i = 0; i < this.Columns.Count; i++)
      {
        DataGridCell selectedCell = DataGridHelper.GetCell(this, this.SelectedIndex, i);
        if (selectedCell != null)
        {
          selectedCell.IsEditing = false;
        }
      }

      DataView data = this.ItemsSource as DataView;
      // NewRow creates a row with the table's schema, and Rows.Add appends it at the end of the
      // table.
      data.Table.Rows.Add(data.Table.NewRow());
      // Scrolls to the last item and the first column, which shows the appended row when the view
      // is in table order.
      ScrollIntoView(this.Items[this.Items.Count - 1], Columns[0]);
    }

    /// <summary>
    /// 採用增加行
    /// </summary>
    /// <returns></returns>
    private bool CanAddRow()
    {
      return !IsReadOnly? true : false;
    }
    #endregion

    #region RowHeaderButtonMOver
    /// <summary>
    /// 取得「排截圖—滑鼠移動到刪除行上時」
    /// </summary> 
    public ICommand RowHeaderButtonMOver
    {
      get
      {
        if (_rowHeaderButtonMOver == null)
        {
          _rowHeaderButtonMOver = new DelegateCommand(RowHeaderButtonOver);
        }
        return _rowHeaderButtonMOver;
      }
    }

    private void RowHeaderButtonOver()
    {
      // Uses the row index recorded by the last row header hover, not the row under the pointer
      // now.
      int index = _selectedRowIndex;
      DataGridRow ROW = DataGridHelper.GetRow(this, index);
      if (ROW != null)
      {
        DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(ROW);
        if (rowHeader != null)
          rowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, true);
      }
    }
    #endregion

    #region RowHeaderButtonMOut

    /// <summary>
    /// 取得「排截圖—滑鼠離開刪除行時」
    /// </summary> 
    public ICommand RowHeaderButtonMOut
    {
      get
      {
        if (_rowHeaderButtonMOut == null)
        {
          _rowHeaderButtonMOut = new DelegateCommand(RowHeaderButtonOut);
        }
        return _rowHeaderButtonMOut;
      }
    }
    private void RowHeaderButtonOut()
    {
      int index = _selectedRowIndex;
      bool isMouseDown = false;
      DataGridRow ROW = DataGridHelper.GetRow(this, index);
      if (ROW != null)
      {
        // The flag stays on while the left button is pressed or exactly Shift or exactly Control
        // is held. Modifiers is compared for equality, so Ctrl+Shift together does not keep it. It
        // also stays on when the row is part of a multi-row selection.
        DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(ROW);

        // modify for #2399 - [系統測試][調整前置資料] 表單刪除行時，無法點選該表單其他欄位
        if (Mouse.LeftButton == MouseButtonState.Pressed
            || Keyboard.Modifiers == ModifierKeys.Shift
            || Keyboard.Modifiers == ModifierKeys.Control)
        {
          isMouseDown = true;
        }
        else
        {
          // Takes the DataRowView at the same index in the table's DefaultView and checks whether
          // SelectedItems holds it.
          if (this.SelectedItems.Count > 1 && this.SelectedItems.Contains(((DataView)this.ItemsSource).Table.DefaultView[index]))
          {
            isMouseDown = true;
          }
          else
          {
            isMouseDown = false;
          }
        }

        // The header flag is cleared only when none of the keep conditions hold.
        if (rowHeader != null && !isMouseDown)
          rowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, false);
      }
    }
    #endregion

    #region ColHeaderButtonMOver
    /// <summary>
    /// 取得「排截圖—滑鼠移動到刪除行時」
    /// </summary> 
    public ICommand ColHeaderButtonMOver
    {
      get
      {
        if (_colHeaderButtonMOver == null)
        {
          _colHeaderButtonMOver = new DelegateCommand(ColHeaderButtonOver);
        }
        return _colHeaderButtonMOver;
      }
    }

    /// <summary>
    /// Uses the column index set by the last column header or cell hover.
    /// </summary>
    private void ColHeaderButtonOver()
    {
      int index = _selectedColumnIndex;
      DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, index);
      if (ColumnHeader != null)
        ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, true);
    }
    #endregion

    #region ColHeaderButtonMOut

    /// <summary>
    /// 取得「排截圖—滑鼠離開刪除行時」
    /// </summary> 
    public ICommand ColHeaderButtonMOut
    {
      get
      {
        if (_colHeaderButtonMOut == null)
        {
          _colHeaderButtonMOut = new DelegateCommand(ColHeaderButtonOut);
        }
        return _colHeaderButtonMOut;
      }
    }
    /// <summary>
    /// Clears the flag set by ColHeaderButtonOver on the same recorded column.
    /// </summary>
    private void ColHeaderButtonOut()
    {
      int index = _selectedColumnIndex;
      DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, index);
      if (ColumnHeader != null)
        ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, false);
    }
    #endregion

    #region ExecuteChangeLayoutCommand

    /// <summary>
    /// 夾層的 ICommand 物件
    /// </summary>
    public ICommand ExecuteChangeLayoutCommand
    {
      get
      {
        if (this._executeChangeLayoutCommand == null)
        {
          _executeChangeLayoutCommand = new DelegateCommand(OnExecuteChangeLayout, CanExecuteChangeLayout);
        }
        return _executeChangeLayoutCommand;
      }
    }

    /// <summary>
    /// 改變夾層
    /// </summary>
    private void OnExecuteChangeLayout()
    {
      ICommand changeLayoutCommand = GetChangeLayoutCommand(this);

      if (changeLayoutCommand != null)
      {
        // Commits the current row before the external command runs, so that command sees the
        // edited data in the table.
        CommitEdit(DataGridEditingUnit.Row, true);
        changeLayoutCommand.Execute(null);
      }
    }

    /// <summary>
    /// 夾層有改變時執行
    /// </summary>
    /// <returns></returns>
    private bool CanExecuteChangeLayout()
    {
      // Returns false when no layout command is attached. Otherwise it passes through that
      // command's CanExecute(null).
      bool result = false;
      ICommand changeLayoutCommand = GetChangeLayoutCommand(this);

      if (changeLayoutCommand != null)
      {
        result = changeLayoutCommand.CanExecute(null);
      }
      return result;
    }
    #endregion

    #endregion

    #region Initialize

    /// <summary>
    /// DataGrid 非原型個創建函式
    /// </summary>
    public RhinoDataGrid()
    {
      // Columns are generated automatically only in the designer. At run time OnItemsSourceChanged
      // builds them from the DataView.
      AutoGenerateColumns = DesignerProperties.GetIsInDesignMode(new DependencyObject());
      // These handlers are attached directly. The focus and key handlers that need routed
      // registration are added in RhinoDataGrid_Loaded.
      this.CellEditEnding += new EventHandler<DataGridCellEditEndingEventArgs>(RhinoDataGrid_CellEditEnding);
      this.LoadingRow += new EventHandler<DataGridRowEventArgs>(RhinoDataGrid_LoadingRow);
      this.LayoutUpdated += new EventHandler(RhinoDataGrid_LayoutUpdated);
      this.PreviewMouseRightButtonDown += new MouseButtonEventHandler(RhinoDataGrid_PreviewMouseRightButtonDown);
      this.PreparingCellForEdit += new EventHandler<DataGridPreparingCellForEditEventArgs>(RhinoDataGrid_PreparingCellForEdit);
      this.MouseLeftButtonDown += new MouseButtonEventHandler(RhinoDataGrid_MouseLeftButtonDown);
      this.Loaded += new RoutedEventHandler(RhinoDataGrid_Loaded);
      this.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(RhinoDataGrid_PreviewLostKeyboardFocus);
      this.SelectionChanged += new SelectionChangedEventHandler(RhinoDataGrid_SelectionChanged);
    }

    /// <summary>
    /// 選取監聽器
    /// </summary>
    private void RhinoDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Rows that left the selection and are still in Items lose their row header flag.
      for (int i = 0; i < e.RemovedItems.Count; i++)
      {
        if (this.Items.Contains(e.RemovedItems[i]))
        {
          DataGridRow ROW = DataGridHelper.GetRow(this, this.Items.IndexOf(e.RemovedItems[i]));
          DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(ROW);
          if (rowHeader != null)
            rowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, false);
        }
      }
      // Newly selected rows get the flag, but only when the first added item is still in Items.
      if (e.AddedItems.Count > 0 && this.Items.Contains(e.AddedItems[0]))
      {
        for (int i = 0; i < e.AddedItems.Count; i++)
        {
          DataGridRow ROW = DataGridHelper.GetRow(this, this.Items.IndexOf(e.AddedItems[i]));
          DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(ROW);
          if (rowHeader != null)
            rowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, true);
        }
      }
    }

    /// <summary>
    /// 失去鍵盤焦點監聽
    /// </summary>
    private void RhinoDataGrid_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      // 暫時儲存鍵盤新的焦點按紐是不是RhinoDataGrid
      // BUG#3418;[修改] 設定 排截圖裡【夾層顯示名稱】 的部分，天地線要保持紅色
      // 原先如果點擊【夾層顯示名稱】 的部分輸入框 會讓RhinoDataGrid 裡 cell失焦
      object varible = DYMO.WPFCommon.HelperClasses.VisualTreeHelpers
        .FindVisualParent<RhinoDataGrid>((DependencyObject)e.NewFocus);

      // 負責資料整理區
      bool IsSelectAll = false;
      // Classifies the new focus target by button name so toolbar buttons do not end the cell
      // edit.
      bool IsSerialze = false;
      bool IsOtherButtom = false;

      #region 判斷按鈕功能階段
      /*
       * 
       * （1）如果換到 RhinoDataGrid 外，則關閉 Edit box(  因為只有IsCurrentCellEdited為 true 才會出現隱藏TextBox,所以 包try catch)
       * （2）如果換到 ContextMenu，則不關閉Edit box
       * （3）如果換到 BreakMenu，則不關閉Edit box
       * （4）裁切的檢驗
       * （5）排截圖內容框出現問題，要關閉框
       * 
       */
      // （1）isCurrentCellEdited 是判斷 Edit狀態 true 為進入編輯動作
      Button newButton = e.NewFocus as Button;
      // Only a Button receiving focus is classified, and unknown names leave every flag false.
      if (newButton != null)
      {
        string name = newButton.Name;
        if (name == "selectAllButton")
          IsSelectAll = true;
        else if (name == "SerializeButton")
          IsSerialze = true;
        else if (name == "CopyButton" || name == "CutButton" || name == "PasteButton" || name == "ClearButton")
          IsOtherButtom = true;
      }

      // varible is null when the new focus is not inside any RhinoDataGrid. The select-all button
      // is treated the same as leaving the grid.
      if (varible == null || IsSelectAll)
      {
        // The row is committed only when focus goes to something other than a context menu, the
        // formatting bar, the serialize or clipboard buttons, or a menu item, and only while a
        // cell is being edited.
        if (!(e.NewFocus is ContextMenu) && !(e.NewFocus is BreakerPoleFormattingBar) && !IsSerialze && !IsOtherButtom)
        {
          //  再來檢查是否進入前置資料的右鍵
          if (!(e.NewFocus is MenuItem))
            if (_isCurrentCellEdited)
            {
              CommitEdit(DataGridEditingUnit.Row, true);
              _isCurrentCellEdited = false; // 關閉動作進行
            }
        }
      }

      #endregion

      #region 各功能按鈕
      // （2）如果換到 其他的contextmenu，則關掉 Enter 的 DataGrid框設定
      if (e.NewFocus is GridSplitter)
      {
        // "-1" sends OnColumnValueChanged to its clear branch, which removes the label-editor
        // mark.
        LabelEditorSelectedColumnName = "-1";
      }

      // （3）當通過contextmenu的點選，應該要有編輯，將值變入某個 cell 的 text 欄位
      // （4）如果是前置資料的換中間到裡table
      TextBox text = e.OldFocus as TextBox;
      // When focus goes from a cell editor back to a cell inside a grid during an edit, the header
      // flags of the editor's row and column are turned off.
      if (varible != null && text != null && e.NewFocus is DataGridCell
        && _isCurrentCellEdited)
      {
        // Finds the cell that owned the editor TextBox and from it the row and column whose header
        // flags are cleared.
        DataGridCell originalOwningCell = DataGridHelper.FindVisualParent<DataGridCell>(text);
        DataGridRow containOriginalOwningCellRow = DataGridHelper.GetRow(originalOwningCell);
        DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(containOriginalOwningCellRow);
        if (rowHeader != null)
          rowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, false);

        DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, originalOwningCell.Column.DisplayIndex);
        if (ColumnHeader != null)
          ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, false);
      }
      #endregion
    }


    /// <summary>
    /// 載入時註冊計時器與按鍵、焦點監聽
    /// </summary>
    private void RhinoDataGrid_Loaded(object sender, RoutedEventArgs e)
    {
      // Loaded can fire more than once, for example when the grid is moved in the tree. The timer
      // check keeps the handlers from being added twice.
      if (_timer != null)
        return;
      // 給 DataGrid show SerializeHelpBalloon 說明顯示時間監聽器
      _timer = new DispatcherTimer();
      // The tick handler is attached once here. OnColumnHeaderStyleChanged only sets the interval
      // and starts the timer.
      _timer.Tick += new EventHandler(timer_Tick);

      RoutedEventHandler selectedFocus = new RoutedEventHandler(this.CellGotFocusHandler);
      // AddHandler accepts a RoutedEventHandler for any routed event. Because of that, these
      // handlers read keys from the static Keyboard class rather than from typed event arguments.
      this.AddHandler(DataGrid.GotKeyboardFocusEvent, selectedFocus);

      // tab機制
      RoutedEventHandler gotKeyboard = new RoutedEventHandler(this.TextGotFocusHandler);
      // Both focus handlers run for the same bubbling GotKeyboardFocus event, in the order they
      // are added here.
      this.AddHandler(DataGrid.GotKeyboardFocusEvent, gotKeyboard);

      //DataGrid 按鍵監聽
      RoutedEventHandler handleGridKeyDownEvent = new RoutedEventHandler(this.HandleGridKeyDownEvent);
      // Both key handlers use PreviewKeyDown. Once the grid handler sets Handled, the TextBox
      // handler added after it is skipped for that key.
      this.AddHandler(DataGrid.PreviewKeyDownEvent, handleGridKeyDownEvent);

      // 內容按鍵監聽
      RoutedEventHandler handleTextBoxKeyDownEvent = new RoutedEventHandler(this.HandleTextBoxKeyDownEvent);
      this.AddHandler(DataGrid.PreviewKeyDownEvent, handleTextBoxKeyDownEvent);
    }

    /// <summary>
    /// 對單一 Cell 處理動作
    /// </summary>
    private void CellGotFocusHandler(object sender, RoutedEventArgs args)
    {
      // 只處理 Bubble 事件
      if (args.RoutedEvent.RoutingStrategy == RoutingStrategy.Bubble)
      {
        // 在有 focus 的情況，一律引導至該 Cell 的 TextBox
        FrameworkElement org = args.OriginalSource as FrameworkElement;

        // The second test repeats the first, so Tab alone and Shift+Tab both enter this branch.
        if (Keyboard.IsKeyDown(Key.Tab) || (Keyboard.IsKeyDown(Key.Tab) && Keyboard.Modifiers == ModifierKeys.Shift))
        {
          // 如果事件源自於 DataGridCell， 則直接進入 edit 狀態
          if (org != null)
          {
            DataGridCell cellInControl = org as DataGridCell;
            if (cellInControl != null)
            {
              // Only a cell that is neither editing nor read-only is focused and opened for edit.
              if (cellInControl != null && !cellInControl.IsEditing && !cellInControl.IsReadOnly)
              {
                if (!cellInControl.IsFocused)
                {
                  cellInControl.Focus();
                }
                DataGridRow selectedRow = DataGridHelper.FindVisualParent<DataGridRow>(cellInControl);
                // The row's position in the view is used as the item index, so deleted or
                // sorted rows do not shift it.
                int k = Items.IndexOf(selectedRow.Item);
                // The cell info is built from the row's item and the cell's column. Setting it as
                // CurrentCell before BeginEdit makes the edit open on the cell that was tabbed
                // into.
                DataGridCellInfo newDataGridCell = new DataGridCellInfo(Items[k], cellInControl.Column);
                CurrentCell = newDataGridCell;
                BeginEdit();
              }
            }
          }
        }
        else if ((Keyboard.Modifiers == ModifierKeys.Control && Keyboard.IsKeyDown(Key.Return))
          || Keyboard.IsKeyDown(Key.Escape))
        {
          // 如果事件源自於 DataGridCell， 則直接進入 edit 狀態
          if (org != null)
          {
            DataGridCell cellInControl = org as DataGridCell;
            if (cellInControl != null)
            {
              if (cellInControl != null && !cellInControl.IsEditing && !cellInControl.IsReadOnly)
              {
                if (!cellInControl.IsFocused)
                {
                  cellInControl.Focus();
                }
                DataGridRow selectedRow = DataGridHelper.FindVisualParent<DataGridRow>(cellInControl);
                int k = Items.IndexOf(selectedRow.Item);
                DataGridCellInfo newDataGridCell = new DataGridCellInfo(Items[k], cellInControl.Column);
                // 搶到頭部然後 進去編輯邊框
                cellInControl.Focus();
                // For Ctrl+Enter or Escape, the cell is not edited. It becomes its own focus scope
                // with itself as the focused element and gets a 7-unit border.
                FocusManager.SetIsFocusScope(cellInControl, true);
                FocusManager.SetFocusedElement(cellInControl, cellInControl);
                cellInControl.BorderThickness = new Thickness(7);
              }
            }
          }
        }

        // 方向鍵移動時，更新前後 cell 所在行與夾層的狀態
        if (Keyboard.IsKeyDown(Key.Up) || Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Right) || Keyboard.IsKeyDown(Key.Left))
        {
          // Arrow keys move the row and header highlight from the cell that lost focus to the one
          // that gained it.
          FrameworkElement source = args.OriginalSource as FrameworkElement;
          if (source != null)
          {
            DataGridCell focusedCell = source as DataGridCell;
            // The cast is valid because GotKeyboardFocus carries KeyboardFocusChangedEventArgs.
            if (focusedCell != null && ((KeyboardFocusChangedEventArgs)args).OldFocus is DataGridCell)
            {
              KeyboardFocusChangedEventArgs focusArgs = (KeyboardFocusChangedEventArgs)args;

              // 原先的 cell
              DataGridCell oldCell = focusArgs.OldFocus as DataGridCell;
              DataGridRow oldRow = DataGridHelper.GetRow(oldCell);
              if (oldRow != null)
              {
                // The old row keeps its row flag set to true. Only its header and column header
                // flags are turned off.
                oldRow.SetValue(DataGridProperties.IsDataGridRowNotSelectedProperty, true);
                DataGridRowHeader oldRowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(oldRow);
                if (oldRowHeader != null)
                  oldRowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, false);
              }

              DataGridColumnHeader oldColumnHeader = DataGridHelper.GetColumnHeader(this, oldCell.Column.DisplayIndex);
              if (oldColumnHeader != null)
                oldColumnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, false);

              // 新的 cell
              DataGridCell newCell = focusArgs.NewFocus as DataGridCell;
              DataGridRow newRow = DataGridHelper.GetRow(newCell);
              if (newRow != null)
              {
                // The new row gets the same flag, and its row and column headers are turned on.
                newRow.SetValue(DataGridProperties.IsDataGridRowNotSelectedProperty, true);
                DataGridRowHeader newRowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(newRow);
                if (newRowHeader != null)
                  newRowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, true);
              }

              DataGridColumnHeader newColumnHeader = DataGridHelper.GetColumnHeader(this, newCell.Column.DisplayIndex);
              if (newColumnHeader != null)
                newColumnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, true);
            }
          }
        }
      }
    }

    /// <summary>
    /// 對單一 Cell 的 content 處理動作
    /// </summary>
    private void TextGotFocusHandler(object sender, RoutedEventArgs args)
    {
      // 只處理 Bubble 事件
      if (args.RoutedEvent.RoutingStrategy == RoutingStrategy.Bubble)
      {
        // 確保罕見的文字動作
        if (this._isManualEditCommit && _isEscapePressed)
        {
          // The next bubbling keyboard focus change after Escape or Ctrl+Enter clears both flags,
          // so the following CellEditEnding commits again.
          this._isManualEditCommit = false;
          _isEscapePressed = false;
        }
      }
    }

    /// <summary>
    /// DataGrid 按鍵監聽
    /// </summary>
    private void HandleGridKeyDownEvent(object sender, RoutedEventArgs args)
    {
      // Ctrl+V inside a cell editor turns off that column's header flag.
      if (Keyboard.IsKeyDown(Key.V) && Keyboard.Modifiers == ModifierKeys.Control)
      {
        FrameworkElement org = args.OriginalSource as FrameworkElement;
        if (org != null)
        {
          TextBox textCell = org as TextBox;
          if (textCell != null)
          {
            DataGridCell selectedCell = DataGridHelper.FindVisualParent<DataGridCell>(textCell);
            if (selectedCell != null)
            {
              DataGridColumnHeader columnHeader = DataGridHelper.GetColumnHeader(this, selectedCell.Column.DisplayIndex);
              if (columnHeader != null)
                columnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, false);
            }
          }
        }
      }
      else if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.IsKeyDown(Key.Return))
      {
        FrameworkElement org = args.OriginalSource as FrameworkElement;
        if (org != null)
        {
          TextBox textCell = org as TextBox;
          if (textCell != null)
          {
            // Plain Enter inside a cell editor inserts a line break instead of committing.
            _isManualEditCommit = false;
            int iCurrentIndex = textCell.CaretIndex;
            int iTextLength = textCell.Text.Length;
            // Example: text "AB" with caret 1 becomes "A\r\nB", and the caret moves to 3, just
            // past the break. When the caret was at the end, it moves to the new end.
            textCell.Text = textCell.Text.Insert(iCurrentIndex, "\r\n");
            if (iCurrentIndex < iTextLength)
              textCell.SelectionStart = iCurrentIndex + 2;
            else
              textCell.SelectionStart = textCell.Text.Length;
            // Handled stops the DataGrid from treating Enter as commit-and-move-down.
            args.Handled = true;
          }
          else
          {
            // Plain Enter on a cell that is not editing opens the current column's cell in the
            // selected row for edit.
            DataGridCellInfo there = this.CurrentCell;
            if (there.Column != null)
            {
              int selectedColumnIndex = this.CurrentCell.Column.DisplayIndex;
              DataGridRow selectedRow = DataGridHelper.GetSelectedRow(this);

              // Gets the current row id by converting from row to RowDataItem
              if (selectedRow != null)
              {
                // The row container's index is used as the row position for the cell lookup.
                Int32 rowIndex = selectedRow.GetIndex();

                DataGridCell selectedCell = DataGridHelper.GetCell(this, rowIndex, selectedColumnIndex);
                if (selectedCell == null)
                {
                  return;
                }
                DataGridCellInfo newDataGridCell = new DataGridCellInfo(selectedCell);
                CurrentCell = newDataGridCell;
                // After BeginEdit the editor TextBox exists, and its caret is put at the end of
                // the text.
                BeginEdit();
                TextBox cellEditingTextBox = DataGridHelper.FindVisualChild<TextBox>(selectedCell);
                if (cellEditingTextBox != null)
                  cellEditingTextBox.CaretIndex = cellEditingTextBox.Text.Length;
                args.Handled = true;
              }
            }
          }
        }
      }
      else if (Keyboard.IsKeyDown(Key.Delete))
      {
        // Delete on a focused cell, not in its editor, removes the selected rows when the grid is
        // editable.
        FrameworkElement selectedRowHeader = args.OriginalSource as FrameworkElement;
        if (selectedRowHeader != null && selectedRowHeader is DataGridCell && CanRemoveRow())
          RemoveSelectedRow();
      }
    }

    /// <summary>
    /// TextBox 按鍵監聽
    /// </summary>
    private void HandleTextBoxKeyDownEvent(object sender, RoutedEventArgs args)
    {
      // Arrow keys inside a cell editor jump to the neighbouring cell only when the caret is at
      // that edge of the text. Otherwise the TextBox moves the caret as usual.
      if (Keyboard.IsKeyDown(Key.Up) || Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Right) || Keyboard.IsKeyDown(Key.Left))
      {
        FrameworkElement org = args.OriginalSource as FrameworkElement;
        if (org != null)
        {
          TextBox textCell = org as TextBox;
          if (textCell != null)
          {
            DataGridCell selectedCell = DataGridHelper.FindVisualParent<DataGridCell>(textCell);
            if (selectedCell != null && selectedCell.IsEditing)
            {
              DataGridRow selectedRow = DataGridHelper.FindVisualParent<DataGridRow>(selectedCell);
              // k is the row's item index in the view and bounds the jump: Up needs k > 0 and Down
              // needs k < Items.Count - 1.
              int k = Items.IndexOf(selectedRow.Item);
              if (Keyboard.IsKeyDown(Key.Up) && k != 0)
              {
                DataGridCell selectedCellAbove = DataGridHelper.GetCell(this, k - 1, selectedCell.Column.DisplayIndex);
                DataGridCellInfo newDataGridCell = new DataGridCellInfo(selectedCellAbove);
                selectedRow = DataGridHelper.GetRow(selectedCellAbove);
                if (textCell.GetLineIndexFromCharacterIndex(textCell.CaretIndex) == 0)
                {
                  this.SelectedValue = ((DataRowView)Items[k - 1]).Row;
                  CurrentCell = newDataGridCell;
                  selectedCellAbove.Focus();
                  args.Handled = true;
                }
              }
              else if (Keyboard.IsKeyDown(Key.Down) && k < (Items.Count - 1))
              {
                DataGridCell selectedCellBelow = DataGridHelper.GetCell(this, k + 1, selectedCell.Column.DisplayIndex);
                DataGridCellInfo newDataGridCell = new DataGridCellInfo(selectedCellBelow);
                selectedRow = DataGridHelper.GetRow(selectedCellBelow);
                if (textCell.GetLineIndexFromCharacterIndex(textCell.CaretIndex) == textCell.LineCount - 1)
                {
                  this.SelectedValue = ((DataRowView)Items[k + 1]).Row;
                  CurrentCell = newDataGridCell;
                  selectedCellBelow.Focus();
                  args.Handled = true;
                }
              }
              else if (Keyboard.IsKeyDown(Key.Left) && selectedCell.Column.DisplayIndex != 0)
              {
                DataGridCell selectedCellLeft = DataGridHelper.GetCell(this, k, selectedCell.Column.DisplayIndex - 1);
                DataGridCellInfo newDataGridCell = new DataGridCellInfo(selectedCellLeft);
                selectedRow = DataGridHelper.GetRow(selectedCellLeft);
                // Left jumps only at caret 0 and only when the column is not the first one.
                if (textCell.CaretIndex == 0)
                {
                  this.SelectedValue = ((DataRowView)Items[k]).Row;
                  CurrentCell = newDataGridCell;
                  selectedCellLeft.Focus();
                  args.Handled = true;
                }
              }
              else if (Keyboard.IsKeyDown(Key.Right) && selectedCell.Column.DisplayIndex < (Columns.Count - 1))  //Right
              {
                DataGridCell selectedCellRight = DataGridHelper.GetCell(this, k, selectedCell.Column.DisplayIndex + 1);
                DataGridCellInfo newDataGridCell = new DataGridCellInfo(selectedCellRight);
                selectedRow = DataGridHelper.GetRow(selectedCellRight);
                // Right jumps only when the caret is at the end of the text and a column exists to
                // the right.
                if (textCell.CaretIndex == textCell.Text.Length)
                {
                  this.SelectedValue = ((DataRowView)Items[k]).Row;
                  CurrentCell = newDataGridCell;
                  selectedCellRight.Focus();
                  args.Handled = true;
                }
              }
            }
          }
        }
      }
      else if ((Keyboard.Modifiers == ModifierKeys.Control && Keyboard.IsKeyDown(Key.Return)
                || Keyboard.IsKeyDown(Key.Escape))
               )
      {
        // Marks the edit as ended by key so RhinoDataGrid_CellEditEnding skips its forced commit.
        _isManualEditCommit = true;
        _isEscapePressed = true;
      }
    }
    #endregion

    #region Edit Event handling
    /// <summary>
    /// A left click marks the grid as the drop type and ends any serialization highlight through
    /// the IsSerializationApplied callback.
    /// </summary>
    private void RhinoDataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      this.EDropType = "Datagrid";
      IsSerializationApplied = false;
    }

    /// <summary>
    /// Runs each time a cell editor is created. It styles the editor, records the edit state and
    /// turns on the row and column header flags.
    /// </summary>
    private void RhinoDataGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
    {
      // 行編輯開啟監聽
      e.Row.SetValue(DataGridProperties.IsDataGridRowNotSelectedProperty, true);
      #region TextBox設定

      // cell內容拿出
      TextBox textCell = (TextBox)e.EditingElement;

      // 設定TextBox的外型設定
      textCell.Name = "CellTextElement";
      // The cast assumes a TextBox editor, which DataGridTextColumn, the only column type built
      // here, provides.
      textCell.BorderThickness = new Thickness(1.5);
      textCell.VerticalContentAlignment = VerticalAlignment.Top;
      textCell.BorderBrush = ActiveItemShadowBrush;
      textCell.Margin = new Thickness(1);

      // Wrapping is turned on only when the text already holds a line break, so single-line values
      // stay on one line.
      if (textCell.Text.Contains("\n"))
      {
        textCell.TextWrapping = TextWrapping.Wrap;
      }
      else
      {
        textCell.TextWrapping = TextWrapping.NoWrap;
      }

      // The TextBox and its row are both capped at 40 units high, so multi-line text scrolls
      // inside the editor instead of growing the row.
      textCell.AcceptsReturn = true;
      textCell.MaxHeight = 40;

      // row 的高度上限
      e.Row.MaxHeight = 40;

      // 註冊 event handler
      // modify for #2528 - [操作選單] -[排截圖] 畫面只要是有修改到資料，畫面就不會關閉，需於正符合規格書中需修改的欄位
      if (textCell != null)
        textCell.SelectionChanged += new RoutedEventHandler(textCell_SelectionChanged);

      // The nearest Border around the editor is restyled as the active cell.
      Border edittingCellContain = DataGridHelper.FindVisualParent<Border>(textCell);
      if (edittingCellContain != null)
      {
        edittingCellContain.Background = this.ActiveItemToBackgroundBrush;
        edittingCellContain.Margin = new Thickness(0);
        edittingCellContain.BorderThickness = new Thickness(2);
        edittingCellContain.BorderBrush = this.ActiveItemToBackgroundBrush;
      }

      #endregion

      // contain指定旗子
      _isCurrentCellEdited = true;

      // Suppressing highlights first means the name write below clears any label-editor mark
      // instead of adding a new one.
      _ignoreHighlights = true;

      // 夾層監聽
      this.LabelEditorSelectedColumnName = CurrentColumn.Header.ToString();

      //屬性
      CurrentMouseOverRowIndex = e.Row.GetIndex();

      // 該行的 dataGridRowHeader 屬性設定
      DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(e.Row);
      if (rowHeader != null)
        rowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, true);

      // 該列的 datagridColumnHeader 屬性設定
      DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, e.Column.DisplayIndex);
      if (ColumnHeader != null)
        ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, true);

    }

    /// <summary>
    /// 當滑鼠 Textbox 被選取監聽到對應的選取字串和文字格式
    /// </summary>
    /// <remarks>modify for #2528 - [操作選單] -[排截圖] 畫面只要是有
    /// 修改到資料，畫面就不會關閉，需於正符合規格書中需修改的欄位</remarks>
    private void textCell_SelectionChanged(object sender, RoutedEventArgs e)
    {
      // 取得編輯中的字串
      DataGridSelectedText = ((TextBox)sender).SelectedText;
    }

    /// <summary>
    /// Forces a row commit when a cell edit ends, unless the edit ended by key or this handler is
    /// already committing, then clears the row and header flags.
    /// </summary>
    private void RhinoDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      //modify for #2528 - [操作選單] -[排截圖] 畫面只要是有修改到資料，畫面就不會關閉，需於正符合規格書中需修改的欄位
      //loose the commit in PreviewKeyUp
      if (!_isManualEditCommit)
      {
        // CommitEdit of the row raises CellEditEnding again. The flag makes that nested call skip
        // this block and only clear the visuals.
        _isManualEditCommit = true;
        DataGrid gridSender = (DataGrid)sender;
        // Cleared before the commit so that focus handlers running meanwhile do not commit a
        // second time.
        _isCurrentCellEdited = false; // 只是設定窗口離開，還沒做ok設定
        gridSender.CommitEdit(DataGridEditingUnit.Row, true); // commit edit action
        _isManualEditCommit = false;
      }
      // The row flag and both header flags are turned off whether or not a commit happened.
      e.Row.SetValue(DataGridProperties.IsDataGridRowNotSelectedProperty, false);

      // 該行的 dataGridRowHeader 屬性設定
      DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(e.Row);
      if (rowHeader != null)
        rowHeader.SetValue(DataGridProperties.IsMouseOverGridRowHeaderButtonProperty, false);

      // 該列的 datagridColumnHeader 屬性設定
      DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, e.Column.DisplayIndex);
      if (ColumnHeader != null)
        ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridColumnHeaderButtonProperty, false);
    }

    /// <summary>
    /// Get the current index of the row.
    /// </summary>
    /// <param name="dataGridCell"></param>
    /// <returns></returns>
    public static int GetRowIndex(DataGridCell dataGridCell)
    {
      // Reads DataGridCell's non-public RowDataItem by reflection to get the bound item, then
      // returns its position in the owning grid's Items. IndexOf gives -1 when the item is not in
      // the view.
      var propInf = dataGridCell.GetType().GetProperty("RowDataItem", BindingFlags.Instance | BindingFlags.NonPublic);
      var dataGrid = RhinoDataGrid.GetDataGridFromChild(dataGridCell);
      return dataGrid.Items.IndexOf(propInf.GetValue(dataGridCell, null));
    }

    /// <summary>
    /// Gets the dat grid from child.
    /// </summary>
    /// <param name="dataGridPart">The data grid part.</param>
    /// <returns></returns>
    public static DataGrid GetDataGridFromChild(DependencyObject dataGridPart)
    {
      // Walks up the visual tree one parent at a time and returns the nearest DataGrid ancestor.
      // It throws when the tree root is reached without finding one.
      if (VisualTreeHelper.GetParent(dataGridPart) == null)
        throw new NullReferenceException("Control is null.");

      if (VisualTreeHelper.GetParent(dataGridPart) is DataGrid)
        return (DataGrid)VisualTreeHelper.GetParent(dataGridPart);

      return RhinoDataGrid.GetDataGridFromChild(VisualTreeHelper.GetParent(dataGridPart));
    }

    /// <summary>
    /// 右鍵出現 SpecialCharCondenser 狀態
    /// </summary>
    private void RhinoDataGrid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Right-click opens the clicked cell for editing, then attaches the cell menu to its editor
      // TextBox and remembers that box for symbol insertion.
      try
      {
        DependencyObject selectedObject = (DependencyObject)e.OriginalSource;
        if (selectedObject != null)
        {
          // 預設的座標屬性
          int columnIndex = _selectedColumnIndex;
          // Without a cell under the click, the hovered column and hovered row are used instead.
          int rowIndex = CurrentMouseOverRowIndex;

          // ContextMenu 方便取得值
          #region 取得座標
          DependencyObject findCell = selectedObject;

          // Climbs from the clicked element to its DataGridCell, if there is one.
          while (findCell != null)
          {
            if (findCell is DataGridCell)
              break;
            findCell = VisualTreeHelper.GetParent(findCell);
          }

          if (findCell != null)
          {
            DataGridCell gridCell = findCell as DataGridCell;
            columnIndex = gridCell.Column.DisplayIndex;
            // The row index comes from the cell's bound item through GetRowIndex.
            rowIndex = RhinoDataGrid.GetRowIndex(gridCell);
          }
          #endregion

          #region Cell狀態設定
          DataGridCell selectedCell = DataGridHelper.GetCell(this, rowIndex, columnIndex);
          // Records the hovered column index, which can differ from the column that was clicked.
          this.CurrentColumnIndex = _selectedColumnIndex;

          // Only an editable cell that is not already editing is selected and opened.
          if (selectedCell != null && !selectedCell.IsEditing && !selectedCell.IsReadOnly)
          {
            DataGridRow row = DataGridHelper.GetRow(selectedCell);

            row.IsSelected = true;
            // Selection uses the hovered row index. Items with an index of -1, after a column
            // header hover, throws ArgumentOutOfRangeException, which the catch below absorbs.
            this.SelectedValue = ((DataRowView)Items[CurrentMouseOverRowIndex]).Row;
            selectedCell.Focus();// 搶Focus
            // After BeginEdit the search moves from the clicked element to the new editor TextBox.
            BeginEdit();// 開啟微璁框

            // 取得 Editing元減源
            selectedObject = DataGridHelper.FindVisualChild<TextBox>(selectedCell);
          }
          #endregion

          // 編輯框存取
          while (selectedObject != null && !(selectedObject is TextBox))
          {
            selectedObject = VisualTreeHelper.GetParent(selectedObject);
          }

          // A click that has no TextBox above it ends here without changing the menu.
          if (selectedObject == null)
            return;

          // 如果是，則註冊該 Textbox的右鍵
          if (selectedObject is TextBox)
          {
            // Stored in the static field that OnValueChanged inserts symbol text into, so the box
            // last right-clicked in any grid receives the text.
            _eTextSymbol = selectedObject as TextBox;
            
            // 設定 右鍵Menu;
            _eTextSymbol.ContextMenu = CellContextMenu;
            // The grid becomes the menu's DataContext so menu items can bind to this grid's
            // commands.
            _eTextSymbol.ContextMenu.DataContext = this;

            // 關閉_isCurrentCellEdited清除微璆框
            _isCurrentCellEdited = false;
          }
        }
      }
      catch (ArgumentOutOfRangeException)
      {
      }// 超繪圖出來
    }
    #endregion

    #region LayoutUpdated事件
    /// <summary>
    /// 重整列表在 Read only 狀態
    /// </summary>
    private void RhinoDataGrid_LayoutUpdated(object sender, EventArgs e)
    {
      // LayoutUpdated fires on every layout pass. The flag limits the read-only styling to one
      // pass after each qualifying items-source change.
      if (!_ignoreHeaderEvents)
      {
        if (IsReadOnly)
        {
          setReadOnlyStyleToCell_Column(this);
        }

        // Set back after one pass whether or not the grid is read-only.
        _ignoreHeaderEvents = true;
      }
    }
    #endregion

    #region Event Handling for Header MouseOver/MouseOut

    /// <summary>
    /// 設定在 Read only 下的視覺規格
    /// </summary>
    private void RhinoDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
    {
      // LoadingRow runs whenever a row container is prepared, including when one is reused, so the
      // header is recomputed from the row's current index.
      if (IsReadOnly)
      {
        // Headers are the localized prefix plus the 1-based index. Index 0 shows the prefix
        // followed by "1". Read-only grids also get the header style without a close button.
        e.Row.Header = DYMO.WPFCommon.Resources.LocalizationResources.DatagridControl.RhinoDataGridPatchPanelRowHeader + (e.Row.GetIndex() + 1);
        e.Row.HeaderStyle = RowHeaderNoCloseButton;
      }
      else
      {
        e.Row.Header = DYMO.WPFCommon.Resources.LocalizationResources.DatagridControl.RhinoDataGridPatchPanelRowHeader + (e.Row.GetIndex() + 1);
      }
    }
    #endregion

    #region CellInControl MouseOver event handling

    /// <summary>
    /// 當某 column 被移動，所有 cell 的動作
    /// </summary>
    private void Columns_CollectionChanged(object sender, CollectionChangeEventArgs e)
    {
      // Keeps grid columns in step with the table's column collection. It is subscribed only when
      // CanUserAddColumns was set at the time ItemsSource changed.
      if (e.Action == CollectionChangeAction.Add)
      {
        // Inserting at Count appends the new column at the end.
        int lastIndex = this.Columns.Count;
        DataGridTextColumn newCol = new DataGridTextColumn();
        newCol.Header = (e.Element as DataColumn).ColumnName;
        // The indexer path binds to the DataRowView by column name. Example: column "Col2" gets
        // the path "[Col2]".
        newCol.Binding = new Binding(string.Format("[{0}]", newCol.Header.ToString()));
        this.Columns.Insert(lastIndex, newCol);
      }
      else if (e.Action == CollectionChangeAction.Remove)
      {
        // Finds the grid column whose header equals the removed DataColumn's name.
        DataColumn column = e.Element as DataColumn;
        var p = from DataGridColumn dc in this.Columns
                where dc.Header != null && dc.Header.ToString() == column.ColumnName
                select dc;

        DataGridColumn selectedCol = p.FirstOrDefault();
        if (selectedCol != null)
        {
          // Removes the grid column only while the grid has more columns than the table. Example:
          // the table drops from 3 columns to 2 while the grid still has 3, so one is removed.
          if (this.Columns.Count > ((DataView)this.ItemsSource).Table.Columns.Count)
            this.Columns.Remove(selectedCol);
        }
      }
    }

    public void RhinoDataGrid_RowMouseLeave(object sender, MouseEventArgs args)
    {
      DataGridRow selectedDataGridRow = (DataGridRow)sender;
    }
    #endregion

    #region DataGridMouseOverCommand

    /// <summary>
    /// 滑鼠移到 scrollbar 上時
    /// </summary>
    public ICommand ScrollBarMouseOverCommand
    {
      get
      {
        if (_scrollBarMouseOverCommand == null)
        {
          _scrollBarMouseOverCommand = new DelegateCommand(ScrollBarMouseOver);
        }
        return _scrollBarMouseOverCommand;
      }
    }

    /// <summary>
    /// 處理 Mouse over 的動作
    /// </summary>
    private void ScrollBarMouseOver()
    {
      // 關閉索引
      CurrentColumnIndex = -1;
    }
    #endregion

    #region Header MouseOver/MouseOut Events
    #region Column Header

    /// <summary>
    /// 取得「滑鼠移動到選取夾的任一 cell 上時」(老師泡泡，在滑鼠移動到"夾層顯示名稱"時)
    /// </summary> 
    public ICommand ColumnHeaderMouseOverCommand
    {
      get
      {
        if (_columnHeaderMouseOverCommand == null)
        {
          _columnHeaderMouseOverCommand = new DelegateCommand<object>(ColumnHeaderMouseOver);
        }
        return _columnHeaderMouseOverCommand;
      }
    }

    private void ColumnHeaderMouseOver(object obj)
    {
      // Cleared here and read by the delayed balloon callback to tell whether the pointer is still
      // on a header.
      isMouseOut = false;
      this.EDropType = "DataGrid";
      DataGridColumnHeader columnHeader = (DataGridColumnHeader)obj;
      // A DisplayIndex of -1, from a header that has no column, is treated as column 0.
      int index = columnHeader.DisplayIndex;
      // 預設就是零
      if (index == -1)
      {
        index = 0;
      }
      _selectedColumnIndex = index;

      // Every cell the helper returns in this column is flagged as being in the hovered column.
      for (int i = 0; i < this.Items.Count; i++)
      {
        DataGridCell cell = DataGridHelper.GetCell(this, i, index);
        if (cell != null)
          cell.SetValue(DataGridProperties.IsMouseOverParentColumnProperty, true);
      }

      // The move cursor and the drag icon appear only when columns may be added and removed.
      if (!PreventAddDeleteColumns)
      {
        columnHeader.Cursor = Cursors.SizeAll;
      }
      else
      {
        columnHeader.Cursor = Cursors.Arrow;
      }

      this.CurrentColumnIndex = index;
      if (!PreventAddDeleteColumns)
      {
        // The drag icon is found by its element name inside the header template.
        Image imar = VisualTreeHelpers.FindVisualChild<Image>(columnHeader, "dragIcon");
        if (imar != null)
        {
          imar.Visibility = Visibility.Visible;
        }
      }

      // With highlights suppressed, writing the header name below clears any label-editor mark.
      _ignoreHighlights = true;
      #region 夾層監聽
      // The header content must convert to the column's name string.
      LabelEditorSelectedColumnName = columnHeader.Content.ToString();
      #endregion
      #region 行監聽
      // -1 marks that a column, not a row, is hovered. A one-shot System.Threading.Timer created
      // next fires OnMOverTimerLapse after 700 ms on a thread-pool thread and has no repeat
      // period.
      CurrentMouseOverRowIndex = -1;
      #endregion

      #region 老師泡泡
      // 老師泡泡
      waitIMITimer = new System.Threading.Timer(OnMOverTimerLapse, obj, 700, Timeout.Infinite);
      #endregion
    }

    /// <summary>
    /// 等待老師泡泡啟動動作
    /// </summary>
    /// <param name="parameter"></param>
    private void OnMOverTimerLapse(object parameter)
    {
      // Runs on a thread-pool thread and disposes the timer stored in the field.
      waitIMITimer.Dispose();

      // UI elements may only be touched on the UI thread, so the balloon update goes through the
      // application dispatcher. It is skipped if the pointer left the header in the meantime.
      if (!isMouseOut)
        Application.Current.Dispatcher.BeginInvoke(new Action(() => { ColumnControl(); }));
    }

    private void ColumnControl()
    {
      // 設定老師泡泡
      HelpBalloon _helpBalloon = VisualTreeHelpers.FindVisualChild<HelpBalloon>(this, "gridHBalloon");
      HelpBalloon _helpBalloon2 = VisualTreeHelpers.FindVisualChild<HelpBalloon>(this, "gridHBalloon2");
      _helpBalloon.IsOpen = IsHelpBalloonOpen;
      _helpBalloon2.IsOpen = IsHelpBalloonOpen2;
    }

    /// <summary>
    /// 取得「滑鼠離開選取夾的任一 cell 時」
    /// </summary> 
    public ICommand ColumnHeaderMouseOutCommand
    {
      get
      {
        if (_columnHeaderMouseOutCommand == null)
        {
          _columnHeaderMouseOutCommand = new DelegateCommand<object>(ColumnHeaderMouseOut);
        }
        return _columnHeaderMouseOutCommand;
      }
    }

    private void ColumnHeaderMouseOut(object obj)
    {
      // Setting this stops a pending 700 ms timer callback from opening the balloons.
      isMouseOut = true;
      DataGridColumnHeader columnHeader = (DataGridColumnHeader)obj;
      int index = columnHeader.DisplayIndex;

      if (index == -1)
      {
        index = 0;
      }
      _selectedColumnIndex = index;

      // Clears the hovered-column flag from the same cells that ColumnHeaderMouseOver set.
      for (int i = 0; i < this.Items.Count; i++)
      {
        DataGridCell cell = DataGridHelper.GetCell(this, i, index);
        if (cell != null)
          cell.SetValue(DataGridProperties.IsMouseOverParentColumnProperty, false);
      }

      // 將除去鈕去除
      if (!PreventAddDeleteColumns)
      {
        Image imar = VisualTreeHelpers.FindVisualChild<Image>(columnHeader, "dragIcon");
        if (imar != null)
        {
          imar.Visibility = Visibility.Hidden;
        }
      }

      // LabelEditorSelectedColumnName is left as it is, and only suppression is lifted.
      _ignoreHighlights = false;
    }
    #endregion

    #region Row Header

    /// <summary>
    /// 取得「滑鼠移動到選取夾的任 row header 上時」(純粹提示功能)
    /// </summary> 
    public ICommand RowHeaderMouseOverCommand
    {
      get
      {
        if (_rowHeaderMouseOverCommand == null)
        {
          _rowHeaderMouseOverCommand = new DelegateCommand<object>(RowHeaderMouseOver);
        }
        return _rowHeaderMouseOverCommand;
      }
    }

    private void RowHeaderMouseOver(object obj)
    {
      // The parameter must be a DataGridRowHeader inside a DataGridRow.
      DataGridRowHeader rowHeader = (DataGridRowHeader)obj;
      DataGridRow gridRow = DataGridHelper.FindVisualParent<DataGridRow>(rowHeader);
      // Recorded for the row header button commands, which act on this row later.
      _selectedRowIndex = gridRow.GetIndex();
      //行選取監聽
      for (int i = 0; i < Columns.Count; i++)
      {
        DataGridCell cell = DataGridHelper.GetCell(this, _selectedRowIndex, i);
        if (cell != null)
          cell.SetValue(DataGridProperties.IsMouseOverGridRowHeaderProperty, true);
      }
      // The empty name always takes the clear branch of OnColumnValueChanged, removing any
      // label-editor mark.
      _ignoreHighlights = true;
      CurrentMouseOverRowIndex = gridRow.GetIndex();
      LabelEditorSelectedColumnName = "";
    }

    /// <summary>
    /// 取得「滑鼠離開選取夾的任 row header 時」(純粹提示功能)
    /// </summary> 
    public ICommand RowHeaderMouseOutCommand
    {
      get
      {
        if (_rowHeaderMouseOutCommand == null)
        {
          _rowHeaderMouseOutCommand = new DelegateCommand<object>(RowHeaderMouseOut);
        }
        return _rowHeaderMouseOutCommand;
      }
    }

    private void RowHeaderMouseOut(object obj)
    {
      DataGridRowHeader rowHeader = (DataGridRowHeader)obj;
      DataGridRow gridRow = DataGridHelper.FindVisualParent<DataGridRow>(rowHeader);
      _selectedRowIndex = gridRow.GetIndex();

      //行選取監聽
      for (int i = 0; i < Columns.Count; i++)
      {
        DataGridCell cell = DataGridHelper.GetCell(this, _selectedRowIndex, i);
        if (cell != null)
          cell.SetValue(DataGridProperties.IsMouseOverGridRowHeaderProperty, false);
      }

      // Only suppression is reset. The hovered row index stays as last set.
      _ignoreHighlights = false;
    }
    #endregion
    #endregion

    #region CellInControl MouseOver, MouseOut, and LeftButtonPressed Event handling

    #region DataGridCell MouseOver

    /// <summary>
    /// 取得「滑鼠移動到任 cell 上時」(老師泡泡，在"滑鼠選取到三角排列規則")
    /// </summary> 
    public ICommand DataGridCellMouseOverCommand
    {
      get
      {
        if (_dataGridCellMouseOverCommand == null)
        {
          _dataGridCellMouseOverCommand = new DelegateCommand<object>(DataGridCellMouseOver);
        }
        return _dataGridCellMouseOverCommand;
      }
    }

    /// <summary>
    /// Cell hover highlights the column and row headers, adds a full-text tooltip when the text is
    /// cut off, and records the hovered column and row.
    /// </summary>
    private void DataGridCellMouseOver(object obj)
    {
      DataGridCell cellInControl = (DataGridCell)obj;

      // A DisplayIndex of -1 is treated as column 0, the same as in the header handlers.
      int index = cellInControl.Column.DisplayIndex;

      // 預設就是零
      if (index == -1)
      {
        index = 0;
      }

      // 夾層狀態監聽
      DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, index);

      // This flag is separate from the header's own hover flag, so cell hover and header hover can
      // be styled differently.
      if (ColumnHeader != null)
      {
        ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridCellColumnHeaderProperty, true);

        if (!PreventAddDeleteColumns)
        {
          Image imar = VisualTreeHelpers.FindVisualChild<Image>(ColumnHeader, "dragIcon");
          if (imar != null)
          {
            imar.Visibility = Visibility.Visible;
          }
        }
      }

      // 行狀態監聽
      DataGridRow ROW = DataGridHelper.GetRow(cellInControl);
      // The row header gets the matching cell-hover flag.
      if (ROW != null)
      {
        DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(ROW);
        if (rowHeader != null)
          rowHeader.SetValue(DataGridProperties.IsMouseOverGridCellRowHeaderProperty, true);
      }

      #region 字串全名提示
      // The first TextBlock in the cell is taken as its displayed text.
      TextBlock cellContent = DataGridHelper.FindVisualChild<TextBlock>(cellInControl);

      // Measuring with infinite space gives the text's natural width.
      if (cellContent != null)
        cellContent.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
      double sizeWidth = cellContent != null ? cellContent.DesiredSize.Width : 0;

      // A tooltip is shown only when the natural width is larger than the rendered width. Example:
      // natural 120 and actual 80 adds a tooltip, while 60 against 80 removes it.
      if (cellContent != null && !String.IsNullOrEmpty(cellContent.Text) && cellContent.ActualWidth < sizeWidth)
      {
        // The tooltip uses a new TextBlock with the class's tooltip font rather than the cell's
        // own element.
        TextBlock todEdt = new TextBlock();
        todEdt.Text = cellContent.Text;
        todEdt.FontFamily = _dymoFont;

        // #2465 - [人機測試][EConnect] cell內容顯示粗體字 
        Grid g = new Grid();
        // Wrapped in a Grid, so the tooltip content is a new panel and not the cell's TextBlock.
        g.Children.Add(todEdt);
        // #2464 - [人機測試][EConnect] cell內容顯示字體錯誤
        ToolTipService.SetToolTip(cellContent, g);
      }
      else if (cellContent != null)
      {// #2455 - [人機測試][EConnect] 修改夾層的值，會造成字型不見
        // Removes a tooltip left over from an earlier hover once the text fits again.
        ToolTipService.SetToolTip(cellContent, null);
      }

      #endregion

      // _ignoreHighlights 設定
      _ignoreHighlights = true;

      // 夾層與行監聽
      #region 夾層監聽
      _selectedColumnIndex = index;
      // Suppression is on at this point, so this write clears any label-editor mark.
      LabelEditorSelectedColumnName = ColumnHeader.Content.ToString();
      #endregion
      #region 行監聽
      // The row container's index becomes the hovered row used by the right-click fallback.
      CurrentMouseOverRowIndex = ROW.GetIndex();
      #endregion
    }

    /// <summary>
    /// 取得「滑鼠離開任 cell 上時」(老師泡泡，在"滑鼠選取到三角排列規則")
    /// </summary> 
    public ICommand DataGridCellMouseOutCommand
    {
      get
      {
        if (_dataGridCellMouseOutCommand == null)
        {
          _dataGridCellMouseOutCommand = new DelegateCommand<object>(DataGridCellMouseOut);
        }
        return _dataGridCellMouseOutCommand;
      }
    }

    private void DataGridCellMouseOut(object obj)
    {
      DataGridCell cellInControl = (DataGridCell)obj;

      int index = cellInControl.Column.DisplayIndex;

      // 預設就是零
      if (index == -1)
      {
        index = 0;
      }

      // 夾層狀態監聽
      DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, index);

      if (ColumnHeader != null)
      {
        // Reverses DataGridCellMouseOver's header flag and drag icon for the same column, then
        // lifts suppression.
        ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridCellColumnHeaderProperty, false);

        if (!PreventAddDeleteColumns)
        {
          Image imar = VisualTreeHelpers.FindVisualChild<Image>(ColumnHeader, "dragIcon");
          if (imar != null)
          {
            imar.Visibility = Visibility.Hidden;
          }
        }
      }

      // 行狀態監聽
      DataGridRow ROW = DataGridHelper.GetRow(cellInControl);
      if (ROW != null)
      {
        DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(ROW);
        if (rowHeader != null)
          rowHeader.SetValue(DataGridProperties.IsMouseOverGridCellRowHeaderProperty, false);
      }
      // _ignoreHighlights 設定
      _ignoreHighlights = false;
    }
    #endregion

    #region DataGridCell LeftButtonPressed

    /// <summary>
    /// 取得「滑鼠單左鍵移動到任 cell 上壓下時」
    /// </summary> 
    public ICommand DataGridCellMouseLeftButtonPressedCommand
    {
      get
      {
        if (_dataGridCellMouseLeftButtonPressedCommand == null)
        {
          _dataGridCellMouseLeftButtonPressedCommand = new DelegateCommand<object>(DataGridCellMouseLeftButtonPressed);
        }
        return _dataGridCellMouseLeftButtonPressedCommand;
      }
    }

    private void DataGridCellMouseLeftButtonPressed(object obj)
    {
      // The parameter must be a DataGridCell. Its DisplayIndex is stored as the current column
      // before any checks.
      DataGridCell cellInControl = (DataGridCell)obj;

      // 取得欄位
      CurrentColumnIndex = cellInControl.Column.DisplayIndex;

      #region Cell狀態設定
      // Only a cell that is editable and not editing gets focus and row selection.
      if (cellInControl != null && !cellInControl.IsEditing && !cellInControl.IsReadOnly)
      {

        if (!cellInControl.IsFocused)
        {
          cellInControl.Focus();
        }

        // The row is selected only if it is not already, so a second click does not change the
        // selection again.
        DataGridRow row = DataGridHelper.FindVisualParent<DataGridRow>(cellInControl);

        // 給予行選取特性 #2529 - [人機測試][排截圖] 滑鼠游標移到欄位滑鼠標示處左右異常閃動
        if (row != null)
        {
          if (!row.IsSelected)
            row.IsSelected = true;
        }


        // The row is marked, and the cell-hover flags on its row header and column header are
        // turned off.
        row.SetValue(DataGridProperties.IsDataGridRowNotSelectedProperty, true);

        // 離開選取夾特性
        DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(row);
        if (rowHeader != null)
          rowHeader.SetValue(DataGridProperties.IsMouseOverGridCellRowHeaderProperty, false);

        // Uses the column's display index to find the header to clear.
        DataGridColumnHeader ColumnHeader = DataGridHelper.GetColumnHeader(this, cellInControl.Column.DisplayIndex);
        if (ColumnHeader != null)
          ColumnHeader.SetValue(DataGridProperties.IsMouseOverGridCellColumnHeaderProperty, false);
      }
      #endregion

    }
    #endregion

    #region DataGridRow LeftButtonPressed
    #region DataGridRowButton LeftButtonPressed
    /// <summary>
    /// 取得「滑鼠單左鍵移動到任 row上壓下時」
    /// </summary> 
    public ICommand RowHeaderButtonPressedCommand
    {
      get
      {
        if (_rowHeaderButtonPressedCommand == null)
        {
          _rowHeaderButtonPressedCommand = new DelegateCommand<object>(RowHeaderButtonPressed);
        }
        return _rowHeaderButtonPressedCommand;
      }
    }

    private void RowHeaderButtonPressed(object obj)
    {
      // 取得欄位
      CurrentColumnIndex = 0;
    }
    #endregion
    #endregion

    #endregion

    #region 交互使用的Event

    #region SizeChanged事件的ICommand
    /// <summary>
    /// 依現況判斷是否有其他行為可繼續
    /// </summary>
    public ICommand SizeChangedSCPCommand
    {
      get
      {
        if (_sizeChangedSCPCommand == null)
        {
          _sizeChangedSCPCommand = new DelegateCommand<object>(SizeChangedSCP);
        }
        return _sizeChangedSCPCommand;
      }
    }

    /// <summary>
    /// The parameter must be a ScrollViewer. The scroll info is invalidated, then a synchronous
    /// layout recomputes extent and viewport at once.
    /// </summary>
    private void SizeChangedSCP(object obj)
    {
      ((ScrollViewer)obj).InvalidateScrollInfo();
      ((ScrollViewer)obj).UpdateLayout();
    }
    #endregion
    #endregion

    #region 交互使用的參數
    /// <summary>
    /// Written by column header over and out on the UI thread, and read in the timer callback.
    /// </summary>
    private bool isMouseOut;
    /// <summary>
    /// Holds the most recent delay timer. Each column header hover replaces it with a new one.
    /// </summary>
    private System.Threading.Timer waitIMITimer;
    #endregion

    /// <summary>
    /// 更換 DataGrid 的 UISource
    /// </summary>
    /// <param name="oldValue">前一版的指變數</param>
    /// <param name="newValue">下一版的指變數</param>
    protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
    {
      // The base class runs first, then the columns are rebuilt.
      base.OnItemsSourceChanged(oldValue, newValue);

      if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
      {
        return;
      }

      // Columns are cleared for any new source, so a source that is not a DataView leaves the grid
      // with no columns.
      this.Columns.Clear();

      DataView data = newValue as DataView;

      if (data != null)
      {
        // One text column per table column, in table order, using the table's columns rather than
        // anything the view filters.
        foreach (DataColumn dataColumn in data.Table.Columns)
        {
          DataGridTextColumn dgrid = new DataGridTextColumn();
          dgrid.Header = dataColumn.ColumnName;
          // The indexer binding reads the DataRowView value by column name, so the header and the
          // binding both depend on the name.
          Binding b = new Binding(string.Format("[{0}]", dataColumn.ColumnName));
          dgrid.Binding = b;
          this.Columns.Add(dgrid);
        }

        // Column syncing and the one-time read-only styling are enabled only when users may add
        // columns.
        if (this.CanUserAddColumns)
        {
          // 來設定是否可以按下 "新增夾層"按鈕
          if (newValue is DataView)
          {
            DataView dataColumn = newValue as DataView;
            // The table's column changes are now mirrored into the grid by
            // Columns_CollectionChanged.
            dataColumn.Table.Columns.CollectionChanged += new CollectionChangeEventHandler(Columns_CollectionChanged);
          }
          _ignoreHeaderEvents = false;
        }

        // The old table is unsubscribed only when the new source is a DataView.
        if (oldValue is DataView)
        {
          DataView dataColumn = oldValue as DataView;
          // A new delegate instance still removes the earlier one, because delegate equality
          // compares target and method.
          dataColumn.Table.Columns.CollectionChanged -= new CollectionChangeEventHandler(Columns_CollectionChanged);
        }
      }
    }

    /// <summary>
    /// Propperty change 控制項目
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);

      // Compares by property name. Read-only grids lose the context menu, and editable ones get
      // _columnMenu.
      if (e.Property.Name.Equals("IsReadOnly"))
      {
        this.ContextMenu = (this.IsReadOnly ? null : this._columnMenu);
      }
    }

    /// <summary>
    /// OnCanExecuteBeginEdit exception occur.
    /// </summary>
    protected override void OnCanExecuteBeginEdit(CanExecuteRoutedEventArgs e)
    {
      // Allows an edit to begin despite a row validation error, as long as no cell has a
      // validation error.
      bool existeCellValdErr = false;
      bool existeRowValdErr = false;
      BindingFlags bindingFlags = BindingFlags.Instance
                    | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
      // The base type's non-public validation properties are read by reflection. If a property is
      // not found, its flag stays false.
      PropertyInfo cellValdErrPropInfo
          = this.GetType().BaseType.GetProperty("HasCellValidationError", bindingFlags);
      PropertyInfo rowValdErrPropInfo
          = this.GetType().BaseType.GetProperty("HasRowValidationError", bindingFlags);

      if (cellValdErrPropInfo != null)
      {
        existeCellValdErr = (bool)cellValdErrPropInfo.GetValue(this, null);
      }

      if (rowValdErrPropInfo != null)
      {
        existeRowValdErr = (bool)rowValdErrPropInfo.GetValue(this, null);
      }

      // The base class decides first, and the override below can only loosen a refusal.
      base.OnCanExecuteBeginEdit(e);

      // Example: the base refuses, with no cell error and a row error present, so CanExecute
      // becomes true and the event is handled. With a cell error present, the refusal stands.
      if (!e.CanExecute
          && !existeCellValdErr
          )
      {
        if (existeRowValdErr)
        {
          e.CanExecute = true;
          e.Handled = true;
        }
      }
    }

    #region Utility Functions
    /// <summary>
    /// Puts the add-row button below the rows by setting its top margin to item count times button
    /// height.
    /// </summary>
    private void SetMarginToRowButton(DataGrid dgGrid, double viewPortHeight)
    {
      // 拿table去做size判斷
      int iItemcount = this.Items.Count;

      Button rowButton = null;

      // The button height is fixed at 27. Example: 4 items give a top margin of 108.
      double buttonHeight = 27;

      DependencyObject searchPath = dgGrid;
      // Only the direct children of the first Grid in the visual tree are searched.
      var q = VisualTreeHelpers.FindVisualChild<Grid>(searchPath);
      if (q != null)
      {
        int childCnt = VisualTreeHelper.GetChildrenCount(q);

        // The loop stops at the button named "btnAddRow". Without one, rowButton holds the last
        // Button child seen, or null if there was none.
        for (int i = 0; i < childCnt; i++)
        {
          searchPath = VisualTreeHelper.GetChild(q, i);
          if (searchPath is Button)
          {
            rowButton = (Button)searchPath;
            if (rowButton.Name == "btnAddRow")
            {
              break;
            }
          }
        }
      }
      // Only the top margin changes. The other sides are set to 0.
      rowButton.Margin = new Thickness(0, iItemcount * buttonHeight, 0, 0);
    }

    /// <summary>
    /// 新增視覺規格最後一筆 Column Header 的== > 應修改使用隱藏式
    /// </summary>
    private void addLastColumn()
    {
      // Appends a column with no header text or binding, styled only by the last-column header and
      // cell styles.
      DataGridTextColumn dgrid = new DataGridTextColumn();
      dgrid.HeaderStyle = LastColumnHeader;
      dgrid.CellStyle = LastDataGridCell;
      this.Columns.Add(dgrid);
    }

    /// <summary>
    /// 取得新的夾層名稱
    /// </summary>
    /// <returns></returns>
    private string GetNewColumnName()
    {
      // Collects the existing headers that start with the prefix. The query is deferred and runs
      // again on each Contains call below.
      var v = from DataGridColumn dgc in this.Columns
              where (dgc.Header != null && dgc.Header.ToString().StartsWith(this.DefaultColumnHeader))
              select dgc.Header.ToString();

      // Counts up from 1 and returns the first prefix+number not taken. Example: prefix "Col" with
      // Col1, Col2 and Col4 gives Col3.
      int i = 1;
      string newColName = string.Format("{0}{1}", this.DefaultColumnHeader, i);

      // Gaps are filled before higher numbers, so a deleted column's name can be used again.
      while (v.Contains(newColName))
      {
        i += 1;
        newColName = string.Format("{0}{1}", this.DefaultColumnHeader, i);
      }
      return newColName;
    }

    /// <summary>
    /// 將整頁整理成沒有可以改寫的東方夾層按鍵 THREE LETTER
    /// </summary>
    /// <param name="grid">點階收到地DataGrid</param>
    private void setReadOnlyStyleToCell_Column(DataGrid grid)
    {
      // column header 的取得
      for (int i = 0; i < grid.Columns.Count; i++)
      {
        // Every column header gets the style without a close button. Headers are looked up on this
        // grid, so the method is meant to be called with this grid.
        DataGridColumnHeader columnHeader = DataGridHelper.GetColumnHeader(this, i);
        if (columnHeader != null)
          columnHeader.Style = ColumnHeaderNoCloseButton;

        // Every column's cell style becomes the one without a TextBox, for read-only display.
        DataGridColumn column = Columns[i];
        if (column != null)
          column.CellStyle = DataGridCellWithNoTextBox;
      }
    }
    #endregion
  }
}
