namespace Privifen.CommLib
{
    /// <summary>
    /// Enumeration of commands used by the ERTD protocol.
    /// </summary>
    public enum ErtdCmd
    {
        /// <summary>
        /// Null Command - Not sent or received, value used if command type is undefined
        /// </summary>
        ErtdCmdNull = -1,
        /// <summary>
        /// Blank the sign.
        /// </summary>
        ErtdCmdBlank = 0,
        /// <summary>
        /// Dim the sign.
        /// </summary>
        ErtdCmdDim = 1,
        /// <summary>
        /// Play a sequence.
        /// </summary>
        ErtdCmdStartSequence = 2,
        /// <summary>
        /// Select a frame from a sequence.
        /// </summary>
        ErtdCmdSelectFrame = 3,
        /// <summary>
        /// Send Data Immediately (non-queued)
        /// </summary>
        ErtdCmdSendData = 4,
        /// <summary>
        /// Capture the RTD on display into library.
        /// </summary>
        ErtdCmdCaptureRTD = 5,
        /// <summary>
        /// Start schedule.
        /// </summary>
        ErtdCmdStartSchedule = 6,
        /// <summary>
        /// Stop schedule.
        /// </summary>
        ErtdCmdEndSchedule = 7,
        /// <summary>
        /// Send Blank RTD data.
        /// </summary>
        ErtdCmdBlankRTDData = 8,
        /// <summary>
        /// Act as playlist name being started.
        /// </summary>
        ErtdCmdStartLongSequence = 9,
        /// <summary>
        /// Log schedule library found in config file.
        /// </summary>
        ErtdCmdStartLongSchedule = 10,
        /// <summary>
        /// Capture RTD to library specified in config file
        /// </summary>
        ErtdCmdCaptureLongRTD = 11,
        /// <summary>
        /// Send Data Immediately (non-queued) Unicode  
        /// </summary>
        ErtdCmdSendUnicodeData = 12,
        /// <summary>
        /// Open or close window.
        /// </summary>
        ErtdCmdOpenCloseWindow = 13,
        /// <summary>
        /// Pause either a sequence or schedule.
        /// </summary>
        ErtdCmdPause = 14,
        /// <summary>
        /// Resume
        /// </summary>
        ErtdCmdResume = 15,
        /// <summary>
        /// Loop the primary queue.
        /// </summary>
        ErtdCmdLoopQueue = 16,
        /// <summary>
        /// Stop looping the queue.
        /// </summary>
        ErtdCmdUnLoopQueue = 17,
        /// <summary>
        /// Start a file after the current file.
        /// </summary>
        ErtdCmdQueueSequenceLast = 18,
        /// <summary>
        /// Open or close a window after the current item.
        /// </summary>
        ErtdCmdQueueOpenCloseWndLast = 19,
        /// <summary>
        /// Interrupt the queue
        /// </summary>
        ErtdCmdQueueNext = 20,
        /// <summary>
        /// Clear the queue.
        /// </summary>
        ErtdCmdClearQueue = 21,
        /// <summary>
        /// Start a sequence and clear queue.
        /// </summary>
        ErtdCmdQueueSequenceFirst = 22,
        /// <summary>
        /// Open or close window and clear queue.
        /// </summary>
        ErtdCmdQueueOpenCloseWndFirst = 23,
        /// <summary>
        /// Start a Unicode playlist.
        /// </summary>
        ErtdCmdStartUnicodeSequence = 24,
        /// <summary>
        /// Start schedule.
        /// </summary>
        ErtdCmdStartUnicodeSchedule = 25,
        /// <summary>
        /// Queue a Unicode playlist.
        /// </summary>
        ErtdCmdQueueUnicodeSequence = 26,
        /// <summary>
        /// Send Data Immediately (non-queued) UTF8  
        /// </summary>
        ErtdCmdSendUtf8Data = 30,
        /// <summary>
        /// Start a UTF8 playlist.
        /// </summary>
        ErtdCmdStartUtf8Sequence = 31,
        /// <summary>
        /// Start UTF8 schedule.
        /// </summary>
        ErtdCmdStartUtf8Schedule = 32,
        /// <summary>
        /// Queue a UTF8 playlist.
        /// </summary>
        ErtdCmdQueueUtf8Sequence = 33,
        /// <summary>
        /// Set Timecode
        /// </summary>
        ErtdCmdTimecode = 34,
        /// <summary>
        /// Send TSD Image Data Immediately (non-queued).
        /// </summary>
        ErtdCmdTSDData = 0x65,
        /// <summary>
        /// Request a list of all servers known to the UDP "listener" thread.
        /// </summary>
        ErtdCmdRequestServers = 201,
        /// <summary>
        /// Reply to <see cref="ErtdCmdRequestServers"/> one or more packets.
        /// </summary>
        ErtdCmdListServers = 202,
        /// <summary>
        /// Request a compiled lists of all audio, video, and playlist files.
        /// </summary>
        ErtdCmdRequestFiles = 203,
        /// <summary>
        /// Respond to <see cref="ErtdCmdRequestFiles"/> one or more packets.
        /// </summary>
        ErtdCmdListFiles = 204,
        /// <summary>
        /// Request a list of all files in queue.
        /// </summary>
        ErtdCmdRequestQueue = 205,
        /// <summary>
        /// Reply to <see cref="ErtdCmdRequestQueue"/> - one or more packets.
        /// </summary>
        ErtdCmdListQueue = 206,
        /// <summary>
        /// Send DES-encrypted data.
        /// </summary>
        ErtdCmdSendDataDESEncrypted = 301,
        /// <summary>
        /// Send AES-encrypted data.
        /// </summary>
        ErtdCmdSendDataAESEncrypted = 304,
        /// <summary>
        /// Synchronize devices to time server.
        /// </summary>
        ErtdCmdSyncRequest = 701,
        /// <summary>
        /// Stop reading diag data
        /// </summary>
        ErtdCmdV7Diagnostics = 702,
        /// <summary>
        /// Internal Use - Respond to a <see cref="ErtdCmdIntRequestStats"/> request.
        /// </summary>
        ErtdCmdIntRequestStats = 801,
        /// <summary>
        /// Internal Use - Respond to a <see cref="ErtdCmdIntRequestConfig"/> request.
        /// </summary>
        ErtdCmdIntRequestConfig = 802,
        /// <summary>
        /// Internal Use - Notification that the server is sending new configuration data.
        /// </summary>
        ErtdCmdIntConfigData = 803,
        /// <summary>
        /// Internal Use - Notification that the server is sending a listing of single files (for library compiling).
        /// </summary>
        ErtdCmdIntListData = 804,
        /// <summary>
        /// Internal Use - Notification of errored response.
        /// </summary>
        ErtdCmdErrorResponce = 900
    }
}
