/*
 * Declares the closed-captioning protocol contract: settings for line size, line count, space
 * padding and word and line timeouts, events for captioning starting, emptying, output, raw
 * commands and received data, and one SendData call returning a success flag.
 */
using System;
using System.Runtime.CompilerServices;

namespace Privifen.CommLib.ClosedCaptioning
{
    public interface IClosedCaptioningProtocol
    {
        int LineSize { get; set; }
        int LineTimeoutMS { get; set; }
        int NumberOfLines { get; set; }
        bool PadLinesWithSpaces { get; set; }
        int WordTimeoutMS { get; set; }

        event EventHandler<EventArgs> EventCaptioningEmpty;
        event EventHandler<EventArgs> EventCaptioningStarting;
        /// <summary>
        /// EventOutputData and EventRxData share CcRxDataEventArgs, so a handler attached to both
        /// cannot tell them apart by argument type.
        /// </summary>
        event EventHandler<CcRxDataEventArgs> EventOutputData;
        event EventHandler<CcRawEventArgs> EventRawCommand;
        event EventHandler<CcRxDataEventArgs> EventRxData;

        bool SendData(string data);
    }
}
