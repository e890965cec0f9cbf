/*
 * Exposes keyboard-shortcut actions as ICommand properties, each built on first read as a
 * DelegateCommand<IKeyboardShortcut> and cached in its backing field. Every handler receives the
 * shortcut that fired, usually casts its Control to the WPF control type it expects, and then acts
 * on it: giving focus, opening a dropdown or menu, selecting a tab, toggling a checkbox or running
 * a bound command. The label editor and formatting bar handlers ignore Control and reach their
 * target through the LabelEditFrameMediator singleton instead. Several handlers set
 * HideTilesAfterCommand on the shortcut they receive, which is how they pass a result back to
 * whoever executed the command. The handlers share no state other than the cached command
 * instances.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.KeyboardShortcuts
{
    /// <summary>
    /// the shortcut commands are defined for everything we can run from the Toolbox. 
    /// </summary>
    public class ShortcutCommands
    {
        /// <summary>
        /// Each backing field stays null until its property getter first runs and then keeps that
        /// one command instance.
        /// </summary>
        private DelegateCommand<IKeyboardShortcut> _splitButtonOpenCommand;

        private DelegateCommand<IKeyboardShortcut> _toggleButtonClickCommand;
        private DelegateCommand<IKeyboardShortcut> _buttonClickCommand;
        private DelegateCommand<IKeyboardShortcut> _contolFocusCommand;
        private DelegateCommand<IKeyboardShortcut> _textBoxFocusCommand;
        private DelegateCommand<IKeyboardShortcut> _LabelEditorFocusCommand;
        private DelegateCommand<IKeyboardShortcut> _FormattingBarFocusCommand;
        private DelegateCommand<IKeyboardShortcut> _tabItemSelectCommand;
        private DelegateCommand<IKeyboardShortcut> _checkboxToggleCommand;
        private DelegateCommand<IKeyboardShortcut> _menuOpenCommand;
        private DelegateCommand<IKeyboardShortcut> _comboBoxOpenCommand;
        private DelegateCommand<IKeyboardShortcut> _listViewActivateCommand;
        private DelegateCommand<IKeyboardShortcut> _listBoxActivateCommand;
        private DelegateCommand<IKeyboardShortcut> _toolBoxFocusCommand;

        public ICommand SplitButtonOpenCommand
        {
            get 
            {
                // The command is built on the first read; later reads return the same instance.
                if (_splitButtonOpenCommand == null)
                {
                    _splitButtonOpenCommand = new DelegateCommand<IKeyboardShortcut>(SplitButtonOpen);
                }
                return _splitButtonOpenCommand;
            }
        }

        private void SplitButtonOpen(IKeyboardShortcut shortcut)
        {
            // Control must be a DymoSplitButton. Focus is given before IsOpen is set, so keyboard
            // focus is on the button when its dropdown opens.
            var control = shortcut.Control as DymoSplitButton;
            control.Focus();
            control.IsOpen = true;
        }

        public ICommand ToggleButtonClickCommand
        {
            get 
            {
                if (_toggleButtonClickCommand == null)
                {
                    _toggleButtonClickCommand = new DelegateCommand<IKeyboardShortcut>(ToggleButtonClick);
                }
                return _toggleButtonClickCommand;
            }
        }

        /// <summary>
        /// We use a ToogleButtonclick instead of the AutomationPropertyPeer because checkboxes are mostly toggle and radiobuttons only check to true. 
        /// </summary>
        /// <param name="shortcut"></param>
        public void ToggleButtonClick(IKeyboardShortcut shortcut)
        {
            // Control must be a ToggleButton with a bound Command, which is executed directly with
            // the shortcut's CommandParameter; IsChecked is not changed here and CanExecute is not
            // consulted.
            var control = shortcut.Control as ToggleButton;
            control.Focus();
            control.Command.Execute(shortcut.CommandParameter);
        }

        public ICommand ButtonClickCommand
        {
            get 
            { 
                if (_buttonClickCommand == null)
                {
                    _buttonClickCommand = new DelegateCommand<IKeyboardShortcut>(ButtonClick);
                }
                return _buttonClickCommand;
            }
        }

        private void ButtonClick(IKeyboardShortcut shortcut)
        {
            // The bound Command runs directly when CanExecute allows it; a button with no Command
            // raises Click instead. A disabled button does nothing.
            var control = shortcut.Control as Button;
            if (!control.IsEnabled)
            {
                return;
            }
            control.Focus();
            if (control.Command == null)
            {
                control.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
            else if (control.Command.CanExecute(shortcut.CommandParameter))
            {
                control.Command.Execute(shortcut.CommandParameter);
            }
        }

        public ICommand ControlFocusCommand 
        {
            get 
            {
                if(_contolFocusCommand == null)
                {
                    _contolFocusCommand = new DelegateCommand<IKeyboardShortcut>(ControlFocus);
                }
                return _contolFocusCommand;
            }
        }

        private void ControlFocus(IKeyboardShortcut shortcut)
        {
            // Works for any FrameworkElement, because only Focus is needed.
            shortcut.Control.Focus();
            // Setting the flag on the shortcut is how this handler reports back to its caller.
            shortcut.HideTilesAfterCommand = true;
        }

        public ICommand TextBoxFocusCommand
        {
            get
            {
                if (_textBoxFocusCommand == null)
                {
                    _textBoxFocusCommand = new DelegateCommand<IKeyboardShortcut>(TextBoxFocus);
                }
                return _textBoxFocusCommand;
            }
        }

        private void TextBoxFocus(IKeyboardShortcut shortcut)
        {
            var control = shortcut.Control as TextBox;
            control.Focus();
            // SelectAll runs after Focus, so the first typed character replaces the existing text
            // rather than being inserted into it.
            control.SelectAll();
            shortcut.HideTilesAfterCommand = true;
        }

        public ICommand LabelEditorFocusCommand
        {
            get
            {
                if (_LabelEditorFocusCommand == null)
                {
                    _LabelEditorFocusCommand = new DelegateCommand<IKeyboardShortcut>(LabelEditorFocus);
                }
                return _LabelEditorFocusCommand;
            }
        }

        /// <summary>
        /// Here we don't check the shortcut because this control has to be found in the LabelEditorFrameMediator.
        /// </summary>
        /// <param name="shortcut"></param>
        private void LabelEditorFocus(IKeyboardShortcut shortcut)
        {
            if ((LabelEditFrameMediator.Instance != null) &&
                (LabelEditFrameMediator.Instance.LabelEditFrame != null))
            {
                // FirstOrDefault gives null when the frame list is empty; nothing is then focused,
                // but the flag below is still set.
                var objectEditFrame = LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.FirstOrDefault();
                if (objectEditFrame != null)
                {
                    // The frame is marked selected and current before SetFocus is called.
                    objectEditFrame.IsSelected = true;
                    objectEditFrame.IsCurrent = true;
                    objectEditFrame.SetFocus();
                }
            }

            // This is set whether or not a frame was found or the mediator existed.
            shortcut.HideTilesAfterCommand = true;
        }


        public ICommand FormattingBarFocusCommand
        {
            get
            {
                if (_FormattingBarFocusCommand == null)
                {
                    _FormattingBarFocusCommand = new DelegateCommand<IKeyboardShortcut>(FormattingBarFocus);
                }
                return _FormattingBarFocusCommand;
            }
        }

        private void FormattingBarFocus(IKeyboardShortcut shortcut)
        {
            if ((LabelEditFrameMediator.Instance != null) &&
                (LabelEditFrameMediator.Instance.LabelEditFrame != null))
            {
                // This is only reached when both the mediator instance and its LabelEditFrame
                // exist.
                LabelEditFrameMediator.Instance.FocusCurrentFormattingBar();
            }

            shortcut.HideTilesAfterCommand = true;
        }

        public ICommand TabItemSelectCommand
        {
            get 
            {
                if (_tabItemSelectCommand == null)
                {
                    _tabItemSelectCommand = new DelegateCommand<IKeyboardShortcut>(TabItemSelect);
                }
                return _tabItemSelectCommand;
            }
        }

        private void TabItemSelect(IKeyboardShortcut shortcut)
        {
            var control = shortcut.Control as TabItem;
            // Only selects the tab; keyboard focus is not moved.
            control.IsSelected = true;
        }

        public ICommand CheckboxToggleCommand
        {
            get 
            {
                if(_checkboxToggleCommand == null)
                {
                    _checkboxToggleCommand = new DelegateCommand<IKeyboardShortcut>(CheckboxToggle);
                }
                return _checkboxToggleCommand;
            }
        }

        private void CheckboxToggle(IKeyboardShortcut shortcut)
        {
            var checkbox = shortcut.Control as CheckBox;
            // A null (indeterminate) IsChecked counts as unchecked, so null becomes true, true
            // becomes false and false becomes true; the indeterminate state is never set from
            // here.
            if  (checkbox.IsChecked ?? false)
            {
                checkbox.IsChecked = false;
            }
            else
            {
                checkbox.IsChecked = true;
            }
        }

        public ICommand MenuOpenCommand
        {
            get 
            {
                if (_menuOpenCommand == null)
                {
                    _menuOpenCommand = new DelegateCommand<IKeyboardShortcut>(MenuOpen);
                }
                return _menuOpenCommand;
            }
        }

        private void MenuOpen(IKeyboardShortcut shortcut)
        {
            var control = shortcut.Control as Menu;
            // Only the menu's first item is opened, so the Menu needs at least one item, and that
            // first item must be a MenuItem.
            var parentitem = control.Items[0] as MenuItem;

            // The submenu is opened before the item takes focus.
            parentitem.IsSubmenuOpen = true;
            parentitem.Focus();
        }

        public ICommand ComboBoxOpenCommand
        {
            get 
            {
                if (_comboBoxOpenCommand == null)
                {
                    _comboBoxOpenCommand = new DelegateCommand<IKeyboardShortcut>(ComboBoxOpen);
                }
                return _comboBoxOpenCommand;
            }
        }

        private void ComboBoxOpen(IKeyboardShortcut shortcut)
        {
            var control = shortcut.Control as ComboBox;
            // The dropdown is opened first, and then the combo box takes focus.
            control.IsDropDownOpen = true;
            control.Focus();
        }

        public ICommand ListViewActivateCommand
        {
            get
            {
                if (_listViewActivateCommand == null)
                {
                    _listViewActivateCommand = new DelegateCommand<IKeyboardShortcut>(ListViewActivate);
                }
                return _listViewActivateCommand;
            }
        }

        /// <summary>
        /// This just automatically selects the first item in the listview so passing a parameter isn't supported. 
        /// We can also use this function should we need to arbitrarily send focus to a listview.
        /// </summary>
        /// <param name="shortcut"></param>
        private void ListViewActivate(IKeyboardShortcut shortcut)
        {
            var control = shortcut.Control as ListView;

            // if it is not a listview control, we try to find it inside.
            if (control == null)
            {
                // The fallback search uses VisualTreeHelpers.FindVisualChild on the shortcut's
                // Control. If no ListView is found, the method returns and does nothing else.
                control = VisualTreeHelpers.FindVisualChild<ListView>(shortcut.Control);
                if (control == null)
                {
                    return;
                }
            }

            int index = control.SelectedIndex;
            // A SelectedIndex of -1 means nothing is selected, so the first item is selected. An
            // existing selection is kept: with index 3 selected, item 3 gets the focus.
            if (index == -1)
            {
                index = 0;
                control.SelectedIndex = index;
            }
            // ContainerFromIndex gives null when the item has no generated container yet, for
            // example in an empty or virtualised list; the list itself then gets focus.
            var listviwitem = control.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            if (listviwitem != null)
            {
                listviwitem.Focus();
            }
            else
            {
                control.Focus();
            }
        }

        public ICommand ListBoxActivateCommand
        {
            get
            {
                if (_listBoxActivateCommand == null)
                {
                    _listBoxActivateCommand = new DelegateCommand<IKeyboardShortcut>(ListBoxActivate);
                }
                return _listBoxActivateCommand;
            }
        }

        /// <summary>
        /// Used to give keyboard focus to a listbox. A selected item will be chosen from the available items.
        /// </summary>
        /// <param name="shortcut"></param>
        private void ListBoxActivate(IKeyboardShortcut shortcut)
        {
            // ListView derives from ListBox, so this cast also accepts a ListView, and its
            // ListViewItem containers pass the ListBoxItem cast below.
            var control = shortcut.Control as ListBox;

            // if it is not a listbox, we try to find it inside.
            if (control == null)
            {
                control = VisualTreeHelpers.FindVisualChild<ListBox>(shortcut.Control);
                if(control == null)
                {
                    return;
                }
            }

            int index = control.SelectedIndex;
            // This is the same rule as in ListViewActivate: with no selection, index 0 is
            // selected, and otherwise the current selection is kept.
            if (index == -1)
            {
                index = 0;
                control.SelectedIndex = index;
            }
            // When no container has been generated for the index, the list box itself gets focus
            // instead.
            var listviwitem = control.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            if (listviwitem != null)
            {
                listviwitem.Focus();
            }
            else
            {
                control.Focus();
            }
        }

        public ICommand ToolBoxlFocusCommand
        {
            get
            {
                if (_toolBoxFocusCommand == null)
                {
                    _toolBoxFocusCommand = new DelegateCommand<IKeyboardShortcut>(ToolBoxlFocus);
                }
                return _toolBoxFocusCommand;
            }
        }

        private void ToolBoxlFocus(IKeyboardShortcut shortcut)
        {
            // The flag is set before the lookup, so it stays set even when no menu is found.
            shortcut.HideTilesAfterCommand = true;
            var grid = shortcut.Control as Grid;
            // Control must be a Grid. The target is a Menu named "TextMenuObject" found among its
            // visual children; if there is none, nothing gets focus.
            var testmenu = VisualTreeHelpers.FindVisualChild<Menu>(grid, "TextMenuObject");

            if (testmenu == null)
            {
                return;
            }
            testmenu.Focus();
        }
    }
}
