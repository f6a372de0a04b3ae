/*
 * A button that exposes a Message string and an Icon image as dependency properties, so that a
 * style or template can bind to them. Its constructor applies the resource keyed NavigationButton
 * as its style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Privifen.Aurora.UIResources.Controls
{
    public class InfoButton : Button
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(InfoButton), new PropertyMetadata());
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(InfoButton), new PropertyMetadata());

        public InfoButton()
            : base()
        {
            // TryFindResource returns null when no resource with that key can be reached, and
            // Style is then left null rather than an exception being thrown.
            this.Style = (Style)this.TryFindResource("NavigationButton");
        }

        public string Message
        {
            get { return (string)this.GetValue(MessageProperty); }
            set { this.SetValue(MessageProperty, value); }
        }

        public ImageSource Icon
        {
            get { return (ImageSource)this.GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }
    }
}
