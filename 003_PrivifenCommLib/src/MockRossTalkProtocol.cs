using System;

namespace Privifen.CommLib
{
  /// <summary>
  /// Mock RossTalk protocol
  /// </summary>
  internal class MockRossTalkProtocol : IRossTalkProtocol, IProtocolBase
  {

    #region IRossTalkProtocol Members

    /// <summary>
    /// Gets or sets the comm stream.
    /// </summary>
    /// <value>The comm stream.</value>
    public ICommStream? CommStream { get; private set; }

    /// <summary>
    /// Gets or sets the maximum size of the data.
    /// </summary>
    /// <value>The size of the maximum data.</value>
    public int MaxDataSize { get; set; } = 16384;

    /// <summary>
    /// Occurs when [event clear all frame buffers].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventClearAllFrameBuffers;

    /// <summary>
    /// Gets or sets the send clear all frame buffers count.
    /// </summary>
    /// <value>The send clear all frame buffers count.</value>
    public int SendClearAllFrameBuffersCount { get; private set; }

    /// <summary>
    /// Occurs when [event clear frame buffer number].
    /// </summary>
    public event EventHandler<RossClearFrameBuffersArgs>? EventClearFrameBufferNumber;

    /// <summary>
    /// Gets or sets the send clear frame buffer number count.
    /// </summary>
    /// <value>The send clear frame buffer number count.</value>
    public int SendClearFrameBufferNumberCount { get; private set; }

    /// <summary>
    /// Gets or sets the send command count.
    /// </summary>
    /// <value>The send command count.</value>
    public int SendCommandCount { get; private set; }

    /// <summary>
    /// Occurs when [event cue].
    /// </summary>
    public event EventHandler<RossTakeidBufferLayerCmdArgs>? EventCue;

    /// <summary>
    /// Gets or sets the send cue count.
    /// </summary>
    /// <value>The send cue count.</value>
    public int SendCueCount { get; private set; }

    /// <summary>
    /// Occurs when [event custom control].
    /// </summary>
    public event EventHandler<RossCustomControlCmdArgs>? EventCustomControl;

    /// <summary>
    /// Gets or sets the send custom control count.
    /// </summary>
    /// <value>The send custom control count.</value>
    public int SendCustomControlCount { get; private set; }

    /// <summary>
    /// Occurs when [event down].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventDown;

    /// <summary>
    /// Gets or sets the send down count.
    /// </summary>
    /// <value>The send down count.</value>
    public int SendDownCount { get; private set; }

    /// <summary>
    /// Occurs when [event fade to black].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventFadeToBlack;

    /// <summary>
    /// Gets or sets the send fade to black count.
    /// </summary>
    /// <value>The send fade to black count.</value>
    public int SendFadeToBlackCount { get; private set; }

    /// <summary>
    /// Occurs when [event focus].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventFocus;

    /// <summary>
    /// Gets or sets the send focus count.
    /// </summary>
    /// <value>The send focus count.</value>
    public int SendFocusCount { get; private set; }

    /// <summary>
    /// Occurs when [event GPI].
    /// </summary>
    public event EventHandler<RossGpiCmdArgs>? EventGpi;

    /// <summary>
    /// Gets or sets the send gpi count.
    /// </summary>
    /// <value>The send gpi count.</value>
    public int SendGpiCount { get; private set; }

    /// <summary>
    /// Gets or sets the send key auto count.
    /// </summary>
    /// <value>The send key auto count.</value>
    public int SendKeyAutoCount { get; private set; }

    /// <summary>
    /// Gets or sets the send key cut count.
    /// </summary>
    /// <value>The send key cut count.</value>
    public int SendKeyCutCount { get; private set; }


    /// <summary>
    /// Occurs when [event loadset].
    /// </summary>
    public event EventHandler<RossNameCmdArgs>? EventLoadset;

    /// <summary>
    /// Gets or sets the send loadset count.
    /// </summary>
    /// <value>The send loadset count.</value>
    public int SendLoadsetCount { get; private set; }

    /// <summary>
    /// Gets or sets the send mealay count.
    /// </summary>
    /// <value>The send mealay count.</value>
    public int SendMeAutoCount { get; private set; }

