/*
 * Keeps a queue of ExpireMessageViewModel items and places one notification dialog at the
 * bottom-right of its owner window. New messages go to the front of Messages, and the last item is
 * the one on display. Only that item is made visible, has its colours, size and offsets copied
 * into the dialog properties, and has its timer started. When it expires or is removed it is
 * disposed, and the next last item takes over. X, Y, LeftOffset and TopOffset are bound to the
 * owner's Left, Top, ActualWidth and ActualHeight so that moving or resizing the owner recomputes
 * Left and Top.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Privifen.Aurora.Framework.MVVMHelper;
using Privifen.Aurora.Framework.Tools;

namespace Privifen.Aurora.UIResources.Notifier
{
    public class NotifyDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// These values are never read. AdjustX and AdjustY take the owner's size and rectangle
        /// directly, so these properties serve only as change triggers.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(Double), typeof(NotifyDialogViewModel), new PropertyMetadata(OnXChanged));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(Double), typeof(NotifyDialogViewModel), new PropertyMetadata(OnYChanged));
        public static readonly DependencyProperty LeftOffsetProperty = DependencyProperty.Register("LeftOffset", typeof(Double), typeof(NotifyDialogViewModel), new PropertyMetadata(OnXChanged));
        public static readonly DependencyProperty TopOffsetProperty = DependencyProperty.Register("TopOffset", typeof(Double), typeof(NotifyDialogViewModel), new PropertyMetadata(OnYChanged));

        public Window Owner
        {
            get;
            private set;
        }

        public NotifyDialogViewModel(Window owner)
        {
            this.Owner = owner;
            this.Messages = new ObservableCollection<ExpireMessageViewModel>();

            // Without an owner nothing is bound and AdjustX and AdjustY return early, so Left and
            // Top stay at 0.
            if (this.Owner != null)
            {
                Binding leftBinding = new Binding("Left");
                leftBinding.Source = this.Owner;
                SetBinding(XProperty, leftBinding);

                Binding leftOffsetBinding = new Binding("ActualWidth");
                leftOffsetBinding.Source = this.Owner;
                SetBinding(LeftOffsetProperty, leftOffsetBinding);

                Binding topBinding = new Binding("Top");
                topBinding.Source = this.Owner;
                SetBinding(YProperty, topBinding);

                Binding topOffsetBinding = new Binding("ActualHeight");
                topOffsetBinding.Source = this.Owner;
                SetBinding(TopOffsetProperty, topOffsetBinding);
            }
        }

        private static void OnXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdjustX(d as NotifyDialogViewModel);
        }

        private static void OnYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdjustY(d as NotifyDialogViewModel);
        }

        private void Message_Expired(Object sender, EventArgs e)
        {
            // The sender is held in a local, so RemoveMessage sets only that local to null; the
            // message itself is still removed and disposed.
            ExpireMessageViewModel message = sender as ExpireMessageViewModel;
            RemoveMessage(ref message);
        }

        /// <summary>
        /// Taken around each Insert and Remove on Messages.
        /// </summary>
        private object padlock = new object();
        public ObservableCollection<ExpireMessageViewModel> Messages { get; private set; }

        private Brush messageColor;
        public Brush MessageColor
        {
            get { return this.messageColor; }
            set
            {
                this.messageColor = value;
                OnPropertyChanged("MessageColor");
            }
        }

        private Brush textColor;
        public Brush TextColor
        {
            get { return this.textColor; }
            set
            {
                this.textColor = value;
                OnPropertyChanged("TextColor");
            }
        }

        private Double top;
        public Double Top
        {
            get { return this.top; }
            set
            {
                this.top = value;
                OnPropertyChanged("Top");
            }
        }

        private Double left;
        public Double Left
        {
            get { return this.left; }
            set
            {
                this.left = value;
                OnPropertyChanged("Left");
            }
        }

        private Double width;
        public Double DialogWidth
        {
            get { return this.width; }
            set
            {
                this.width = value;
                OnPropertyChanged("DialogWidth");
            }
        }

        private Double height;
        public Double DialogHeight
        {
            get { return this.height; }
            set
            {
                this.height = value;
                OnPropertyChanged("DialogHeight");
            }
        }

        private Double rightOffset;
        public Double RightOffset
        {
            get { return this.rightOffset; }
            set
            {
                this.rightOffset = value;
                OnPropertyChanged("RightOffset");
            }
        }

        private Double bottomOffset;
        public Double BottomOffset
        {
            get { return this.bottomOffset; }
            set
            {
                this.bottomOffset = value;
                OnPropertyChanged("BottomOffset");
            }
        }

        public void AddMessage(ExpireMessageViewModel message)
        {
            if (message == null)
            {
                return;
            }

            message.Expired += Message_Expired;

            // The message stays hidden until it reaches the end of the list, where SetupMessageUI
            // makes it visible.
            message.Visibility = Visibility.Hidden;

            lock (this.padlock)
            {
                // Inserting at index 0 keeps the oldest message last, so the displayed one does
                // not change when another arrives. With A shown, adding B gives [B, A] and A stays
                // on display.
                this.Messages.Insert(0, message);
            }

            ExpireMessageViewModel currentMessage = this.Messages.LastOrDefault();
            // This holds only when the list was empty before the insert, so the new message is
            // shown and its timer started at once.
            if (currentMessage != null && currentMessage == message) //if this is now the last item on the list
            {
                SetupMessageUI(currentMessage);
            }
        }

        public void RemoveMessage(ref ExpireMessageViewModel message)
        {
            if (message == null)
            {
                return;
            }

            lock (this.padlock)
            {
                // Only messages still in the list are unhooked and removed. Remove raises
                // CollectionChanged, which NotificationHandler uses to fade the dialog.
                if (this.Messages.Contains(message) == true)
                {
                    message.Expired -= Message_Expired;

                    this.Messages.Remove(message);
                }
            }

            if (message != null)
            {
                // The message is disposed whether or not it was in the list, and setting the ref
                // to null clears the caller's variable.
                message.Dispose();
                message = null;
            }

            // The oldest remaining message becomes the one on display. With [C, B] left after A
            // expires, B is shown and its timer starts.
            ExpireMessageViewModel currentMessage = this.Messages.LastOrDefault();
            if (currentMessage != null)
            {
                SetupMessageUI(currentMessage);
            }
        }

        private static void AdjustX(NotifyDialogViewModel notifyDialogViewModel)
        {
            if (notifyDialogViewModel == null || notifyDialogViewModel.Owner == null)
            {
                return;
            }

            Double parentWidth = notifyDialogViewModel.Owner.ActualWidth;
            Double parentLeft = Special.GetWindowRectangle(notifyDialogViewModel.Owner).Left;
            // The result is the owner's right edge minus the dialog width and right margin. With a
            // window-rectangle Left of 100, ActualWidth 800, DialogWidth 350 and RightOffset 0,
            // Left becomes 550.
            notifyDialogViewModel.Left = parentLeft + parentWidth - notifyDialogViewModel.DialogWidth - notifyDialogViewModel.RightOffset;
        }

        private static void AdjustY(NotifyDialogViewModel notifyDialogViewModel)
        {
            if (notifyDialogViewModel == null || notifyDialogViewModel.Owner == null)
            {
                return;
            }

            Double parentHeight = notifyDialogViewModel.Owner.ActualHeight;
            Double parentTop = Special.GetWindowRectangle(notifyDialogViewModel.Owner).Top;
            // With a window-rectangle Top of 50, ActualHeight 600, DialogHeight 75 and
            // BottomOffset 10, Top becomes 565.
            notifyDialogViewModel.Top = parentTop + parentHeight - notifyDialogViewModel.DialogHeight - notifyDialogViewModel.BottomOffset;
        }

        private void SetupMessageUI(ExpireMessageViewModel currentMessage)
        {
            currentMessage.Visibility = Visibility.Visible;
            this.MessageColor = currentMessage.Background;
            this.TextColor = currentMessage.Foreground;
            this.DialogWidth = currentMessage.Width;
            this.DialogHeight = currentMessage.Height;
            this.RightOffset = currentMessage.RightOffset;
            this.BottomOffset = currentMessage.BottomOffset;
            currentMessage.Expire();
            // DialogWidth, DialogHeight and the offsets are plain properties with no change
            // callbacks, so the position has to be recomputed here after they are copied.
            NotifyDialogViewModel.AdjustX(this);
            NotifyDialogViewModel.AdjustY(this);
        }

        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            Disposed = true;
        }
    }
}
