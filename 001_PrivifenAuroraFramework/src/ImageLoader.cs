using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using Microsoft.IO;

namespace Privifen.Aurora.Framework
{
    public sealed class ImageLoader : IImageLoader
    {
        #region Constants
        private const string CLASS_NAME = "ImageLoader";
        /// <summary>
        /// Pool settings are a 128 KB block size, a 2 MB large-buffer step and a 128 MB maximum
        /// free large-pool size, shared by every ImageLoader.
        /// </summary>
        private static readonly RecyclableMemoryStreamManager _reusableMemoryPool = new RecyclableMemoryStreamManager(128 * 1024, 2 * 1024 * 1024, 128 * 1024 * 1024);
        #endregion

        #region IImageLoader Implementation
        /// <summary>
        /// Generates a frozen BitmapImage off the supplied data bytes using the given decodeWidth and decodeHeight without scaling.
        /// </summary>
        /// <param name="imageData">Binary preview data to use when generating the BitmapImage.</param>
        /// <param name="decodeWidth">Optional decode width for the image.</param>
        /// <param name="decodeHeight">Optional decode height for the image.</param>
        /// <returns>A frozen BitmapImage based off of the supplied data.</returns>
        public BitmapSource GenerateImage(byte[] imageData, int? decodeWidth, int? decodeHeight)
        {
            if (imageData == null)
                return null;

            // The stream is seekable, so the overload below does not copy it again; it is
            // rewound after Write, as that overload reads from the current position.
            MemoryStream previewStream = _reusableMemoryPool.GetStream(CLASS_NAME, imageData.Length);
            // This pooled stream is never disposed here, because the callee disposes only the
            // streams it creates itself.
            previewStream.Write(imageData, 0, imageData.Length);
            previewStream.Seek(0, SeekOrigin.Begin);

            return GenerateImage(previewStream, decodeWidth, decodeHeight);
        }

        /// <summary>
        /// Generates a frozen BitmapImage off the supplied imageStream, leaving the ratios intact.
        /// </summary>
        /// <param name="imageStream">Stream of image bytes to use when generating the BitmapImage.</param>
        /// <returns>A frozen BitmapImage based of off the supplied imageStream, and leaving the original ratio.</returns>
        public BitmapSource GenerateImage(Stream imageStream)
        {
            return GenerateImage(imageStream, null, null);
        }

        /// <summary>
        /// Generates a frozen BitmapImage off the supplied imageStream using the supplied decodeWidth and decodeHeight, but leaves the ratios intact.
        /// </summary>
        /// <param name="imageStream">Stream of image bytes to use when generating the BitmapImage.</param>
        /// <param name="decodeWidth">Optional decode width for the image.</param>
        /// <param name="decodeHeight">Optional decode height for the image.</param>
        /// <returns>A frozen BitmapImage based of off the supplied imageStream, and leaving the original ratio.</returns>
        public BitmapSource GenerateImage(Stream imageStream, int? decodeWidth, int? decodeHeight)
        {
            if (imageStream == null)
                return null;

            // NOTE: RecyclableMemoryStream can only be manually disposed.  BitmapSource was never made properly disposable, 
            // but does implement IDisposable. Hence why we don't use using(){}.  Yes we have garbage so we can't get past Fxcop's static analysis.
            MemoryStream streamToUse = null;
            try
            {
                Stream stream = imageStream;
                // In this case we are forced to copy the stream into a new MemoryStream. It is required because the imageStream is not seekable.
                if (!imageStream.CanSeek)
                {
                    streamToUse = _reusableMemoryPool.GetStream(CLASS_NAME);
                    imageStream.CopyTo(streamToUse);
                    // The copy must be rewound, or the decoder would start reading at the end.
                    streamToUse.Seek(0, SeekOrigin.Begin);
                    stream = streamToUse;
                }

                var thumbnail = new BitmapImage();
                thumbnail.BeginInit();
                // A seekable caller stream is used at its current position, without rewinding.
                thumbnail.StreamSource = stream;
                thumbnail.CreateOptions = BitmapCreateOptions.None;
                // OnLoad decodes all the pixels during EndInit, so the source stream can be
                // disposed in the finally block without breaking the bitmap.
                thumbnail.CacheOption = BitmapCacheOption.OnLoad;
                // A null size becomes 0, which WPF reads as "use the native size"; giving only one
                // side keeps the aspect ratio.
                thumbnail.DecodePixelWidth = decodeWidth.GetValueOrDefault();
                thumbnail.DecodePixelHeight = decodeHeight.GetValueOrDefault();
                thumbnail.EndInit();
                // Freezing lets the bitmap be used on threads other than the one that decoded it,
                // such as the UI thread.
                thumbnail.Freeze();

                return thumbnail;
            }
            finally
            {
                // Ensure the memory is properly deallocated by disposing of the RecyclableMemoryStream first.
                if (streamToUse != null)
                {
                    streamToUse.Dispose();
                }
            }
        }

