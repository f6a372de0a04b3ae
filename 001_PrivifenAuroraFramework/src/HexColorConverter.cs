/*
 * Moves the alpha byte of a colour string between the #AARRGGBB and #RRGGBBAA layouts. Strings
 * containing '#' are parsed as hex and split with byte masks; anything else goes to WPF's
 * ColorConverter, so named colours work too. Both methods return eight upper-case hex digits after
 * '#'. Any failure gives string.Empty, including null input, text that cannot be parsed and more
 * than eight digits.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace Privifen.Aurora.Framework
{
    public static class HexColorConverter
    {

        /// <summary>
        /// HexNumber accepts bare hex digits with no "#" or "0x" prefix, which is why every '#' is
        /// removed before parsing.
        /// </summary>
        private const NumberStyles StringParsingNumericValue = NumberStyles.HexNumber;
        /// <summary>
        /// Each mask keeps one byte of a 32-bit value; the shift after each mask moves that byte
        /// down to the low eight bits.
        /// </summary>
        private const uint HexAlphaMask = 0xFF000000;
        private const uint HexRedMask = 0x00FF0000;
        private const uint HexGreenMask = 0x0000FF00;
        private const uint HexBlueMask = 0x000000FF;

        #region ARGB <-> RGBA
        /// <summary>
        /// To convert ARGB to RGBA format.
        /// </summary>
        /// <param name="argb">(string) Color value in ARGB format.</param>
        /// <returns>(string) Color value in RGBA format.</returns>
        public static string ConvertARGBtoRGBA(string argb)
        {
            // A null argument throws on Contains inside this try, so it also ends in the catch and
            // returns string.Empty.
            try
            {
                byte a = 255, r = 0, g = 0, b = 0;
                if (argb.Contains("#"))
                {
                    string hex = argb.Replace("#", string.Empty);
                    // Eight digits above 7FFFFFFF parse to a negative int, but int & uint widens
                    // to long and the mask keeps only the wanted byte. So "#80FF0000" gives
                    // a=0x80, r=0xFF, g=0, b=0 and returns "#FF000080".
                    int colorValue = int.Parse(hex, StringParsingNumericValue);
                    // A 6-digit "#RRGGBB" has no alpha byte; it is read as opaque.
                    if (hex.Length == 6) colorValue |= unchecked((int)HexAlphaMask);
                    // Lengths other than six or eight are read as AARRGGBB with the missing high
                    // digits as zero, so "#F00" gives g=0x0F and every other byte zero.
                    a = (byte)((colorValue & HexAlphaMask) >> 24);
                    r = (byte)((colorValue & HexRedMask) >> 16);
                    g = (byte)((colorValue & HexGreenMask) >> 8);
                    b = (byte)((colorValue & HexBlueMask));
                }
                else
                {
                    // Without '#', a named colour such as "Red" is resolved by ColorConverter; an
                    // unknown name throws and is caught below.
                    Color selectedColor = (Color)ColorConverter.ConvertFromString(argb);
                    a = selectedColor.A;
                    r = selectedColor.R;
                    g = selectedColor.G;
                    b = selectedColor.B;
                }
                System.Text.StringBuilder colorhexstring = new System.Text.StringBuilder();
                colorhexstring.Append("#");
                // The output order is red, green, blue, then alpha.
                colorhexstring.Append(r.ToString("X2"));
                colorhexstring.Append(g.ToString("X2"));
                colorhexstring.Append(b.ToString("X2"));
                colorhexstring.Append(a.ToString("X2"));
                return colorhexstring.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// To convert RGBA to ARGB format.
        /// </summary>
        /// <param name="rgba">(string) Color value in RGBA format.</param>
        /// <returns>(string) Color value in ARGB format.</returns>
        public static string ConvertRGBAtoARGB(string rgba)
        {
            try
            {
                byte a = 255, r = 0, g = 0, b = 0;
                if (rgba.Contains("#"))
                {
                    string hex = rgba.Replace("#", string.Empty);
                    // Here the top byte of an eight-digit value is red and the low byte is alpha,
                    // so "#FF000080" gives r=0xFF, a=0x80 and returns "#80FF0000".
                    int colorValue = int.Parse(hex, StringParsingNumericValue);
                    // A 6-digit "#RRGGBB" has no alpha byte; it is read as opaque.
                    if (hex.Length == 6) colorValue = (colorValue << 8) | 0xFF;
                    // For six digits the shift above moves RRGGBB up one byte and fills the low
                    // byte with FF, so "#FF0000" becomes 0xFF0000FF and returns "#FFFF0000".
                    r = (byte)((colorValue & HexAlphaMask) >> 24);
                    g = (byte)((colorValue & HexRedMask) >> 16);
                    b = (byte)((colorValue & HexGreenMask) >> 8);
                    a = (byte)((colorValue & HexBlueMask));
                }
                else
                {
                    // Named colours take the same path as in ConvertARGBtoRGBA, so "Red" returns
                    // "#FFFF0000" here as well.
                    Color selectedColor = (Color)ColorConverter.ConvertFromString(rgba);
                    a = selectedColor.A;
                    r = selectedColor.R;
                    g = selectedColor.G;
                    b = selectedColor.B;
                }
                System.Text.StringBuilder colorhexstring = new System.Text.StringBuilder();
                colorhexstring.Append("#");
                // Alpha is written first, giving the #AARRGGBB layout.
                colorhexstring.Append(a.ToString("X2"));
                colorhexstring.Append(r.ToString("X2"));
                colorhexstring.Append(g.ToString("X2"));
                colorhexstring.Append(b.ToString("X2"));
                return colorhexstring.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion

    }
}
