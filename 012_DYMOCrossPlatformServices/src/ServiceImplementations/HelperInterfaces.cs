/*
 * Declares small helper contracts for the service implementations: a typed key-value preference
 * store, a zoom direction enum, and single-member probes for drop-down state, printer connection
 * and help-bubble view tokens.
 */
namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    using global::System;
    using global::System.Linq;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Collections.Specialized;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::System.ComponentModel;
    using global::DYMO.CrossPlatform.Common.Interfaces;
    using global::DYMO.CrossPlatform.Services;
    using global::DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
    using global::DYMO.CrossPlatform.Services.Interfaces;
    using global::DYMO.CrossPlatform.Services.Wrappers;
    using global::DYMO.LabelAPI;
    using global::DYMO.LabelAPI.Interfaces;
    using global::DYMO.LabelAPI.Public.Interfaces;
    using global::DYMO.CrossPlatform.Common;
    using global::System.Runtime.CompilerServices;
    using global::System.Diagnostics;
    using global::DYMO.CrossPlatform.Services.Resources;
    /// <summary>
    /// Plain values go through AddOrUpdateValue and GetValueOrDefault, while IDYMOXMLSerializable
    /// objects have their own pair; the new() constraint lets an implementation create a T with new
    /// T(). SaveLocal returns a Task to await.
    /// </summary>
    public interface IApplicationPreferenceHelper
    {
        bool AddOrUpdateValue<T>(string key, T value);
        /// <summary>
        /// defaultValue is optional, so omitting it passes default(T): null for reference types,
        /// zero or false for value types.
        /// </summary>
        T GetValueOrDefault<T>(string key, T defaultValue = default);
        bool AddOrUpdateSerializableValue(string key, IDYMOXMLSerializable serializable);
        T GetSerializableValueOrDefault<T>(string key, T defaultValue = default) where T : IDYMOXMLSerializable, new ();
        void ClearPreferences();
        Task SaveLocal();
    }
    public enum EZoomDirection
    {
        /// <summary>
        /// In is zero, so default(EZoomDirection) is In.
        /// </summary>
        In = 0,
        Out = 1,
    }
    public interface IDropDownInfoProvider
    {
        bool IsDropDownOpen {get;}
    }
    public interface IPrinterConnectedHelper
    {
        bool IsPrinterConnected(IPrinter target);
    }
    public interface ISupportsHelpBubbles
    {
        ViewTokens ViewTokens {get;}
    }
}