    /// <summary>
    /// Gets or sets the send me cut count.
    /// </summary>
    /// <value>The send me cut count.</value>
    public int SendMeCutCount { get; private set; }

    /// <summary>
    /// Gets or sets the send mlea count.
    /// </summary>
    /// <value>The send mlea count.</value>
    public int SendMLEAutoCount { get; private set; }

    /// <summary>
    /// Gets or sets the send mle cut count.
    /// </summary>
    /// <value>The send mle cut count.</value>
    public int SendMLECutCount { get; private set; }

    /// <summary>
    /// Gets or sets the send media store count.
    /// </summary>
    /// <value>The send media store count.</value>
    public int SendMediaStoreCount { get; private set; }

    /// <summary>
    /// Gets or sets the send mnemaonic count.
    /// </summary>
    /// <value>The send mnemaonic count.</value>
    public int SendMnemonicCount { get; private set; }

    /// <summary>
    /// Gets or sets the send multi viewer box source count.
    /// </summary>
    /// <value>The send multi viewer box source count.</value>
    public int SendMultiViewerBoxSourceCount { get; private set; }

    /// <summary>
    /// Occurs when [event next].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventNext;

    /// <summary>
    /// Gets or sets the send next count.
    /// </summary>
    /// <value>The send next count.</value>
    public int SendNextCount { get; private set; }

    /// <summary>
    /// Occurs when [event raw command].
    /// </summary>
    public event EventHandler<RossRawCmdArgs>? EventRawCommand;

    /// <summary>
    /// Occurs when [event read].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventRead;

    /// <summary>
    /// Gets or sets the send read count.
    /// </summary>
    /// <value>The send read count.</value>
    public int SendReadCount { get; private set; }

    /// <summary>
    /// Occurs when [event resume].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventResume;

    /// <summary>
    /// Gets or sets the send resume count.
    /// </summary>
    /// <value>The send resume count.</value>
    public int SendResumeCount { get; private set; }

    /// <summary>
    /// Occurs when [event saveset].
    /// </summary>
    public event EventHandler<RossNameCmdArgs>? EventSaveset;

    /// <summary>
    /// Gets or sets the send saveset count.
    /// </summary>
    /// <value>The send saveset count.</value>
    public int SendSavesetCount { get; private set; }

    /// <summary>
    /// Occurs when [event seq i].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventSeqI;

    /// <summary>
    /// Gets or sets the send seq i count.
    /// </summary>
    /// <value>The send seq i count.</value>
    public int SendSeqICount { get; private set; }

    /// <summary>
    /// Occurs when [event seq o].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventSeqO;

    /// <summary>
    /// Gets or sets the send seq o count.
    /// </summary>
    /// <value>The send seq o count.</value>
    public int SendSeqOCount { get; private set; }

    /// <summary>
    /// Occurs when [event swap].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventSwap;

    /// <summary>
    /// Gets or sets the send swap count.
    /// </summary>
    /// <value>The send swap count.</value>
    public int SendSwapCount { get; private set; }

    /// <summary>
    /// Occurs when [event take].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventTake;

    /// <summary>
    /// Gets or sets the send take count.
    /// </summary>
    /// <value>The send take count.</value>
    public int SendTakeCount { get; private set; }

    /// <summary>
    /// Occurs when [event up].
    /// </summary>
    public event EventHandler<RossParamItemsArgs>? EventUp;

    /// <summary>
    /// Gets or sets the send up count.
    /// </summary>
    /// <value>The send up count.</value>
    public int SendUpCount { get; private set; }

    /// <summary>
    /// Gets or sets the send XPT count.
    /// </summary>
    /// <value>The send XPT count.</value>
    public int SendXPTCount { get; private set; }

    /// <summary>
    /// Gets or sets the send custom command count.
    /// </summary>
    /// <value>The send custom command count.</value>
    public int SendCustomCommandCount { get; private set; }

    /// <summary>
    /// Gets or sets the cleanup timespan.
    /// </summary>
    /// <value>The cleanup timespan.</value>
    public TimeSpan CleanupTimespan { get; set; } = TimeSpan.FromSeconds( 10 );

    #endregion IRossTalkProtocol Members

    #region Construction

    /// <summary>
    /// Initializes an instance of this class
    /// </summary>
    public MockRossTalkProtocol()
    {
    }

