/*
 * Declares the ERTD protocol contract on top of IProtocolBase's stream, cleanup-time and size
 * settings. Outgoing commands are bool-returning ERTD* methods, most taking a uint sign number
 * first, and incoming commands appear as Event* events whose argument types often mirror a method,
 * such as ERTDBlank and EventBlankSign. Text payloads have several send variants that differ in
 * encoding or form: plain, tab-separated, Unicode, UTF-8 and AES-encrypted. DES and AES keys are
 * handled by separate calls that add versioned keys, set a current transmit key and generate a
 * random IV.
 */
using System;
using System.Text;

namespace Privifen.CommLib
{
    /// <summary>
    /// The root interface of the ERTD protocol layer.
    /// </summary>
    public interface IErtdProtocol : IProtocolBase
    {
        bool CheckPacketLength { get; set; }
        /// <summary>
        /// Encoding and UseUTF8 are independent settable properties, and nothing in this contract
        /// ties the two together.
        /// </summary>
        Encoding Encoding { get; set; }
        bool SetPacketLength { get; set; }
        char TxCommandLabel { get; set; }
        bool UseUTF8 { get; set; }

        /// <summary>
        /// Eight events share ErtdSignArgs (end schedule, loop and unloop queue, pause, resume,
        /// queue clear, queue next, request queue), so a handler attached to several of them cannot
        /// tell which command it got from the argument type alone.
        /// </summary>
        event EventHandler<ErtdBlankRtdDataArgs> EventBlankData;
        event EventHandler<ErtdBlankArgs> EventBlankSign;
        event EventHandler<ErtdCaptureRTDArgs> EventCaptureSequence;
        event EventHandler<ErtdDimmingArgs> EventDimming;
        event EventHandler<ErtdSignArgs> EventEndSchedule;
        event EventHandler<ErtdErrorArgs> EventErrorNumber;
        event EventHandler<ERTDIntConfigDataArgs> EventIntConfigData;
        event EventHandler<ERTDIntListDataArgs> EventIntListData;
        event EventHandler<ERTDIntRequestConfigArgs> EventIntRequestConfig;
        event EventHandler<ERTDIntRequestStatsArgs> EventIntRequestStats;
        event EventHandler<ErtdListFilesArgs> EventListFiles;
        event EventHandler<ErtdListQueueArgs> EventListQueue;
        event EventHandler<ErtdListServersArgs> EventListServers;
        event EventHandler<ErtdSignArgs> EventLoopQueue;
        event EventHandler<ErtdSignArgs> EventPauseSign;
        event EventHandler<ErtdPlayFileArgs> EventPlayFile;
        event EventHandler<ErtdFileSpecArgs> EventPlaySchedule;
        event EventHandler<ErtdSignArgs> EventQueueClear;
        event EventHandler<ErtdQueueFileArgs> EventQueueFile;
        event EventHandler<ErtdSignArgs> EventQueueNext;
        event EventHandler<ErtdQueueWindowArgs> EventQueueWindow;
        event EventHandler<ErtdRawCmdArgs> EventRawCommand;
        event EventHandler<ErtdDataArgs> EventRealTimeData;
        event EventHandler<ErtdRequestFilesArgs> EventRequestFiles;
        event EventHandler<ErtdSignArgs> EventRequestQueue;
        event EventHandler<ErtdRequestServersArgs> EventRequestServers;
        event EventHandler<ErtdSignArgs> EventResumeSign;
        event EventHandler<ErtdFrameArgs> EventSelectedFrame;
        event EventHandler<ErtdSyncRequestArgs> EventSyncRequest;
        /// <summary>
        /// Shares ErtdDataArgs with EventRealTimeData, so tab-separated and plain real-time data
        /// reach handlers in the same argument shape.
        /// </summary>
        event EventHandler<ErtdDataArgs> EventTabSepData;
        event EventHandler<ErtdTimecodeArgs> EventTimecode;
        event EventHandler<ErtdSignArgs> EventUnloopQueue;
        event EventHandler<ErtdWindowArgs> EventWindowOpen;

