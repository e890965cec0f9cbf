/*
 * Applies a colour-tone pixel shader to WPF content: the pixel shader loaded from the assembly's
 * resources reads Desaturation, Toned, LightColor and DarkColor from constant registers 0 to 3 and
 * samples the content through Input in sampler register 0. Each dependency property's callback
 * copies its new value into the matching register. The constructor pushes every starting value
 * once, so the shader has defaults before any property is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DYMO.CALROREX.Runtime
{
	public class ColorToneEffect : ShaderEffect
	{
		public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(ColorToneEffect), 0);
		/// <summary>
		/// PixelShaderConstantCallback(0) ties Desaturation to register c0; its callback runs on
		/// each change of the value, starting from the 0.5 default.
		/// </summary>
		public static readonly DependencyProperty DesaturationProperty = DependencyProperty.Register("Desaturation", typeof(double), typeof(ColorToneEffect), new UIPropertyMetadata(0.5, PixelShaderConstantCallback(0)));
		public static readonly DependencyProperty TonedProperty = DependencyProperty.Register("Toned", typeof(double), typeof(ColorToneEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));
		/// <summary>
		/// WPF passes Color constants to the shader as four floating-point channels, so the two
		/// tone colours reach registers c2 and c3 in that form.
		/// </summary>
		public static readonly DependencyProperty LightColorProperty = DependencyProperty.Register("LightColor", typeof(Color), typeof(ColorToneEffect), new UIPropertyMetadata(Color.FromArgb(0xFF, 0xFF, 0xE5, 0x80), PixelShaderConstantCallback(2)));
		public static readonly DependencyProperty DarkColorProperty = DependencyProperty.Register("DarkColor", typeof(Color), typeof(ColorToneEffect), new UIPropertyMetadata(Color.FromArgb(0xFF, 0x33, 0x80, 0x00), PixelShaderConstantCallback(3)));

		public ColorToneEffect()
		{
            PixelShader = new PixelShader();
            PixelShader.UriSource = new Uri("pack://application:,,,/DYMO.CALROREX.Runtime;component/Resources/PixelShaders/ColorTone.ps", UriKind.RelativeOrAbsolute);
			// Freezing makes the loaded shader read-only before it is used.
			PixelShader.Freeze();

			// The constant callbacks fire only when a value changes, so these calls copy the
			// default values into the shader registers.
			UpdateShaderValue(InputProperty);
			UpdateShaderValue(DesaturationProperty);
			UpdateShaderValue(TonedProperty);
			UpdateShaderValue(LightColorProperty);
			UpdateShaderValue(DarkColorProperty);
		}

		[Browsable(false)]
		public Brush Input
		{
			get { return (Brush)GetValue(InputProperty); }
			set { SetValue(InputProperty, value); }
		}

		public double Desaturation
		{
			get { return (double)GetValue(DesaturationProperty); }
			set { SetValue(DesaturationProperty, value); }
		}

		public double Toned
		{
			get { return (double)GetValue(TonedProperty); }
			set { SetValue(TonedProperty, value); }
		}

		public Color LightColor
		{
			get { return (Color)GetValue(LightColorProperty); }
			set { SetValue(LightColorProperty, value); }
		}

		public Color DarkColor
		{
			get { return (Color)GetValue(DarkColorProperty); }
			set { SetValue(DarkColorProperty, value); }
		}
	}
}
