/*
 * Runs a monochrome pixel shader loaded from the assembly's resources over WPF content.
 * FilterColor goes into constant register 0 and defaults to white; Input is sampler register 0.
 * The constructor pushes both values into the shader.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace DYMO.CALROREX.Runtime
{
    public class MonochromeEffect : ShaderEffect
    {
        /// <summary>
        /// The callback copies each new FilterColor into register c0, so a change reaches the
        /// shader without rebuilding the effect.
        /// </summary>
        public static readonly DependencyProperty FilterColorProperty = DependencyProperty.Register("FilterColor", typeof(Color), typeof(MonochromeEffect), new UIPropertyMetadata(Colors.White, PixelShaderConstantCallback(0)));
		public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(MonochromeEffect), 0);

        public MonochromeEffect()
        {
            PixelShader = new PixelShader();
            PixelShader.UriSource = new Uri("pack://application:,,,/DYMO.CALROREX.Runtime;component/Resources/PixelShaders/Monochrome.ps", UriKind.RelativeOrAbsolute);
            PixelShader.Freeze();

            // Pushes the white default, which would otherwise not reach the shader until the
            // colour first changed.
            UpdateShaderValue(FilterColorProperty);
			UpdateShaderValue(InputProperty);
        }

        public Color FilterColor
        {
            get { return (Color)GetValue(FilterColorProperty); }
            set { SetValue(FilterColorProperty, value); }
        }

        [Browsable(false)]
        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
    }
}
