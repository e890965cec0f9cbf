// Framework names that stand for the runtime's and Common's own enums.
global using PaperOrientation = DYMO.Common.PaperOrientation;
global using ContinuousLabelLengthMode = DYMO.Common.LabelLengthMode;
global using DateFormat = DYMO.Common.DateFormat;
global using HorizontalAlignment = DYMO.Common.Alignment;
global using VerticalAlignment = DYMO.Common.VertAlignment;
global using ImageScaleMode = DYMO.CALROREX.Runtime.ScaleMode;
global using TextVerticalAlignment = DYMO.CALROREX.Runtime.TextVerticalAlignment;
global using TextFitMode = DYMO.CALROREX.Runtime.TextFitMode;
global using PostnetBarcodePosition = DYMO.CALROREX.Runtime.AddressObject.PostnetBarcodePosition;
global using ContinuousSubcellsOrientation = DYMO.CALROREX.Runtime.CellLayoutManager.Orientation;
global using DashStyle = DYMO.CALROREX.Runtime.DashStyle;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;


namespace DYMO.Label.Framework
{
    /// <summary>
    /// Values equal the angle in degrees, so (int)ObjectRotation.Rotation90 is 90.
    /// </summary>
    [ComVisible(true)]
    public enum ObjectRotation { Rotation0 = 0, Rotation90 = 90, Rotation180 = 180, Rotation270 = 270 }

    [ComVisible(true)]
    public enum TextAlignment { Left = 0, Center = 1, CenterBlock = 2, Right = 3 }

    /// <summary>
    /// Values match the runtime ShapeType.
    /// </summary>
    [ComVisible(true)]
    public enum ShapeType { Rectangle = 0, Ellipse = 1, HorizontalLine = 2, VerticalLine = 3 }

    /// <summary>
    /// Values match the runtime FontInfo.Style flags.
    /// </summary>
    [ComVisible(true), System.Flags]
    public enum FontStyle { None = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

    /// <summary>
    /// Values match CellLayoutManager.LengthMode.
    /// </summary>
    [ComVisible(true)]
    public enum ContinuousLabelCellSizeMode { AutoSize = 0, FixedSize = 1, ProportionalSize = 2 }

    /// <summary>
    /// Used by both IPrintParams and ILabelRenderParams.
    /// </summary>
    [ComVisible(true)]
    public enum FlowDirection { LeftToRight = 0, RightToLeft = 1 }

    /// <summary>
    /// Print overloads cover a printer given as object or name, with optional print parameters and
    /// label set XML.
    /// </summary>
    public interface ILabel
    {
        void Print(IPrinter printer);
        void Print(string printerName);
        void Print(IPrinter printer, IPrintParams printParams);
        void Print(string printerName, IPrintParams printParams);
        void Print(IPrinter printer, IPrintParams printParams, string labelSetXml);
        void Print(string printerName, IPrintParams printParams, string labelSetXml);
        void SaveToFile(string fileName);
        void SaveToStream(Stream stream);
        string SaveToXml();
        IEnumerable<ILabelObject> Objects { get; }
        IEnumerable<string> ObjectNames { get; }
        ILabelObject GetObjectByName(string objectName);
        string GetObjectText(string objectName);
        void SetObjectText(string objectName, string text);
        int AddressObjectCount { get; }
        /// <summary>
        /// Address objects are reached by index, counted by AddressObjectCount, not by name.
        /// </summary>
        void SetAddressText(int index, string text);
        void SetPostnetBarcodePosition(int index, PostnetBarcodePosition position);
        void SetImageUri(string imageName, string uri);
        /// <summary>
        /// PNG data comes from a stream; the COM label has no counterpart.
        /// </summary>
        void SetImagePngData(string imageName, Stream pngStream);
        /// <summary>
        /// Returns the rendered image as PNG bytes for the given printer and render parameters.
        /// </summary>
        byte[] RenderAsPng(IPrinter printer, ILabelRenderParams renderParams);
    }

    public interface IDieCutLabel : ILabel
    {
        /// <summary>
        /// Bounds are read and written through two indexers, by object name or by object.
        /// </summary>
        IDieCutLabelObjectBounds ObjectBounds { get; }
        void AddObject(ILabelObject labelObject, IRect bounds);
        void DeleteObject(ILabelObject labelObject);
        void MoveObject(ILabelObject labelObject, double x, double y);
        void ResizeObject(ILabelObject labelObject, double width, double height);
        void BringToFront(ILabelObject labelObject);
        void SendToBack(ILabelObject labelObject);
    }

    public interface IDieCutLabelObjectBounds
    {
        IRect this[string objectName] { get; set; }
        IRect this[ILabelObject labelObject] { get; set; }
    }

