/*
 * Carries the new GpiState that output-change handlers read from e.State.
 */
using System;

namespace Privifen.CommLib.GPIO
{
    public class GpiEventArgs : EventArgs
    {
        public GpiState State { get; set; }

        public GpiEventArgs(GpiState state)
        {
            State = state;
        }
    }
}
