/*
 * Holds one notification's text, colours, size and corner offsets, together with a
 * System.Timers.Timer that limits how long it stays. The constructor creates the timer but does
 * not start it; Expire starts it. Both Elapsed and RemoveCommand end in OnExpire, which stops and
 * disposes the timer and raises Expired. The shorter constructors chain to the full one and fill
 * in 350 by 75, light blue on black, zero offsets and a 5000 ms lifetime.
 */
using Privifen.Aurora.Framework.MVVMHelper;
using Privifen.Aurora.Framework.MVVMHelper.Commands;
using Privifen.Aurora.Framework.Tools;
using System;
using System.Timers;
using System.Windows.Input;
using System.Windows.Media;

namespace Privifen.Aurora.UIResources.Notifier
{
    public class ExpireMessageViewModel : ViewModelBase
    {
        private Timer timer;
        private RelayCommand removeCommand;

        public String Header
        {
            get;
            private set;
        }

        public String Message
        {
            get;
            private set;
        }

        public Brush Background
        {
            get;
            private set;
        }

        public Brush Foreground
        {
            get;
            private set;
        }

        public Double Width
        {
            get;
            private set;
        }

        public Double Height
        {
            get;
            private set;
        }

        public Double RightOffset
        {
            get;
            private set;
        }

        public Double BottomOffset
        {
            get;
            private set;
        }

        public ExpireMessageViewModel(String header, String message, Brush background, Brush foreground, Double width, Double height, Double rightOffset, Double bottomOffset, Int32 ttl)
        {
            this.Header = header;
            this.Message = message;
            this.Background = background;
            this.Foreground = foreground;
            this.Width = width;
            this.Height = height;
            this.RightOffset = rightOffset;
            this.BottomOffset = bottomOffset;
            // ttl becomes the interval in milliseconds. Timer rejects an interval of zero or
            // below, so ttl must be positive.
            this.timer = new Timer(ttl);
            this.timer.Elapsed += Timer_Elapsed;
        }

        public ExpireMessageViewModel(String header, String message, Brush background, Brush foreground, Double rightOffset, Double bottomOffset, Int32 ttl)
            : this(header, message, background, foreground, 350, 75, rightOffset, bottomOffset, ttl)
        { }

        public ExpireMessageViewModel(String header, String message, Double rightOffset, Double bottomOffset, Int32 ttl)
            : this(header, message, Brushes.LightBlue, Brushes.Black, rightOffset, bottomOffset, ttl)
        { }

        public ExpireMessageViewModel(String header, String message, Int32 ttl)
            : this(header, message, 0, 0, ttl)
        { }

        public ExpireMessageViewModel(String header, String message)
            : this(header, message, 5000)
        { }

        public event EventHandler Expired;

        private void Timer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, so OnExpire is passed to
            // CallMarshall.Execute with the Dispatcher instead of being called directly here.
            CallMarshall.Execute(Dispatcher, () => OnExpire(sender as Timer));
        }

        public ICommand RemoveCommand
        {
            get
            {
                if (this.removeCommand == null)
                {
                    // Created on first read and then reused. The command parameter is ignored and
                    // the message's own timer is passed, so closing a message by hand ends the
                    // same way as a timeout.
                    this.removeCommand = new RelayCommand(param => OnExpire(this.timer));
                }

                return this.removeCommand;
            }
        }

        /// <summary>
        /// NotifyDialogViewModel calls this when the message becomes the one on display, so queued
        /// messages do not count down.
        /// </summary>
        public void Expire()
        {
            if (this.timer != null)
            {
                this.timer.Start();
            }
        }

        private void OnExpire(Timer timer)
        {
            if (timer != null)
            {
                // The timer auto-resets by default, so without Stop it would raise Elapsed again
                // after every interval.
                timer.Stop();
                timer.Dispose();
            }

            if (this.Expired != null)
            {
                this.Expired(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (Disposed == false)
            {
                if (disposing == true)
                {
                    this.timer.Dispose();
                }
            }

            base.Dispose(disposing);

            // Disposed comes from ViewModelBase and is set after the base call, so a second
            // Dispose skips the timer block.
            Disposed = true;
        }
    }
}
