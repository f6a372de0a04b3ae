namespace Privifen.Aurora.Framework.MVVMHelper.Behaviors.CommandArgs
{
    using System.Windows;
    using System.Windows.Input;
    using Privifen.Aurora.Framework.MVVMHelper.Commands;

    /// <summary>
    /// A mouse button event and its sender, handed to a command.
    /// </summary>
    public class MouseButtonCommandArgs : CommandArgs<MouseButtonEventArgs>
    {
        public MouseButtonCommandArgs(object sender, MouseButtonEventArgs e)
            : base(sender, e)
        {
        }
    }

    /// <summary>
    /// A drag event and its sender, handed to a command.
    /// </summary>
    public class DragEventCommandArgs : CommandArgs<DragEventArgs>
    {
        public DragEventCommandArgs(object sender, DragEventArgs e)
            : base(sender, e)
        {
        }
    }
}
