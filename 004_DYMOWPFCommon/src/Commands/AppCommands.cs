/*
 * Defines shared command identities for the application. Each command is created once as a static
 * RoutedCommand or RoutedUICommand and exposed through a getter, so every view and CommandBinding
 * refers to the same instance. A command with input gestures can be triggered by those keys or
 * mouse actions wherever an element on the input route has a CommandBinding for it. The others run
 * only when a control's Command property or code invokes them. For each RoutedUICommand, the first
 * constructor argument is its display Text and the second is its Name. A separate class holds two
 * tree-view commands.
 */
using System.Windows.Input;

namespace DYMO.WPFCommon.Commands
{
    public static class AppCommands
    {
        /// <summary>
        /// This is a bare Left Alt gesture; the right Alt key is a different Key value and does not
        /// trigger it.
        /// </summary>
        private static readonly RoutedUICommand _altCommand = new RoutedUICommand("A generic command for when the Alt key is pressed", "AltCommand", typeof(AppCommands), new InputGestureCollection { new KeyGesture(Key.LeftAlt) });

        public static RoutedUICommand AltCommand
        {
            get
            {
                return _altCommand;
            }
        }

        /// <summary>
        /// A plain RoutedCommand, so it has a Name and an owner type but no display Text and no
        /// gestures.
        /// </summary>
        private static readonly RoutedCommand _registerCommand = new RoutedCommand("Register Shortcut", typeof(AppCommands));

        public static RoutedCommand RegisterShortcutCommand
        {
            get
            {
                return _registerCommand;
            }
        }

        /// <summary>
        /// Ctrl+Shift+C, distinct from plain Ctrl+C, which the built-in ApplicationCommands.Copy
        /// uses; cut and paste below follow the same pattern with X and V.
        /// </summary>
        private static readonly RoutedUICommand _copyCommand = new RoutedUICommand("A generic command for when Shift + Ctrl + C is pressed", "CopyCommand", typeof(AppCommands),  new InputGestureCollection{ new KeyGesture(Key.C, ModifierKeys.Control | ModifierKeys.Shift) });

        public static RoutedUICommand CopyCommand
        {
            get
            {
                return _copyCommand;
            }
        }

        private static readonly RoutedUICommand _cutCommand = new RoutedUICommand("A generic command for when Shift + Ctrl + X is pressed", "CutCommand", typeof(AppCommands), new InputGestureCollection { new KeyGesture(Key.X, ModifierKeys.Control | ModifierKeys.Shift) });

        public static RoutedUICommand CutCommand
        {
            get
            {
                return _cutCommand;
            }
        }

        private static readonly RoutedUICommand _pasteCommand = new RoutedUICommand("A generic command for when Shift + Ctrl + V is pressed", "PasteCommand", typeof(AppCommands), new InputGestureCollection { new KeyGesture(Key.V, ModifierKeys.Control | ModifierKeys.Shift) });

        public static RoutedUICommand PasteCommand
        {
            get
            {
                return _pasteCommand;
            }
        }

        /// <summary>
        /// Has no gesture, so it is raised only by a bound control or by code.
        /// </summary>
        private static readonly RoutedUICommand _clearLabelCommand = new RoutedUICommand("A command that signifies the user wishes to clear the current label", "ClearLabelCommand", typeof(AppCommands));

        public static RoutedUICommand ClearLabelCommand
        {
            get
            {
                return _clearLabelCommand;
            }
        }

        /// <summary>
        /// Favorite and Unfavorite are separate commands, so a handler can enable each one on its
        /// own through CanExecute.
        /// </summary>
        private static readonly RoutedUICommand _favoriteCommand = new RoutedUICommand("A command that mark file as favorite", "FavoriteCommand", typeof(AppCommands));

        public static RoutedUICommand FavoriteCommand
        {
            get
            {
                return _favoriteCommand;
            }
        }

        private static readonly RoutedUICommand _unfavoriteCommand = new RoutedUICommand("A command that mark file as unfavorite", "UnfavoriteCommand", typeof(AppCommands));

        public static RoutedUICommand UnfavoriteCommand
        {
            get
            {
                return _unfavoriteCommand;
            }
        }

        /// <summary>
        /// The show and hide balloon commands carry no gestures.
        /// </summary>
        private static readonly RoutedUICommand _showHelpBalloonCommand = new RoutedUICommand("A command that signifies ta help balloon is requesting to be shown", "ShowHelpBalloonCommand", typeof(AppCommands));

        public static RoutedUICommand ShowHelpBalloonCommand
        {
            get
            {
                return _showHelpBalloonCommand;
            }
        }

        private static readonly RoutedUICommand _hideHelpBalloonCommand = new RoutedUICommand("A command that signifies the help balloon is to be added to the do not show cache", "HideHelpBalloonCommand", typeof(AppCommands));

