using System.ComponentModel;
using System.Diagnostics;
using OlTrans2Lib;

namespace DYMO.CALROREX.AddressBook
{
	public partial class OutlookHelper
	{
		/// <summary>
		/// The translator, created on first use with its notifications hooked to this helper.
		/// </summary>
		private OlTranslatorEx OutlookTransEx
		{
			get
			{
				if ( m_olTransEx == null )
				{
					m_olTransEx = new OlTranslatorEx();
					m_olTransEx.LogStatus += m_olTransEx_LogStatus;
					m_olTransEx.NotifyContactsTotal += OutlookTransEx_NotifyContactsTotal;
					m_olTransEx.NotifyContactRead += OutlookTransEx_NotifyContactRead;
				}
				return m_olTransEx;
			}
		}

		/// <summary>
		/// Reads the folder's contacts on the worker thread; they arrive through the translator's
		/// notifications.
		/// </summary>
		private void ReadOutlookContacts( BackgroundWorker background, string folderId, string storeId )
		{
			_contactsTotal = 0;
			if ( !InitOutlookEx() || background.CancellationPending )
				return;

			_timer.Reset();
			_timer.Start();
			OutlookTransEx.ReadContactsInFolder( folderId, storeId );
			_timer.Stop();
			Trace.TraceInformation( "ReadOutlookContacts: {0} contacts in {1} ms", _contactsTotal, _timer.ElapsedMilliseconds );
		}
	}
}