    /// <summary>
    /// Initializes an instance of this class
    /// </summary>
    /// <param name="commStream">CommStream to send and receive protocol data</param>
    public MockRossTalkProtocol( ICommStream commStream ) : this()
    {
      // The constructor only stores the stream. It attaches no handlers and sends no data.
      CommStream = commStream;
    }

    #endregion Construction

    #region IRossTalkProtocol Members

    /// <summary>
    /// Sends the clear all frame buffers.
    /// </summary>
    /// <returns></returns>
    public bool SendClearAllFrameBuffers()
    {
      // Every Send method in this class only counts the call and returns true. It sends nothing
      // and raises no event. Tests read these counters to check that a call was made.
      SendClearAllFrameBuffersCount++;
      return true;
    }

    /// <summary>
    /// Sends the clear frame buffer number.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <returns></returns>
    public bool SendClearFrameBufferNumber( int buffer )
    {
      SendClearFrameBufferNumberCount++;
      return true;
    }

    /// <summary>
    /// Sends the clear frame buffer number.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <param name="layer">The layer.</param>
    /// <returns></returns>
    public bool SendClearFrameBufferNumber( int buffer, int layer )
    {
      // Both overloads share one counter, so a test cannot tell from it whether a layer was given.
      SendClearFrameBufferNumberCount++;
      return true;
    }

    /// <summary>
    /// Sends the command.
    /// </summary>
    /// <param name="cmdName">Name of the command.</param>
    /// <returns></returns>
    public bool SendCommand( string cmdName )
    {
      SendCommandCount++;
      return true;
    }

    /// <summary>
    /// Sends the command.
    /// </summary>
    /// <param name="cmdName">Name of the command.</param>
    /// <param name="parameters">The parameters.</param>
    /// <returns></returns>
    public bool SendCommand( string cmdName, string parameters )
    {
      // Both overloads share SendCommandCount, so a call with parameters counts the same as one
      // without.
      SendCommandCount++;
      return true;
    }

    /// <summary>
    /// Sends the cue.
    /// </summary>
    /// <param name="takeId">The take id.</param>
    /// <param name="buffer">The buffer.</param>
    /// <param name="layer">The layer.</param>
    /// <returns></returns>
    public bool SendCue( int takeId, int buffer, int layer )
    {
      SendCueCount++;
      return true;
    }

    /// <summary>
    /// Sends the custom control.
    /// </summary>
    /// <param name="bank">The bank.</param>
    /// <param name="control">The control.</param>
    /// <returns></returns>
    public bool SendCustomControl( int bank, int control )
    {
      SendCustomControlCount++;
      return true;
    }

    /// <summary>
    /// Sends the down.
    /// </summary>
    /// <returns></returns>
    public bool SendDown()
    {
      SendDownCount++;
      return true;
    }

    /// <summary>
    /// Sends the fade to black.
    /// </summary>
    /// <returns></returns>
    public bool SendFadeToBlack()
    {
      SendFadeToBlackCount++;
      return true;
    }

    /// <summary>
    /// Sends the focus.
    /// </summary>
    /// <param name="takeId">The take id.</param>
    /// <returns></returns>
    public bool SendFocus( int takeId )
    {
      SendFocusCount++;
      return true;
    }

    /// <summary>
    /// Sends the GPI.
    /// </summary>
    /// <param name="intput">The intput.</param>
    /// <returns></returns>
    public bool SendGpi( int intput )
    {
      SendGpiCount++;
      return true;
    }

    /// <summary>
    /// Sends the key auto.
    /// </summary>
    /// <param name="meNumber">The me number.</param>
    /// <param name="keyer">The keyer.</param>
    /// <returns></returns>
    public bool SendKeyAuto( int meNumber, int keyer )
    {
      SendKeyAutoCount++;
      return true;
    }

    /// <summary>
    /// Sends the key cut.
    /// </summary>
    /// <param name="meNumber">The me number.</param>
    /// <param name="keyer">The keyer.</param>
    /// <returns></returns>
    public bool SendKeyCut( int meNumber, int keyer )
    {
      SendKeyCutCount++;
      return true;
    }

