/*
 * Declares the contracts that the label model and its platform layers are written against. They
 * describe die-cut and continuous paper and labels, and layout managers that move, resize, align
 * and grow objects. They also cover mapping label objects to rows of a data table and the shape,
 * barcode, address, circular text, counter and date/time object kinds. The remaining contracts are
 * services for barcode sizing, validation and rendering, IMB encoding, a BLE lock, and label-info
 * updates. Only members are declared here; all behavior lies in the implementing classes.
 */
using System;
using System.Collections.Generic;
using DYMO.LabelAPI.Barcode;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IDieCutPaperInfo : IPaperInfo
    {
        /// <summary>
        /// Die-cut paper carries its own length, so LayoutBounds below needs only the orientation.
        /// </summary>
        float Length { get; }
        DYMOPoint Offset { get; }
        DYMORect LayoutBounds(ELabelOrientation orientation);
    }

    public interface IContinuousPaperInfo : IPaperInfo
    {
        ETapeWidth TapeWidth { get; }
        bool IsSpecial { get; }
        /// <summary>
        /// Continuous paper has no Length member, so the caller supplies the length for the bounds.
        /// </summary>
        DYMORect LayoutBounds(float length, ELabelOrientation orientation);
        bool IsCompatibleWith(IContinuousPaperInfo other);
    }

    public interface IDieCutLabelInfo : ILabelInfo<IDieCutPaperInfo>
    {
        float CornerRadius { get; }
        IEnumerable<IDrawCommand> DrawCommands { get; }
    }

    public interface IContinuousLabelInfo : ILabelInfo<IContinuousPaperInfo>
    {
    }

    public interface IDynamicLayoutManager : ILayoutManager
    {
        /// <summary>
        /// Move and ReSize take the object itself together with its new location or size.
        /// </summary>
        void Move(ILabelObject labelObj, DYMOPoint newLocation);
        void ReSize(ILabelObject labelObj, DYMOSize newSize);
        T AddFullsizeLabelObject<T>() where T : ILabelObject;
        /// <summary>
        /// The AlignLabelObjects methods take a set of objects and one alignment; the AlignToLabel
        /// methods take the same arguments.
        /// </summary>
        void AlignLabelObjectsHorizontal(IEnumerable<ILabelObject> labelObjects, EHorizAlignment horizAlignment);
        void AlignLabelObjectsVertical(IEnumerable<ILabelObject> labelObjects, EVertAlignment vertAlignment);
        void AlignToLabelHorizontal(IEnumerable<ILabelObject> labelObjects, EHorizAlignment horizAlignment);
        void AlignToLabelVertical(IEnumerable<ILabelObject> labelObjects, EVertAlignment vertAlignment);
    }

    public interface IGrowingDynamicLayoutManager : IDynamicLayoutManager, ISupportsResizeRequest
    {
        /// <summary>
        /// Takes one rectangle; the parameter name marks its units as inches.
        /// </summary>
        void GrowLayoutToContain(DYMORect rectInches);
    }

    public interface IContinuousLayoutManager : ILayoutManager, ISupportsResizeRequest
    {
        void ReSize(ILabelObject labelObj, DYMOSize newSize);
    }

    public interface IDataHolder
    {
        /// <summary>
        /// The event argument is a string.
        /// </summary>
        event EventHandler<string> DataHolderChanged;
    }

    public interface IDataMappable
    {
        /// <summary>
        /// Takes the whole table plus the index of the row to map; the columns to map are managed
        /// by name through AddMapping, RemoveMapping and ClearMappings.
        /// </summary>
        void MapData(DataTable dataTable, int rowIndex);
        IEnumerable<string> GetMappedColumns();
        void AddMapping(string columnName);
        void RemoveMapping(string columnName);
        void ClearMappings();
    }

    public interface IBaseShapeObject : ILabelObject
    {
        float StrokeWidth { get; set; }
        EDashPattern DashPattern { get; set; }
    }

    public interface IBaseBarcodeObject : ILabelObject
    {
        EBarcodeType BarcodeType { get; set; }
        EBarcodeSize BarcodeSize { get; set; }
        IResolution ResolutionHint { get; set; }
        /// <summary>
        /// Data is a DataString rather than a plain string.
        /// </summary>
        DataString Data { get; set; }
        EHorizAlignment HorizontalAlignment { get; set; }
        EVertAlignment VerticalAlignment { get; set; }
    }

    public interface IBarcodeObject : IBaseBarcodeObject, IDataMappable
    {
        EHRTPosition TextPosition { get; set; }
        FontInfo FontInfo { get; set; }
        /// <summary>
        /// Read-only; callers can get the barcode error but not set it.
        /// </summary>
        BarcodeError BarcodeError { get; }
    }

    public interface IAddressObject : ITextObject
    {
        EIMBBarcodePosition BarcodePosition { get; set; }
    }

    public interface ICircularTextObject : ITextObject
    {
        ECurvedTextType CurveType { get; set; }
    }

    public interface ICounterObject : ITextObject
    {
        int StartAt { get; set; }
        int Increment { get; set; }
        int TextWidth { get; set; }
        bool PrintLeadingZeros { get; set; }
        string Prefix { get; set; }
        string Postfix { get; set; }
        /// <summary>
        /// specificValue defaults to the empty string.
        /// </summary>
        void Update(string specificValue = "");
    }

    public interface IDateTimeObject : ITextObject
    {
        EDateFormat Format { get; set; }
        ETimeFormat TimeFormat { get; set; }
        bool Use24HourTime { get; set; }
        string Prefix { get; set; }
        string Postfix { get; set; }
        void UpdateTime();
    }

    /// <summary> Native barcode engine of the platform. </summary>
    public interface IBarcodeEngine
    {
        /// <summary>
        /// The second overload adds explicit device resolutions in X and Y.
        /// </summary>
        DYMOSize GetBarcodeSizeInPixels(BarcodeDrawingParameters prms);
        DYMOSize GetBarcodeSizeInPixels(BarcodeDrawingParameters prms, int deviceResolutionX, int deviceResolutionY);
        /// <summary>
        /// Returns a BarcodeError for the given drawing parameters.
        /// </summary>
        BarcodeError ValidateBarcode(BarcodeDrawingParameters prms);
        /// <summary>
        /// Checks the parameters against an object size given in pixels.
        /// </summary>
        bool CanDrawBarcode(BarcodeDrawingParameters prms, DYMOSize labelObjectSizePixels);
        float GetCheckDigitWidthPixels(BarcodeDrawingParameters prms);
        string GetDefaultFontName();
        float GetDefaultFontSize();
        int GetDefaultResolution();
    }

    public interface IBarcodeRenderer
    {
        void RenderBarcode(BarcodeDrawingParameters prms);
    }

    public interface IIMBEncoder
    {
        string Encode(string zip);
    }

    public interface IDYMOBLELock
    {
        /// <summary>
        /// Enter and Exit both take the lock reason and return a bool.
        /// </summary>
        bool Enter(ELockState reason);
        bool Exit(ELockState reason);
    }

    public interface ILabelInfoUpdate
    {
        void SetDriverName(string driverName);
        void SetPaperInfo(IPaperInfo paperInfo);
    }
}
