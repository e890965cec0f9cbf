using System.Windows;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// An object's page in ObjectPropertiesDlg (made by ObjectPropertyEditorClassFactory).
    /// </summary>
    public interface IObjectPropertyEditor
    {
        string EditDialogTitle { get; }
        int HelpTopicId { get; }
        UIElement EditorUI { get; }
        UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject, Rect bounds);
        void RefreshUI(LabelObject labelObj);
        bool UpdateProperties(LabelObject labelObj);
    }

    /// <summary>
    /// The dialog hosting an IObjectPropertyEditor (ObjectPropertiesDlg).
    /// </summary>
    public interface IObjectPropertyEditDlg
    {
        Button GetOKButton();
        bool SupportCenterBlockAlignment { get; set; }
    }

    /// <summary>
    /// The data page of BarcodePropertiesControl for one kind of barcode.
    /// </summary>
    public interface IBarcodePropertyPageData
    {
        int HelpTopicId { get; }
        string Data { get; set; }
        BarcodeType SelectedBarcodeType { get; set; }
        bool UpdateProperties(BarcodeObject barcodeObject);
        UIElement InitializeBarcodePropertyPageData(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject);
        void ValidateBarcodeData();
    }
}
