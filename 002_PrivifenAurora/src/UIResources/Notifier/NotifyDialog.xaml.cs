using System.Windows;

namespace Privifen.Aurora.UIResources.Notifier
{
    /// <summary>
    /// The toast window that shows the notification view model's messages.
    /// </summary>
    public partial class NotifyDialog : Window
    {
        public NotifyDialog(NotifyDialogViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
