/*
 * Shows a list of symbols in a list box and turns a click on one into its text in the value
 * property. The constructor loads the item template and the symbol file for each instance. OnLoad
 * attaches both to symbolListBox. OnSelectedItemChanged writes the chosen symbol's text and then
 * clears the selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DYMO.ImageLibrary.Model;
using System.Linq;
using System.Windows.Media;
using Microsoft.Win32;

namespace DYMO.WPFCommon.Controls
{
    public class SymbolController : GraphicController
    {
        private DataTemplate _itemTemplate;
        private SymbolFile _symbolFile;
        static readonly FontFamily defaultfFamily = new FontFamily("DYMObvba");

        public static readonly DependencyProperty valueProperty = DependencyProperty.Register("value",
        typeof(System.String), typeof(SymbolController), new FrameworkPropertyMetadata(string.Empty));
        public string value
        {
            get { return (string)GetValue(valueProperty); }
            set { SetValue(valueProperty, value); }
        }


        public static readonly DependencyProperty fFamilyProperty = DependencyProperty.Register("fFamily",
        typeof(FontFamily), typeof(SymbolController), new FrameworkPropertyMetadata(defaultfFamily));
        public FontFamily fFamily
        {
            get { return (FontFamily)GetValue(fFamilyProperty); }
            set { SetValue(fFamilyProperty, value); }
        }

        public SymbolController()
            : base()
        {

            // load symbol list template
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri("pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/SymbolTemplate.xaml");
            // The as cast leaves _itemTemplate null if the dictionary lacks this key or holds a
            // different type under it.
            _itemTemplate = dict["SymbolItemTemplate"] as DataTemplate;

            // load symbols
            _symbolFile = new SymbolFile("pack://application:,,,/DYMO.ImageLibrary;component/Resources/Symbolfile_ser.xml");
            // LoadXML must run before categorizedList is filtered below. The matches are copied
            // with ToList so that the removal loop does not change the collection it is
            // enumerating.
            _symbolFile.LoadXML();
            // remove symbols that have no text
            foreach (SymbolFont t in _symbolFile.categorizedList.Where(t => t.Symbol.ToString().Length <= 0).ToList())
            {
                _symbolFile.categorizedList.Remove(t);
            }
        }

        protected override void OnLoad(object sender, RoutedEventArgs e)
        {
            symbolListBox.ItemTemplate = _itemTemplate;
            symbolListBox.ItemsSource = _symbolFile.categorizedList;
        }

        protected override void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // A change to a null selection is ignored. Otherwise value receives the symbol text,
            // and then SelectedItem, value and the list box selection are all reset, so the same
            // symbol can be picked again.
            if (SelectedItem != null)
            {
            value = ((SymbolFont)this.SelectedItem).Symbol.ToString();
            SelectedItem = null;
            value = null;
            symbolListBox.UnselectAll();               
            }
     }
    }
}
