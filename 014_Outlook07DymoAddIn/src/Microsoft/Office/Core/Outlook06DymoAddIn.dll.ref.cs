/*
 * Declares local copies of the Office and Outlook COM types that the add-in uses. Each copy is
 * marked TypeIdentifier, so the runtime treats it as the same type as the Office or Outlook type
 * with that GUID, or with that scope and name. Each interface carries ComImport and a GUID and
 * declares only a few members, each bound by its DispId. Each enum keeps the numeric values of its
 * COM counterpart, and the delegates give the shapes of event handlers. ExplorerRibbon reads
 * MAPIFolder.DefaultItemType, compares it with OlItemType, and passes Selection objects on for
 * printing.
 */
namespace Microsoft.Office.Core {


    /// <summary>
    /// Exposes only Controls. Callers reach a command bar's controls through it and add new ones
    /// with CommandBarControls.Add.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("000C0304-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier()]
    public interface CommandBar : _IMsoOleAccDispObj, IAccessible {
        
        CommandBarControls Controls {
            // Late-bound calls use this dispatch ID, so it must match the COM type's ID exactly; a
            // different value would reach a different member or fail.
            [System.Runtime.InteropServices.DispId(1610874883)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
    
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.Guid("000C0306-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    public interface CommandBarControls : _IMsoDispObj, System.Collections.IEnumerable {
        
        /// <summary>
        /// Every parameter is an optional object marshaled as a VARIANT, so omitted arguments are
        /// passed as Type.Missing. An enum value such as MsoControlType.msoControlButton is boxed
        /// and sent as its integer, here 1.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809344)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        CommandBarControl Add(
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Type,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Id,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Parameter,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Before,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Temporary);
    }
    
    /// <summary>
    /// The scope GUID and full name tie this enum to its Office counterpart, and the numbers cross
    /// the COM boundary as integers. The values jump from 3 to 7, 11, 14 and 15, so keep each
    /// number exactly as written and never renumber.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoButtonStyle")]
    public enum MsoButtonStyle {
        
        msoButtonAutomatic = 0,
        
        msoButtonIcon = 1,
        
        msoButtonCaption = 2,
        
        msoButtonIconAndCaption = 3,
        
        msoButtonIconAndWrapCaption = 7,
        
        msoButtonIconAndCaptionBelow = 11,
        
        msoButtonWrapCaption = 14,
        
        msoButtonIconAndWrapCaptionBelow = 15,
    }
    
    /// <summary>
    /// The values run without gaps from 0 to 26 and match the Type argument that
    /// CommandBarControls.Add expects.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoControlType")]
    public enum MsoControlType {
        
        msoControlCustom = 0,
        
        msoControlButton = 1,
        
        msoControlEdit = 2,
        
        msoControlDropdown = 3,
        
        msoControlComboBox = 4,
        
        msoControlButtonDropdown = 5,
        
        msoControlSplitDropdown = 6,
        
        msoControlOCXDropdown = 7,
        
        msoControlGenericDropdown = 8,
        
        msoControlGraphicDropdown = 9,
        
        msoControlPopup = 10,
        
        msoControlGraphicPopup = 11,
        
        msoControlButtonPopup = 12,
        
        msoControlSplitButtonPopup = 13,
        
        msoControlSplitButtonMRUPopup = 14,
        
        msoControlLabel = 15,
        
        msoControlExpandingGrid = 16,
        
        msoControlSplitExpandingGrid = 17,
        
        msoControlGrid = 18,
        
        msoControlGauge = 19,
        
        msoControlGraphicCombo = 20,
        
        msoControlPane = 21,
        
        msoControlActiveX = 22,
        
        msoControlSpinner = 23,
        
        msoControlLabelEx = 24,
        
        msoControlWorkPane = 25,
        
        msoControlAutoCompleteCombo = 26,
    }
    
    /// <summary>
    /// CancelDefault is marked In and Out, so a value the handler assigns is marshaled back to
    /// Office after the click.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler")]
    public delegate void _CommandBarButtonEvents_ClickEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Microsoft.Office.Core.CommandBarButton Ctrl, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref bool CancelDefault);
    
    /// <summary>
    /// Carries no arguments, so a handler must query the command bars itself to see what changed.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core._CommandBarsEvents_OnUpdateEventHandler")]
    public delegate void _CommandBarsEvents_OnUpdateEventHandler();
}


namespace Microsoft.Office.Interop.Outlook {

    
    /// <summary>
    /// The handler gets the context menu's CommandBar and the current Selection together, so it can
    /// add controls through CommandBar.Controls based on what is selected.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ApplicationEvents_11_ItemContextMenuDisplayEventHandler" +
        "")]
    public delegate void ApplicationEvents_11_ItemContextMenuDisplayEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Microsoft.Office.Core.CommandBar CommandBar, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Selection Selection);
    
    /// <summary>
    /// Carries no arguments, so a handler must read the explorer's CurrentFolder itself, as
    /// ExplorerRibbon does.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_FolderSwitchEventHandler")]
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    
    /// <summary>
    /// Hands the newly opened Explorer to the handler.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorersEvents_NewExplorerEventHandler")]
    public delegate void ExplorersEvents_NewExplorerEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Explorer Explorer);
    
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.Guid("00063006-0000-0000-C000-000000000046")]
    public interface MAPIFolder {
        
        /// <summary>
        /// ExplorerRibbon compares this value with OlItemType.olContactItem to decide whether its
        /// tab is shown.
        /// </summary>
        OlItemType DefaultItemType {
            [System.Runtime.InteropServices.DispId(12550)]
            get;
        }
    }
    
    /// <summary>
    /// The values skip from 7 to 11, so keep each member's number as written when comparing with
    /// values from Outlook.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
    public enum OlItemType {
        
        olMailItem = 0,
        
        olAppointmentItem = 1,
        
        olContactItem = 2,
        
        olTaskItem = 3,
        
        olJournalItem = 4,
        
        olNoteItem = 5,
        
        olPostItem = 6,
        
        olDistributionListItem = 7,
        
        olMobileItemSMS = 11,
        
        olMobileItemMMS = 12,
    }
    
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("00063087-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.TypeIdentifier()]
    public interface Selection : System.Collections.IEnumerable {
        
        int Count {
            [System.Runtime.InteropServices.DispId(80)]
            get;
        }
    }
}
