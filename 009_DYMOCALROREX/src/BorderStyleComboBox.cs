/*
 * Builds the choices for a border-style picker and tracks which one is current. Each
 * BorderStyleItem pairs a BorderUIStyle with a stroke weight and a dash pattern. The
 * BorderStyleCollection holds six fixed choices and keeps the current style and weight. Items keep
 * no checked state of their own: IsItemChecked asks the owning collection through the
 * BorderCurrentItem interface, and setting it records the item's style there. The current weight
 * is taken from the constructor and is never changed afterwards, while the current style changes
 * on each selection.
 */
using System;
using System.Collections.ObjectModel;

using System.Windows.Media;
using DYMO.CALROREX.Runtime;
using DashStyle = DYMO.CALROREX.Runtime.DashStyle;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Represens a line style item
    /// </summary>
    public class BorderStyleItem
    {        
        double _weight;
        DoubleCollection _dashes;     
        BorderUIStyle _style;
        BorderCurrentItem _parent;

        /// <summary>
        /// The dash values follow WPF dash-array rules, where each entry is a multiple of the pen
        /// thickness, alternating on and off: Dash is 4 on and 1 off, DashDotDot is 4,1,1,1,1,1.
        /// Solid, None and any style not listed leave the collection empty, which WPF draws as a
        /// continuous line.
        /// </summary>
        public BorderStyleItem(BorderCurrentItem parent, BorderUIStyle style, double weight)
        {
            _parent = parent;
            _weight = weight;
            _style = style;
            _dashes = new DoubleCollection();
            switch (style)
            {
                case BorderUIStyle.Dash:
                    _dashes.Add(4);
                    _dashes.Add(1);
                    break;
                case BorderUIStyle.Dot:
                    _dashes.Add(1);
                    _dashes.Add(1);
                    break;
                case BorderUIStyle.DashDot:
                    _dashes.Add(4);
                    _dashes.Add(1);
                    _dashes.Add(1);
                    _dashes.Add(1);
                    break;
                case BorderUIStyle.DashDotDot:
                    _dashes.Add(4);
                    _dashes.Add(1);
                    _dashes.Add(1);
                    _dashes.Add(1);
                    _dashes.Add(1);
                    _dashes.Add(1);
                    break;
                case BorderUIStyle.ShortDash:
                    _dashes.Add(3.0);
                    _dashes.Add(3.0);
                    break;
                case BorderUIStyle.LongDash:
                    _dashes.Add(8.0);
                    _dashes.Add(6.0);
                    break;
            }
        }

        public double Weight
        {
            get { return _weight; }
            set { _weight = value; }

        }

        public DoubleCollection DashArray
        {
            get { return _dashes; }
        }

        /// <summary>
        /// Only a positive weight counts as visible, so the None entry built with weight 0.0
        /// reports false.
        /// </summary>
        public bool IsLineVisible
        {
            get
            {
                if (_weight > 0.0)
                {
                    return true;
                }
                return false;
            }
        }

        public BorderUIStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Maps the UI style to the runtime style. ShortDash and Dash both become DashStyle.Dash,
        /// so the runtime side cannot tell them apart. None and any unlisted value fall through to
        /// Solid.
        /// </summary>
        public DashStyle DashStyle
        {
            get
            {
                switch (_style)
                {
                    case BorderUIStyle.Dash:
                        return DashStyle.Dash;
                    case BorderUIStyle.Dot:
                        return DashStyle.Dot;
                    case BorderUIStyle.DashDot:
                        return DashStyle.DashDot;
                    case BorderUIStyle.DashDotDot:
                        return DashStyle.DashDotDot;
                    case BorderUIStyle.ShortDash:
                        return DashStyle.Dash;
                    case BorderUIStyle.LongDash:
                        return DashStyle.LongDash;
                    case BorderUIStyle.Solid:
                        return DashStyle.Solid;
                    default:
                        return DashStyle.Solid;
                }          
            }
        }

        /// <summary>
        /// Any assignment, true or false, makes this item's style the collection's current style.
        /// Reading the property asks the collection whether this item is current.
        /// </summary>
        public bool IsItemChecked
        {            
            get { return _parent.IsCurrentItem(this); }
            set { _parent.SetCurrentItem(this); }
        }
    }

    public class BorderStyleCollection : ObservableCollection<BorderStyleItem>, BorderCurrentItem
    {
        public BorderStyleCollection(BorderUIStyle currentStyle, double currentWeight)
        {
            _currentStyle = currentStyle;
            _currentWeight  = currentWeight;
            // The None entry comes first and has weight 0.0. The three Solid entries differ only
            // in weight, which is why IsCurrentItem also compares weights.
            this.Add(new BorderStyleItem(this, BorderUIStyle.None, 0.0));
            this.Add(new BorderStyleItem(this, BorderUIStyle.Solid, 1.0));
            this.Add(new BorderStyleItem(this, BorderUIStyle.Solid, 3.0));
            this.Add(new BorderStyleItem(this, BorderUIStyle.Solid, 6.0));
            this.Add(new BorderStyleItem(this, BorderUIStyle.ShortDash, 1.0));
            this.Add(new BorderStyleItem(this, BorderUIStyle.LongDash, 1.0));      
        }
        
        BorderUIStyle _currentStyle;
        double _currentWeight;

        /// <summary>
        /// An item is current when its style equals the current style and its weight is the closest
        /// match among all items of that style. For example, with Solid at current weight 4.0, the
        /// distances are 3, 1 and 2, so only the 3.0 item matches. At weight 2.0 the 1.0 and 3.0
        /// items tie at distance 1, so both report checked. A current style with no matching item
        /// in the list leaves nothing checked.
        /// </summary>
        public bool IsCurrentItem(BorderStyleItem item)
        {
            Func<BorderStyleItem, double> comparator = new Func<BorderStyleItem, double>(
                delegate (BorderStyleItem it)
                {
                    return Math.Abs(it.Weight - _currentWeight);
                }
            );
            double min = Double.MaxValue;

            if (item.Style == _currentStyle)
            {
                foreach (BorderStyleItem it in Items)
	            {
                    if (it.Style == _currentStyle)
                    {
                        min = Math.Min(min, comparator(it));
                    }                  
	            }
                return (min == comparator(item));
            }
            return false;
        }

        /// <summary>
        /// Only the style is updated. When Solid is picked, the checked Solid entry is still the
        /// one closest to the weight passed to the constructor, not the weight of the clicked item.
        /// </summary>
        public void SetCurrentItem(BorderStyleItem item)
        {
            _currentStyle = item.Style;
        }

        public BorderUIStyle CurrentStyle 
        { 
            get 
            {
                return _currentStyle;
            }
        }
    }
}
