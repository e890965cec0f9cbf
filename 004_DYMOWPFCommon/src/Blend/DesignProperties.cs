/*
 * Provides design-time attached properties that let a view be previewed in a designer with a data
 * template, a theme, a background or sample grid rows. Each change callback first checks whether a
 * designer hosts the process and returns at once if not, so none of these properties has any
 * effect at run time. DesignType finds a XAML resource dictionary URI, either from a DesignView
 * attribute or from the type and assembly names. It loads that dictionary and applies the
 * DataTemplate whose DataType matches. SampleDataTable builds fixed in-memory lists from the two
 * row classes and pushes them into a grid's ItemsSource by reflection.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Reflection;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace DYMO.WPFCommon.Blend
{
    public static class DesignProperties
    {
        // Using a DependencyProperty as the backing store for DesignType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DesignTypeProperty =
            DependencyProperty.RegisterAttached("DesignType", typeof(Type), 
                typeof(DesignProperties), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnDesignTypeChanged)));

        public static Type GetDesignType(DependencyObject obj)
        {
            return (Type)obj.GetValue(DesignTypeProperty);
        }

        public static void SetDesignType(DependencyObject obj, Type value)
        {
            obj.SetValue(DesignTypeProperty, value);
        }

        private static void OnDesignTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // this props only affect design mode. If not in design mode return
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            //- Content-Control
            if (obj is ContentControl)
            {
                ContentControl control = (obj as ContentControl);

                // This expects a non-null Type, because getUri dereferences it straight away.
                Type designType = args.NewValue as Type;
                Uri resourceUri = getUri(designType);

                var rd = new ResourceDictionary();
                rd.Source = resourceUri;

                // First() throws InvalidOperationException when the dictionary has no DataTemplate
                // whose DataType equals the design type exactly; a template declared for a base
                // type does not match.
                object template = rd.Values
                    .Cast<object>()
                    .Where((o) =>
                        o is DataTemplate &&
                        ((o as DataTemplate).DataType as Type) == designType)
                    .Select<object, DataTemplate>((o) => o as DataTemplate)
                    .First();

                control.ContentTemplate = template as DataTemplate;
            }

            //- Items-Control
            if (obj is ItemsControl)
            {
                // This uses the same dictionary lookup as the content branch, but the matching
                // template becomes the per-item template of the list.
                ItemsControl control = (obj as ItemsControl);

                Type designType = args.NewValue as Type;
                Uri resourceUri = getUri(designType);

                var rd = new ResourceDictionary();
                rd.Source = resourceUri;

                object template = rd.Values
                    .Cast<object>()
                    .Where((o) =>
                        o is DataTemplate &&
                        ((o as DataTemplate).DataType as Type) == designType)
                    .Select<object, DataTemplate>((o) => o as DataTemplate)
                    .First();

                control.ItemTemplate = template as DataTemplate;
            }
        }

        /// <summary>
        /// Returns the URI of the XAML dictionary that holds the template for the type. It uses the
        /// DesignView attribute's URI when the type carries one; otherwise it builds a pack URI by
        /// convention from the assembly name and the type name.
        /// </summary>
        private static Uri getUri(Type type)
        {
            Uri uri = null;

            // Passing false means only attributes declared on the type itself are considered, not
            // those inherited from base classes.
            object[] a = type.GetCustomAttributes(false);
            var amount = a.Cast<object>().Where((o) => o is DesignView);

            if (amount.Count() > 0)
            {
                DesignView attr = amount.First() as DesignView;
                uri = attr.Uri;
            }
            else
            {
                char[] DELIMS = { ',', ' ', '{', '}' };

                // remove the suffix in type name
                string typeName = type.Name;
                // Drops the last five characters: a type named PrinterModel gives Printer. A name
                // shorter than five characters throws ArgumentOutOfRangeException.
                typeName = typeName.Substring(0, typeName.Length - 5);

                // strip off assembly name (i.e. DYMO.View.Foo -> DYMO)
                string assemblyName = Assembly.GetAssembly(type).FullName.Split(DELIMS).First();

                // then prepend the pack protocol
                string uriAsString = String.Format("pack://application:,,,/{0};component/Views/{1}.xaml", assemblyName, typeName);
                uri = new Uri(uriAsString, UriKind.RelativeOrAbsolute);
            }

            return uri;
        }

        // Using a DependencyProperty as the backing store for DesignTheme.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DesignThemeProperty =
            DependencyProperty.RegisterAttached("DesignTheme", typeof(EDesignTheme),
                typeof(DesignProperties), new FrameworkPropertyMetadata(EDesignTheme.None, new PropertyChangedCallback(OnDesignThemeChanged)));

        /// <summary>
        /// None is declared last, so its numeric value is 3 while it is still the property default;
        /// the switch below has no case for it and leaves the URI empty.
        /// </summary>
        public enum EDesignTheme
        {
            Dymo = 0,
            Brand_3M,
            Ugly,
            None
        };

        public static EDesignTheme GetDesignTheme(DependencyObject obj)
        {
            return (EDesignTheme)obj.GetValue(DesignThemeProperty);
        }

        public static void SetDesignTheme(DependencyObject obj, EDesignTheme value)
        {
            obj.SetValue(DesignThemeProperty, value);
        }

        private static void OnDesignThemeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // this props only affect design mode. If not in design mode return
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            // Language-Themes are meaningful with FrameworkElements only
            if (!(obj is FrameworkElement))
            {
                return;
            }

            string langUri = "";
            // GetDesignTheme(obj) already returns the new value when this callback runs, so it
            // matches args.NewValue.
            switch (GetDesignTheme(obj))
            {
                case EDesignTheme.Dymo:
                    langUri = "pack://application:,,,/DYMO.WPFCommon;component/Themes/Dymo/Theme.xaml";
                    break;
                case EDesignTheme.Brand_3M:
                    langUri = "pack://application:,,,/DYMO.WPFCommon;component/Themes/Brand_3M/Theme.xaml";
                    break;
                case EDesignTheme.Ugly:
                    langUri = "pack://application:,,,/DYMO.WPFCommon;component/Themes/Ugly/Theme.xaml";
                    break;                                              
            }

            // Resources.Clear() below removes every resource set directly on the element, not only
            // a previously merged theme, so resources declared on that same element vanish at
            // design time.
            FrameworkElement control = obj as FrameworkElement;

            // clear previous theme
            control.Resources.Clear();

            // force new theme if specified
            if (!string.IsNullOrEmpty(langUri))
            {
                // This is reached only for a named theme; with None the element is left with no
                // theme dictionary after the clear.
                var rd = new ResourceDictionary();
                rd.Source = new Uri(langUri);
                control.Resources.MergedDictionaries.Add(rd);
            }
        }

        // Using a DependencyProperty as the backing store for DesignBackground.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DesignBackgroundProperty =
            DependencyProperty.RegisterAttached("DesignBackground", typeof(Brush), typeof(DesignProperties),
                                                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDesignBackgroundChanged)));

        public static Brush GetDesignBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DesignBackgroundProperty);
        }

        public static void SetDesignBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(DesignBackgroundProperty, value);
        }

        private static void OnDesignBackgroundChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // this props only affect design mode. If not in design mode return
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            // only works for panels
            if ((!(obj is Border) && !(obj is Panel) && (obj is Control)))
            {
                // Border and Panel are not Controls, so they get past this test. Any Control
                // returns here. Other elements, such as a TextBlock, also get past the test, but
                // neither branch below matches them.
                return;
            }

            // The brush is read back from the property; a null value clears the element's
            // background.
            Brush background = GetDesignBackground(obj);

            if (obj is Border)
            {
                (obj as Border).Background = background;
                return;
            }

            if (obj is Panel)
            {
                (obj as Panel).Background = background;
                return;
            }

            if (obj is Control)
            {
                (obj as Control).Background = background;
            }
        }

        // Using a DependencyProperty as the backing store for SampleDataTable.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SampleDataTableProperty =
            DependencyProperty.RegisterAttached("SampleDataTable", typeof(SampleDataType), typeof(DesignProperties), 
                                                new FrameworkPropertyMetadata(SampleDataType.None, new PropertyChangedCallback(OnSampleDataTableChanged)));

        /// <summary>
        /// None is 0 and the default value, and it maps to a null list.
        /// </summary>
        public enum SampleDataType
        {
            None = 0,
            PatchPanel,
            People
        }

        public static SampleDataType GetSampleDataTable(DependencyObject obj)
        {
            return (SampleDataType)obj.GetValue(SampleDataTableProperty);
        }

        public static void SetSampleDataTable(DependencyObject obj, SampleDataType value)
        {
            obj.SetValue(SampleDataTableProperty, value);
        }

        private static void OnSampleDataTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // this props only affect design mode. If not in design mode return
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            // Only meaningful for data grids
            if (!obj.GetType().FullName.Contains("DataGrid"))
            {
                throw new ArgumentException("UseDesignDataTable can only be set on controls of type RhinoDataGrid");
            }

            // extract the sample type
            IEnumerable sampleData = GetSampleData((SampleDataType)args.NewValue);
            // set the source to the sample data
            PropertyInfo propInfo = obj.GetType().GetProperty("ItemsSource");
            // Reflection avoids a compile-time reference to a particular grid class. GetProperty
            // returns null when the type has no public ItemsSource, and this call then fails.
            propInfo.SetValue(obj, sampleData, null);
        }

        /// <summary>
        /// Returns a new list on each call: four patch-panel rows, five person rows, and null for
        /// None or any value not listed.
        /// </summary>
        private static IEnumerable GetSampleData(SampleDataType type)
        {
            IEnumerable data = null;

            switch (type)
            {
                case SampleDataType.PatchPanel:
                    data = new List<SamplePatchPanelRow>()
                    {
                        new SamplePatchPanelRow(){Port1 = "A01", Port2 = "A02", Port3 = "A03", Port4 = "A04"},
                        new SamplePatchPanelRow(){Port1 = "B01", Port2 = "B02", Port3 = "B03", Port4 = "B04"},
                        new SamplePatchPanelRow(){Port1 = "C01", Port2 = "C02", Port3 = "C03", Port4 = "C04"},
                        new SamplePatchPanelRow(){Port1 = "D01", Port2 = "D02", Port3 = "D03", Port4 = "D04"}
                    };
                    break;
                case SampleDataType.People:
                    data = new List<SamplePerson>()
                    {
                        new SamplePerson(){FirstName="Alice", LastName="Example", Age="26", State="GA", ZIPCode="30022"},
                        new SamplePerson(){FirstName="Bob", LastName="Sample", Age="103", State="IL", ZIPCode="12345"},
                        new SamplePerson(){FirstName="Carol", LastName="Tester", Age="12", State="VA", ZIPCode="54321"},
                        new SamplePerson(){FirstName="Dave", LastName="Demo", Age="35", State="Switzerland", ZIPCode="78321"},
                        new SamplePerson(){FirstName="Eve", LastName="Placeholder", Age="35", State="GA", ZIPCode="30004"}
                    };
                    break;
                default:
                    data = null;
                    break;
            }

            return data;
        }
    }

    /// <summary>
    /// A grid that auto-generates its columns shows one column per property, so four port columns.
    /// </summary>
    public class SamplePatchPanelRow
    {
        public string Port1 { get; set; }
        public string Port2 { get; set; }
        public string Port3 { get; set; }
        public string Port4 { get; set; }
    }

    /// <summary>
    /// Every value is a string, Age and ZIPCode included, so grid columns show and sort them as
    /// text.
    /// </summary>
    public class SamplePerson
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Age { get; set; }
        public string State { get; set; }
        public string ZIPCode { get; set; }
    }
        
    /// <summary>
    /// Placed on a type to override the conventional view location. AttributeUsage does not allow
    /// more than one, so a class carries at most one of these.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DesignView : Attribute
    {
        public Uri Uri { get; private set; }

        public DesignView(string uriString)
        {
            // RelativeOrAbsolute accepts both pack URIs and relative paths. An unparsable string
            // throws UriFormatException when the attribute is constructed, that is, when getUri
            // reads it.
            Uri = new Uri(uriString, UriKind.RelativeOrAbsolute);
        }
    }
}
