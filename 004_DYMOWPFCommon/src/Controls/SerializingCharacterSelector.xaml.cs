/*
 * Renders a collection of serialization segments as a grid of fixed-size character cells on a
 * canvas, one row per RowOrder, and places a resizable outline over each variable segment. The
 * layout is rebuilt from scratch whenever the data context changes or its model reports a
 * VariableSegments change. When an outline is resized, the pixel movement becomes a
 * character-count change, and a bubbling routed event carries a cloned segment and that change to
 * outside handlers. The handlers' result is then used to snap the outline to whole cells.
 * Selection and validation scan the rendered cells, so they depend on AddTextBlock having built
 * the canvas first.
 */
namespace DYMO.WPFCommon.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using DYMO.Common;
    using DYMO.WPFCommon.Controls.DataSerializationControls;
    using DYMO.WPFCommon.DataSerialization;
    using DYMO.WPFCommon.HelperClasses;
    using Point = System.Windows.Point;

    public partial class SerializingCharacterSelector
    {
        /// <summary>
        /// Cell size in pixels. Every canvas position and outline size here is a multiple of these,
        /// and GetIndexInfo divides by txtBlockWidth to turn pixels back into character counts.
        /// </summary>
        private double txtBlockWidth = 24;
        private double txtBlockHeight = 34;
        /// <summary>
        /// Bubbling routed events raised during and after an outline resize. Handlers receive a
        /// clone of the segment plus the computed index change.
        /// </summary>
        public static readonly RoutedEvent OnSegmentChangingEvent = EventManager.RegisterRoutedEvent("OnSegmentChanging", RoutingStrategy.Bubble, typeof(SegmentChangingEventHandler), typeof(SerializingCharacterSelector));
        public static readonly RoutedEvent OnSegmentChangedEvent = EventManager.RegisterRoutedEvent("OnSegmentChanged", RoutingStrategy.Bubble, typeof(SegmentChangedEventHandler), typeof(SerializingCharacterSelector));

        public event SegmentChangingEventHandler OnSegmentChanging
        {
            add
            {
                AddHandler(OnSegmentChangingEvent, value);
            }
            remove
            {
                RemoveHandler(OnSegmentChangingEvent, value);
            }
        }

        public event SegmentChangedEventHandler OnSegmentChanged
        {
            add
            {
                AddHandler(OnSegmentChangedEvent, value);
            }
            remove
            {
                RemoveHandler(OnSegmentChangedEvent, value);
            }
        }

        /// <summary>
        /// Yields null when the data context is anything other than SerializationSegments.
        /// </summary>
        public RangeObservableCollection<SerializationSegment> SegmentList
        {
            get
            {
                RangeObservableCollection<SerializationSegment> returnSegment = null;
                if (DataContext is SerializationSegments)
                {
                    returnSegment = ((SerializationSegments)DataContext).serialSegments;
                }

                return returnSegment;
            }
        }

        private bool SerializationControlisEnabledProperty = false;
        public bool SerializationControlisEnabled
        {
            get
            {
                return SerializationControlisEnabledProperty;
            }

            set
            {
                SerializationControlisEnabledProperty = value;
            }
        }

        public SerializingCharacterSelector()
        {
            InitializeComponent();

            DataContextChanged += SerializingCharacterSelector_DataContextChanged;

            // Handlers registered on this control receive the size events that bubble up from the
            // outline children placed on PART_Canvas.
            AddHandler(SerializingCharacterOutline.OnSegmentSizeChangingEvent, new SegmentSizeChangingEventHandler(OnSegmentSizeChanging));
            AddHandler(SerializingCharacterOutline.OnSegmentSizeChangedEvent, new SegmentSizeChangedEventHandler(OnSegmentSizeChanged));
        }

        private void SerializingCharacterSelector_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the previous model keeps its later property changes from rebuilding
            // this control's layout.
            if (e.OldValue is SerializationSegments)
            {
                ((SerializationSegments)e.OldValue).PropertyChanged -= SerializingCharacterSelector_PropertyChanged;
            }

            if (DataContext is SerializationSegments)
            {
                ((SerializationSegments)DataContext).PropertyChanged += SerializingCharacterSelector_PropertyChanged;
                // Rebuilds at once, so the canvas matches the new model without waiting for a
                // property change.
                AddTextBlock();
            }
        }

        private void SerializingCharacterSelector_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only this property name triggers a rebuild; other notifications are ignored.
            if (e.PropertyName == "VariableSegments")
            {
                AddTextBlock();
            }
        }

        /// <summary>
        /// The Y arguments carry outline widths, not vertical positions. A moved left edge means
        /// the change happened on the left (isLeft stays true); an unchanged left means the right
        /// edge moved. Growth sets isAdd, while a shrink or no change leaves it false. Example with
        /// 24-pixel cells: left 48 to 24 and width 72 to 96 gives isAdd, isLeft and 48/24 − 24/24 =
        /// 1 cell.
        /// </summary>
        private SegmentChangeData GetIndexInfo(double oldLeft, double oldWidth, double newLeft, double newWidth)
        {
            double calIndex = 0;
            bool isAdd = false;
            bool isLeft = true;
            if (newWidth - oldWidth > 0)
            {
                isAdd = true;
                if (newLeft != oldLeft)
                {
                    double oldLeftIndex = oldLeft / txtBlockWidth;
                    double newLeftIndex = newLeft / txtBlockWidth;
                    calIndex = oldLeftIndex - newLeftIndex;
                }
                else
                {
                    isLeft = false;
                    calIndex = (newWidth - oldWidth) / txtBlockWidth;
                }
            }
            else
            {
                if (newLeft != oldLeft)
                {
                    double oldLeftIndex = oldLeft / txtBlockWidth;
                    double newLeftIndex = newLeft / txtBlockWidth;
                    calIndex = newLeftIndex - oldLeftIndex;
                }
                else
                {
                    // These are the right-edge positions before and after, in cells; their
                    // difference is the number removed. Equal widths with an unchanged left land
                    // here with a count of 0.
                    double oldLeftIndex = (oldLeft + oldWidth) / txtBlockWidth;
                    double newLeftIndex = (oldLeft + newWidth) / txtBlockWidth;
                    isLeft = false;
                    calIndex = oldLeftIndex - newLeftIndex;
                }
            }

            // Callers read direction from IsAdded and IsLeft, so the count is kept non-negative.
            calIndex = Math.Abs(calIndex);
            return new SegmentChangeData(calIndex, isAdd, isLeft);
        }

        private void OnSegmentSizeChanging(object sender, SegmentSizeChangingEventArgs e)
        {
            var original = e.OriginalSource as SerializingCharacterOutline;
            if (original == null)
            {
                return;
            }

            // The outline passes its left edge in X and its width in Y, so the "Top" variables
            // below hold widths.
            var newLeft = e.NewPoint.X;
            var oldLeft = e.OldPoint.X;

            var oldTop = e.OldPoint.Y;
            var newTop = e.NewPoint.Y;

            SegmentChangeData indexInfo = GetIndexInfo(oldLeft, oldTop, newLeft, newTop);

            // Handlers get a clone, so edits they make to it do not touch the segment held by the
            // outline.
            SerializationSegment segTexBlock = original.segment.Clone();
            var ssceArgs = new SegmentChangingEventArgs(OnSegmentChangingEvent, this, segTexBlock, indexInfo);
            RaiseEvent(ssceArgs);
            // After handlers run, the index diff on the args, which they may have adjusted, is
            // turned back into pixels so the outline snaps to whole cells. A right-edge change
            // only alters the width: adding 2 cells to width 72 gives 72 + 48 = 120.
            if (!indexInfo.IsLeft)
            {
                double heightIndex = indexInfo.IsAdded ? ssceArgs.NewIndexDiff.IndexDiff : -ssceArgs.NewIndexDiff.IndexDiff;
                newTop = oldTop + (heightIndex * txtBlockWidth);
            }
            else
            {
                // A left-edge change moves the left edge and the width in opposite directions, so
                // the right edge stays put. Adding 1 cell from left 48 and width 72 gives newVal
                // −24, left 24 and width 96.
                double graphicIndex = indexInfo.IsAdded ? -ssceArgs.NewIndexDiff.IndexDiff : ssceArgs.NewIndexDiff.IndexDiff;
                var newVal = graphicIndex * txtBlockWidth;
                newLeft = oldLeft + newVal;
                newTop = oldTop - newVal;
            }

            // Writing NewPoint back hands the snapped left edge and width to the sender.
            e.NewPoint = new Point(newLeft, newTop);
        }

        /// <summary>
        /// Raises the final event once a resize ends; unlike the changing handler, this one does
        /// not rewrite the point.
        /// </summary>
        private void OnSegmentSizeChanged(object sender, SegmentSizeChangedEventArgs e)
        {
            var original = e.OriginalSource as SerializingCharacterOutline;
            if (original == null)
            {
                return;
            }

            SegmentChangeData indexInfo = GetIndexInfo(e.oldPoint.X, e.oldPoint.Y, e.newPoint.X, e.newPoint.Y);

            SerializationSegment segTexBlock = original.segment.Clone();
            var ssceArgs = new SegmentChangedEventArgs(OnSegmentChangedEvent, this, segTexBlock, indexInfo);
            RaiseEvent(ssceArgs);
        }

        /// <summary>
        /// Discards every rendered cell and outline and rebuilds them from SegmentList. Sorting by
        /// row, then Order, then start index creates each row's cells left to right and each
        /// segment's cells before its outline. Character indices continue across rows, so each row
        /// after the first is shifted left by the highest end index of the nearest earlier
        /// non-empty row, plus one.
        /// </summary>
        internal void AddTextBlock()
        {
            PART_StackPanel.Children.Clear();
            PART_Canvas.Children.Clear();
            int row = 0, maxLength = 0, lastEndIndex = 0, strtRowIndx = 0;
            var segmentList = SegmentList.OrderBy(s => s.RowOrder).ThenBy(s => s.Order).ThenBy(s => s.startindx).ToList();
            // An empty list leaves both panels cleared and the panel size untouched.
            if (segmentList.Count <= 0)
            {
                return;
            }

            row = segmentList.Min(s => s.RowOrder);
            strtRowIndx = segmentList.Where(s => s.RowOrder == row).Max(s => s.endindx);
            // Passed to each outline, which receives true only when there is at most one variable
            // segment.
            int totalSegmentCount = segmentList.Where(s => s.SegmentType == ESegmentType.Variable).Count();

            foreach (SerializationSegment item in segmentList)
            {
                // On entering a row above 0, this walks back through row−1, row−2 and so on to the
                // nearest non-empty row and takes its highest end index as the offset. The first
                // row keeps an offset of 0.
                if (row != item.RowOrder)
                {
                    row = item.RowOrder;
                    if (row > 0)
                    {
                        for (var i = 1; i <= row; i++)
                        {
                            if (segmentList.Where(s => s.RowOrder == row - i).Count() > 0)
                            {
                                lastEndIndex = segmentList.Where(s => s.RowOrder == row - i).Max(s => s.endindx);
                                break;
                            }
                        }

                        // Highest end index in the current row. Together with the offset, it
                        // measures the row's width in cells.
                        strtRowIndx = segmentList.Where(s => s.RowOrder == row).Max(s => s.endindx);
                    }
                }

                // Add and Create Graphic
                CreateandAddSegmentTextBlock(item, lastEndIndex);
                // Outlines are added only for variable segments, and each is created after its
                // segment's cells, which SetSelection relies on.
                if (item.SegmentType == ESegmentType.Variable)
                {
                    AddMovingHandler(item, lastEndIndex, totalSegmentCount);
                }

                // Width tracking takes the span between this row's highest end index and the
                // previous row's highest end index. For example, a row ending at 14 after a row
                // ending at 9 counts 5 cells.
                if (row > 0)
                {
                    if (segmentList.Where(s => s.RowOrder == row - 1).Count() > 0)
                    {
                        lastEndIndex = segmentList.Where(s => s.RowOrder == row - 1).Max(s => s.endindx);
                        maxLength = Math.Max(maxLength, Math.Abs(strtRowIndx - lastEndIndex));
                    }
                }

                maxLength = Math.Max(maxLength, Math.Abs(strtRowIndx - lastEndIndex));
            }

            // Each cell is allotted its width plus 3 pixels. With 5 cells of 24 pixels this gives
            // 120 + 15 = 135.
            PART_StackPanel.Width = (maxLength * txtBlockWidth) + (maxLength * 3);
            // Height covers rows 0 through the highest RowOrder.
            PART_StackPanel.Height = (segmentList.Max(s => s.RowOrder) + 1) * txtBlockHeight;
        }

        /// <summary>
        /// Places a draggable outline over a variable segment, aligned with its cells on the same
        /// row and sized to originalValue.Length cells. The outline keeps a reference to the
        /// segment so the size events can clone it.
        /// </summary>
        private void AddMovingHandler(SerializationSegment seg, int preLineLastIndex, int totalSegmentCount)
        {
            // Add Moving Handler
            int actualStartIndex = seg.startindx;
            // This is the same row offset used for the cells: start 10 after a row ending at 9
            // becomes 10 − 9 − 1 = 0. An offset of 0 leaves the index unchanged.
            if (preLineLastIndex > 0)
            {
                actualStartIndex = seg.startindx - preLineLastIndex - 1;
            }

            var outlinePositionX = actualStartIndex * txtBlockWidth;
            var outlinePositionY = seg.RowOrder * txtBlockHeight;
            var outlineWidth = (seg.originalValue.Length) * txtBlockWidth;
            var outline = new SerializingCharacterOutline(totalSegmentCount <= 1, seg.startindx, seg.endindx, seg.RowOrder, txtBlockWidth)
            {
                Margin = new Thickness(0)
            };

            Canvas.SetLeft(outline, outlinePositionX);
            Canvas.SetTop(outline, outlinePositionY);
            // Puts outlines near the top of the z-order; outlines on rows with a larger offset get
            // a slightly lower value.
            Panel.SetZIndex(outline, int.MaxValue - Math.Max(0, preLineLastIndex));
            outline.Width = outlineWidth;
            outline.segment = seg;
            PART_Canvas.Children.Add(outline);
        }

        /// <summary>
        /// A segment whose start and end index match becomes one block holding its whole
        /// originalValue. Any other segment becomes one block per character, with consecutive
        /// CharacterIndex values from startindx and the same row offset as its outline.
        /// </summary>
        private void CreateandAddSegmentTextBlock(SerializationSegment segment, int preLineLastIndex)
        {
            int startIndex = segment.startindx;
            int endIndex = segment.endindx;
            int actualStartIndex = segment.startindx;
            if (preLineLastIndex > 0)
            {
                actualStartIndex = segment.startindx - preLineLastIndex - 1;
            }

            if (startIndex == endIndex)
            {
                SegmentTextBlock textBlock = new SegmentTextBlock(segment.originalValue, startIndex, segment.SegmentType, segment.Order, txtBlockWidth, txtBlockHeight, segment.Order, segment.RowOrder);
                Canvas.SetLeft(textBlock, actualStartIndex * txtBlockWidth);
                Canvas.SetTop(textBlock, segment.RowOrder * txtBlockHeight);
                PART_Canvas.Children.Add(textBlock);
            }
            else
            {
                var characterArray = segment.originalValue.ToCharArray();
                for (int indx = 0; indx < characterArray.Length; indx++)
                {
                    string character = characterArray[indx].ToString();
                    SegmentTextBlock textBlock = new SegmentTextBlock(character, startIndex + indx, segment.SegmentType, segment.Order, txtBlockWidth, txtBlockHeight, segment.Order, segment.RowOrder);
                    Canvas.SetLeft(textBlock, (actualStartIndex + indx) * txtBlockWidth);
                    Canvas.SetTop(textBlock, segment.RowOrder * txtBlockHeight);
                    PART_Canvas.Children.Add(textBlock);
                }
            }
        }

        /// <summary>
        /// Scans canvas children in insertion order and records the position of the variable cell
        /// whose CharacterIndex equals seg.startindx. An outline is selected only if it sits
        /// exactly there and isSelected is true; every other outline is deselected. The coordinates
        /// start as NaN, which equals nothing, so outlines reached before the matching cell are
        /// always deselected.
        /// </summary>
        internal void SetSelection(SerializationSegment seg, bool isSelected)
        {
            double xAxis = double.NaN;
            double yAxis = double.NaN;
            foreach (var item in PART_Canvas.Children)
            {
                if (item is SegmentTextBlock
                    && ((SegmentTextBlock)item).SegmentType == ESegmentType.Variable)
                {
                    if (seg.startindx == ((SegmentTextBlock)item).CharacterIndex)
                    {
                        xAxis = Canvas.GetLeft((SegmentTextBlock)item);
                        yAxis = Canvas.GetTop((SegmentTextBlock)item);
                    }
                }

                if (item is SerializingCharacterOutline)
                {
                    if (isSelected && xAxis == Canvas.GetLeft((SerializingCharacterOutline)item)
                        && yAxis == Canvas.GetTop((SerializingCharacterOutline)item))
                    {
                        ((SerializingCharacterOutline)item).Isselected = true;
                    }
                    else
                    {
                        ((SerializingCharacterOutline)item).Isselected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether moving an outline edge lands on a cell of the wanted kind in the same
        /// row. When Y is NaN, X is the left-edge movement; otherwise Y is the right-edge movement.
        /// A zero in either coordinate gives false.
        /// </summary>
        internal bool IsValidated(int startIndex, int endIndex, int rowIndex, Point checkValue, bool isNumeric)
        {
            bool ret = false;
            if (checkValue.X == 0 || checkValue.Y == 0)
            {
                return ret;
            }

            List<SegmentTextBlock> visualChildList = VisualTreeHelpers.GetVisualChildCollection<SegmentTextBlock>(PART_Canvas);
            SegmentTextBlock item = null;
            if (double.IsNaN(checkValue.Y))
            {
                // Pixels become cells by rounding X over (cell width − 1). X = 46 with 24-pixel
                // cells gives 46 / 23 = 2, so the start moves 2 cells left, and the nearest cell
                // at or before it is checked.
                double inPixcels = Math.Round(checkValue.X / (txtBlockWidth - 1));
                int aValueinPixcels = int.Parse(inPixcels.ToString());
                startIndex = startIndex - aValueinPixcels;
                item = visualChildList.Where(t => t.CharacterIndex <= startIndex && t.rowOrder == rowIndex)
                                        .OrderByDescending(t => t.CharacterIndex).FirstOrDefault();
            }
            else
            {
                // Growing to the right needs at least one cell after the current end in the same
                // row.
                if (visualChildList.Where(t => t.CharacterIndex > endIndex && t.rowOrder == rowIndex).Count() <= 0)
                {
                    return false;
                }

                // Here pixels are divided by the full cell width. Y = 50 gives round(2.08) = 2
                // cells added to endIndex, and the nearest cell at or after it is checked.
                double inPixcels = Math.Round(checkValue.Y / txtBlockWidth);
                int aValueinPixcels = int.Parse(inPixcels.ToString());
                endIndex = endIndex + aValueinPixcels;
                item = visualChildList.Where(t => t.CharacterIndex >= endIndex && t.rowOrder == rowIndex)
                                        .OrderBy(t => t.CharacterIndex).FirstOrDefault();
            }

            if (item != null)
            {
                // No cell found gives false. A cell that is neither numeric nor a Latin letter
                // also fails; otherwise the cell must match the requested kind.
                if (Tools.IsNumeric(item.txtBlockText) || Tools.IsLatinAlpha(item.txtBlockText))
                {
                    ret = isNumeric ? Tools.IsNumeric(item.txtBlockText) : Tools.IsLatinAlpha(item.txtBlockText);
                }
            }

            return ret;
        }
    }
}
