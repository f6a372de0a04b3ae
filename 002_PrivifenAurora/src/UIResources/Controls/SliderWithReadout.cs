/*
 * Extends Slider with a Content object, three readout sizes and an identifier character for a
 * readout shown beside it. It has no callbacks or logic of its own: the properties only store
 * values for whatever binds to them.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.Controls
{
    public class SliderWithReadout : Slider
    {
        /// <summary>
        /// Defaults to null and has no change callback.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            "Content", typeof (object), typeof (SliderWithReadout), new PropertyMetadata());

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty ReadoutWidthProperty = DependencyProperty.Register("ReadoutWidth",
            typeof (double), typeof (SliderWithReadout),
            (PropertyMetadata) new UIPropertyMetadata(double.NaN));

        /// <summary>
        /// LengthConverter lets XAML give this as "Auto", which becomes NaN, or with units such as
        /// "2cm" or "12pt", which are converted to device-independent pixels.
        /// </summary>
        [TypeConverter(typeof (LengthConverter))]
        public double ReadoutWidth
        {
            get { return (double) GetValue(ReadoutWidthProperty); }
            set { SetValue(ReadoutWidthProperty, value); }
        }

        public static readonly DependencyProperty ReadoutMinimumProperty = DependencyProperty.Register(
            "ReadoutMinimum", typeof (double), typeof (SliderWithReadout),
            (PropertyMetadata) new UIPropertyMetadata(double.NaN));

        /// <summary>
        /// Converted as a length like ReadoutWidth and defaults to NaN, so with no value set it
        /// reads as "Auto".
        /// </summary>
        [TypeConverter(typeof (LengthConverter))]
        public double ReadoutMinimum
        {
            get { return (double) GetValue(ReadoutMinimumProperty); }
            set { SetValue(ReadoutMinimumProperty, value); }
        }

        public static readonly DependencyProperty ReadoutMaximumProperty = DependencyProperty.Register(
            "ReadoutMaximum", typeof (double), typeof (SliderWithReadout),
            (PropertyMetadata) new UIPropertyMetadata(double.NaN));

        /// <summary>
        /// Same length conversion and NaN default as ReadoutMinimum.
        /// </summary>
        [TypeConverter(typeof (LengthConverter))]
        public double ReadoutMaximum
        {
            get { return (double) GetValue(ReadoutMaximumProperty); }
            set { SetValue(ReadoutMaximumProperty, value); }
        }

        /// <summary>
        /// The metadata has no default, so the character starts as '\0'.
        /// </summary>
        public static readonly DependencyProperty ReadoutIdentifierCharacterProperty = DependencyProperty.Register(
            "ReadoutIdentifierCharacter", typeof (char), typeof (SliderWithReadout), (PropertyMetadata) new UIPropertyMetadata());

        public char ReadoutIdentifierCharacter
        {
            get { return (char) GetValue(ReadoutIdentifierCharacterProperty); }
            set { SetValue(ReadoutIdentifierCharacterProperty, value); }
        }
    }
}
