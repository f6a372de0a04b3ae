/*
 * Carries a source name and the caption lines that currently hold text.
 */
using System;

namespace Privifen.CommLib.ClosedCaptioning
{
    public class CcRxDataEventArgs : EventArgs
    {
        public string Source { get; set; } = string.Empty;
        public string[] Lines { get; set; }
    }
}
