/*
 * A control whose look comes from "StickerSelectorStyle" in the StartingPointIndicator dictionary.
 * It exposes AdornerMoving as a dependency property, which StickerSelectorAdorner sets while the
 * selector is being dragged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public class StickerSelector : Control
    {
        public bool AdornerMoving
        {
            get { return (bool)GetValue(AdornerMovingProperty); }
            set { SetValue(AdornerMovingProperty, value); }
        }

        public static readonly DependencyProperty AdornerMovingProperty =
            DependencyProperty.Register("AdornerMoving", typeof(bool), typeof(StickerSelector));

        public StickerSelector() : base()
        {
            string uri = @"pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/StartingPointIndicator.xaml";

            // A new dictionary is loaded from the pack URI on every construction. A missing key
            // leaves Style null.
            ResourceDictionary resourceDCT = new ResourceDictionary();
            resourceDCT.Source = new Uri(uri);

            Style = resourceDCT["StickerSelectorStyle"] as Style;
            
        }
    }
}
