/*
 * Lets elements whose DataContext implements IRequestRender be redrawn on request by name. Setting
 * AcceptsRenderRequests to true records the element in a static list of weak references and
 * subscribes to the data context's RenderRequested event. When that event fires, every live
 * element whose Name matches is invalidated and dead references are dropped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.AttachedProperties
{
	public static class RenderProperties
	{
		/// <summary>
		/// NotDataBindable means this property cannot be the target of a data binding.
		/// </summary>
		public static readonly DependencyProperty AcceptsRenderRequestsProperty
			= DependencyProperty.RegisterAttached("AcceptsRenderRequests", typeof(bool), typeof(RenderProperties),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.NotDataBindable, OnAcceptsRenderRequestsChanged));
		/// <summary>
		/// Weak references let registered elements be garbage-collected. The list is shared across
		/// all data contexts, so a request reaches any live element with that name.
		/// </summary>
		private static List<WeakReference> _controlsToRender = new List<WeakReference>();

		public static bool GetAcceptsRenderRequests(DependencyObject obj)
		{
			return (bool)obj.GetValue(AcceptsRenderRequestsProperty);
		}
		public static void SetAcceptsRenderRequests(DependencyObject obj, bool value)
		{
			obj.SetValue(AcceptsRenderRequestsProperty, value);
		}
		private static void OnAcceptsRenderRequestsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if ((bool)args.NewValue && obj is FrameworkElement)
			{
				FrameworkElement element = obj as FrameworkElement;
				// The check uses the DataContext at the moment the flag turns true; a context
				// assigned later is not picked up.
				if (element.DataContext is IRequestRender)
				{
					RenderProperties._controlsToRender.Add(new WeakReference(element));
					(element.DataContext as IRequestRender).RenderRequested += RenderProperties_RenderRequested;
				}
			}
		}

		static void RenderProperties_RenderRequested(string name)
		{
			// Dead references are collected first and removed after the loop, because a List
			// cannot change while it is being enumerated.
			List<WeakReference> referencesToRemove = new List<WeakReference>();
			foreach (WeakReference reference in RenderProperties._controlsToRender)
			{
				if (reference.IsAlive)
				{
					FrameworkElement element = reference.Target as FrameworkElement;
					if (element.Name.Equals(name))
					{
						// Both visual and measure are invalidated, so the element is redrawn and
						// layout measures it again.
						element.InvalidateVisual();
						element.InvalidateMeasure();
					}
				}
				else
				{
					referencesToRemove.Add(reference);
				}
			}

			foreach (WeakReference reference in referencesToRemove)
			{
				RenderProperties._controlsToRender.Remove(reference);
			}
		}
	}
}
