using System;
using System.Windows.Threading;

namespace Privifen.Aurora.Framework.Tools
{
    /// <summary>
    /// Runs an action on a dispatcher's thread.
    /// </summary>
    public static class CallMarshall
    {
        /// <summary>
        /// Runs the action at once when already on the dispatcher's thread, else invokes it there.
        /// </summary>
        public static void Execute(Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
