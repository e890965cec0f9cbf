/*
 * Tracks which help tip to show for the current view and remembers progress through preferences.
 * Setting CurrentViewTokens picks the tip after the last one stored for that view, then starts a
 * 750 ms timer. When the timer fires, the tip is applied on the captured synchronization context.
 * Applying a tip stores it as the view's last tip and publishes a CurrentHelpTipChangedEvent with
 * the tip, its index and the tip count. Hint tokens and SKU links are passed straight to the
 * preference service and SkuOnlineLinks.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public;
using System;
using System.Linq;
using System.Threading;
using System.Xml;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	[DYMOServiceExport(typeof(IHelpService))]
	public class HelpService : IHelpService
	{
		private IDYMOEventService _eventService;
		private IPreferenceService _prefService;
		/// <summary>
		/// Holds the view that was active before CurrentViewTokens was set to null, so
		/// DoNotShowAgain can still mark that view as done.
		/// </summary>
		private ViewTokens _lastViewTokens;
		private ViewTokens _currentViewTokens;
		private IDYMOTimer _eventTimer;
		private SynchronizationContext _context;

		protected IDYMOEventService EventService =>
			_eventService ?? (_eventService = ServiceLocator.Instance
				.CreateServiceFromInterface<IDYMOEventService>().Value); 

		protected IPreferenceService PreferenceService =>
			_prefService ?? (_prefService = ServiceLocator.Instance
				.CreateServiceFromInterface<IPreferenceService>().Value);

		public void ResetHelpForView(ViewToken token)
		{
			// Only the currently shown view can be reset. Any other token throws.
			if (!token.Equals(CurrentViewTokens.ViewToken))
				throw new NotSupportedException();
			CurrentHelpTipToken = CurrentViewTokens.TipTokens[0];
		}

		public ViewTokens CurrentViewTokens
		{
			get
			{
				return _currentViewTokens;
			}
			set
			{
				// ViewTokens declares no Equals override, so a new value counts as a change unless
				// it is the same instance. Setting null always proceeds, which publishes a null
				// bundle after the delay.
				var doSet = false;
				if (value == null || _currentViewTokens == null)
				{
					doSet = true;
					if (value == null && _currentViewTokens != null)
					{
						_lastViewTokens = _currentViewTokens;
					}
				}
				else if (value != null && _currentViewTokens != null)
				{
					if (!_currentViewTokens.Equals(value))
					{
						doSet = true;
					}
				}
				else
				{
					doSet = true;
				}

				if (doSet)
				{
					_currentViewTokens = value;
					HelpTipToken newToken = null;
					if (CurrentViewTokens != null)
					{
						var lastTip = PreferenceService.GetLastTip(value.ViewToken);
						if (lastTip == null)
						{
							newToken = CurrentViewTokens.TipTokens.First();
						}
						else
						{
							// Example: tips [A, B, C] with B stored gives index 1, so C is next.
							// With C stored, index 2 is not below 2, so newToken stays null and no
							// tip is shown. A stored tip missing from the list gives -1 and then
							// A.
							var index = CurrentViewTokens.TipTokens.IndexOf(lastTip);
							if (index < CurrentViewTokens.TipTokens.Count - 1)
							{
								newToken = CurrentViewTokens.TipTokens[index + 1];
							}
						}
					}
					else // no viewtokens! help is done
					{
						newToken = null;
					}
					// Reading the property captures SynchronizationContext.Current the first time,
					// on the thread running this setter, so timer callbacks are later sent to that
					// context.
					var context = SynchronizationContext; // sets it if it's null so we know the UI thread context
					// Restarting the timer means rapid view changes inside 750 ms deliver only the
					// last chosen token.
					EventTimer.Stop();
					EventTimer.Tag = newToken;
					EventTimer.Start();
				}
			}
		}

		private IDYMOTimer EventTimer
		{
			get
			{
				if (_eventTimer == null)
				{
					_eventTimer = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOTimer>();
					_eventTimer.Interval = new TimeSpan(0, 0, 0, 0, 750);
					// Fires once per Start instead of repeating.
					_eventTimer.AutoReset = false;
					_eventTimer.Elapsed += new EventHandler(EventTimer_Elapsed);
				}
				return _eventTimer;
			}
		}

		private SynchronizationContext SynchronizationContext
		{
			get
			{
				if (_context == null)
				{
					_context = SynchronizationContext.Current; // should be on UI thread
					if (_context == null)
					{
						// A plain SynchronizationContext runs Send callbacks inline on the timer's
						// thread.
						_context = new SynchronizationContext();
					}
				}
				return _context;
			}
		}

		private void EventTimer_Elapsed(object sender, EventArgs e)
		{
			// Send blocks the timer callback until the tip has been applied on the captured
			// context.
			SynchronizationContext.Send(new SendOrPostCallback(SetTokenFromTimer), EventTimer.Tag);
		}

		private void SetTokenFromTimer(object token)
		{
			CurrentHelpTipToken = token as HelpTipToken;
		}

		private HelpTipToken _currentHelpTip;
		public HelpTipToken CurrentHelpTipToken
		{
			get
			{
				return _currentHelpTip;
			}
			set
			{
				_currentHelpTip = value;
				HelpTipBundle bundle = null;
				if (value != null && CurrentViewTokens != null)
				{
					// Storing the tip lets the next entry to this view resume after it.
					PreferenceService.SetLastTip(CurrentViewTokens.ViewToken, CurrentHelpTipToken);
					bundle = new HelpTipBundle(CurrentHelpTipToken, CurrentHintIndex, CurrentViewTokens.TipTokens.Count());
				}
				// Published even when the bundle is null, so listeners can hide help.
				EventService.GetEvent<CurrentHelpTipChangedEvent>().Publish(bundle);
			}
		}

		private int CurrentHintIndex
		{
			get
			{
				// Returns -1 when the current tip is not in the list. Callers must first make sure
				// CurrentViewTokens is not null.
				return CurrentViewTokens.TipTokens.IndexOf(CurrentHelpTipToken);
			}
		}
		public HelpTipToken NextHelpTipToken
		{
			get
			{
				if (CurrentViewTokens == null)
					return null;
				var index = CurrentHintIndex;
				// With index -1, this returns the first tip.
				if (index < CurrentViewTokens.TipTokens.Count - 1)
				{
					return CurrentViewTokens.TipTokens[index + 1];
				}
				return null;
			}
		}

		public HelpTipToken PreviousHelpTipToken
		{
			get
			{
				if (CurrentViewTokens == null)
					return null;
				var index = CurrentHintIndex;
				if (index > 0)
				{
					return CurrentViewTokens.TipTokens[index - 1];
				}
				return null;
			}
		}

		public void DoNotShowAgain(HelpTipToken token)
		{
			if (CurrentViewTokens != null)
			{
				// Storing the view's last tip as seen leaves the setter no next tip, so this view
				// shows no help again. The token argument does not affect the result.
				PreferenceService.SetLastTip(CurrentViewTokens.ViewToken, CurrentViewTokens.TipTokens.Last());
			}
			else // no current view, so use the last view
			{
				if (_lastViewTokens != null)
					PreferenceService.SetLastTip(_lastViewTokens.ViewToken, _lastViewTokens.TipTokens.Last());
			}
		}

		/// <summary>
		/// Marks the hint to be shown.
		/// </summary>
		public void DoShowHint(HintToken token)
		{
			PreferenceService.DoShowHint(token);
		}

		/// <summary>
		/// Marks the hint to no longer be shown.
		/// </summary>
		public void DontShowHint(HintToken token)
		{
			PreferenceService.DontShowHint(token);
		}

		/// <summary>
		/// Hints aren't 'tips' which we expect in line.
		/// </summary>
		public bool ShouldShowHint(HintToken token)
		{
			return PreferenceService.ShouldShowHint(token);
		}

		public string GetMatchedLink(ILabelInfo<IPaperInfo> labelInfo, string geoName)
		{
			// The lookup uses the label's SKU and group name plus the given geo name.
			return SkuOnlineLinks.GetAllSkuLinkInfos(labelInfo.SKU, geoName, labelInfo.GroupName);
		}
	}

	/// <summary>
	/// Serialized as a ViewToken element wrapping the Name element. It is read back the same way,
	/// and the reader must be positioned on that element.
	/// </summary>
	public class ViewToken : BaseToken, IDYMOXMLSerializable
	{
		private const string XMLROOT = "ViewToken";

		#region IDYMOXMLSerializable Members

		public void Deserialize(XmlReader reader)
		{
			reader.ReadStartElement(XMLROOT);
			ReadProperties(reader);
			reader.ReadEndElement();
		}

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(XMLROOT);
			WriteProperties(writer);
			writer.WriteEndElement();
		}
		#endregion
	}

	public class HelpTipToken : BaseToken, IDYMOXMLSerializable
	{
		private const string XMLROOT = "HelpTipToken";

		/// <summary>
		/// Builds an empty token and fills it from the reader's current HelpTipToken element.
		/// </summary>
		public static HelpTipToken Create(XmlReader reader)
		{
			var token = new HelpTipToken();
			token.Deserialize(reader);
			return token;
		}

		#region IDYMOXMLSerializable Members

		public void Deserialize(XmlReader reader)
		{
			reader.ReadStartElement(XMLROOT);
			ReadProperties(reader);
			reader.ReadEndElement();
		}

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(XMLROOT);
			WriteProperties(writer);
			writer.WriteEndElement();
		}
		#endregion
	}

	public class ViewTokens
	{
		/// <summary>
		/// Tip tokens are created in the order of tipNames. That order is the sequence used for
		/// next, previous and resume.
		/// </summary>
		public ViewTokens(string viewName, System.Collections.Generic.List<string> tipNames)
		{
			ViewToken = new ViewToken() { Name = viewName };
			TipTokens = new System.Collections.Generic.List<HelpTipToken>();
			foreach (var tip in tipNames)
			{
				TipTokens.Add(new HelpTipToken() { Name = tip });
			}
		}

		public ViewToken ViewToken { get; private set; }

		/// <summary>
		/// Gets the tip tokens.
		/// </summary>
		public System.Collections.Generic.IList<HelpTipToken> TipTokens { get; private set; }
	}
}
