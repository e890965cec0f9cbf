/*
 * A WPF control that sits on a canvas just below a ToolBox found in the active window and shows
 * previous and next navigation over a label's objects when there is more than one. Assigning
 * LabelEditFrame copies its next and previous commands and binds SortedLabelObjects and
 * SelectedObjects to the frame. Changes to those two properties set SelectedObject, and each
 * change of SelectedObject recomputes NextLabelObject and PreviousLabelObject with wrap-around.
 * After Loaded, moves and visibility changes of the ToolBox re-run SetPosition, which both places
 * the control and decides whether it is visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using DYMO.WPFCommon.HelperClasses;
using System.Windows.Input;
using DYMO.WPFCommon.Commands;
using System.Linq;
using System.ComponentModel;
using DYMO.ImageLibrary;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Custom control responsible for providing object selection capabilities in a label
    /// </summary>
    public class ObjectSelectionControl : Control
    {
        /// <summary>
        /// Pack URI of the resource dictionary that supplies the default style under the key
        /// ObjectSelectionControlStyle.
        /// </summary>
        private const string Template_URL = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/ObjectSelectionControl.xaml";
        /// <summary>
        /// Static, so only the first constructed instance loads the dictionary and later instances
        /// reuse the style; if the lookup yields null, the next instance tries again.
        /// </summary>
        private static Style _style;
        /// <summary>
        /// Cached result of the ToolBox lookup; it stays null, and the search is repeated on each
        /// access, until a ToolBox is found.
        /// </summary>
        private ToolBox _toolBox;

        /// <summary>
        /// default ctor
        /// </summary>
        public ObjectSelectionControl()
        {
            if (_style == null)
            {
                // load default template from assembly
                // this is standard procedure for control libraries and assures that
                // default template will be always loaded
                var resDict = new ResourceDictionary { Source = new Uri(Template_URL) };
                _style = resDict["ObjectSelectionControlStyle"] as Style;
            }
            this.Style = _style;

            // Positioning waits for Loaded because SetPosition needs a parent Canvas in the visual
            // tree and a ToolBox in the active window.
            Loaded += ObjectSelectionControl_Loaded;
        }

        /// <summary>
        /// Loaded event
        /// </summary>
        void ObjectSelectionControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a ToolBox no handlers are attached and no position is set, so the control
            // keeps its default placement.
            if (ToolBox == null)
                return;

            SetPosition();

            // Canvas.Left and Canvas.Top are attached properties with no change event of their
            // own, so a property descriptor is used to observe them on the ToolBox instance.
            DependencyPropertyDescriptor dpdHorz = DependencyPropertyDescriptor.FromProperty(Canvas.LeftProperty, typeof(ToolBox));
            dpdHorz.AddValueChanged(ToolBox, OnToolBoxMoved);
            DependencyPropertyDescriptor dpdVert = DependencyPropertyDescriptor.FromProperty(Canvas.TopProperty, typeof(ToolBox));
            dpdVert.AddValueChanged(ToolBox, OnToolBoxMoved);

            // Visibility of the ToolBox is also a condition in SetVisibility, so showing or hiding
            // it must refresh this control.
            ToolBox.IsVisibleChanged += (_, __) => SetPosition();

            // Width and Z-index are copied from the ToolBox once, so the control matches its
            // column and stacks at the same level.
            this.Width = ToolBox.ActualWidth;
            this.SetValue(Panel.ZIndexProperty, ToolBox.GetValue(Panel.ZIndexProperty));
        }

        /// <summary>
        /// Gets the toolbox
        /// </summary>
        ToolBox ToolBox
        {
            get
            {
                if (_toolBox == null)
                {
                    // Takes the first window that is currently active; if none is active, wnd is
                    // null.
                    var wnd = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive);

                    _toolBox = VisualTreeHelpers.FindVisualChild<ToolBox>(wnd);
                }

                return _toolBox;
            }
        }

        /// <summary>
        /// ToolBox position changed event handler
        /// </summary>
        private void OnToolBoxMoved(object sender, EventArgs args)
        {
            SetPosition();
        }

        /// <summary>
        /// Set canvas properties to match the toolbox properties
        /// </summary>
        private void SetPosition()
        {
            // When the frame's flag is false, passing a count of 1 forces the control collapsed,
            // because the count test needs more than one object.
            bool isOscShown = (bool)LabelEditFrame.GetValue(Controls.LabelEditFrame.ObjectSelectionControlShownProperty);
            if (!isOscShown)
                SetVisibility(1);
            else
                SetVisibility();

            var parent = VisualTreeHelpers.FindVisualParent<Canvas>(this);
            if (parent != null)
            {
                // Converts a point 213 units below the ToolBox's top-left corner into the parent
                // canvas's coordinates; for example, with the ToolBox at canvas (10, 40) and no
                // transforms, the control lands at (10, 253).
                Point position = ToolBox.TranslatePoint(new Point(0, 213), parent);
                
                SetValue(Canvas.LeftProperty, position.X);
                SetValue(Canvas.TopProperty, position.Y);
            }
        }


        /// <summary>
        /// LabelEditFrame dependency property
        /// <value> LabelEditFrame that corresponds to ObjectSelectionControl</value>
        /// </summary>
        public LabelEditFrame LabelEditFrame
        {
            get { return (LabelEditFrame)GetValue(LabelEditFrameProperty); }
            set { SetValue(LabelEditFrameProperty, value); }
        }

        public static readonly DependencyProperty LabelEditFrameProperty = 
            DependencyProperty.Register("LabelEditFrame", typeof(LabelEditFrame), typeof(ObjectSelectionControl), 
                                        new PropertyMetadata(OnLabelEditFrameChanged));

        /// <summary>
        /// Runs when LabelEditFrame is assigned and does all the wiring between this control and
        /// the frame, so the frame must be assigned before navigation works.
        /// </summary>
        private static void OnLabelEditFrameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                //ASSOCIATE LABELEDITFRAME WITH OSC
                var lef = e.NewValue as LabelEditFrame;
                // Without an edit frame list there is nothing to count or navigate, so the control
                // is left unwired.
                if (lef == null || lef.editobjectFramlist == null ||lef.editobjectFramlist.ObjectEditFramList == null)
                    return;

                var osc = d as ObjectSelectionControl;

                bool isOscShown = (bool)lef.GetValue(Controls.LabelEditFrame.ObjectSelectionControlShownProperty);
                // When the frame says the control is not shown, it is collapsed and no commands or
                // bindings are set; a later change of that flag does not wire it unless
                // LabelEditFrame is assigned again.
                if (!isOscShown)
                {
                    osc.SetVisibility(1);
                    return;
                }
                
                osc.NextCommand = lef.SelectNextLabelObjectCommand;
                osc.PreviousCommand = lef.SelectPreviousLabelObjectCommand;

                // bind osc.SortedLabelObjects to EditObjectframlist objects
                var sloBinding = new Binding("SortedLabelObjects");
                sloBinding.Source = lef;
                osc.SetBinding(SortedLabelObjectsProperty, sloBinding);

                var selectedObjectsBinding = new Binding("CurrentSelectedObjects");
                selectedObjectsBinding.Source = lef;
                osc.SetBinding(SelectedObjectsProperty, selectedObjectsBinding);

                osc.SetVisibility(lef.editobjectFramlist.ObjectEditFramList.Count);

                // A handler is added on each assignment; it recounts objects whenever the frame
                // list reports that the sorted list changed.
                lef.editobjectFramlist.PropertyChanged += (s, t) =>
                {
                    if (t.PropertyName.Equals("SortedObjectEditFrameList"))
                    {
                        osc.SetVisibility(lef.editobjectFramlist.ObjectEditFramList.Count);
                    }
                    
                };

            }
        }

        /// <summary>
        /// Reads the frame held by LabelEditFrameMediator rather than this control's own
        /// LabelEditFrame property.
        /// </summary>
        private void SetVisibility()
        {
            if (LabelEditFrameMediator.Instance.LabelEditFrame != null && LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist != null)
            {
                SetVisibility(LabelEditFrameMediator.Instance.LabelEditFrame.editobjectFramlist.ObjectEditFramList.Count);
            }
            else
            {
                // Collapses without touching LabelObjectCount, which keeps its previous value.
                Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible only when there are at least two objects and the ToolBox exists and is visible;
        /// for example, 2 objects with a visible ToolBox gives Visible, while 0 or 1 gives
        /// Collapsed.
        /// </summary>
        private void SetVisibility(int objectCount)
        {
            // The count is stored whatever the visibility outcome, so bindings on LabelObjectCount
            // see it even while the control is collapsed.
            LabelObjectCount = objectCount;
            if (objectCount > 1 && ToolBox != null && ToolBox.Visibility == Visibility.Visible)
                Visibility = Visibility.Visible;
            else
                Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Num of label objects in label
        /// </summary>
        public int LabelObjectCount
        {
            get { return (int)GetValue(LabelObjectCountProperty); }
            set { SetValue(LabelObjectCountProperty, value); }
        }

        public static readonly DependencyProperty LabelObjectCountProperty =
            DependencyProperty.Register("LabelObjectCount", typeof(int), typeof(ObjectSelectionControl));

        /// <summary>
        /// The command that is executed when Next button is clicked.
        /// </summary>
        public ICommand NextCommand
        {
            get { return (ICommand)GetValue(NextCommandProperty); }
            set { SetValue(NextCommandProperty, value); }
        }

        internal static readonly DependencyProperty NextCommandProperty =
            DependencyProperty.Register("NextCommand", typeof(ICommand), typeof(ObjectSelectionControl));

        /// <summary>
        /// The command that is executed when Previous button is clicked.
        /// </summary>
        public ICommand PreviousCommand
        {
            get { return (ICommand)GetValue(PreviousCommandProperty); }
            set { SetValue(PreviousCommandProperty, value); }
        }

        internal static readonly DependencyProperty PreviousCommandProperty =
            DependencyProperty.Register("PreviousCommand", typeof(ICommand), typeof(ObjectSelectionControl));

        /// <summary>
        /// Currently selected objects
        /// </summary>
        public SelectedObjectInfoCollection SelectedObjects
        {
            get { return (SelectedObjectInfoCollection)GetValue(SelectedObjectsProperty); }
            set { SetValue(SelectedObjectsProperty, value); }
        }

        public static readonly DependencyProperty SelectedObjectsProperty =
            DependencyProperty.Register("SelectedObjects", typeof(SelectedObjectInfoCollection), typeof(ObjectSelectionControl), new PropertyMetadata(OnSelectedObjectsChanged));

        /// <summary>
        /// Keeps SelectedObject in step with the frame's current selection, so navigation starts
        /// from what the user already selected.
        /// </summary>
        private static void OnSelectedObjectsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                //this ensures the label objects that are currently selected in LabelEditFrame 
                //are highlighted by OSC. In case user starts pressing next/previous without any initial selection.                
                var osc = d as ObjectSelectionControl;
                var coll = e.NewValue as SelectedObjectInfoCollection;
                // The initial selection sets SelectedObject but not HighlightSelected;
                // highlighting changes only on later collection changes.
                if (coll.Count > 0)
                    osc.SelectedObject = coll.First();

                // The handler captures this collection, so it follows changes to this instance
                // only; assigning a new collection adds another handler.
                coll.CollectionChanged += (_, __) => 
                {
                    if (coll.Count > 0)
                    {
                        osc.SelectedObject = coll.First();
                        osc.HighlightSelected = true;
                    }
                    else
                    {
                        osc.HighlightSelected = false;
                    }
                };
            }
        }
        /// <summary>
        /// Specifies whether the selected object should be highlighted
        /// </summary>
        public bool HighlightSelected
        {
            get { return (bool)GetValue(HighlightSelectedProperty); }
            set { SetValue(HighlightSelectedProperty, value); }
        }

        public static readonly DependencyProperty HighlightSelectedProperty =
            DependencyProperty.Register("HighlightSelected", typeof(bool), typeof(ObjectSelectionControl));

        /// <summary>
        /// Object list. Sorted in selection order.
        /// </summary>
        public List<IObjectEditFrame<LabelObject>> SortedLabelObjects
        {
            get { return (List<IObjectEditFrame<LabelObject>>)GetValue(SortedLabelObjectsProperty); }
            set { SetValue(SortedLabelObjectsProperty, value); }
        }

        public static readonly DependencyProperty SortedLabelObjectsProperty =
            DependencyProperty.Register("SortedLabelObjects", typeof(List<IObjectEditFrame<LabelObject>>), typeof(ObjectSelectionControl),
                new PropertyMetadata(OnSortedLabelObjectsChanged));

        /// <summary>
        /// When a sorted list arrives and nothing is selected yet, the first object is selected so
        /// that next and previous have a starting point.
        /// </summary>
        private static void OnSortedLabelObjectsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var osc = d as ObjectSelectionControl;
                var loCollection = e.NewValue as List<IObjectEditFrame<LabelObject>>;

                //Make sure something is currently highlighted
                if (loCollection.Count > 0 && osc.SelectedObject == null)
                {
                  // Building a SelectedObjectInfo and assigning it triggers
                  // OnSelectedObjectChanged, which fills in the neighbours.
                  var  selObject = new SelectedObjectInfo();
                    selObject.ObjType = loCollection[0].LabelObject;
                    osc.SelectedObject = selObject;
                }
               
            }
        }

        /// <summary>
        /// Selected object
        /// </summary>
        public SelectedObjectInfo SelectedObject
        {
            get { return (SelectedObjectInfo)GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(SelectedObjectInfo), typeof(ObjectSelectionControl),
            new PropertyMetadata(OnSelectedObjectChanged));

        /// <summary>
        /// Next and previous are recomputed only when SelectedObject changes; a new
        /// SortedLabelObjects list alone does not refresh them if a selection already exists.
        /// </summary>
        private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var osc = d as ObjectSelectionControl;
                var sel = e.NewValue as SelectedObjectInfo;

                if (osc.SortedLabelObjects != null && osc.SortedLabelObjects.Count > 0)
                {
                  // Finds the selected object in the sorted list by comparing LabelObject with
                  // ObjType using ==; if there is no match, index 0 is used as the current
                  // position.
                  IObjectEditFrame<LabelObject> nextOef = osc.SortedLabelObjects.FirstOrDefault(o => (o.LabelObject == sel.ObjType));
                    int seloInd = 0;
                    if (nextOef != null)
                        seloInd = osc.SortedLabelObjects.IndexOf(nextOef);

                    // Neighbours wrap at both ends; with 3 objects and index 2 selected, next is 0
                    // and previous is 1, and with a single object both are index 0.
                    int nextOeInd = seloInd + 1;
                    int prevOeInd = seloInd - 1;

                    //moving back to the front of the collection if end is reached
                    if (nextOeInd > osc.SortedLabelObjects.Count - 1)
                        nextOeInd = 0;

                    //move to the back of the collection
                    if (prevOeInd < 0)
                        prevOeInd = osc.SortedLabelObjects.Count - 1;

                    // Exposes the neighbouring objects themselves rather than their indices.
                    osc.NextLabelObject = osc.SortedLabelObjects[nextOeInd].LabelObject;
                    osc.PreviousLabelObject = osc.SortedLabelObjects[prevOeInd].LabelObject;
                }
            }
        }

        /// <summary>
        /// The object that follows the selected one in SortedLabelObjects, wrapping to the first;
        /// it is set only by OnSelectedObjectChanged.
        /// </summary>
        public DYMO.CALROREX.Runtime.LabelObject NextLabelObject
        {
            get { return (DYMO.CALROREX.Runtime.LabelObject)GetValue(NextLabelObjectProperty); }
            set { SetValue(NextLabelObjectProperty, value); }
        }

        public static readonly DependencyProperty NextLabelObjectProperty =
            DependencyProperty.Register("NextLabelObject", typeof(DYMO.CALROREX.Runtime.LabelObject), typeof(ObjectSelectionControl));

        /// <summary>
        /// The object that precedes the selected one in SortedLabelObjects, wrapping to the last;
        /// it is set only by OnSelectedObjectChanged.
        /// </summary>
        public DYMO.CALROREX.Runtime.LabelObject PreviousLabelObject
        {
            get { return (DYMO.CALROREX.Runtime.LabelObject)GetValue(PreviousLabelObjectProperty); }
            set { SetValue(PreviousLabelObjectProperty, value); }
        }

        public static readonly DependencyProperty PreviousLabelObjectProperty =
            DependencyProperty.Register("PreviousLabelObject", typeof(DYMO.CALROREX.Runtime.LabelObject), typeof(ObjectSelectionControl));
    }
}
