/*
 * Draws an outline rectangle on the HighlightSelection panel for each usable rectangle in
 * SelectionList, then recolors the outline whose position matches SelectedRect. Changing
 * SelectionList clears and rebuilds every outline with the hover brush. Setting SelectedRect to a
 * non-empty value walks those outlines and swaps their brushes. Matching uses canvas position
 * alone, so both methods must clamp Left and Top the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
    public partial class SerializingTextOverFlow : UserControl
    {
        /// <summary>
        /// Defaults to null, and assigning a different value rebuilds the outlines through
        /// OnSelectionListChanged.
        /// </summary>
        public static readonly DependencyProperty SelectionListProperty =
            DependencyProperty.Register("SelectionList", typeof(IEnumerable<Rect>), typeof(SerializingTextOverFlow), new FrameworkPropertyMetadata(null, OnSelectionListChanged));

        public IEnumerable<Rect> SelectionList
        {
            get { return (IEnumerable<Rect>)GetValue(SelectionListProperty); }
            set { SetValue(SelectionListProperty, value); }
        }

        private static void OnSelectionListChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SerializingTextOverFlow m = sender as SerializingTextOverFlow;
            m.ApplySelectionList();
        }

        /// <summary>
        /// Defaults to Rect.Empty, which the change handler treats as no selection.
        /// </summary>
        public static readonly DependencyProperty SelectedRectProperty =
            DependencyProperty.Register("SelectedRect", typeof(Rect), typeof(SerializingTextOverFlow), new FrameworkPropertyMetadata(Rect.Empty, OnSelectedRectChanged));

        public Rect SelectedRect
        {
            get { return (Rect)GetValue(SelectedRectProperty); }
            set { SetValue(SelectedRectProperty, value); }
        }

        private static void OnSelectedRectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SerializingTextOverFlow m = sender as SerializingTextOverFlow;

            // Returning to Rect.Empty leaves the current strokes as they are rather than clearing
            // the highlight.
            if (m.SelectedRect != Rect.Empty)
            {
                m.HighlightSelected();
            }
        }

        public SerializingTextOverFlow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Rebuilding resets every stroke to the hover brush, so the selected colour only returns
        /// when SelectedRect changes to a new value afterwards.
        /// </summary>
        void ApplySelectionList()
        {
            double topMaxValue = this.Width;
            double bottonMaxValue = this.Height;

            double ltlX = Canvas.GetLeft(this);
            double ltlY = Canvas.GetTop(this);

            // Old outlines are removed first, so a null or empty list leaves the panel blank.
            HighlightSelection.Children.Clear();

            if (SelectionList == null || SelectionList.Count() <= 0)
            {
                return;
            }

            foreach (var rc in SelectionList)
            {
                // Empty rects and rects with infinite or NaN width are skipped; height is not
                // checked.
                if (rc != Rect.Empty && !double.IsInfinity(rc.Width) && !double.IsNaN(rc.Width))
                {
                    Rectangle newRc = new Rectangle();
                    newRc.Stroke = Application.Current.Resources["active_hoverSecondLevelBrush"] as Brush;
                    newRc.StrokeThickness = 2;
                    // Size is capped at the control's Width and Height, e.g. a 500x40 rect in a
                    // 300x200 control becomes a 300x40 outline.
                    newRc.Width = Math.Min(topMaxValue, rc.Width);
                    newRc.Height = Math.Min(bottonMaxValue, rc.Height);

                    // Negative offsets become 0, and HighlightSelected repeats this clamp to find
                    // the matching outline.
                    Canvas.SetLeft(newRc, Math.Max(0, rc.Left));
                    Canvas.SetTop(newRc, Math.Max(0, rc.Top));
                    HighlightSelection.Children.Add(newRc);
                }
            }
        }

        void HighlightSelected()
        {
            foreach (object ii in HighlightSelection.Children)
            {
                if (ii is Rectangle)
                {
                    double ltlX = Canvas.GetLeft(ii as Rectangle);
                    double ltlY = Canvas.GetTop(ii as Rectangle);

                    // Exact double equality on clamped coordinates, e.g. SelectedRect at (-5, 12)
                    // matches the outline at (0, 12); all non-matching outlines get the hover
                    // brush back.
                    if (Math.Max(0, SelectedRect.Left) == ltlX &&
                        Math.Max(0, SelectedRect.Top) == ltlY)
                    {
                        (ii as Rectangle).Stroke = Application.Current.Resources["active_newBrush"] as Brush;
                    }
                    else
                    {
                        (ii as Rectangle).Stroke = Application.Current.Resources["active_hoverSecondLevelBrush"] as Brush;
                    }
                }
            }
        }
    }
}