        /// <summary>
        /// Generates a frozen BitmapImage off the supplied imageStream and attempts to cram into the min/max dimensions as best as possible.
        /// </summary>
        /// <param name="imageStream">Stream of image bytes to use when generating the BitmapImage.</param>
        /// <param name="minDimensions">Minimum width and height that the image should have to be of value to the client.</param>
        /// <param name="maxDimensions">Maximum width and height the BitmapSource confines itself within.</param>
        /// <param name="wasScaled">Out-param to express if the incoming imageStream was scaled, cropped, or both to confine within the min, max dimensions.</param>
        /// <returns>A frozen BitmapImage generated of the supplied imageStream scaled and cropped to max with a bias for minimum.</returns>
        public BitmapSource GenerateImage(Stream imageStream, Size minDimensions, Size maxDimensions, out bool wasScaled)
        {
            // A null stream gives a null thumbnail, and ScaleAndCropImage passes null straight
            // back.
            BitmapSource thumbnail = GenerateImage(imageStream);

            bool cropped;
            bool scaled;
            thumbnail = ScaleAndCropImage(thumbnail, minDimensions, maxDimensions, out cropped, out scaled);
            wasScaled = scaled || cropped;

            return thumbnail;
        }

        /// <summary>
        /// Generate a BitmapImage asynchronously using the given filePath, decodeWidth, and decodeHeight.
        /// </summary>
        /// <param name="filePath">Path to the desired image to create the BitmapImage from.</param>
        /// <param name="decodeWidth">Optional decode width for the image.</param>
        /// <param name="decodeHeight">Optional decode height for the image.</param>
        /// <returns>Task for retrieving the BitmapImage.</returns>
        public Task<BitmapSource> GenerateImageAsync(string filePath, int? decodeWidth, int? decodeHeight)
        {
            // Decoding runs on a pool thread; the result can cross to the UI thread only because
            // it is frozen before it is returned.
            return Task.Run<BitmapSource>(() =>
            {
                var thumbnail = new BitmapImage();
                thumbnail.BeginInit();
                // new Uri throws on a relative path, and the task then faults.
                thumbnail.UriSource = new Uri(filePath);
                thumbnail.CreateOptions = BitmapCreateOptions.None;
                thumbnail.CacheOption = BitmapCacheOption.OnLoad;
                thumbnail.DecodePixelWidth = decodeWidth.GetValueOrDefault();
                thumbnail.DecodePixelHeight = decodeHeight.GetValueOrDefault();
                thumbnail.EndInit();
                thumbnail.Freeze();

                return thumbnail;
            });
        }