    /// <summary>
    /// Sends the loadset.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    public bool SendLoadset( string name )
    {
      SendLoadsetCount++;
      return true;
    }

    /// <summary>
    /// Sends the ME auto.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="number">The number.</param>
    /// <returns></returns>
    public bool SendMEAuto( string source, int number )
    {
      SendMeAutoCount++;
      return true;
    }

    /// <summary>
    /// Sends the ME cut.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="number">The number.</param>
    /// <returns></returns>
    public bool SendMECut( string source, int number )
    {
      SendMeCutCount++;
      return true;
    }

    /// <summary>
    /// Sends the MLE cut.
    /// </summary>
    /// <param name="meNumber">The me number.</param>
    /// <returns></returns>
    public bool SendMLECut( int meNumber )
    {
      SendMLECutCount++;
      return true;
    }

    /// <summary>
    /// Sends the mle auto.
    /// </summary>
    /// <param name="meNumber">The me number.</param>
    /// <returns></returns>
    public bool SendMLEAuto( int meNumber )
    {
      SendMLEAutoCount++;
      return true;
    }

    /// <summary>
    /// Sends the media store.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="location">The location.</param>
    /// <param name="mediaId">The media id.</param>
    /// <returns></returns>
    public bool SendMediaStore( int channel, int location, string mediaId )
    {
      SendMediaStoreCount++;
      return true;
    }

    /// <summary>
    /// Sends the menemonic.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    public bool SendMnemonic( string source, string name )
    {
      SendMnemonicCount++;
      return true;
    }

    /// <summary>
    /// Sends the multi viewer box source.
    /// </summary>
    /// <param name="multiViewer">The multi viewer.</param>
    /// <param name="box">The box.</param>
    /// <param name="source">The source.</param>
    /// <returns></returns>
    public bool SendMultiViewerBoxSource( int multiViewer, int box, string source )
    {
      SendMultiViewerBoxSourceCount++;
      return true;
    }

    /// <summary>
    /// Sends the next.
    /// </summary>
    /// <returns></returns>
    public bool SendNext()
    {
      SendNextCount++;
      return true;
    }

    /// <summary>
    /// Sends the read.
    /// </summary>
    /// <returns></returns>
    public bool SendRead()
    {
      SendReadCount++;
      return true;
    }

    /// <summary>
    /// Sends the resume.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <returns></returns>
    public bool SendResume( int buffer )
    {
      SendResumeCount++;
      return true;
    }

    /// <summary>
    /// Sends the resume.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <param name="layer">The layer.</param>
    /// <returns></returns>
    public bool SendResume( int buffer, int layer )
    {
      // Both overloads share SendResumeCount.
      SendResumeCount++;
      return true;
    }

    /// <summary>
    /// Sends the saveset.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    public bool SendSaveset( string name )
    {
      SendSavesetCount++;
      return true;
    }

    /// <summary>
    /// Sends the seq I.
    /// </summary>
    /// <param name="takeId">The take id.</param>
    /// <param name="layer">The layer.</param>
    /// <returns></returns>
    public bool SendSeqI( int takeId, int layer )
    {
      SendSeqICount++;
      return true;
    }

    /// <summary>
    /// Sends the seq O.
    /// </summary>
    /// <param name="takeId">The take id.</param>
    /// <returns></returns>
    public bool SendSeqO( int takeId )
    {
      SendSeqOCount++;
      return true;
    }

    /// <summary>
    /// Sends the swap.
    /// </summary>
    /// <returns></returns>
    public bool SendSwap()
    {
      SendSwapCount++;
      return true;
    }

    /// <summary>
    /// Sends the swap.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <returns></returns>
    public bool SendSwap( int buffer )
    {
      // Both overloads share SendSwapCount.
      SendSwapCount++;
      return true;
    }

    /// <summary>
    /// Sends the take.
    /// </summary>
    /// <param name="takeId">The take id.</param>
    /// <param name="buffer">The buffer.</param>
    /// <param name="layer">The layer.</param>
    /// <returns></returns>
    public bool SendTake( int takeId, int buffer, int layer )
    {
      SendTakeCount++;
      return true;
    }

    /// <summary>
    /// Sends the up.
    /// </summary>
    /// <returns></returns>
    public bool SendUp()
    {
      SendUpCount++;
      return true;
    }