        public static RoutedUICommand HideHelpBalloonCommand
        {
            get
            {
                return _hideHelpBalloonCommand;
            }
        }

        /// <summary>
        /// Shift+F1 toggles in-context help, while plain F1 further down maps to content help; the
        /// Shift modifier is the only thing that tells the two apart.
        /// </summary>
        private static RoutedUICommand _inContextHelpCommand = new RoutedUICommand("A command that will display and hide the in context help", "InContextHelpCommand", typeof(AppCommands), new InputGestureCollection { new KeyGesture(Key.F1, ModifierKeys.Shift) });

        public static RoutedUICommand InContextHelpCommand
        {
            get
            {
                return _inContextHelpCommand;
            }
        }

        /// <summary>
        /// Escape, a left click and a right click all map to this command, so any click inside an
        /// element that has a binding for it is routed here and can close the help.
        /// </summary>
        private static RoutedUICommand _closeInContextHelpCommand = new RoutedUICommand("Close Incontext help if it is currently open"
                                                                                        , "CloseInContextHelpCommand"
                                                                                        , ownerType: typeof(AppCommands)
                                                                                        , inputGestures: new InputGestureCollection()
                                                                                                        {
                                                                                                            new KeyGesture(Key.Escape),
                                                                                                            new MouseGesture(MouseAction.LeftClick),
                                                                                                            new MouseGesture(MouseAction.RightClick)
                                                                                                        });

        public static RoutedUICommand CloseInContextHelpCommand
        {
            get
            {
                return _closeInContextHelpCommand;
            }
        }

        private static RoutedUICommand _contentHelpCommand = new RoutedUICommand("A command that will display content help", "ContentHelpCommand", typeof(AppCommands), new InputGestureCollection { new KeyGesture(Key.F1) });

        public static RoutedUICommand ContentHelpCommand
        {
            get
            {
                return _contentHelpCommand;
            }
        }

        /// <summary>
        /// The open and closed serialization commands share the same display Text and differ only
        /// in Name.
        /// </summary>
        private static readonly RoutedUICommand _OpenSerializationCommand = new RoutedUICommand("Open Serialization Control", "OpenSerializationCommand", typeof(AppCommands));

        public static RoutedUICommand OpenSerializationCommand
        {
            get
            {
                return _OpenSerializationCommand;
            }
        }

        private static readonly RoutedUICommand _ClosedSerializationCommand = new RoutedUICommand("Open Serialization Control", "ClosedSerializationCommand", typeof(AppCommands));

        public static RoutedUICommand ClosedSerializationCommand
        {
            get
            {
                return _ClosedSerializationCommand;
            }
        }

        /// <summary>
        /// Triggered by Ctrl+Shift+P.
        /// </summary>
        private static readonly RoutedUICommand _pinBarsCommand = new RoutedUICommand("A generic command for when Ctrl + Shift + P is pressed", "PinBarsCommand", typeof(AppCommands), new InputGestureCollection { new KeyGesture(Key.P, ModifierKeys.Control | ModifierKeys.Shift) });

        public static RoutedUICommand PinBarsCommand
        {
            get
            {
                return _pinBarsCommand;
            }
        }

        /// <summary>
        /// An empty gesture collection has the same effect as passing none; the same holds for the
        /// template transfer command.
        /// </summary>
        private static readonly RoutedUICommand _openFileCommand = new RoutedUICommand("A generic command for opening a specific file", "OpenFileCommand", typeof(AppCommands), new InputGestureCollection { });

        public static RoutedUICommand OpenFileCommand
        {
            get
            {
                return _openFileCommand;
            }
        }

        private static readonly RoutedUICommand _templateTransferCommand = new RoutedUICommand("A generic command for transferring default templates to the printer", "TemplateTransferCommand", typeof(AppCommands), new InputGestureCollection { });

        public static RoutedUICommand TemplateTransferCommand
        {
            get
            {
                return _templateTransferCommand;
            }
        }
    }

    /// <summary>
    /// Tree-view commands kept apart from AppCommands; neither has a gesture.
    /// </summary>
    public static class TreeViewCommands
    {
        private static readonly RoutedUICommand _expandAllItemsCommand = new RoutedUICommand("A generic command for expand all tree items", "ExpandAllItemsCommand", typeof(AppCommands));
        public static RoutedUICommand ExpandAllItemsCommand
        {
            get
            {
                return _expandAllItemsCommand;
            }
        }

        private static readonly RoutedUICommand _collapseAllItemsCommand = new RoutedUICommand("A generic command for collapse all tree items", "CollapseAllItemsCommand", typeof(AppCommands));
        public static RoutedUICommand CollapseAllItemsCommand
        {
            get
            {
                return _collapseAllItemsCommand;
            }
        }
    }
}