        /// <summary>
        /// Scales and crops the given image based off the supplied minimum and maximum dimensions.  outputs the result.
        /// </summary>
        /// <param name="image">Image to scale and crop.</param>
        /// <param name="minDimensions">Minimum width and height that the image should have to be of value to the client.</param>
        /// <param name="maxDimensions">Maximum width and height the BitmapSource confines itself within.</param>
        /// <param name="wasImageScaled">Out-param to let the consumer know whether the incoming image was scaled.</param>
        /// <param name="cropped">Out-param to express if the incoming imageStream was cropped to confine within the min, max dimensions.</param>
        /// <returns>Scale and cropped Image.</returns>
        public BitmapSource ScaleAndCropImage(BitmapSource image, Size minDimensions, Size maxDimensions, out bool wasImageScaled, out bool cropped)
        {
            wasImageScaled = false;
            cropped = false;

            if (image == null)
                return null;

            // The width is tested against the maximum but the height against the minimum, so the
            // image may shrink to fit the width while keeping at least the minimum height.
            double possibleScaledWidthPercent = (maxDimensions.Width / image.PixelWidth) * 100;
            double possibleScaledHeightPercent = (minDimensions.Height / image.PixelHeight) * 100;
            
            // Returns without scaling only when the image is no wider than the maximum and no
            // taller than the minimum height.
            if (possibleScaledWidthPercent >= 100 && possibleScaledHeightPercent >= 100)
            {
                return image;
            }
            else
            {
                double scaledWidth, scaledHeight;

                if (possibleScaledWidthPercent >= possibleScaledHeightPercent)
                {
                    // The factor is capped at 100 %, so images are never enlarged. For example, a
                    // 400×300 image with max width 200 and min height 100 gives factors of 50 %
                    // and 33 %; the width factor wins, giving 200×150.
                    scaledWidth = Math.Min((double)image.PixelWidth, image.PixelWidth * (possibleScaledWidthPercent / 100));
                    scaledHeight = scaledWidth >= image.PixelWidth ? image.PixelHeight : image.PixelHeight * (possibleScaledWidthPercent / 100);
                }
                else
                {
                    scaledHeight = Math.Min((double)image.PixelHeight, image.PixelHeight * (possibleScaledHeightPercent / 100));
                    scaledWidth = scaledHeight >= image.PixelHeight ? image.PixelWidth : image.PixelWidth * (possibleScaledHeightPercent / 100);
                }

                image = ScaleThumbnail(image, scaledWidth, scaledHeight);
                wasImageScaled = true;
            }

            // Cropping portion of image to take care of existing resolution greater than min dimensions and less than max.
            if (image.Height > maxDimensions.Height || image.Width > maxDimensions.Width)
            {
                image = CropImage(image, maxDimensions, out cropped);
            }

            return image;
        }
        #endregion

        #region Private Helpers
        private BitmapSource ScaleThumbnail(
            BitmapSource image, double scaledWidth, double scaledHeight)
        {
            using (MemoryStream memoryStream = _reusableMemoryPool.GetStream(CLASS_NAME))
            {
                // The image is encoded to PNG in memory so that BitmapImage can decode it again
                // with DecodePixelWidth and DecodePixelHeight; it is rewound after Save, as
                // BitmapImage reads from the current position.
                var encoder = new PngBitmapEncoder { Frames = { BitmapFrame.Create(image) } };
                encoder.Save(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);

                var thumbnail = new BitmapImage();
                thumbnail.BeginInit();
                thumbnail.StreamSource = memoryStream;
                thumbnail.DecodePixelWidth = (int)scaledWidth;
                thumbnail.DecodePixelHeight = (int)scaledHeight;
                thumbnail.CreateOptions = BitmapCreateOptions.None;
                // OnLoad must decode everything before the using block disposes the memory stream.
                thumbnail.CacheOption = BitmapCacheOption.OnLoad;
                thumbnail.EndInit();
                thumbnail.Freeze();

                return thumbnail;
            }
        }

        private BitmapSource CropImage(BitmapSource image, Size maxDimensions, out bool cropped)
        {
            int imageHeight = image.PixelHeight;
            int imageWith = image.PixelWidth;
            cropped = false;

            CroppedBitmap resized = new CroppedBitmap();
            int offsetX, offsetY, cropYHeight, cropXHeight;

            // A landscape image is cropped only in width, and a portrait or square one only in
            // height; the other side is kept in full.
            if (imageHeight < imageWith)
            {
                cropYHeight = imageHeight;
                cropXHeight = Math.Min((int)maxDimensions.Width, imageWith);
                // Centres the crop. For example, a width of 300 and a maximum of 200 give an
                // offset of 50.
                offsetX = Math.Max(0, (imageWith - cropXHeight) / 2);
                offsetY = 0;
            }
            else
            {
                cropYHeight = Math.Min((int)maxDimensions.Height, imageHeight);
                cropXHeight = imageWith;
                offsetX = 0;
                offsetY = Math.Max(0, (imageHeight - cropYHeight) / 2);
            }

            resized.BeginInit();
            resized.Source = image;
            resized.SourceRect = new Int32Rect(offsetX, offsetY, cropXHeight, cropYHeight);
            resized.EndInit();
            resized.Freeze();
            // The flag is set even if the crop rectangle covers the whole image.
            cropped = true;

            return resized;
        }
        #endregion
    }
}
