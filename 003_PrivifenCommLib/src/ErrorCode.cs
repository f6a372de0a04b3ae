namespace Privifen.CommLib
{
    /// <summary>
    /// ERTD Server Errors
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Have not heard back from controller
        /// </summary>
        None = -1,

        /// <summary>
        /// Default value meaning no error.
        /// </summary>
        OK = 0x00,

        /// <summary>
        /// Indicates an error with the UART on the controller.
        /// </summary>
        ReceiveError = 0x01,

        /// <summary>
        /// Indicates the RTD buffer overran during a data television
        /// </summary>
        RTDBufferOverrun = 0x02,

        /// <summary>
        /// Indicates the checksum was wrong.
        /// </summary>
        Checksum = 0x03,

        /// <summary>
        /// Indicates an invalid command was received.
        /// </summary>
        InvalidCommand = 0x04,

        /// <summary>
        /// Indicates an invalid sign was requested by the client.
        /// </summary>
        InvalidSign = 0x05,

        /// <summary>
        /// Indicates an invalid dimming mode number was requested.
        /// </summary>
        InvalidDimmingMode = 0x06,

        /// <summary>
        /// Indicates an invalid display mode number was requested.
        /// </summary>
        InvalidDisplayMode = 0x07,

        /// <summary>
        /// Thrown in a read frame command, if number is negative.
        /// </summary>
        InvalidNegativeNumber = 0x08,

        /// <summary>
        /// Update the controller on the status and configuration of the PC but do NOT transition to Auto Mode (no stop notification)
        /// </summary>
        InvalidUpdateMode = 0x09,

        /// <summary>
        /// Indicates the number of frames requested exceeds the number of frames in the sequence.
        /// </summary>
        FrameNumberExceedsFramesInSequence = 0x0A,

        /// <summary>
        /// Indicates the number of frames requested exceeds the maximum number of frames on the display.
        /// </summary>
        FrameNumberExceedsMaxFrames = 0x0B,

        /// <summary>
        /// Indicates an invalid buffer destination was requested.
        /// </summary>
        InvalidBufferDestination = 0x0C,

        /// <summary>
        /// Indicates an invalid buffer offset was requested.
        /// </summary>
        InvalidBufferOffset = 0x0D,

        /// <summary>
        /// Indicates a valid buffer offset in the display buffer was requested, but the display is not currently running a sequence in selected frame mode.
        /// </summary>
        SequenceNotInSelectedFrameMode = 0x0E,

        /// <summary>
        /// Indicates that a sequence could not be started.
        /// </summary>
        CouldNotStartSequence = 0x0F,

        /// <summary>
        /// Indicates that a schedule could not be started.
        /// </summary>
        CouldNotStartSchedule = 0x10,

        /// <summary>
        /// Indicates that a schedule could not be stopped.
        /// </summary>
        CouldNotStopSchedule = 0x11,

        /// <summary>
        /// Indicates that the display could not capture the source sequence because the source sequence was not an RTD.
        /// </summary>
        CaptureError_SourceFrameNotRtdFrame = 0x12,

        /// <summary>
        /// Indicates that the source frame could not be located in the source sequence.
        /// </summary>
        CaptureError_ErrorLocatingFrame = 0x13,

        /// <summary>
        /// Indicates that the data from the source frame could not be read.
        /// </summary>
        CaptureError_ErrorReadingFrame = 0x14,

        /// <summary>
        /// Indicates that the data to the destination frame could not be written.
        /// </summary>
        CaptureError_ErrorWritingFrame = 0x15,

        /// <summary>
        /// Indicates during an RTD capture that a new frame could not be added to the end of a destination library.
        /// </summary>
        CaptureError_ErrorInsertingFrame = 0x16,

        /// <summary>
        /// Indicates that the source sequence could not be opened during an RTD capture.
        /// </summary>
        CaptureError_ErrorOpeningSourceSequence = 0x17,

        /// <summary>
        /// Indicates that the source sequence could not be closed during an RTD capture.
        /// </summary>
        CaptureError_ErrorClosingSourceSequence = 0x18,

        /// <summary>
        /// Indicates that the destination sequence could not be opened during an RTD capture.
        /// </summary>
        CaptureError_ErrorOpeningDestinationSequence = 0x19,

        /// <summary>
        /// Indicates that the destination sequence could not be closed during an RTD capture.
        /// </summary>
        CaptureError_ErrorClosingDestinationSequence = 0x1A,

        /// <summary>
        /// Indicates that the destination sequence did not exist and could not be created during an RTD capture.
        /// </summary>
        CaptureError_ErrorCreatingDestinationSequence = 0x1B,

        /// <summary>
        /// Indicates an invalid delete sequence character was received.
        /// </summary>
        CaptureError_InvalidDeleteSequenceCharacter = 0x1C,

        /// <summary>
        /// Indicates that the next SOH was received AFTER the timeout period following an STX - indicates
        /// that command and command specific info (no data) was received but not ACK'ed
        /// </summary>
        ServiceStartup = 0x63
    }
}
