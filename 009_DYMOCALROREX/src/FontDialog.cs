using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.Generic;

using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX
{
    // Interaction logic for FontDialog.xaml
	public partial class FontDialog : CalrorexDialog
	{
        private FontInfo _selectedFont;
        private Action _help;

        public FontDialog()
		{
			this.InitializeComponent();
		}

        public FontInfo SelectedFont
        {
            get { return _selectedFont; }
            set 
            {
                _selectedFont = value;
                UpdateControls(_selectedFont);
            }
        }

        public bool IsUnderlineEnabled
        {
            get { return UnderlineButton.IsEnabled; }
            set { UnderlineButton.IsEnabled = value; }
        }

        public bool IsStrikeoutEnabled
        {
            get { return StrikeoutButton.IsEnabled; }
            set { StrikeoutButton.IsEnabled = value; }
        }

        private void UpdateControls(FontInfo fontInfo)
        {
            FontFamilyListBox.SelectedItem = (from fi in FontFamilyListBox.ItemsSource.Cast<FontFamilyInfo>()
                                              where fi.FontName == fontInfo.Name
                                              select fi).FirstOrDefault();

            FontSizeTextBox.Text = Convert.ToInt32(fontInfo.SizeInPoints).ToString();
            BoldButton.IsChecked = fontInfo.IsBold;
            ItalicButton.IsChecked = fontInfo.IsItalic;
            UnderlineButton.IsChecked = fontInfo.IsUnderline;
            StrikeoutButton.IsChecked = fontInfo.IsStrikeout;
        }

        private FontInfo UpdateFontInfo()
        {
            string name = "Arial";
            if (FontFamilyListBox.SelectedItem != null)
            {
                name = (FontFamilyListBox.SelectedItem as FontFamilyInfo).FontName;
            }

            int size;
            if (!int.TryParse(FontSizeTextBox.Text, out size))
            {
                size = 12;
            }

            FontInfo.Style style = FontInfo.Style.None;
            if (BoldButton.IsChecked.Value)
            {
                style |= FontInfo.Style.Bold;
            }
            if (ItalicButton.IsChecked.Value)
            {
                style |= FontInfo.Style.Italic;
            }
            if (UnderlineButton.IsChecked.Value)
            {
                style |= FontInfo.Style.Underline;
            }
            if (StrikeoutButton.IsChecked.Value)
            {
                style |= FontInfo.Style.Strikeout;
            }
            return new FontInfo(name, size, style, true);
        }

        protected override void OnHelp(EventArgs e)
        {
            if (_help != null)
            {
                _help.Invoke();
            }
        }

        public static FontInfo ShowModal(Window owner, IEnumerable<FontFamilyInfo> fonts, FontInfo fontInfo, bool underlineEnabled, bool strikeoutEnabled, Action help)
        {
            FontDialog f = new FontDialog();
            if (fonts == null)
            {
                fonts = AppFonts.LoadSystemFonts();
            }
            f.FontFamilyListBox.ItemsSource = fonts;
            f._help = help;
            if (fontInfo == null)
            {
                fontInfo = new FontInfo("Arial", 12, FontInfo.Style.None, true);
            }
            f.SelectedFont = fontInfo;
            f.IsUnderlineEnabled = underlineEnabled;
            f.IsStrikeoutEnabled = strikeoutEnabled;
            f.Owner = owner;
            if (owner != null)
            {
                f.SetupLayout(owner);
            }
            if (f.ShowDialog() == true)
            {
                return f.SelectedFont;
            }
            else
            {
                return fontInfo;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            _selectedFont = UpdateFontInfo();
            this.DialogResult = true;
            this.Close();
        }

        private void FontSizeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FontSizeListBox.SelectedItem != null)
            {
                FontSizeTextBox.Text = FontSizeListBox.SelectedItem.ToString();
            }
        }

        private void FontSizeTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (FontSizeListBox.Items.Contains(FontSizeTextBox.Text))
            {
                FontSizeListBox.SelectedItem = FontSizeTextBox.Text;
            }
            else
            {
                FontSizeListBox.SelectedItem = null;
            }

            double size;
            if (double.TryParse(FontSizeTextBox.Text, out size))
            {
                SampleTextBox.FontSize = Runtime.Utils.PointsToDip(size);
            }
        }

        private void FontFamilyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FontFamilyListBox.SelectedItem != null)
            {
                SampleTextBox.FontFamily = (FontFamilyListBox.SelectedItem as FontFamilyInfo).FontFamily;
            }
        }

        private void BoldButton_Checked(object sender, RoutedEventArgs e)
        {
            SampleTextBox.FontWeight = FontWeights.Bold;
        }

        private void BoldButton_Unchecked(object sender, RoutedEventArgs e)
        {
            SampleTextBox.FontWeight = FontWeights.Normal;
        }

        private void ItalicButton_Checked(object sender, RoutedEventArgs e)
        {
            SampleTextBox.FontStyle = FontStyles.Italic;
        }

        private void ItalicButton_Unchecked(object sender, RoutedEventArgs e)
        {
            SampleTextBox.FontStyle = FontStyles.Normal;
        }

        private void UnderlineButton_Checked(object sender, RoutedEventArgs e)
        {
            foreach (TextDecoration td in TextDecorations.Underline)
            {
                SampleTextBox.TextDecorations.Add(td);
            }
        }

        private void UnderlineButton_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (TextDecoration td in TextDecorations.Underline)
            {
                SampleTextBox.TextDecorations.Remove(td);
            }
        }

        private void StrikeoutButton_Checked(object sender, RoutedEventArgs e)
        {
            foreach (TextDecoration td in TextDecorations.Strikethrough)
            {
                SampleTextBox.TextDecorations.Add(td);
            }
        }

        private void StrikeoutButton_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (TextDecoration td in TextDecorations.Strikethrough)
            {
                SampleTextBox.TextDecorations.Remove(td);
            }
        }

        private void CalrorexDialog_Initialized(object sender, EventArgs e)
        {
            this.Width = Settings.Default.FontFormWidth;
            this.Height = Settings.Default.FontFormHeight;
        }

        private void CalrorexDialog_Closed(object sender, EventArgs e)
        {
            Settings.Default.FontFormWidth = this.Width;
            Settings.Default.FontFormHeight = this.Height;
        }
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FontDialogLoc
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FontDialogLoc()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.CALROREX.FontDialogLoc", typeof(FontDialogLoc).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string BoldButton_Content
        {
            get
            {
                return ResourceManager.GetString("BoldButton_Content", resourceCulture);
            }
        }

        internal static string CancelButton_Content
        {
            get
            {
                return ResourceManager.GetString("CancelButton_Content", resourceCulture);
            }
        }

        internal static string FontDialog_Title
        {
            get
            {
                return ResourceManager.GetString("FontDialog_Title", resourceCulture);
            }
        }

        internal static string FontFamilyCaption_Text
        {
            get
            {
                return ResourceManager.GetString("FontFamilyCaption_Text", resourceCulture);
            }
        }

        internal static string FontSizeCaption_Text
        {
            get
            {
                return ResourceManager.GetString("FontSizeCaption_Text", resourceCulture);
            }
        }

        internal static string FontStyleCaption_Text
        {
            get
            {
                return ResourceManager.GetString("FontStyleCaption_Text", resourceCulture);
            }
        }

        internal static string ItalicButton_Content
        {
            get
            {
                return ResourceManager.GetString("ItalicButton_Content", resourceCulture);
            }
        }

        internal static string OKButton_Content
        {
            get
            {
                return ResourceManager.GetString("OKButton_Content", resourceCulture);
            }
        }

        internal static string SampleTextBox_Text
        {
            get
            {
                return ResourceManager.GetString("SampleTextBox_Text", resourceCulture);
            }
        }

        internal static string StrikeoutButton_Content
        {
            get
            {
                return ResourceManager.GetString("StrikeoutButton_Content", resourceCulture);
            }
        }

        internal static string UnderlineButton_Content
        {
            get
            {
                return ResourceManager.GetString("UnderlineButton_Content", resourceCulture);
            }
        }
    }
}
