/*
 * A two-thumb slider in which the inherited Value is the lower end and UpperValue is the upper
 * end. The two change handlers keep Value at or below UpperValue. Moving Value past UpperValue
 * snaps Value back, and lowering UpperValue below Value pushes Value down with it. OnValueChanged
 * resets the LockLower and LockUpper flags on every Value change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.Controls
{
	public class RangeSlider : Slider
	{
		public static readonly DependencyProperty UpperValueProperty =
			DependencyProperty.Register("UpperValue", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(double.MaxValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, UpperValueChanged));

		public static readonly DependencyProperty LockLowerProperty =
			DependencyProperty.Register("LockLower", typeof(bool), typeof(RangeSlider), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty LockUpperProperty =
			DependencyProperty.Register("LockUpper", typeof(bool), typeof(RangeSlider), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		static RangeSlider()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeSlider), new FrameworkPropertyMetadata(typeof(RangeSlider)));
		}

		public double UpperValue
		{
			get { return (double)GetValue(UpperValueProperty); }
			set { SetValue(UpperValueProperty, value); }
		}

		public bool LockLower
		{
			get { return (bool)GetValue(LockLowerProperty); }
			set { SetValue(LockLowerProperty, value); }
		}

		public bool LockUpper
		{
			get { return (bool)GetValue(LockUpperProperty); }
			set { SetValue(LockUpperProperty, value); }
		}

		protected override void OnValueChanged(double oldValue, double newValue)
		{
			LockLower = false;
			LockUpper = true;

			var testValue = Math.Max(UpperValue, Value);
			//Thumbs can't cross
			if (LockUpper && Value > UpperValue)
			{
				// Example: with UpperValue at 30, setting Value to 40 writes Value back to 30.
				// That write re-enters this method, passes the check and reaches
				// base.OnValueChanged, while the outer call returns without calling it.
				Value = UpperValue;
				return;
			}

			if (testValue != UpperValue)
			{
				UpperValue = testValue;
			}

			base.OnValueChanged(oldValue, newValue);
		}

		private static void UpperValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var slider = d as RangeSlider;
			if (slider == null)
			{
				return;
			}

			// Example: with Value at 50, lowering UpperValue to 20 sets Value to 20 when LockLower
			// is false. When LockLower is true, UpperValue is instead set back to 50.
			var testValue = Math.Min(slider.UpperValue, slider.Value);
			//Thumbs can't cross
			if (slider.LockLower && slider.UpperValue <= slider.Value)
			{
				slider.LockLower = true;
				slider.LockUpper = false;
				slider.UpperValue = slider.Value;
				return;
			}

			if (testValue != slider.Value)
			{
				slider.Value = testValue;
			}

		}
	}
}
