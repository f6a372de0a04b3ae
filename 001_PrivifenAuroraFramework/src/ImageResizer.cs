using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Privifen.Aurora.Framework
{
    public sealed class ImageResizer : IImageResizer
    {
        #region IImageResizer Implementation
        /// <summary>
        /// Resizes a given BitmapSource, taking ratio into account, using MinWidth/MinHeight and MaxWidth/MaxHeight as parameters if needed.
        /// </summary>
        /// <param name="bitmap">Image to resize.</param>
        /// <returns>BitmapSource that keeps the same ratio as the original image, within some range of resolutions.</returns>
        public BitmapSource ResizeImage(BitmapSource bitmap)
        {
            // The input must not be null; it is read without a check.
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;

            // Uses the default 60–240 limits from ResizeCalculator.
            ResizeCalculator.ResizeDimensions(ref width, ref height);

            return ResizeImage(bitmap, width, height);
        }

        /// <summary>
        /// Resizes a given BitmapSource, taking ratio into account, for the specified min/max width and heights.
        /// </summary>
        /// <param name="bitmap">Image to resize.</param>
        /// <param name="minDimensions">Minimum dimensions (size) of the image.</param>
        /// <param name="maxDimensions">Maximum dimensions (size) of the image.</param>
        /// <returns>BitmapSource that keeps the same ratio as the original image, within some range of resolutions.</returns>
        public BitmapSource ResizeImage(BitmapSource bitmap, Size minDimensions, Size maxDimensions)
        {
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;

            ResizeCalculator.ResizeDimensions(ref width, ref height,
                (int)minDimensions.Width, (int)maxDimensions.Width, (int)minDimensions.Height, (int)maxDimensions.Height);

            return ResizeImage(bitmap, width, height);
        }

        private BitmapSource ResizeImage(BitmapSource bitmap, int width, int height)
        {
            // Returns the same instance when no resize is needed, so callers may get their own
            // bitmap back.
            if (bitmap.PixelWidth == width && bitmap.PixelHeight == height)
                return bitmap;

            var scalingVisual = new ScalingDrawingVisual();

            using (DrawingContext drawingContext = scalingVisual.RenderOpen())
            {
                drawingContext.DrawImage(bitmap, new Rect(0, 0, width, height));
            }

            // Renders at 96 DPI, so the result's size in DIPs equals its pixel size.
            RenderTargetBitmap resizedBitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);
            resizedBitmap.Render(scalingVisual);
            resizedBitmap.Freeze();

            return resizedBitmap;
        }
        #endregion

        public sealed class ScalingDrawingVisual : DrawingVisual
        {
            public BitmapScalingMode BitmapScalingMode
            { 
                get { return VisualBitmapScalingMode; }
                set { VisualBitmapScalingMode = value; }
            }

            public  System.Windows.Media.EdgeMode EdgeMode
            {
                get { return VisualEdgeMode; }
                set { VisualEdgeMode = value; }
            }

            public ScalingDrawingVisual()
            {
                // Nearest-neighbour scaling with aliased edges keeps pixel edges sharp and does
                // not blend them.
                BitmapScalingMode = BitmapScalingMode.NearestNeighbor;
                EdgeMode = System.Windows.Media.EdgeMode.Aliased;
            }
        }

    }

}