    /// <summary>
    /// Sends the XPT.
    /// </summary>
    /// <param name="vidDest">The vid dest.</param>
    /// <param name="vidSource">The vid source.</param>
    /// <returns></returns>
    public bool SendXPT( int vidDest, int vidSource )
    {
      SendXPTCount++;
      return true;
    }

    /// <summary>
    /// Sends the custom command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public bool SendCustomCommand( string command )
    {
      SendCustomCommandCount++;
      return true;
    }

    /// <summary>
    /// Called when [event clear all frame buffers].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventClearAllFrameBuffers( RossParamItemsArgs args )
    {
      // Events are raised only through these On methods, which tests call directly to simulate
      // incoming device commands. The null-conditional call means nothing happens when there are
      // no subscribers.
      EventClearAllFrameBuffers?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event clear frame buffer number].
    /// </summary>
    /// <param name="args">The <see cref="RossClearFrameBuffersArgs"/> instance containing the event data.</param>
    public void OnEventClearFrameBufferNumber( RossClearFrameBuffersArgs args )
    {
      EventClearFrameBufferNumber?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event cue].
    /// </summary>
    /// <param name="args">The <see cref="RossTakeidBufferLayerCmdArgs"/> instance containing the event data.</param>
    public void OnEventCue( RossTakeidBufferLayerCmdArgs args )
    {
      EventCue?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event custom control].
    /// </summary>
    /// <param name="args">The <see cref="RossCustomControlCmdArgs"/> instance containing the event data.</param>
    public void OnEventCustomControl( RossCustomControlCmdArgs args )
    {
      EventCustomControl?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event down].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventDown( RossParamItemsArgs args )
    {
      EventDown?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event fade to black].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventFadeToBlack( RossParamItemsArgs args )
    {
      EventFadeToBlack?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event focus].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventFocus( RossParamItemsArgs args )
    {
      EventFocus?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event GPI].
    /// </summary>
    /// <param name="args">The <see cref="RossGpiCmdArgs"/> instance containing the event data.</param>
    public void OnEventGpi( RossGpiCmdArgs args )
    {
      EventGpi?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event loadset].
    /// </summary>
    /// <param name="args">The <see cref="RossNameCmdArgs"/> instance containing the event data.</param>
    public void OnEventLoadset( RossNameCmdArgs args )
    {
      EventLoadset?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event next].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventNext( RossParamItemsArgs args )
    {
      EventNext?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event raw command].
    /// </summary>
    /// <param name="args">The <see cref="RossRawCmdArgs"/> instance containing the event data.</param>
    public void OnEventRawCommand( RossRawCmdArgs args )
    {
      // Unlike the other events, EventRawCommand has no matching Send counter. It is raised only
      // through this method.
      EventRawCommand?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event read].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventRead( RossParamItemsArgs args )
    {
      EventRead?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event resume].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventResume( RossParamItemsArgs args )
    {
      EventResume?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event saveset].
    /// </summary>
    /// <param name="args">The <see cref="RossNameCmdArgs"/> instance containing the event data.</param>
    public void OnEventSaveset( RossNameCmdArgs args )
    {
      EventSaveset?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event seq i].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventSeqI( RossParamItemsArgs args )
    {
      EventSeqI?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event seq o].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventSeqO( RossParamItemsArgs args )
    {
      EventSeqO?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event swap].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventSwap( RossParamItemsArgs args )
    {
      EventSwap?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event take].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventTake( RossParamItemsArgs args )
    {
      EventTake?.Invoke( this, args );
    }

    /// <summary>
    /// Called when [event up].
    /// </summary>
    /// <param name="args">The <see cref="RossParamItemsArgs"/> instance containing the event data.</param>
    public void OnEventUp( RossParamItemsArgs args )
    {
      EventUp?.Invoke( this, args );
    }

    #endregion IRossTalkProtocol Members

    #region IProtocolBase Members

    /// <summary>
    /// This is a separate auto-property with its own storage, apart from the public ICommStream
    /// CommStream. Setting one of them leaves the other unchanged.
    /// </summary>
    CommStreamBase? IProtocolBase.CommStream { get; set; }

    #endregion IProtocolBase Members
  }
}
