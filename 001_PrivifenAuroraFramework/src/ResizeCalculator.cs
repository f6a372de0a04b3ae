namespace Privifen.Aurora.Framework
{
    public static class ResizeCalculator
    {
        private const int MIN_WIDTH = 60;
        private const int MAX_WIDTH = 240;
        private const int MIN_HEIGHT = 60;
        private const int MAX_HEIGHT = 240;
        private const int RIBBON_LIMIT = 10;
        private const int PILLAR_LIMIT = 10;

        /// <summary>
        /// Notes for the future.
        /// MinHeight is the only one checked on ribbon-like images.
        /// MinWidth is the only one checked on pillar-like images.
        /// MaxWidth and MaxHeight are checked against otherwise.
        /// Other combos shrink until one of the bounds is achieved.
        /// This is done so chosen images look normal in the gallery.
        /// </summary>
        public static void ResizeDimensions(ref int width, ref int height)
        {
            ResizeDimensions(ref width, ref height, MIN_WIDTH, MAX_WIDTH, MIN_HEIGHT, MAX_HEIGHT);
        }

        public static void ResizeDimensions(ref int width, ref int height, int minWidth, int maxWidth, int minHeight, int maxHeight)
        {
            // A zero or negative dimension is left unchanged; this also stops the division by zero
            // in the ratio checks.
            if (width > 0 && height > 0)
            {
                // Only images that exceed a maximum are resized; small images are never enlarged
                // up to the minimum.
                if (width > maxWidth || height > maxHeight)
                {
                    if (IsRibbonLike(width, height))
                        ResizeRibbonLikeDimensions(ref width, ref height, minHeight);
                    else if (IsPillarLike(width, height))
                        ResizePilarLikeDimensions(ref width, ref height, minWidth);
                    else
                        ResizeSquareLikeDimensions(ref width, ref height, maxWidth, maxHeight);
                }
            }
        }

        public static bool IsRibbonLike(int width, int height)
        {
            // Integer division floors the ratio. For example, 2390×240 gives 9 and is not
            // ribbon-like; 2400×240 gives 10 and is.
            return (width / height) >= RIBBON_LIMIT;
        }

        public static bool IsPillarLike(int width, int height)
        {
            return (height / width) >= PILLAR_LIMIT;
        }

        private static void ResizeRibbonLikeDimensions(ref int width, ref int height, int minHeight)
        {
            if (height > minHeight)
            {
                double ratio = (double)width / (double)height;

                height = minHeight;
                // A ribbon is reduced to the minimum height and may still be wider than the
                // maximum. For example, 3000×200 becomes 900×60.
                width = (int)(height * ratio);
            }
        }

        private static void ResizePilarLikeDimensions(ref int width, ref int height, int minWidth)
        {
            if (width > minWidth)
            {
                double ratio = (double)height / (double)width;

                width = minWidth;
                // Truncation can reduce the length by one pixel.
                height = (int)(width * ratio);
            }
        }

        private static void ResizeSquareLikeDimensions(ref int width, ref int height, int maxWidth, int maxHeight)
        {
            //max height return
            double possibleMaxWidthbyHeight = System.Math.Min(height, maxHeight);
            double possibleWidthbyHeight = possibleMaxWidthbyHeight * ((double)width / (double)height);

            //max width return
            double possibleMaxHeightbyWidth = System.Math.Min(width, maxWidth);
            double possibleHeightbyWidth = possibleMaxHeightbyWidth * ((double)height / (double)width);

            //choose the one that fills the larger area.
            if (((possibleWidthbyHeight * possibleMaxWidthbyHeight) < (possibleMaxHeightbyWidth * possibleHeightbyWidth)))
            {
                width = (int)possibleWidthbyHeight;
                height = (int)possibleMaxWidthbyHeight;
            }
            else
            {
                width = (int)possibleMaxHeightbyWidth;
                height = (int)possibleHeightbyWidth;
            }
        }
    }
}
