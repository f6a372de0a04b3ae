/*
 * Two WPF adorners draw in OnRender over the element they adorn and measure it by its RenderSize
 * each time they render. SortAdorner fills a small triangle near the element's right edge in the
 * direction's brush. WatermarkAdorner draws gray text.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Privifen.UX.Adorners
{
    /// <summary>
    /// Draws the sort direction's arrow at the right of a column header.
    /// </summary>
    public class SortAdorner : Adorner
    {
        /// <summary>
        /// Both triangles are 7 units wide and 4 units tall: the ascending one points up and the
        /// descending one points down.
        /// </summary>
        private static readonly Geometry ascending = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        private static readonly Geometry descending = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

        public SortAdorner(UIElement element)
            : base(element)
        {
        }

        public ListSortDirection Direction { get; set; }

        public Brush DirectionBrush { get; set; } = Brushes.Black;

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // A header narrower than 20 units is drawn with no arrow.
            if (AdornedElement.RenderSize.Width < 20)
            {
                return;
            }

            // This puts the arrow 15 units in from the right edge and centres it on a 5-unit
            // height, so a header 100 by 25 places it at (85, 10).
            var transform = new TranslateTransform(AdornedElement.RenderSize.Width - 15, (AdornedElement.RenderSize.Height - 5) / 2);
            drawingContext.PushTransform(transform);
            drawingContext.DrawGeometry(DirectionBrush, null, Direction == ListSortDirection.Ascending ? ascending : descending);
            drawingContext.Pop();
        }
    }
}

namespace Privifen.Aurora.UIResources
{
    /// <summary>
    /// Shows a watermark over an empty box until it is typed in.
    /// </summary>
    public class WatermarkAdorner : Adorner
    {
        private readonly object watermark;

        public WatermarkAdorner(UIElement adornedElement, object watermark)
            : base(adornedElement)
        {
            this.watermark = watermark;
            // Because the watermark is not hit-testable, mouse input passes through it to the box
            // beneath.
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var text = new FormattedText(watermark?.ToString() ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 12, Brushes.Gray, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            // The text sits 4 units from the left and is centred vertically on the element's
            // height.
            drawingContext.DrawText(text, new Point(4, (AdornedElement.RenderSize.Height - text.Height) / 2));
        }
    }
}
