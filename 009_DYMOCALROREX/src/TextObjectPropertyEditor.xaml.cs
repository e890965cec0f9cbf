/*
 * Property editor panel for text label objects. InitializeEditor copies the foreground and
 * background colors and, for a TextObject, the variable flag into the controls, and
 * UpdateProperties writes the control values back. LabelObject and ObjectBounds return what
 * InitializeEditor stored, so they are meaningful only after it has run.
 */
using System.Windows;
using System.Windows.Controls;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
	/// <summary>
	/// Interaction logic for TextObjectPropertyEditor.xaml
	/// </summary>
	public partial class TextObjectPropertyEditor : UserControl, IObjectPropertyEditor
	{
        Rect _bounds = new Rect();
        TextObject _editObject;

        public TextObjectPropertyEditor()
		{
			InitializeComponent();
		}

        public string EditDialogTitle
        {
            get { return Properties.Resources.TextPropertiesDialogTitle; }
        }

        public int HelpTopicId
        {
            get { return 1008; }
        }

        public LabelObject LabelObject
        {
            get { return _editObject; }
        }

        public Rect ObjectBounds
        {
            get { return _bounds; }
        }

        public UIElement EditorUI
        {
            get { return this; }
        }

        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject, Rect bounds)
		{
            // Colors are copied for any LabelObject, but the variable flag only for a TextObject;
            // for other types _editObject becomes null.
            if (labelObject != null)
            {
                TextColorCmb.SelectedColor = labelObject.ForegroundColor;
                BgColorCmb.SelectedColor = labelObject.BackgroundColor;
            }

            _editObject = labelObject as TextObject;
            _bounds = bounds;

            if (_editObject != null)
            {
                IsVariableChk.IsChecked = _editObject.IsVariable;
            }

            // Returns null; the editor's UI is exposed through EditorUI instead.
            return null;
		}
        
        public void RefreshUI(LabelObject labelObj)
        {
        }

        public bool UpdateProperties(LabelObject labelObj)
        {
            if (labelObj != null)
            {
                labelObj.ForegroundColor = TextColorCmb.SelectedColor;
                labelObj.BackgroundColor = BgColorCmb.SelectedColor;
            }
            
            TextObject txtObj = labelObj as TextObject;

            if (txtObj != null)
            {
                try
                {
                    // IsChecked is a nullable bool, and Equals(true) maps both null and false to
                    // false. If setting IsVariable throws, the method returns false, but the
                    // colors have already been written.
                    txtObj.IsVariable = IsVariableChk.IsChecked.Equals(true);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }
    }
}
