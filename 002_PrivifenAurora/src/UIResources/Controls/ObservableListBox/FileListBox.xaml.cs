/*
 * Concrete ObservableListBox whose DataContext is itself, so its XAML bindings resolve against its
 * own properties.
 */
using Privifen.Aurora.UIResources.EventHandlers;

namespace Privifen.Aurora.UIResources.Controls.ObservableListBox
{
    public partial class FileListBox : ObservableListBox
    {
        public FileListBox()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
