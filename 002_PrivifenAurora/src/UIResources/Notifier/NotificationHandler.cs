/*
 * Shows the messages of a NotifyDialogViewModel in a NotifyDialog window owned by the given
 * window. The dialog fades in and out as the message list fills and empties. Callers add and
 * remove ExpireMessageViewModel instances here, and the view model's Messages.CollectionChanged
 * event drives the rest. The dialog is created on the first change and starts fully transparent.
 * It appears through a 250 ms opacity animation to 1 and is hidden after a 250 ms animation to 0.
 * Dispose closes the dialog and releases the view model.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Media.Animation;
using Privifen.Aurora.Framework.MVVMHelper;

namespace Privifen.Aurora.UIResources.Notifier
{
    public class NotificationHandler : UIElement, INotificationHandler, IDisposable
    {
        private NotifyDialogViewModel notifyDialogViewModel;
        private NotifyDialog notifyDialog;
        private Boolean disposed;

        public Window Owner
        {
            get;
            private set;
        }

        public NotificationHandler(Window owner)
        {
            this.Owner = owner;
            this.notifyDialogViewModel = new NotifyDialogViewModel(this.Owner);
            this.notifyDialogViewModel.Messages.CollectionChanged += Messages_CollectionChanged;
        }

        public NotificationHandler()
            : this(null)
        { }

        private void Messages_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.notifyDialog == null)
            {
                // Owner is null when the parameterless constructor is used. Opacity 0 lets the
                // first Unfade start from invisible.
                this.notifyDialog = new NotifyDialog(this.notifyDialogViewModel) { Opacity = 0, Owner = this.Owner };
            }

            // An emptied list on a visible dialog fades it out. Any change while the dialog is
            // hidden shows it and fades it in. A change while it is visible and holds messages
            // leaves it as it is.
            if (this.notifyDialogViewModel.Messages.Count() == 0 && this.notifyDialog.IsVisible == true)
            {
                Fade();
            }
            else if (this.notifyDialog.IsVisible == false)
            {
                Unfade();
            }
        }

        private void Fade_Completed(Object sender, EventArgs e)
        {
            DoubleAnimation animation = sender as DoubleAnimation;
            if (animation != null)
            {
                animation.Completed -= Fade_Completed;
            }

            // FillBehavior.Stop drops the animated value when the animation ends, so the final
            // opacity is written here by hand.
            this.notifyDialog.Opacity = 0;
            // Messages may arrive during the 250 ms fade, and then the dialog comes back instead
            // of being hidden. The null check covers a fade that finishes after Dispose has
            // cleared the view model.
            if (this.notifyDialogViewModel != null && this.notifyDialogViewModel.Messages.Count() > 0)
            {
                Unfade();
                return;
            }

            this.notifyDialog.Hide();
        }

        private void Unfade_Completed(Object sender, EventArgs e)
        {
            DoubleAnimation animation = sender as DoubleAnimation;
            if (animation != null)
            {
                animation.Completed -= Unfade_Completed;
            }

            this.notifyDialog.Opacity = 1;
        }

        public void AddMessage(ExpireMessageViewModel message)
        {
            this.notifyDialogViewModel.AddMessage(message);
        }

        public void RemoveMessage(ref ExpireMessageViewModel message)
        {
            // The ref is passed through so that the view model can set the caller's variable to
            // null.
            this.notifyDialogViewModel.RemoveMessage(ref message);
        }

        private void Fade()
        {
            DoubleAnimation animation = new DoubleAnimation()
            {
                BeginTime = TimeSpan.FromMilliseconds(00),
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.Stop,
                To = 0.0
            };

            animation.Completed += Fade_Completed;
            this.notifyDialog.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        private void Unfade()
        {
            // Show comes first so that the window is on screen while its opacity rises from 0.
            this.notifyDialog.Show();
            DoubleAnimation animation = new DoubleAnimation()
            {
                BeginTime = TimeSpan.FromMilliseconds(00),
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.Stop,
                To = 1.0
            };

            animation.Completed += Unfade_Completed;
            this.notifyDialog.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        private void Dispose(Boolean disposing)
        {
            if (disposed == false)
            {
                if (disposing == true)
                {
                    if (this.notifyDialog != null)
                    {
                        this.notifyDialog.Close();
                    }

                    // After unsubscribing, later changes to the collection no longer reach this
                    // handler.
                    this.notifyDialogViewModel.Messages.CollectionChanged -= Messages_CollectionChanged;
                    this.notifyDialogViewModel.Dispose();
                    this.notifyDialogViewModel = null;
                }
            }

            // disposed is set even when disposing is false, so a second call does nothing.
            disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
