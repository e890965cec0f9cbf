namespace DYMO.WPFCommon.Controls
{
	using System;
	using System.Windows.Controls;
	using System.Windows.Threading;
	
	using Xceed.Wpf.Toolkit;

	/// <summary>
	/// SpinTextBox with content aheapd
	/// </summary>
	public class SerializationSpinTextBox : SpinTextBox
	{
		#region Variable

		/// <summary>
		/// The textbox
		/// </summary>
		private WatermarkTextBox txtbox;

		/// <summary>
		/// The timer
		/// </summary>
		private DispatcherTimer timer = new DispatcherTimer();

		/// <summary>
		/// The timerstart
		/// </summary>
		private bool timerstart;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializationSpinTextBox"/> class.
		/// </summary>
		public SerializationSpinTextBox()
		{
		}

		/// <summary>
		/// Intializes the controls
		/// </summary>
		public override void OnApplyTemplate()
		{
			// The base runs first so the toolkit's own template parts are in place before the text
			// handler is attached.
			base.OnApplyTemplate();
			txtbox = Template.FindName("TextBox", this) as WatermarkTextBox;
			if (txtbox != null)
			{
				txtbox.TextChanged += txtbox_TextChanged;
			}
		}

		/// <summary>
		/// Called when [LostFocus] event occurs.
		/// </summary>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
		{
			// The timer stops first so a pending tick cannot write Value after focus has moved on.
			stoptimer();
			base.OnLostKeyboardFocus(e);
			// The text is parsed again only when focus leaves the inner watermark textbox. Other
			// focus changes just cancel the timer.
			var txtBox = e.OldFocus as WatermarkTextBox;
			if (txtBox != null)
			{
				Value = this.ConvertTextToValue(txtBox.Text);
			}
		}

		/// <summary>
		/// Called when [mouse leave].
		/// </summary>
		/// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			stoptimer();
			var valueOld = this.Value;
			var valueNew = this.ConvertTextToValue(txtbox.Text);

			// Value is reassigned only when the parsed text differs from it, so leaving with
			// unchanged text writes nothing.
			if (valueOld != valueNew || valueOld.HasValue != valueNew.HasValue)
			{
				this.Value = this.ConvertTextToValue(txtbox.Text);
			}
		}

		/// <summary>
		/// Handles the TextChanged event of the txtbox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TextChangedEventArgs"/> instance containing the event data.</param>
		private void txtbox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Only the first keystroke after an idle period starts the timer, and later keystrokes
			// do not restart it. The text is applied 1.2 s after that first change, not after the
			// last one.
			if (!timerstart)
			{
				stoptimer();
				timer = new DispatcherTimer();
				timerstart = true;
				// This is 1 second plus 200 ms, so 1.2 s.
				timer.Interval = new TimeSpan(0, 0, 0, 1, 200);
				timer.Tick += new EventHandler(timer_Tick);
				timer.Start();
			}
		}

		/// <summary>
		/// Handles the Tick event of the timer control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void timer_Tick(object sender, EventArgs e)
		{
			// Value is written before stoptimer clears the flag, so the next keystroke starts a
			// fresh timer.
			this.Value = this.ConvertTextToValue(txtbox.Text);
			stoptimer();
		}

		/// <summary>
		/// Stop the Timer
		/// </summary>
		private void stoptimer()
		{
			timerstart = false;
			if (timer != null)
			{
				// A new delegate for the same method and target compares equal, so this removes
				// the handler added at start.
				timer.Tick -= new EventHandler(timer_Tick);
				timer.Stop();
				// Null marks that no timer is pending, and every use checks for it.
				timer = null;
			}
		}
	}
}
