/*
 * Declares the contracts of a label application: IDefaultLabel sets up a label and adds default
 * content, ILabelApplication exposes the current label and selected object and creates layout
 * managers, and ILabelApplicationCapabilities describes an application by name, icon, order,
 * supported paper kinds and template keyword.
 */
namespace DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService
{
    using global::System;
    using global::System.Linq;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::System.IO;
    using global::System.Globalization;
    using global::DYMO.CrossPlatform.Common;
    using global::DYMO.CrossPlatform.Common.Interfaces;
    using global::DYMO.CrossPlatform.Services.Wrappers;
    using global::DYMO.LabelAPI;
    using global::DYMO.LabelAPI.Interfaces;
    using global::DYMO.LabelAPI.Public.Interfaces;
    public interface IDefaultLabel
    {
        /// <summary>
        /// label is optional and null when omitted.
        /// </summary>
        void InitializeLabel(ILabel<ILayoutManager> label = default);
        void AddDefaultContent(ILabel<ILayoutManager> label);
    }
    /// <summary>
    /// Disposable; Initialize and DesignInitialize are separate entry points, and
    /// CreateLayoutManager can be called with or without label info.
    /// </summary>
    public interface ILabelApplication : IDisposable
    {
        ILabel<ILayoutManager> CurrentLabel {get;}
        ILayoutManager CreateLayoutManager();
        ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo);
        ILabelObject CurrentLabelObject {get; set;}
        void Initialize();
        void DesignInitialize();
    }
    public interface ILabelApplicationCapabilities
    {
        string LabelApplicationName {get;}
        string DisplayName {get;}
        bool SupportsContinuousPaper {get;}
        bool SupportsDieCutPaper {get;}
        bool SupportsTemplates {get;}
        string TemplateKeyword {get;}
        string Icon {get;}
        int Order {get;}
    }
}
