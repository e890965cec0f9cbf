/*
 * Runs a negative pixel shader loaded from the assembly's resources over WPF content. The only
 * value passed to it is Input, the content sampled through sampler register 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DYMO.CALROREX.Runtime
{
	public class NegativeEffect : ShaderEffect
	{
		public Brush Input
		{
			get { return (Brush)GetValue(InputProperty); }
			set { SetValue(InputProperty, value); }
		}
		public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(NegativeEffect), 0);

		public NegativeEffect()
		{
			PixelShader = new PixelShader();
			PixelShader.UriSource = new Uri("pack://application:,,,/DYMO.CALROREX.Runtime;component/Resources/PixelShaders/Negative.ps", UriKind.RelativeOrAbsolute);
			PixelShader.Freeze();

			UpdateShaderValue(InputProperty);
		}
	}
}