    public interface IContinuousLabel : ILabel
    {
        ContinuousLabelLengthMode LengthMode { get; }
        void SetAutoLengthMode();
        void SetFixedLengthMode(double fixedLength);
        double GetFixedLength();
        IContinuousLabelCell RootCell { get; }
    }

    public interface IContinuousLabelCell
    {
        /// <summary>
        /// An IList, so subcells can be added, removed and reordered in place.
        /// </summary>
        IList<IContinuousLabelCell> Subcells { get; }
        ContinuousSubcellsOrientation SubcellsOrientation { get; set; }
        ContinuousLabelCellSizeMode SizeMode { get; }
        void SetAutoSize();
        void SetFixedSize(double fixedSize);
        void SetProportionalSize(double ratio);
        double GetFixedSize();
        double GetProportionalRatio();
        ILabelObject LabelObject { get; set; }
        IThickness ObjectMargin { get; set; }
        double BorderWidth { get; set; }
        DashStyle BorderStyle { get; set; }
        IColor BorderColor { get; set; }
    }

    /// <summary>
    /// Label object contracts, shared by the framework objects and their COM wrappers.
    /// </summary>
    public interface ILabelObject { string Name { get; } }
    /// <summary>
    /// Marker interfaces add no members to ILabelObject, so each kind is told apart only by its
    /// type.
    /// </summary>
    public interface ITextObject : ILabelObject { }
    public interface IShapeObject : ILabelObject { }
    public interface IImageObject : ILabelObject { }
    public interface IDateTimeObject : ILabelObject { }
    public interface ICounterObject : ILabelObject { }

    /// <summary>
    /// Read-only channels; values are fixed when a color is built.
    /// </summary>
    public interface IColor { byte A { get; } byte R { get; } byte G { get; } byte B { get; } }
    public interface IRect { double X { get; } double Y { get; } double Width { get; } double Height { get; } }
    public interface IThickness { double Left { get; } double Top { get; } double Right { get; } double Bottom { get; } }
    /// <summary>
    /// FontStyle is a flags enum, so styles combine, e.g. Bold | Underline is 5.
    /// </summary>
    public interface IFontInfo { string FontName { get; } double FontSize { get; } FontStyle FontStyle { get; } }

    public interface IStyledTextBlock { string Text { get; } IFontInfo Font { get; } IColor TextColor { get; } }

    /// <summary>
    /// Enumerating yields the blocks in order; Text gives their combined text.
    /// </summary>
    public interface IStyledText : IEnumerable<IStyledTextBlock> { string Text { get; } }

    public interface IStyledTextBuilder
    {
        /// <summary>
        /// Both Append overloads return the builder, so calls chain.
        /// </summary>
        IStyledTextBuilder Append(IStyledTextBlock block);
        IStyledTextBuilder Append(string text, IFontInfo font, IColor textColor);
        IStyledText StyledText { get; }
    }

    public interface IPrinter
    {
        string Name { get; }
        string ModelName { get; }
        bool IsConnected { get; }
        bool IsLocal { get; }
    }

    public interface ILabelWriterPrinter : IPrinter { bool IsTwinTurbo { get; } }
    public interface ITapePrinter : IPrinter { bool IsAutoCutSupported { get; } }

    /// <summary>
    /// Printers are enumerated or looked up by name; Contains allows a check before indexing.
    /// </summary>
    public interface IPrinters : IEnumerable<IPrinter>
    {
        IPrinter this[string printerName] { get; }
        bool Contains(string printerName);
    }

    public interface IPrintParams
    {
        /// <summary>
        /// Print parameters are read-only here; the interface gives no way to set them.
        /// </summary>
        int Copies { get; }
        string JobTitle { get; }
        FlowDirection FlowDirection { get; }
    }

    public interface ILabelRenderParams
    {
        IColor LabelColor { get; }
        IColor ShadowColor { get; }
        double ShadowDepth { get; }
        FlowDirection FlowDirection { get; }
        /// <summary>
        /// Only render parameters carry a display-resolution choice for PNG output.
        /// </summary>
        bool PngUseDisplayResolution { get; }
    }

    public interface IPrintJob
    {
        void AddLabel(ILabel label);
        void Print();
    }

    public interface ILabelRecordBuilder
    {
        void AddText(string objectName, string text);
        void AddTextMarkup(string objectName, string textMarkup);
        void AddStyledText(string objectName, IStyledText styledText);
        void AddImage(string objectName, string imageUri);
        /// <summary>
        /// Overload that takes image data from a stream instead of a URI.
        /// </summary>
        void AddImage(string objectName, Stream imageData);
    }
}