        /// <summary>
        /// The one-argument overload gives no playDefault value, so that choice is left to the
        /// implementation.
        /// </summary>
        bool ERTDBlank(uint sign);
        bool ERTDBlank(uint sign, bool playDefault);
        /// <summary>
        /// Takes a whole array of blank entries in one call, together with a buffer destination and
        /// update mode, rather than a sign number.
        /// </summary>
        bool ERTDBlankData(BufferDestination destination, UpdateMode mode, ErtdBlankData[] blankInfo);
        bool ERTDCaptureSequence(uint sign, ErtdCaptureFileSpec sourceFile, ErtdCaptureFileSpec destinationFile, bool deleteExistingDestinationFile);
        bool ERTDClearQueue(uint sign);
        bool ERTDDimming(uint sign, DimmingMode dimmingControl);
        bool ERTDDimming(uint sign, DimmingMode dimmingControl, DimmingOptions options);
        bool ERTDEndSchedule(uint sign);
        bool ERTDInterfaceConfigData(string interfaceName, string data);
        bool ERTDInterfaceListData(string interfaceName, string teamName, string data);
        bool ERTDInterfaceRequestConfig(string interfaceName);
        /// <summary>
        /// Carries the most parameters of any call here; requestPlay and requestPlayFile travel
        /// together with the format and offset settings.
        /// </summary>
        bool ERTDInterfaceRequestStats(string interfaceName, string formatName, bool appendFormat, uint rtdOffset, string data, bool requestPlay, RequestPlayFile requestPlayFile);
        bool ERTDListFiles(uint sign, FileListMode requestType, string server, string library, string extension, string data);
        bool ERTDListQueue(uint sign, string data);
        bool ERTDLoopQueue(uint sign);
        /// <summary>
        /// Same parameter list as ERTDQueueWindow; sign and window are uint, but row and column are
        /// signed int, so negative positions type-check here.
        /// </summary>
        bool ERTDOpenWindow(uint sign, uint window, ErtdWindowCmds windowCommand, int row, int column);
        bool ERTDPause(uint sign);
        bool ERTDQueueNext(uint sign);
        /// <summary>
        /// Leaving numberOfRuntimes out makes it null, which is distinct from passing zero; count
        /// here is uint.
        /// </summary>
        bool ERTDQueueSequenceFirst(uint sign, DisplayMode displayMode, uint count, char drive, string library, string fileName, uint? numberOfRuntimes = null);
        bool ERTDQueueSequenceLast(uint sign, DisplayMode displayMode, uint count, char drive, string library, string fileName, uint? numberOfRuntimes = null);
        bool ERTDQueueWindow(uint sign, uint window, ErtdWindowCmds windowCommand, int row, int column);
        bool ERTDRequestFiles(uint sign, FileListMode requestType, string server, string library, string extension);
        bool ERTDRequestQueue(uint sign);
        bool ERTDRequestServers(uint sign, ServerMode requestType);
        bool ERTDResume(uint sign);
        bool ERTDSelectFrame(uint sign, int frameNumber);
        /// <summary>
        /// Offset is uint here and in the Unicode, UTF-8 and AES variants, but int in
        /// ERTDSendTabSepData.
        /// </summary>
        bool ERTDSendData(BufferDestination destination, UpdateMode mode, uint offset, string data);
        bool ERTDSendAESEncryptedData(BufferDestination destination, UpdateMode mode, uint offset, string data);
        /// <summary>
        /// Takes only an ErrorCode, with no sign, destination or offset.
        /// </summary>
        bool ERTDSendResponce(ErrorCode errorCode);
        bool ERTDSendServers(uint sign, ServerMode requestType, string data);
        bool ERTDSendTabSepData(BufferDestination destination, UpdateMode mode, int offset, string data);
        /// <summary>
        /// The timecode goes as a string alongside a FrameRate, so its text form is the caller's
        /// choice.
        /// </summary>
        bool ERTDSendTimecode(FrameRate framerate, string timecode);
        bool ERTDSendUnicodeData(BufferDestination destination, UpdateMode mode, uint offset, string data);
        bool ERTDSendUtf8Data(BufferDestination destination, UpdateMode mode, uint offset, string data);
        bool ERTDStartSchedule(uint sign, char drive, string library, string fileName);
        /// <summary>
        /// Unlike the queue calls, the repeat count is a signed int, and playTime is an optional
        /// nullable DateTime that defaults to null.
        /// </summary>
        bool ERTDStartSequence(uint sign, DisplayMode displayMode, int numberOfTimes, char drive, string library, string fileName, DateTime? playTime = null);
        bool ERTDSyncRequest(uint group, uint frame);
        bool ERTDUnLoopQueue(uint sign);
        /// <summary>
        /// The IV generators return nothing, while each key call returns bool; every key call pairs
        /// an int version with a raw byte array.
        /// </summary>
        void GenRandomDESEncryptionIV();
        void GenRandomAESEncryptionIV();
        bool SetCurrentDESTxKey(int version, byte[] key);
        bool SetCurrentAESTxKey(int version, byte[] key);
        bool AddDESVersionedKey(int version, byte[] key);
        bool AddAESVersionedKey(int version, byte[] key);
    }
}
