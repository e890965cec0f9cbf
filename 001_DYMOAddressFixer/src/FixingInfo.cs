using System;
using System.Collections.ObjectModel;
using System.Windows;
using AddressFixerLib;

namespace DYMO.AddressFixer
{
	/// <summary>
	/// One address of the batch dialog: the original text, its fixing state and result, and the
	/// matches to choose from. A DependencyObject so the dialog binds State and ResultAddress; it is
	/// changed on its Dispatcher's thread only, except IsCancelled.
	/// </summary>
	public class FixingInfo : DependencyObject
	{
		static private readonly DependencyPropertyKey StatePropertyKey =
			DependencyProperty.RegisterReadOnly("State", typeof(FixingState), typeof(FixingInfo), new PropertyMetadata(FixingState.Fixing));
		static public DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

		static private readonly DependencyPropertyKey ResultAddressPropertyKey =
			DependencyProperty.RegisterReadOnly("ResultAddress", typeof(string), typeof(FixingInfo), new PropertyMetadata());
		static public DependencyProperty ResultAddressProperty = ResultAddressPropertyKey.DependencyProperty;

		private readonly AddressFixer _addressFixer;
		private readonly string _originalAddress;
		private readonly ObservableCollection<AddressMatch> _addressMatches = new ObservableCollection<AddressMatch>();
		private FixError _fixError;
		private volatile bool _isCancelled;

		/// <summary>
		/// Called after every state change; the dialog sets it.
		/// </summary>
		public Action StateChanged { get; set; }

		public FixingInfo(AddressFixer addressFixer, string originalAddress, IFixedAddress fixedAddress, FixError fixError)
		{
			_addressFixer = addressFixer;
			_originalAddress = originalAddress;
			// Without a result or an error the address is still being fixed.
			if (fixedAddress != null || fixError != FixError.NoError)
				UpdateFixedAddress(fixedAddress, fixError);
		}

		public string OriginalAddress
		{
			get { return _originalAddress; }
		}

		public string ResultAddress
		{
			get { return (string)GetValue(ResultAddressProperty); }
			private set { SetValue(ResultAddressPropertyKey, value); }
		}

		public FixingState State
		{
			get { return (FixingState)GetValue(StateProperty); }
			private set { SetValue(StatePropertyKey, value); }
		}

		public FixError FixError
		{
			get { return _fixError; }
		}

		public ObservableCollection<AddressMatch> AddressMatches
		{
			get { return _addressMatches; }
		}

		public bool IsCancelled
		{
			get { return _isCancelled; }
			set { _isCancelled = value; }
		}

		/// <summary>
		/// Takes the service's answer: an error, several matches to choose from, or the exact
		/// address, standardized, which is Fixed when it differs from the original.
		/// </summary>
		public void UpdateFixedAddress(IFixedAddress fixedAddress, FixError fixError)
		{
			_fixError = fixError;
			_addressMatches.Clear();
			if (fixError != FixError.NoError || fixedAddress == null)
			{
				ResultAddress = string.Empty;
				SetState(FixingState.FixError);
			}
			else if (fixedAddress.IsAddressMatchesValid)
			{
				for (uint i = 0; i < fixedAddress.AddressMatchCount; i++)
					_addressMatches.Add(new AddressMatch(_addressFixer, fixedAddress.GetAddressMatch(i)));
				ResultAddress = string.Empty;
				SetState(FixingState.MultipleMatches);
			}
			else
				UpdateResultAddress(_addressFixer.StandardizeAddress(fixedAddress.GetExactAddress()));
		}

		/// <summary>
		/// The original text gives NonChanged, any other text Fixed.
		/// </summary>
		public void UpdateResultAddress(string resultAddress)
		{
			ResultAddress = resultAddress;
			SetState(resultAddress == _originalAddress ? FixingState.NonChanged : FixingState.Fixed);
		}

		public void SetFixingState()
		{
			SetState(FixingState.Fixing);
		}

		private void SetState(FixingState state)
		{
			State = state;
			if (StateChanged != null)
				StateChanged();
		}
	}
}
