/*
 * Declares two contracts for WPF bitmap work: one turns a byte array, stream or file path into a
 * BitmapSource, optionally at a decode width and height or within minimum and maximum sizes, and
 * the other resizes a bitmap that is already decoded.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// Decodes images into frozen bitmaps.
    /// </summary>
    public interface IImageLoader
    {
        BitmapSource GenerateImage(byte[] imageData, int? decodeWidth, int? decodeHeight);

        BitmapSource GenerateImage(Stream imageStream);

        BitmapSource GenerateImage(Stream imageStream, int? decodeWidth, int? decodeHeight);

        BitmapSource GenerateImage(Stream imageStream, Size minDimensions, Size maxDimensions, out bool wasScaled);

        Task<BitmapSource> GenerateImageAsync(string filePath, int? decodeWidth, int? decodeHeight);

        /// <summary>
        /// Works on a bitmap that is already decoded and reports through two separate flags whether
        /// it was scaled and whether it was cropped.
        /// </summary>
        BitmapSource ScaleAndCropImage(BitmapSource image, Size minDimensions, Size maxDimensions, out bool wasImageScaled, out bool cropped);
    }

    /// <summary>
    /// Resizes bitmaps, keeping their ratio.
    /// </summary>
    public interface IImageResizer
    {
        BitmapSource ResizeImage(BitmapSource bitmap);

        BitmapSource ResizeImage(BitmapSource bitmap, Size minDimensions, Size maxDimensions);
    }
}
