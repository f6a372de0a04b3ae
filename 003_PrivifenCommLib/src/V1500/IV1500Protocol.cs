using System;
using System.Collections.Generic;

namespace Privifen.CommLib.V1500
{
	// V1500 Level1 commands
	public enum V1500L1Command : byte
	{
		/// <summary>
		/// The values skip 0x06 and 0x07, so these commands cannot be used as a dense index from 0
		/// to 0x0A.
		/// </summary>
		Poll = 0x0,
		Ack = 0x1,
		Nak = 0x02,
		Identify = 0x03,
		Unsupported = 0x04,
		NoAck = 0x05,
		BroadcastEnable = 0x08,
		BroadcastDisable = 0x09,
		BroadcastStatus = 0x0A
	}
	// V1500 Level2 commands
	public enum V1500L2Command : byte
	{
		/// <summary>
		/// Each value is the level-2 command number itself, so members must keep their explicit
		/// values and must not be renumbered.
		/// </summary>
		V15CMD_UNSUPPORTED = 0,//Command is not supported by the LFDS
		V15CMD_SET_CONFIG = 1,//Controller request to set LFDS configuration parameters
		V15CMD_GET_STATUS = 2,//Controller request for LFDS status
		V15CMD_SEND_FILE_BLK = 3,//Controller request to send file block
		V15CMD_RECV_FILE_BLK = 4,//Controller request for file block
		V15CMD_SEND_MSG = 5,//Controller request to send message to LFDS
		V15CMD_RUN_MSG = 6,//Controller to run message
		V15CMD_STOP_MSG = 7,//Controller to stop message
		V15CMD_RETRIEVE_MSG = 8,//Controller request for message
		V15CMD_RETRIEVE_MSG_LIST = 9,//Controller to get list of messages
		V15CMD_REMOVE_MSG = 10,//Controller to remove message(s)
		V15CMD_SEND_SCHED = 11,//Controller to send schedule to LFDS
		V15CMD_RUN_SCHED = 12,//Controller to run a schedule
		V15CMD_STOP_SCHED = 13,//Controller to stop a schedule
		V15CMD_SET_DIMMING = 14,//Controller set dim control
		V15CMD_BLANK_SIGN = 15,//Controller blank sign
		V15CMD_SET_TIME = 16,//Controller to set time and date
		V15CMD_TEST_PATTERN = 17,//Controller to send test pattern
		V15CMD_RESET_SIGN = 18,//Controller to reset the sign
		V15CMD_DOWNLOAD_CODE = 19,//Controller to download code
		V15CMD_DOWNLOAD_FONT = 20,//Controller to download font
		V15CMD_SET_COUNTER = 21,//Controller to set the counter value
		/// <summary>
		/// SEND_RTD is 22; a received byte above 32 matches no member, and a cast from it still
		/// gives an enum value that is not defined.
		/// </summary>
		V15CMD_SEND_RTD = 22,//Controller to send an RTD message
		V15CMD_SET_DEFAULT_MSG = 23,//Controller to set default message
		V15CMD_SET_SERIAL_NO = 24,//Controller to set the serial number
		V15CMD_ERASE_FIRMWARE = 25,//Controller to erase firmware
		V15CMD_SEND_GRAPHIC = 26,//Controller to send a graphic
		V15CMD_RETRIEVE_GRP_LIST = 27,//Controller to retrieve list of graphics in unit
		V15CMD_ADD_TO_SCHED = 28,//Controller to add message(s) or data to schedule
		V15CMD_CHANGE_PASSWORD = 29,//Controller to change password
		V15CMD_REMOVE_GRAPHIC = 30,//Controller to remove graphic(s)
		V15CMD_SET_SOFTWARE_ADDR = 31,//Controller to set software addressing
		V15CMD_SET_TEMP_OFFSET = 32//Controller to set temperature in degrees C to subtrack from from actual temp
	}

	// Public interface to the V15 protocol
	public interface IV1500Protocol
	{
		// Send Tag Control Code;
		byte TagCmd { get; }

		// Control packet destination address
		byte Address { get; set; }

		// Whether sign will respond to a sign events or broadcast status requests
		bool BroadcastEnabled { get; set; }

		// Get the current list of broadcast addresses to which this unit is listening
		List<byte> BroadcastAddresses { get; }
		
		// Dimming level
		int DimmingLevel { get; set; }

		// Event raised whenever a valid v15 packet is recognized
		event EventHandler<V1500CommandEventArgs> V1500RawDataEvent;
		/// <summary>
		/// These events each handle one specific kind of received command, while V1500RawDataEvent
		/// is for any valid packet.
		/// </summary>
		event EventHandler<V1500CommandEventArgs> V1500PollEvent;
		event EventHandler<V1500CommandEventArgs> V1500AckEvent;
		event EventHandler<V1500CommandEventArgs> V1500NakEvent;
		event EventHandler<V1500RunEventArgs> RunCommandEvent;
		event EventHandler<V1500StopEventArgs> StopCommandEvent;
		event EventHandler<V1500DimmingEventArgs> DimmingCommandEvent;
		event EventHandler<V1500BlankEventArgs> BlankCommandEvent;
		event EventHandler<V1500BroadcastStatusEventArgs> BroadcastStatusCommandEvent;

		// Control codes, payloads, and level-1 transmissions
		bool SendData(byte Address, byte tagCmd, byte[] data);
		/// <summary>
		/// This overload differs from the one above only in the type of its second argument; a
		/// plain byte argument binds to the tagCmd overload, so a V1500L1Command value must stay
		/// typed as the enum to reach this one.
		/// </summary>
		bool SendData(byte Address, V1500L1Command cmd, byte[] data);

		// Send L2 Commands
		bool SendRunMsg(byte address, string msg, byte numRunTimes = 0, byte priority = 0);
		/// <summary>
		/// The byte parameters limit values to 0 to 255.
		/// </summary>
		bool SendStopMsg(byte address, string msg);
		/// <summary>
		/// The default dimming level 0x3F is 63, with every one of its low six bits set.
		/// </summary>
		bool SendDimming(byte address, byte option = 1, byte dimmingLevel = 0x3F);
		bool SendBlank(byte address, byte option = 0);
		bool SendEnableBroadcast(byte address, byte broadcastAddress = 0);
		bool SendDisableBroadcast(byte address, byte broadcastAddress = 0);
		bool SendRequestBroadcastStatus(byte address);
	}
}
