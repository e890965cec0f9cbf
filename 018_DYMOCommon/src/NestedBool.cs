using System;

namespace DYMO.Common
{
	/// <summary>
	/// Tree (or whatever?) structure couner for boolean values. Adds some events etc, and count.
	/// </summary>
	public class NestedBool
	{
		#region Fields

		/// <summary>
		/// _value mirrors Count greater than 0, and only the Count setter writes it.
		/// </summary>
		private bool _value;
		private int _count;
		#endregion

		#region Events

		/// <summary>
		/// Invoked when the outermost counter is incremented to 1
		/// aka when the value becomes true for the first time
		/// </summary>
		public event BoolChanged InitialTrueSet;

		/// <summary>
		/// Invoked when the outermost counter is decremented to 0
		/// aka when the value goes back to false
		/// </summary>
		public event BoolChanged FinalFalseSet;

		#endregion

		#region Properties

		/// <value>
		/// Value represents the current aggregate state
		/// Setting TRUE iterates the counter up
		/// Clearing FALSE iterates the counter down
		/// </value>
		public bool Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Both transitions are checked against the count before it changes. Checking them
				// afterwards would miss the 0-to-1 and 1-to-0 edges.
				var initialTrue = InitialTrue(value);
				var finalFalse = FinalFalse(value);

				// Clearing while the count is already 0 leaves it at 0, because the Count setter
				// clamps it, and raises no event.
				if (value)
					Count++;
				else
					Count--;

				// Events are raised after the count and value are updated, so handlers see the new
				// state.
				if (initialTrue && InitialTrueSet != null)
					InitialTrueSet(this, EventArgs.Empty);

				if (finalFalse && FinalFalseSet != null)
					FinalFalseSet(this, EventArgs.Empty);
			}
		}

		/// <value>
		/// The number of nested state changes
		/// </value>
		public int Count 
		{ 
			get { return _count; }
			// Negative values are clamped to 0. Any positive count makes Value true.
			protected set
			{
				_count = value;
				if (_count <= 0)
				{
					_value = false;
					if (_count < 0)
					{
						_count = 0;
						return;
					}
				}
				else
					_value = true;
			}
		}

		#endregion

		#region Private members


		/// <summary>
		/// Returns true when this is the outermost level change on a value transition from false to true
		/// </summary>
		private bool InitialTrue(bool value)
		{
			var result = false;

			if (value && Count == 0)
				result = true;

			return result;
		}

		/// <summary>
		/// Returns true when this is the outermost level change on a value transition from true to false
		/// </summary>
		private bool FinalFalse(bool value)
		{
			var result = false;

			if (!value && _count == 1)
				result = true;

			return result;
		}
		#endregion

		public delegate void BoolChanged(object sender, EventArgs e);
	}
}
