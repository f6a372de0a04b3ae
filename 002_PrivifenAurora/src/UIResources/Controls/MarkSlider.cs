/*
 * Extends Slider with dependency properties for a mark-in value, a mark-out value, a collection of
 * FrameMarker items and a command, and adds no logic of its own. The properties only hold values
 * for the control's default style and for bindings.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Privifen.Aurora.UIResources.Controls
{
	public class MarkSlider : Slider
	{
		public static readonly DependencyProperty MarkInValueProperty =
			DependencyProperty.Register("MarkInValue", typeof(double), typeof(MarkSlider), new PropertyMetadata(0.0));

		public static readonly DependencyProperty MarkOutValueProperty =
			DependencyProperty.Register("MarkOutValue", typeof(double), typeof(MarkSlider), new PropertyMetadata(0.0));

		/// <summary>
		/// The default collection is created once, in the metadata, so every MarkSlider that never
		/// assigns FrameMarkers shares that same instance.
		/// </summary>
		public static readonly DependencyProperty FrameMarkersProperty =
			DependencyProperty.Register(
				"FrameMarkers",
				typeof(ObservableCollection<FrameMarker>),
				typeof(MarkSlider),
				new PropertyMetadata(new ObservableCollection<FrameMarker>()));

		public static readonly DependencyProperty FrameMarkerSelectedCommandProperty =
			DependencyProperty.Register("FrameMarkerSelectedCommand", typeof(ICommand), typeof(MarkSlider));

		/// <summary>
		/// Makes WPF look up a default style keyed on MarkSlider instead of using Slider's, so the
		/// control's look comes from that style.
		/// </summary>
		static MarkSlider()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MarkSlider), new FrameworkPropertyMetadata(typeof(MarkSlider)));
		}

		public double MarkInValue
		{
			get { return (double)GetValue(MarkInValueProperty); }
			set { SetValue(MarkInValueProperty, value); }
		}

		public double MarkOutValue
		{
			get { return (double)GetValue(MarkOutValueProperty); }
			set { SetValue(MarkOutValueProperty, value); }
		}

		public ObservableCollection<FrameMarker> FrameMarkers
		{
			get { return GetValue(FrameMarkersProperty) as ObservableCollection<FrameMarker>; }
			set { SetValue(FrameMarkersProperty, value); }
		}

		public ICommand FrameMarkerSelectedCommand
		{
			get { return (ICommand)GetValue(FrameMarkerSelectedCommandProperty); }
			set { SetValue(FrameMarkerSelectedCommandProperty, value); }
		}
	}
}
