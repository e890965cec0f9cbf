/*
 * A WPF user control that draws a cable as a fill rectangle plus three end-cap rectangles and two
 * shine elements, all named in its XAML grid. Colours and stroke thicknesses are exposed as
 * dependency properties. Changing Orientation moves each rectangle to the transposed grid cell,
 * rotates its margin, moves the fixed size to the other axis and refreshes the shine. Changing
 * ApplyShine only refreshes the shine. Both callbacks work directly on the named XAML elements, so
 * those elements must exist once InitializeComponent has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DYMO.WPFCommon.Controls
{
    public partial class CableVisualizationControl : UserControl
	{
		#region CableDiameter

		/// <summary>
		/// No default is given, so the diameter starts at 0.0; the bindings that
		/// UpdateHeightAndWidth creates read it as the cable's thickness.
		/// </summary>
		public static readonly DependencyProperty CableDiameterProperty = DependencyProperty.Register( "CableDiameter", typeof( double ), typeof( CableVisualizationControl ) );
		public double CableDiameter
		{
			get { return (double)GetValue( CableDiameterProperty ); }
			set { SetValue( CableDiameterProperty, value ); }
		}

		#endregion

		#region CableFill

		public static readonly DependencyProperty CableFillProperty = DependencyProperty.Register( "CableFill", typeof( System.Windows.Media.Brush ), typeof( CableVisualizationControl ),
			new FrameworkPropertyMetadata( System.Windows.Media.Brushes.Gray ));

		public System.Windows.Media.Brush CableFill
		{
			get { return (System.Windows.Media.Brush)GetValue( CableFillProperty ); }
			set { SetValue( CableFillProperty, value ); }
		}

		#endregion

		#region CableStroke

        public static readonly DependencyProperty CableStrokeProperty = DependencyProperty.Register("CableStroke", typeof(System.Windows.Media.Brush), typeof(CableVisualizationControl),
			new FrameworkPropertyMetadata(System.Windows.Media.Brushes.Transparent));

		public System.Windows.Media.Brush CableStroke
		{
			get { return (System.Windows.Media.Brush)GetValue( CableStrokeProperty ); }
			set { SetValue( CableStrokeProperty, value ); }
		}

        #endregion

        #region CableStrokeThickness

        /// <summary>
        /// Static initializers run in textual order, so this field must stay above the registration
        /// that reads it; otherwise the metadata would receive default(Thickness), which is all
        /// zeros.
        /// </summary>
        private static Thickness DEFAULT_CABLE_STROKE_THICKNESS = new Thickness(0);

        public static readonly DependencyProperty CableStrokeThicknessProperty = DependencyProperty.Register("CableStrokeThickness", typeof(Thickness), typeof(CableVisualizationControl),
            new FrameworkPropertyMetadata(DEFAULT_CABLE_STROKE_THICKNESS));

        public Thickness CableStrokeThickness
        {
            get { return (Thickness)GetValue(CableStrokeThicknessProperty); }
            set { SetValue(CableStrokeThicknessProperty, value); }
        }

        #endregion

        #region EndCapFill

        public static readonly DependencyProperty EndCapFillProperty = DependencyProperty.Register("EndCapFill", typeof(System.Windows.Media.Brush), typeof(CableVisualizationControl),
            new FrameworkPropertyMetadata(System.Windows.Media.Brushes.Black));

		public System.Windows.Media.Brush EndCapFill
		{
			get { return (System.Windows.Media.Brush)GetValue( EndCapFillProperty ); }
			set { SetValue( EndCapFillProperty, value ); }
		}

		#endregion

		#region EndCapStroke

		public static readonly DependencyProperty EndCapStrokeProperty = DependencyProperty.Register( "EndCapStroke", typeof( System.Windows.Media.Brush ), typeof( CableVisualizationControl ),
			new FrameworkPropertyMetadata(System.Windows.Media.Brushes.Black));

        public System.Windows.Media.Brush EndCapStroke
		{
			get { return (System.Windows.Media.Brush)GetValue( EndCapStrokeProperty ); }
			set { SetValue( EndCapStrokeProperty, value ); }
		}

        #endregion

        #region EndCapStrokeThickness

        /// <summary>
        /// Must stay declared before EndCapStrokeThicknessProperty for the same reason: if it were
        /// moved below, the default would be 0 instead of 1.
        /// </summary>
        private static Thickness DEFAULT_ENDCAP_STROKE_THICKNESS = new Thickness(1);

        public static readonly DependencyProperty EndCapStrokeThicknessProperty = DependencyProperty.Register("EndCapStrokeThickness", typeof(Thickness), typeof(CableVisualizationControl),
                    new FrameworkPropertyMetadata(DEFAULT_ENDCAP_STROKE_THICKNESS));

        public Thickness EndCapStrokeThickness
        {
            get { return (Thickness)GetValue(EndCapStrokeThicknessProperty); }
            set { SetValue(EndCapStrokeThicknessProperty, value); }
        }

        #endregion

        #region ApplyShine

        public static readonly DependencyProperty ApplyShineProperty = DependencyProperty.Register("ApplyShine", typeof(bool), typeof(CableVisualizationControl),
            new FrameworkPropertyMetadata(false,
                    new PropertyChangedCallback(OnApplyShineChanged)));

		public bool ApplyShine
		{
			get { return (bool)GetValue( ApplyShineProperty ); }
			set { SetValue( ApplyShineProperty, value ); }
		}

		/// <summary>
		/// Shine visibility depends on both ApplyShine and Orientation, so this callback and the
		/// Orientation callback both go through UpdateShine.
		/// </summary>
		private static void OnApplyShineChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			CableVisualizationControl cvc = obj as CableVisualizationControl;
			cvc.UpdateShine();
		}

        #endregion

        #region Orientation

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CableVisualizationControl),
            new FrameworkPropertyMetadata(Orientation.Horizontal,
                    new PropertyChangedCallback(OnOrientationChanged)));

		public Orientation Orientation
		{
			get { return (Orientation)GetValue( OrientationProperty ); }
			set { SetValue( OrientationProperty, value ); }
		}

		/// <summary>
		/// SwapValues flips a rectangle's layout each time it is called. This stays correct because
		/// Orientation has only two values and the callback fires only on a real change, so every
		/// call moves between Horizontal and Vertical. Grid cells are swapped first; the sizes are
		/// then moved to the other axis.
		/// </summary>
		private static void OnOrientationChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			CableVisualizationControl cvc = obj as CableVisualizationControl;
			cvc.SwapValues( cvc.CableFillRect );
			cvc.SwapValues( cvc.EndCap0 );
			cvc.SwapValues( cvc.EndCap1 );
			cvc.SwapValues( cvc.EndCap2 );
			cvc.UpdateShine();
			cvc.UpdateHeightAndWidth();
		}

		#endregion

		public CableVisualizationControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Transposes a rectangle's position in the parent grid by exchanging its row with its
		/// column and its row span with its column span.
		/// </summary>
		private void SwapValues( Rectangle rect )
		{
			int row = (int)rect.GetValue( Grid.RowProperty );
			int column = (int)rect.GetValue( Grid.ColumnProperty );
			int rowSpan = (int)rect.GetValue( Grid.RowSpanProperty );
			int columnSpan = (int)rect.GetValue( Grid.ColumnSpanProperty );
			Thickness margin = rect.Margin;
			
			rect.SetValue( Grid.RowProperty, column );
			rect.SetValue( Grid.ColumnProperty, row );
			rect.SetValue( Grid.RowSpanProperty, columnSpan );
			rect.SetValue( Grid.ColumnSpanProperty, rowSpan );
			// Rotates the margin one side: for example, (Left 1, Top 2, Right 3, Bottom 4) becomes
			// (4, 1, 2, 3).
			rect.Margin = new Thickness( margin.Bottom, margin.Left, margin.Top, margin.Right );
		}

		/// <summary>
		/// Horizontal binds the fill's height to CableDiameter and makes its width automatic;
		/// vertical does the reverse.
		/// </summary>
		private void UpdateHeightAndWidth()
		{
			if (Orientation == System.Windows.Controls.Orientation.Horizontal)
			{
				CableFillRect.SetBinding( Rectangle.HeightProperty, new Binding( "CableDiameter" ) { Source = this } );
				// NaN means automatic size, so the length follows the layout.
				CableFillRect.Width = Double.NaN;

				// Each cap's fixed height is copied to its width before the height is cleared; if
				// the two steps were reversed, NaN would be copied instead.
				EndCap0.Width = EndCap0.Height;
				EndCap0.Height = Double.NaN;

				EndCap1.Width = EndCap1.Height;
				EndCap1.Height = Double.NaN;

				EndCap2.Width = EndCap2.Height;
				EndCap2.Height = Double.NaN;
			}
			else
			{
				CableFillRect.Height = Double.NaN;
				CableFillRect.SetBinding( Rectangle.WidthProperty, new Binding( "CableDiameter" ) { Source = this } );
				
				// Mirror of the horizontal branch: width is copied to height first, then the width
				// is cleared to automatic.
				EndCap0.Height = EndCap0.Width;
				EndCap0.Width = Double.NaN;

				EndCap1.Height = EndCap1.Width;
				EndCap1.Width = Double.NaN;

				EndCap2.Height = EndCap2.Width;
				EndCap2.Width = Double.NaN;
			}
		}

		private void UpdateShine()
		{
			// When ApplyShine is on, only the shine element that matches the current orientation
			// is shown; when it is off, both are collapsed.
			if (ApplyShine)
			{
				ShineHorizontal.Visibility = (Orientation == System.Windows.Controls.Orientation.Horizontal ? Visibility.Visible : Visibility.Collapsed);
				ShineVertical.Visibility = (Orientation == System.Windows.Controls.Orientation.Vertical ? Visibility.Visible : Visibility.Collapsed);
			}
			else
			{
				ShineHorizontal.Visibility = Visibility.Collapsed;
				ShineVertical.Visibility = Visibility.Collapsed;
			}
		}
	}
}
