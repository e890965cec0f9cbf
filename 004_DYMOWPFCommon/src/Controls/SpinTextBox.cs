namespace DYMO.WPFCommon.Controls
{
	using DYMO.WPFCommon.HelperClasses;
	using DYMO.WPFCommon.RoutedEvents;

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	using Xceed.Wpf.Toolkit;

	/// <summary>
	/// Stacked textbox with content
	/// </summary>
	public class SpinTextBox : DoubleUpDown
	{
		/// <summary>
		/// The ShowHintUI property
		/// </summary>
		public static readonly DependencyProperty ShowHintUIProperty = DependencyProperty.Register("ShowHintUI", typeof(bool), typeof(SpinTextBox));

		/// <summary>
		/// The ValueFormat property
		/// </summary>
		public static readonly DependencyProperty ValueFormatProperty = DependencyProperty.Register("ValueFormat", typeof(string), typeof(SpinTextBox));

		/// <summary>
		/// The in compatible data selection event, defined
		/// </summary>
		public static readonly RoutedEvent InCompatibleDataSelectionEvent = EventManager.RegisterRoutedEvent(
			"InCompatibleDataSelection",
			RoutingStrategy.Bubble,
			typeof(InCompatibleDataSelectionEventHandler),
			typeof(SpinTextBox));

		/// <summary>
		/// Initializes a new instance of the <see cref="SpinTextBox"/> class.
		/// </summary>
		public SpinTextBox()
		{
			// Template parts exist only after the template is applied, so the lookup waits for
			// Loaded instead of running in the constructor.
			this.Loaded += SpinTextBox_Loaded;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show hint UI].
		/// </summary>
		/// <value>
		///   <c>true</c> if [show hint UI]; otherwise, <c>false</c>.
		/// </value>
		public bool ShowHintUI
		{
			get
			{
				// A bool dependency property defaults to false, so this unboxing cast never meets
				// null.
				return (bool)GetValue(ShowHintUIProperty);
			}

			set
			{
				SetValue(ShowHintUIProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the value format.
		/// </summary>
		public string ValueFormat
		{
			get
			{
				// Unset or non-string values come back as null instead of throwing.
				return GetValue(ValueFormatProperty) as string;
			}

			set
			{
				SetValue(ValueFormatProperty, value);
			}
		}

		/// <summary>
		/// InCompatible Data Selection EventHandler
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		public delegate void InCompatibleDataSelectionEventHandler(object sender, InCompatibleDataSelectionEventArgs args);

		/// <summary>
		/// Handles the Loaded event of the SpinTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void SpinTextBox_Loaded(object sender, RoutedEventArgs e)
		{
			// If the template has no part named "TextBox", the default background stays as it is.
			var textbox = Template.FindName("TextBox", this) as WatermarkTextBox;
			if (textbox != null)
			{
				// The Border belongs to the inner textbox's own template, so it is looked up
				// against that textbox, not this control.
				var border = textbox.Template.FindName("Border", textbox) as System.Windows.Controls.Border;
				if (border != null)
				{
					// A transparent background lets the content behind the spin box show through
					// its text area.
					border.Background = Brushes.Transparent;
				}
			}
		}
	}
}
