/*
 * Adds a "print label" command to the host contact manager and passes contact data to a DYMO COM
 * label component. OnLoad stores the host and subscribes the logon and logoff handlers. Each logon
 * initializes the COM component, registers every contact field with it and installs the menu item.
 * Each logoff removes the menu item and uninitializes the component. A click loads the selected or
 * current contacts into the component as records and shows its modal dialog. If a label was
 * printed, a history entry is written for each contact, and the records are then cleared.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.UI;
using Act.UI.Core;
using Act.Shared;

using DymoCOMActAddinLib;

#endregion

public class LabelWriterAddin : IPlugin
{
    private const string sDymoAddinMenuUrn = "act-ui://com.act/application/menu/tools/PrintLabel";
    private const string sDymoAddInMenuText = "Print DYMO Label";
    private const string sDymoAddInTooltip = "Print a contact label";

    /// <summary>
    /// All menu lookups go through this command bar; if the host lacks it, adding and removing menu
    /// items do nothing.
    /// </summary>
    private const string sConnectedMenus = "Connected Menus";

    /// <summary>
    /// Set only in OnLoad; every other method dereferences it, so they rely on OnLoad having run
    /// first.
    /// </summary>
    private ActApplication _actApp;

    /// <summary>
    /// Created once per plugin instance but initialized and uninitialized once per logon session.
    /// </summary>
    private DymoCOMActAddinLib.LabelWriterAddinClass _labelWriterAddin;

    public LabelWriterAddin()
    {
        _labelWriterAddin = new DymoCOMActAddinLib.LabelWriterAddinClass();
    }

    /// <summary>
    /// Field registration is outside the try, so its exceptions propagate; menu installation errors
    /// are traced and shown in a message box instead.
    /// </summary>
    private void AfterLogon(object Sender, EventArgs e)
    {
        Trace.TraceInformation("Enter AfterLogon");
        _labelWriterAddin.Initialize("ACT", "DYMO ACT! Add-In");

        ContactFieldDescriptor[] fields = _actApp.ActFramework.Contacts.GetContactFieldDescriptors();
        foreach ( ContactFieldDescriptor field in fields )
        {
            _labelWriterAddin.AddAvailableContactField(field.Name, field.DisplayName);
        }

        try
        {
            AddMenuItem(sDymoAddinMenuUrn, sDymoAddInMenuText, sDymoAddInTooltip, new CommandHandler(PrintLabelMenu_Clicked));
        }
        catch (Exception ex)
        {
            Trace.TraceError(ex.Message);
            MessageBox.Show(ex.ToString());
        }
        Trace.TraceInformation("Exit AfterLogon");
    }

    /// <summary>
    /// Undoes AfterLogon in reverse order: menu and command first, then the COM component.
    /// </summary>
    private void BeforeLogoff(object Sender, EventArgs e)
    {
        RemoveMenuItem(sDymoAddinMenuUrn);

        _labelWriterAddin.Uninitialize();
    }

    /// <summary>
    /// Each call appends one record and fills it with every contact field's value. A field value
    /// that is not a string is passed as null by the "as" cast.
    /// </summary>
    private void AddContactRecord(Act.Framework.Contacts.Contact contact)
    {
        Trace.TraceInformation("Enter AddContactRecord");
        try
        {
            if (contact != null)
            {
                int contactRecord = _labelWriterAddin.AddContactRecord();

                // A negative record index means the component added no record, so the field values
                // are skipped.
                if (contactRecord >= 0)
                {
                    ContactFieldDescriptor[] fields = _actApp.ActFramework.Contacts.GetContactFieldDescriptors();

                    foreach (ContactFieldDescriptor field in fields)
                    {
                        _labelWriterAddin.AddContactFieldValue(contactRecord, field.Name, field.GetValue(contact) as string);
                    }
                }
            }
            else
            {
                Trace.TraceInformation("AddContactRecorde - Contact is null");
            }
        }
        catch ( Exception ex)
        {
            Trace.TraceError(ex.ToString());
            // Errors are traced here before being rethrown to the click handler.
            throw ex;
        }
        Trace.TraceInformation("Exit AddContactRecord");
    }

    private void PrintLabelMenu_Clicked(string Text)
    {
        Trace.TraceInformation("Enter PrintLabelMenu_Clicked");
        try
        {
            IProvideSelectedContacts selectedContactsProvider;
            Act.Framework.Contacts.ContactList selectedContacts;
            // In a contact list view, labels are built from all selected contacts; in any other
            // view, only from the current contact.
            if (_actApp.CurrentView is IContactListView)
            {
                selectedContactsProvider = _actApp.CurrentView as IProvideSelectedContacts;
                if (selectedContactsProvider != null)
                {
                    selectedContacts = selectedContactsProvider.GetSelectedContacts();
                    if (selectedContacts != null)
                    {
                        for (int i = 0; i < selectedContacts.Count; i++)
                        {
                            AddContactRecord(selectedContacts[i]);
                        }
                    }
                }
            }
            else
            {
                AddContactRecord(_actApp.ApplicationState.CurrentContact);
            }

            bool bPrinted = false;
            string strPrintedLabel = "";

            // The host window's left, top, width and height are passed in. The out values are read
            // only when ShowModal returns true.
            if (_labelWriterAddin.ShowModal(_actApp.Left, _actApp.Top, _actApp.Width, _actApp.Height,
                                            out bPrinted, out strPrintedLabel))
            {
                
                if (bPrinted)
                {
                    // One timestamp is used for every history entry, so all contacts get the same
                    // start and end time.
                    DateTime theDate = DateTime.Now;
                    // The view's selection is queried again here, so history goes to the contacts
                    // the view reports after the dialog closes.
                    if (_actApp.CurrentView is IContactListView)
                    {
                        selectedContactsProvider = _actApp.CurrentView as IProvideSelectedContacts;
                        if (selectedContactsProvider != null)
                        {
                            selectedContacts = selectedContactsProvider.GetSelectedContacts();
                            if (selectedContacts != null)
                            {
                                for (int i = 0; i < selectedContacts.Count; i++)
                                {

                                    // The menu text and the label text returned by the dialog are
                                    // the last two arguments of each history entry.
                                    _actApp.ActFramework.Histories.CreateHistory(selectedContacts[i],//add a log entry in the contact's history
                                        typeof(Act.Framework.Histories.HistoryClearType).GUID,
                                        new HistoryType(SystemHistoryType.Scheduled),
                                        false, theDate, theDate, sDymoAddInMenuText, strPrintedLabel);

                                }
                            }
                        }
                    }
                    else
                    {
                        _actApp.ActFramework.Histories.CreateHistory(_actApp.ApplicationState.CurrentContact,//add a log entry in the contact's history
                                typeof(Act.Framework.Histories.HistoryClearType).GUID,
                                new HistoryType(SystemHistoryType.Scheduled), 
                                false, theDate, theDate, sDymoAddInMenuText, strPrintedLabel);
                    }
                }
            }

            // Runs whether or not a label was printed, so the next click starts with no records;
            // it is skipped if anything above throws.
            _labelWriterAddin.ClearContactRecords();
        }
        catch ( Exception ex )
        {
            Trace.TraceError(ex.ToString());
            throw ex;
        }
        Trace.TraceInformation("Exit PrintLabelMenu_Clicked");
    }

    #region IPlugin Members

    /// <summary>
    /// Subscribing here ties the menu and COM component lifetime to each logon session rather than
    /// to plugin load.
    /// </summary>
    public void OnLoad( ActApplication APP )
    {
        _actApp = APP;
        // use this to capture when the user logs in
        APP.AfterLogon += new EventHandler(AfterLogon);
        // use this to remove things if the user is logging off
        APP.BeforeLogoff += new EventHandler(BeforeLogoff);
    }

    public void OnUnLoad()
    {
    }

    #endregion

    //this function removes the menuitem if it already exists and then adds it
    private void AddMenuItem(string urn, string MenuText, string MenuTooltip, CommandHandler handler)
    {
        // Removing an existing item first means a repeated logon does not register the command or
        // button twice.
        if (MenuItemExists(urn))
        {
            RemoveMenuItem(urn);
        }

        // If the command bar is missing, no button is created and no command is registered.
        if (_actApp.Explorer.CommandBarCollection[sConnectedMenus] != null)
        {
            //create a command in the tools menu
            CommandBarControl itemToolsMenu = _actApp.Explorer.CommandBarCollection[sConnectedMenus].ControlCollection[GetParentControlURN(urn)];

            // Bitmap(Type, string) loads an embedded resource from this type's assembly.
            // MakeTransparent with no argument treats the bottom-left pixel's colour as
            // transparent.
            Bitmap menuImage = new Bitmap(this.GetType(), "IxbeTix.lw32.bmp");
            Bitmap toolImage = new Bitmap(this.GetType(), "IxbeTix.lw16.bmp");
            menuImage.MakeTransparent();
            toolImage.MakeTransparent();
            CommandBarButton PrintLabelToolsMenu = new CommandBarButton(MenuText, MenuTooltip, null, urn, menuImage, toolImage);
            PrintLabelToolsMenu.DisplayStyle = CommandBarControl.ItemDisplayStyle.DrawTextAndImage;

            // Registering the URN routes button clicks to the handler; the button and the command
            // share the same URN.
            _actApp.RegisterCommand(urn, new CommandHandler(handler.Invoke), RegisterType.Local);

            itemToolsMenu.AddSubItem(PrintLabelToolsMenu);
        }
    }

    private bool MenuItemExists(string urn)
    {
        return ((_actApp.Explorer.CommandBarCollection[sConnectedMenus] != null)
                && (_actApp.Explorer.CommandBarCollection[sConnectedMenus].ControlCollection[urn] != null));
    }

    private string GetParentControlURN(string urn)
    {
        // For example, ".../menu/tools/PrintLabel" yields ".../menu/tools". A URN without a slash
        // gives -1 from LastIndexOf, and Substring then throws.
        return urn.Substring(0, urn.LastIndexOf("/"));
    }

    //this function revokes the command and removes the menuitem from its parent menu
    private void RemoveMenuItem(string urn)
    {
        if (_actApp.Explorer.CommandBarCollection[sConnectedMenus] != null)
        {
            // The command is revoked before its button is removed from the parent menu found
            // through the same URN.
            _actApp.RevokeCommand(urn);
            //remove the command bar entry
            CommandBarControl itemPrintLabelToolsMenu = _actApp.Explorer.CommandBarCollection[sConnectedMenus].ControlCollection[urn];
            _actApp.Explorer.CommandBarCollection[sConnectedMenus].ControlCollection[GetParentControlURN(urn)].RemoveSubItem(itemPrintLabelToolsMenu);
        }
    }
}
