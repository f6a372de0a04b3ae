/*
 * Declares the SRTD contract: send calls for dimming, frame selection and data, events reusing the
 * ERTD argument types, and LastTx* properties holding brightness, a frame-changed flag and a
 * selected frame.
 */
using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// The root interface of the SRTD protocol layer.
    /// </summary>
    public interface ISrtdProtocol
    {
        byte LastTxBrightness { get; set; }
        byte LastTxFrameChangedFlag { get; set; }
        uint LastTxSelectedFrame { get; set; }
        int Timeout { get; set; }
        event EventHandler<ErtdDimmingArgs> EventDimming;
        event EventHandler<ErtdRawCmdArgs> EventRawCommand;
        event EventHandler<ErtdDataArgs> EventRealTimeData;
        event EventHandler<ErtdFrameArgs> EventSelectedFrame;
        bool SendDimming(DimmingMode dimmingMode);
        bool SendFrameDimmingData(uint frame, DimmingMode dimmingMode, string data);
        bool SendSelectFrame(uint frameNumber);
        /// <summary>
        /// SendSendData is marked Obsolete without the error flag, so calls to it still compile,
        /// with a warning pointing at SendData.
        /// </summary>
        [Obsolete("Use SendData instead.")]
        bool SendSendData(string data);
        bool SendData(string data);
    }
}
