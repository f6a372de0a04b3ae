/*
 * Declares the RossTalk contract on IProtocolBase: Send* methods, one per command, each returning
 * a success flag, plus Event* events for commands of matching names. Twelve events share
 * RossParamItemsArgs, while name, GPI, custom-control, cue and frame-buffer events get their own
 * argument types. SendCommand and SendCustomCommand take command text directly for commands that
 * have no typed method.
 */
using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// A root interface of the RossTalk protocol.  Defines all available methods and events.
    /// </summary>
    public interface IRossTalkProtocol : IProtocolBase
    {
        /// <summary>
        /// Clearing all frame buffers reports through the generic RossParamItemsArgs, while
        /// clearing one buffer has RossClearFrameBuffersArgs.
        /// </summary>
        event EventHandler<RossParamItemsArgs> EventClearAllFrameBuffers;
        event EventHandler<RossClearFrameBuffersArgs> EventClearFrameBufferNumber;
        event EventHandler<RossTakeidBufferLayerCmdArgs> EventCue;
        event EventHandler<RossCustomControlCmdArgs> EventCustomControl;
        event EventHandler<RossParamItemsArgs> EventDown;
        event EventHandler<RossParamItemsArgs> EventFadeToBlack;
        event EventHandler<RossParamItemsArgs> EventFocus;
        event EventHandler<RossGpiCmdArgs> EventGpi;
        event EventHandler<RossNameCmdArgs> EventLoadset;
        event EventHandler<RossParamItemsArgs> EventNext;
        event EventHandler<RossRawCmdArgs> EventRawCommand;
        event EventHandler<RossParamItemsArgs> EventRead;
        event EventHandler<RossParamItemsArgs> EventResume;
        event EventHandler<RossNameCmdArgs> EventSaveset;
        event EventHandler<RossParamItemsArgs> EventSeqI;
        event EventHandler<RossParamItemsArgs> EventSeqO;
        event EventHandler<RossParamItemsArgs> EventSwap;
        /// <summary>
        /// EventTake uses the generic RossParamItemsArgs even though SendTake and SendCue share a
        /// take ID, buffer and layer shape; only EventCue gets the typed
        /// RossTakeidBufferLayerCmdArgs.
        /// </summary>
        event EventHandler<RossParamItemsArgs> EventTake;
        event EventHandler<RossParamItemsArgs> EventUp;

        bool SendClearAllFrameBuffers();
        /// <summary>
        /// Overloads with and without a layer, as with SendResume.
        /// </summary>
        bool SendClearFrameBufferNumber(int buffer);
        bool SendClearFrameBufferNumber(int buffer, int layer);
        /// <summary>
        /// The overload without parameters sends the command name alone.
        /// </summary>
        bool SendCommand(string cmdName);
        bool SendCommand(string cmdName, string parameters);
        bool SendCue(int takeId, int buffer, int layer);
        bool SendCustomControl(int bank, int control);
        bool SendDown();
        bool SendFadeToBlack();
        bool SendFocus(int takeId);
        /// <summary>
        /// Takes the GPI input number; EventGpi reports with RossGpiCmdArgs.
        /// </summary>
        bool SendGpi(int intput);
        /// <summary>
        /// Keyer and M/E transitions come in cut and auto pairs; the ME pair takes a string source
        /// plus number, while the MLE pair takes only an ME number.
        /// </summary>
        bool SendKeyAuto(int meNumber, int keyer);
        bool SendKeyCut(int meNumber, int keyer);
        bool SendLoadset(string name);
        bool SendMEAuto(string source, int number);
        bool SendMECut(string source, int number);
        bool SendMLECut(int meNumber);
        bool SendMLEAuto(int meNumber);
        bool SendMediaStore(int channel, int location, string mediaId);
        bool SendMnemonic(string source, string name);
        /// <summary>
        /// Multiviewer and box are numbers, but the source is a string.
        /// </summary>
        bool SendMultiViewerBoxSource(int multiViewer, int box, string source);
        bool SendNext();
        bool SendRead();
        bool SendResume(int buffer);
        bool SendResume(int buffer, int layer);
        bool SendSaveset(string name);
        bool SendSeqI(int takeId, int layer);
        bool SendSeqO(int takeId);
        bool SendSwap();
        /// <summary>
        /// The overload without arguments names no buffer.
        /// </summary>
        bool SendSwap(int buffer);
        bool SendTake(int takeId, int buffer, int layer);
        bool SendUp();
        /// <summary>
        /// Video destination and source are both plain ints.
        /// </summary>
        bool SendXPT(int vidDest, int vidSource);
        bool SendCustomCommand(string command);
    }
}
