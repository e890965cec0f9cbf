/*
 * Declares the service contracts the cross-platform layer is built on: label, label-object,
 * template, preference, printer, undo, user-interaction and zoom services, plus helper interfaces.
 * Each interface named as a service derives from IDYMOService, while the helpers and ITransaction
 * do not. The interfaces hold no state or logic; they fix the signatures implementations must
 * meet, and some are linked by type: IPreferenceService is also an IPrinterServicePreferences, and
 * IPrinterService exposes a property of that type. Undo work goes through ITransaction objects
 * handed out by IUndoService, whose methods receive the caller's file, member and line through
 * caller-info attributes.
 */
namespace DYMO.CrossPlatform.Services.Interfaces
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Linq;
    using global::System.Runtime.CompilerServices;
    using global::System.Threading.Tasks;
    using global::DYMO.CrossPlatform.Common.Interfaces;
    using global::DYMO.LabelAPI.Interfaces;
    using global::DYMO.LabelAPI.Public.Interfaces;
    using global::DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
    using global::DYMO.CrossPlatform.Services.ServiceImplementations;
    using global::DYMO.LabelAPI;
    using global::DYMO.CrossPlatform.Common;
    using global::DYMO.CrossPlatform.Services.Wrappers;
    /// <summary>
    /// Exposes the objects currently on the label with a setter, so callers can replace the whole
    /// collection, next to a read-only collection of capabilities for objects that could be added.
    /// </summary>
    public interface ILabelObjectService : IDYMOService
    {
        EnumerableCollection<ILabelObject> CurrentLabelObjects {get; set;}
        EnumerableCollection<ILabelObjectCapabilities> PotentialLabelObjects {get;}
        void SetIsFromLabelObjectProperties(bool isFromLabelObjectProperties);
    }
    public interface ILabelService : IDYMOService
    {
        ILabel<ILayoutManager> CurrentLabel {get; set;}
        void AddLabelObject(ILabelObject labelObject);
        /// <summary>
        /// Overload that names the target label explicitly; the single-argument form leaves the
        /// label to the implementation.
        /// </summary>
        void AddLabelObject(ILabelObject labelObject, ILabel<ILayoutManager> label);
        /// <summary>
        /// Read-only UndoCommand of the same type that IUndoService.InitializeService takes as an
        /// array.
        /// </summary>
        UndoCommand CommandForUndoService {get;}
        bool LockedLayout {get; set;}
    }
    public interface ILabelTemplateService : IDYMOService
    {
        IEnumerableCollection<ILabel<ILayoutManager>> LabelTemplates {get;}
        /// <summary>
        /// includeVertical is optional and false when omitted, so callers must pass true explicitly
        /// to change it.
        /// </summary>
        IEnumerableCollection<ILabel<ILayoutManager>> GetTemplatesForAppAndLabel(string appKeyword, ILabelInfo<IPaperInfo> labelInfo, bool includeVertical = false);
        void InitializeTemplates();
        IEnumerableCollection<ILabel<ILayoutManager>> GetLabelTemplates(string appKeyword);
    }
    public interface ILanguageHelper
    {
        List<CultureInfo> GetLanguages();
        string GetLanguageName(CultureInfo info);
        /// <summary>
        /// Returns a string, not a CultureInfo, so comparing it with entries from GetLanguages
        /// needs a conversion between a name and a CultureInfo.
        /// </summary>
        string GetDefaultLanguage();
    }
    /// <summary>
    /// Because it also inherits IPrinterServicePreferences and IConsumableServicePreferences, an
    /// implementation must supply their members too, and an instance can be used wherever those
    /// interfaces are expected.
    /// </summary>
    public interface IPreferenceService : IDYMOService, IPrinterServicePreferences, IConsumableServicePreferences
    {
        void ClearPreferences();
        ILabelInfo<IPaperInfo> DefaultPropsLabelInfo {get;}
        T GetDefaultLabelObject<T>() where T : ILabelObject;
        /// <summary>
        /// ignoreCache is optional and false when omitted; the parameterless overload above takes
        /// no label info at all.
        /// </summary>
        T GetDefaultLabelObject<T>(ILabelInfo<IPaperInfo> labelInfo, bool ignoreCache = false) where T : ILabelObject;
        void SaveDefaultLabelObject<T>(T labelObject, ILabelInfo<IPaperInfo> labelInfo) where T : ILabelObject;
        void SetLastTip(ViewToken view, HelpTipToken tip);
        HelpTipToken GetLastTip(ViewToken view);
        void DoShowHint(HintToken token);
        void DontShowHint(HintToken token);
        bool ShouldShowHint(HintToken token);
        /// <summary>
        /// The favorites collections have no setter and change through their add and remove
        /// methods, unlike RecentlySavedFiles and RecentlyOpenedDataFiles further down, which can
        /// be replaced whole.
        /// </summary>
        IEnumerableCollection<FavoriteLabelWrapper> FavoriteFiles {get;}
        void AddLabelToFavorites(FavoriteLabelWrapper label);
        void RemoveLabelFromFavorites(FavoriteLabelWrapper label);
        IEnumerableCollection<FavoriteImageWrapper> FavoriteImages {get;}
        void AddImageToFavorites(FavoriteImageWrapper imageWrapper);
        void RemoveImageFromFavorites(FavoriteImageWrapper imageWrapper);
        IEnumerableCollection<FavoriteClipArtWrapper> FavoriteClipArt {get;}
        void AddClipArtToFavorites(FavoriteClipArtWrapper label);
        void RemoveClipArtFromFavorites(FavoriteClipArtWrapper label);
        IEnumerableCollection<FavoriteLabelWrapper> RecentlySavedFiles {get; set;}
        void AddLabelToRecent(FavoriteLabelWrapper label);
        void RemoveLabelFromRecent(FavoriteLabelWrapper label);
        RecentLabelInfoCollection RecentlySavedLabelInfos {get;}
        /// <summary>
        /// fireEvent is optional and true when omitted, so a caller wanting the other behaviour
        /// must pass false explicitly.
        /// </summary>
        void AddLabelInfoToRecent(ILabelInfo<IPaperInfo> labelInfo, bool fireEvent = true);
        IEnumerableCollection<DataFileWrapper> RecentlyOpenedDataFiles {get; set;}
        void AddDataFileToRecent(DataFileWrapper file);
        void RemoveDataFileFromRecent(DataFileWrapper file);
        IEnumerable<RecentImageWrapper> RecentClipArtAndImages {get;}
        /// <summary>
        /// Marked Obsolete, so every call site compiles with a warning; the overload below adds a
        /// maxCount argument.
        /// </summary>
        [Obsolete("Use AddClipArtOrImageToRecent(RecentImageWrapper, int) instead.")]
        void AddClipArtOrImageToRecent(RecentImageWrapper wrapper);
        void AddClipArtOrImageToRecent(RecentImageWrapper wrapper, int maxCount);
        bool IsFirstRun {get; set;}
    }
    public interface IPrinterService : IDYMOService
    {
        double EstimatedPrintTimeRemaining {get;}
        EnumerableCollection<IPrinter> Printers {get;}
        IPrinter CurrentPrinter {get;}
        IPrinter GetFirstCompatiblePrinter(ILabelInfo<IPaperInfo> labelInfo);
        /// <summary>
        /// Both overloads return a Task; awaiting it is the only way the signature offers to learn
        /// when the change has finished or failed.
        /// </summary>
        Task SetCurrentPrinter(IPrinter printer);
        Task SetCurrentPrinter(IPrinter printer, bool doNotIgnoreCondition);
        void CheckConsumable();
        bool ControlPollingWithApplicationState {get; set;}
        /// <summary>
        /// One overload prints a single label, the other a sequence; both take the same
        /// PrintParameters type.
        /// </summary>
        Task PrintAsync(ILabel<ILayoutManager> label, PrintParameters prms);
        Task PrintAsync(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters prm);
        EnumerableCollection<IPrinter> CompatiblePrinters {get;}
        /// <summary>
        /// Settable, so the preferences source can be swapped; any IPreferenceService qualifies
        /// because it inherits this interface type.
        /// </summary>
        IPrinterServicePreferences PrinterServicePreferences {get; set;}
        Task ActivateCurrentPrinter();
        Task DeactivateCurrentPrinter();
    }
    public interface IPrinterServicePreferences
    {
        string UniqueUserID {get;}
        IPrinter LastUsedPrinter {get; set;}
        bool DataCollectionAgreement {get; set;}
    }
    /// <summary>
    /// Internal, so only code in this assembly can set a transaction's state through SetState,
    /// while ITransaction exposes State read-only.
    /// </summary>
    internal interface ISetState
    {
        void SetState(ETransactionState state);
    }
    /// <summary>
    /// Disposable transaction; OnDisposed and OnStateChanged let observers follow it, the latter
    /// passing an ETransactionState as its event argument.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        Guid Id {get;}
        ETransactionState State {get;}
        /// <summary>
        /// When the caller omits the three caller-info parameters, the compiler fills in the
        /// calling file path, member name and line number; passing values explicitly replaces them.
        /// </summary>
        void Begin([CallerFilePath] string sourceFile = default, [CallerMemberName] string callingMethod = default, [CallerLineNumber] int lineNumber = default);
        void Commit([CallerFilePath] string sourceFile = default, [CallerMemberName] string callingMethod = default, [CallerLineNumber] int lineNumber = default);
        void Rollback([CallerFilePath] string sourceFile = default, [CallerMemberName] string callingMethod = default, [CallerLineNumber] int lineNumber = default);
        ETransactionType TransactionType {get;}
        event EventHandler OnDisposed;
        event EventHandler<ETransactionState> OnStateChanged;
    }
    public interface ITwinTurboHelper
    {
        /// <summary>
        /// Each check comes paired with a method returning text; the text methods receive pieces
        /// such as sideIsEmpty and bothSidesDoNotMatch as arguments from the caller.
        /// </summary>
        bool IsRemainingLowBothSidesDoNotMatch(ITwinRollStatus ttRs, int numberLabels);
        /// <summary>
        /// Despite its Is prefix this returns a string, not a bool.
        /// </summary>
        string IsBothSidesDoNotMatch(ILabelInfo<IPaperInfo> newConsumable, ILabelInfo<IPaperInfo> oldConsumable, ITwinRollStatus ttRs);
        bool BothRollHasDifferentSku(ITwinRollStatus ttRollStatus, bool useBothRolls);
        string BothRollHasDifferentSkuMessage(ITwinRollStatus ttRollStatus, bool useBothRolls, string bothSidesDoNotMatch);
        bool UseBothRollsHasError(ITwinRollStatus ttRollStatus, bool useBothRolls);
        string UseBothRollsErrorMessage(ITwinRollStatus ttRollStatus, bool useBothRolls, string sideIsEmpty, string bothSidesDoNotMatch);
    }
    public interface IUndoService : IDYMOService
    {
        void InitializeService(UndoCommand[] commands);
        /// <summary>
        /// startInBeginState is false when omitted; the caller-info parameters are filled by the
        /// compiler just as in ITransaction.
        /// </summary>
        ITransaction CreateTransaction(bool startInBeginState = false, [CallerFilePath] string sourceFile = default, [CallerMemberName] string callingMethod = default, [CallerLineNumber] int lineNumber = default);
        /// <summary>
        /// Same parameters as CreateTransaction, but returns an IGroupTransaction.
        /// </summary>
        IGroupTransaction CreateGroupTransaction(bool startInBeginState = false, [CallerFilePath] string sourceFile = default, [CallerMemberName] string callingMethod = default, [CallerLineNumber] int lineNumber = default);
        bool UndoAvailable {get;}
        bool RedoAvailable {get;}
        void InitializeStack();
        void Undo();
        void Redo();
        int Count {get;}
        void CacheTransaction(string key, ITransaction trans);
        ITransaction GetCachedTransaction(string key);
    }
    /// <summary>
    /// Has the same ConfirmAsync, PromptAsync and ShowSuccess signatures as IUserInteractionService
    /// plus two file-browse methods; since the signatures match, one class implementing both can
    /// satisfy both with a single set of public methods.
    /// </summary>
    public interface IUserInteractionHelper
    {
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
        Task<DYMOPromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder);
        Task ShowSuccess(string message, string title, string okText);
        /// <summary>
        /// Both browse methods hand back the chosen path as a string inside a Task.
        /// </summary>
        Task<string> BrowseForOpenFile(string defaultExt, string filter);
        Task<string> BrowseForSaveFile(string defaultExt, string filter);
    }
    public interface IUserInteractionService : IDYMOService
    {
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
        Task<DYMOPromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder);
        Task ShowSuccess(string message, string title, string okText);
    }
    public interface IZoomService : IDYMOService
    {
        /// <summary>
        /// Settable directly, and also stepped by IncrementZoom with EZoomDirection In or Out.
        /// </summary>
        double ZoomLevel {get; set;}
        void IncrementZoom(EZoomDirection zoomDirection);
        void LoadZoomLevelFromPreference();
    }
}
