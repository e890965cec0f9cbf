/*
 * Wraps an OutlookHelper that reads the contacts of one Outlook folder on a background worker, and
 * re-raises the helper's per-contact and completion notifications as ContactRead and
 * ContactsLoadComplete, with this loader as sender. The first LoadContactsAsync call creates the
 * helper from the profile filled in by Util.GetOutlookProfiles, and later loads reuse it. A new
 * read starts only while the helper's worker is idle. Cancel and IsContactsLoading query the same
 * helper, and Dispose detaches both handlers before disposing it.
 */
namespace DYMO.CALROREX.AddressBook
{
    #region AddressBookOutlook. 

    public class OutlookContacsLoader : System.IDisposable
    {
        #region Members

        /// <summary>
        /// Null until the first LoadContactsAsync call; Dispose, Cancel and IsContactsLoading all
        /// check for null before touching it.
        /// </summary>
        private OutlookHelper _Helper;
        public event ReadOutlookContactsNotificationHandler ContactRead;
        public event ReadOutlookContactsNotificationHandler ContactsLoadComplete;
        #endregion
        #region Construct/Destruct
        public OutlookContacsLoader()
        {
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (_Helper != null)
            {
                // A new delegate for the same method and instance removes the one added in
                // LoadContactsAsync, because delegate removal matches on target and method.
                _Helper.ReadOutlookContact -= new ReadOutlookContactsNotificationHandler(OnReadOutlookContact);
                _Helper.ReadOutlookContactsCompleted -= new ReadOutlookContactsNotificationHandler(OnReadOutlookContactsCompleted);
                _Helper.Dispose();
            }
        }

        #endregion

        #region IAddressBook Members
        
        /// <summary>
        /// LoadContactsAsync loads OutlookContact from this OutlookFolder asynchroneously.
        /// </summary>
        public void LoadContactsAsync(OutlookFolder folder)
        {
            if (_Helper == null)
            {
                string profile = string.Empty;					
                Util.GetOutlookProfiles(ref profile);

                //
                // Any exceptions are possible here via OutlookHelper object. The ones from using Outlook object system. 
                // Specific error processimg has to be done before using this class
                // 
                _Helper = new OutlookHelper(profile);
                _Helper.ReadOutlookContact += new ReadOutlookContactsNotificationHandler(OnReadOutlookContact);
                _Helper.ReadOutlookContactsCompleted += new ReadOutlookContactsNotificationHandler(OnReadOutlookContactsCompleted);
            }

            // If a read is already running, this call does nothing: the folder argument is dropped
            // and not queued.
            if (!_Helper.IsBackgroundThreadWorking)
            {
                _Helper.ReadOutlookContactsAsync(folder.ID, folder.Store, null);
            }
        }

        public void OnReadOutlookContact(object sender, object param)
        {
            // The null check skips raising the event when nothing is subscribed; param is passed
            // through unchanged.
            if (ContactRead != null)
                ContactRead(this, param);
        }

        public void OnReadOutlookContactsCompleted(object sender, object param)
        {
            if (ContactsLoadComplete != null)
                ContactsLoadComplete(this, param);
        }

        public bool IsContactsLoading
        {
            get { return (_Helper != null && _Helper.IsBackgroundThreadWorking == true); }
        }

        public void Cancel()
        {
            // Does nothing if no load was ever started or the worker has finished.
            if( IsContactsLoading )
            {
                _Helper.CancelReadOutlookContacts();
            }
        }
        #endregion
    }

    #endregion
}
