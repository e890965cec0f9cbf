/*
 * Supplies a control whose cut and copy buttons act only when a click is both pressed and released
 * on the same button. The down command captures the mouse on the button. The up command releases
 * it, hit-tests the pointer position against the button and, if anything in the button lies under
 * the pointer, calls the mediator's cut or copy handler. The style comes from a XAML resource
 * dictionary loaded by the first constructor and shared by every instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.Controls
{
    public class GenericEditActionsControl : Control
    {
        private const string CONTROLTEMPLATE_URL = "pack://application:,,,/DYMO.WPFCommon;component/DataTemplates/GenericEditorActionsDataTemplate.xaml";
        #region data members
        private static Style _style;
        #endregion

        #region constructors
        public GenericEditActionsControl()
        {
            if (_style == null)
            {
                _style =
                    new ResourceDictionary()
                    {
                        Source = new Uri(CONTROLTEMPLATE_URL)
                    }["genericEditorActionsStyle"] as Style;
            }
            Style = _style;
            Loaded += new RoutedEventHandler(GenericEditActionsControl_Loaded);
        }
        #endregion

        #region dependency properties
        public static readonly DependencyProperty ShowInContextHelpProperty =
            DependencyProperty.Register(
                "ShowInContextHelp",
                typeof(bool),
                typeof(GenericEditActionsControl),
                new FrameworkPropertyMetadata(false));

        public bool ShowInContextHelp
        {
            get
            {
                return (bool)GetValue(ShowInContextHelpProperty);
            }
            set
            {
                SetValue(ShowInContextHelpProperty, value);
            }
        }
        #endregion

        #region events

        private void GenericEditActionsControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region access methods

        #region Commands

        private DelegateCommand<object> _buttonUpPressedCommand;
        /// <summary>
        /// Created on first read and cached per instance, so bindings get the same command object
        /// each time.
        /// </summary>
        public ICommand ButtonUpPressedCommand
        {
            get
            {
                if (_buttonUpPressedCommand == null)
                {
                    _buttonUpPressedCommand = new DelegateCommand<object>(ButtonUpPressed);
                }
                return _buttonUpPressedCommand;
            }
        }

        private void ButtonUpPressed(object parameter)
        {
            // The command parameter must be the Button itself, since it is cast directly.
            Button currentSender = (Button)parameter;

            currentSender.ReleaseMouseCapture();
            // A flow-document List serves only as a hit counter: each hit inside the button adds
            // an empty ListItem, and the test continues.
            List mouseUpGrid = new List();
            VisualTreeHelper.HitTest(
                currentSender,
                null,
                new HitTestResultCallback((HitTestResult hit) =>
                {
                    mouseUpGrid.ListItems.Add(new ListItem());
                    return HitTestResultBehavior.Continue;
                })
                ,
                new PointHitTestParameters(Mouse.GetPosition(currentSender)
                )
            );

            // Any hit means the pointer was over the button on release; a press that is dragged
            // off the button and released elsewhere does nothing.
            if ((mouseUpGrid != null) && (mouseUpGrid.ListItems.Count > 0))
            {
                // The choice rests only on the Name: a button named CutButton cuts, and any other
                // button using this command copies.
                if (currentSender.Name == "CutButton")
                {
                    LabelEditFrameMediator.Instance.Cuthandler();
                }
                else
                {
                    LabelEditFrameMediator.Instance.Copyhandler();
                }

            }
            mouseUpGrid = null;
        }
        
        private DelegateCommand<object> _buttonDownPressedCommand;
        public ICommand ButtonDownPressedCommand
        {
            get
            {
                if (_buttonDownPressedCommand == null)
                {
                    _buttonDownPressedCommand = new DelegateCommand<object>(ButtonDownPressed);
                }
                return _buttonDownPressedCommand;
            }
        }
        private void ButtonDownPressed(object parameter)
        {
            Button currentSender = (Button)parameter;
            // A null parameter skips the capture; otherwise the mouse stays captured until
            // ButtonUpPressed releases it.
            if (currentSender != null)
            {
                currentSender.CaptureMouse();
            }
        }
        #endregion
        #endregion
    }
}
