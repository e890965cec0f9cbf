/*
 * Provides an attached ICommand property for Selector controls. When the property receives a
 * command, the selector's SelectionChanged event is hooked, and each change runs the command with
 * the first newly added item if CanExecute allows it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DYMO.WPFCommon.MVVM
{
    public static class SelectorCommands
    {
        /// <summary>
        /// The registered name "SelectedItemCommand" matches the Get/Set accessor names, which is
        /// what lets XAML set SelectorCommands.SelectedItemCommand.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItemCommand", typeof(ICommand), typeof(SelectorCommands), new PropertyMetadata(AttachOrRemoveSelectedItemEvent));

        public static ICommand GetSelectedItemCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItemCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        public static void AttachOrRemoveSelectedItemEvent(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var selectorBase = obj as Selector;
            if (selectorBase == null)
            {
                return;
            }

            // The handler is only added on a null-to-command change and only removed on a
            // command-to-null change. Swapping one command for another keeps the single handler,
            // which reads the current value when the event fires.
            if (args.OldValue == null && args.NewValue != null)
            {
                selectorBase.SelectionChanged += ExecuteSelectionChanged;
            }

            if (args.OldValue != null && args.NewValue == null)
            {
                selectorBase.SelectionChanged -= ExecuteSelectionChanged;
            }
        }

        private static void ExecuteSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dependObj = sender as DependencyObject;
            var command = (ICommand)dependObj.GetValue(SelectedItemProperty);

            if (command == null)
            {
                return;
            }
            var selectorSource = sender as Selector;
            if (selectorSource == null)
            {
                return;
            }
            // Changes that only deselect items are ignored, and with several added items only the
            // first is passed.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            var selectedItem = e.AddedItems[0];
            //Execute command;
            if (command.CanExecute(selectedItem))
            {
                command.Execute(selectedItem);
            }
        }
    }
}
