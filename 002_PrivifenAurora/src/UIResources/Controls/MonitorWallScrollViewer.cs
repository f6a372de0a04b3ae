/*
 * A ScrollViewer that takes its look from a default style keyed on its own type. It carries
 * InlineContent, a ContentControl that is null unless set and is read only by that style or by
 * bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.Controls
{
	public class MonitorWallScrollViewer : ScrollViewer
	{
		public static readonly DependencyProperty InlineContentProperty =
			DependencyProperty.Register("InlineContent", typeof(ContentControl), typeof(MonitorWallScrollViewer));

		static MonitorWallScrollViewer()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MonitorWallScrollViewer), new FrameworkPropertyMetadata(typeof(MonitorWallScrollViewer)));
		}

		public ContentControl InlineContent
		{
			get { return (ContentControl)GetValue(InlineContentProperty); }
			set { SetValue(InlineContentProperty, value); }
		}
	}
}
