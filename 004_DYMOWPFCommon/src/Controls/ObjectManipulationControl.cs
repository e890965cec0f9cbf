/*
 * Builds a panel with two spin boxes for the position of the first selected frame, and buttons for
 * each AlignType value plus Group and Ungroup that hand the frame list to LabelObjectHelpers. On
 * load, the boxes show that frame's position relative to LabelObjectOrigin, converted from DIPs to
 * MeasureUnit. Editing either box moves every selected frame by the offset that puts the first one
 * at the typed position.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses;
using Xceed.Wpf.Toolkit.Primitives;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The context panel of the selected objects (opened by a right click through
    /// LabelEditFrameMediator.OpenManipulationControl): the position of the first selected object
    /// in MeasureUnit from LabelObjectOrigin, stepped by Increment, and the align and group
    /// actions of LabelObjectHelpers.
    /// </summary>
    public class ObjectManipulationControl : UserControl
    {
        private readonly EditObjectFrameList _frameList;
        private readonly SpinTextBox _x = new SpinTextBox();
        private readonly SpinTextBox _y = new SpinTextBox();
        /// <summary>
        /// Set only while ShowPosition writes the boxes, so MoveSelected ignores those writes and
        /// nothing moves.
        /// </summary>
        private bool _updating;

        public ObjectManipulationControl(EditObjectFrameList frameList)
        {
            _frameList = frameList;
            MeasureUnit = MeasureUnits.English;
            StackPanel panel = new StackPanel { Background = SystemColors.ControlBrush };
            panel.Children.Add(_x);
            panel.Children.Add(_y);
            foreach (AlignType type in Enum.GetValues(typeof(AlignType)))
            {
                // The loop value is copied so each button's lambda keeps its own align type.
                AlignType align = type;
                panel.Children.Add(MakeButton(type.ToString(), () => LabelObjectHelpers.AlignObjects(align, _frameList)));
            }
            panel.Children.Add(MakeButton("Group", () => LabelObjectHelpers.AddToGroup(_frameList)));
            panel.Children.Add(MakeButton("Ungroup", () => LabelObjectHelpers.RemoveFromGroup(_frameList)));
            Content = panel;
            // A listener on each spin box's Value property runs MoveSelected on every change,
            // whether typed, spun or set in code.
            DependencyPropertyDescriptor value = DependencyPropertyDescriptor.FromProperty(UpDownBase<double?>.ValueProperty, typeof(SpinTextBox));
            value.AddValueChanged(_x, (s, e) => MoveSelected());
            value.AddValueChanged(_y, (s, e) => MoveSelected());
            // The position is shown at load rather than in the constructor, so MeasureUnit,
            // Increment and LabelObjectOrigin set after construction are the ones used.
            Loaded += (s, e) => ShowPosition();
        }

        public MeasureUnits MeasureUnit { get; set; }

        /// <summary>Step of the position fields, in DIPs.</summary>
        public double Increment { get; set; }

        /// <summary>The point of the label that position 0, 0 stands for, in DIPs.</summary>
        public Point LabelObjectOrigin { get; set; }

        private IObjectEditFrame<LabelObject> FirstSelected
        {
            get { return _frameList.ObjectEditFramList.FirstOrDefault(f => f.IsSelected); }
        }

        private Button MakeButton(string text, Action action)
        {
            Button button = new Button { Content = text };
            button.Click += (s, e) => action();
            return button;
        }

        private void ShowPosition()
        {
            IObjectEditFrame<LabelObject> frame = FirstSelected;
            if (frame == null)
                return;
            _updating = true;
            // Increment is in DIPs like the positions, so it is converted to the same unit as the
            // box values.
            _x.Increment = _y.Increment = LengthConverters.FromDIPS(Increment, MeasureUnit);
            _x.Value = LengthConverters.FromDIPS(frame.ObjectBounds.X - LabelObjectOrigin.X, MeasureUnit);
            _y.Value = LengthConverters.FromDIPS(frame.ObjectBounds.Y - LabelObjectOrigin.Y, MeasureUnit);
            _updating = false;
        }

        /// <summary>The selected objects move by the change of the first one's position.</summary>
        private void MoveSelected()
        {
            IObjectEditFrame<LabelObject> first = FirstSelected;
            // An empty box or an empty selection leaves the frames where they are.
            if (_updating || first == null || !_x.Value.HasValue || !_y.Value.HasValue)
                return;
            // Example: with origin X 10, a typed value that converts to 50 DIPs and the first
            // frame at X 40, dx is 20, so every selected frame shifts 20 DIPs right and the first
            // one lands at 60.
            double dx = LabelObjectOrigin.X + LengthConverters.ToDIPS(_x.Value.Value, MeasureUnit) - first.ObjectBounds.X;
            double dy = LabelObjectOrigin.Y + LengthConverters.ToDIPS(_y.Value.Value, MeasureUnit) - first.ObjectBounds.Y;
            foreach (IObjectEditFrame<LabelObject> frame in _frameList.ObjectEditFramList.Where(f => f.IsSelected))
            {
                Rect bounds = frame.ObjectBounds;
                frame.Relocate(new Rect(bounds.X + dx, bounds.Y + dy, bounds.Width, bounds.Height));
            }
        }
    }
}
