/*
 * Declares two bool attached properties with default metadata, so each starts false and has no
 * change callback. They only store a value on an element; nothing in this class reacts when either
 * one is set.
 */
using System.Windows;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class ExpanderProperties
    {
        public static readonly DependencyProperty IsExpandedLeftandTopProperty =
     DependencyProperty.RegisterAttached("IsExpandedLeftandTop", typeof(bool), typeof(ExpanderProperties));


        public static bool GetIsExpandedLeftandTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsExpandedLeftandTopProperty);
        }

        public static void SetIsExpandedLeftandTop(DependencyObject obj, bool value)
        {
            obj.SetValue(IsExpandedLeftandTopProperty, value);
        }

        public static readonly DependencyProperty IsExpandedLeftandTopForShapeProperty =
    DependencyProperty.RegisterAttached("IsExpandedLeftandTopForShape", typeof(bool), typeof(ExpanderProperties));


        public static bool GetIsExpandedLeftandTopForShape(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsExpandedLeftandTopForShapeProperty);
        }

        public static void SetIsExpandedLeftandTopForShape(DependencyObject obj, bool value)
        {
            obj.SetValue(IsExpandedLeftandTopForShapeProperty, value);
        }
    }

}
