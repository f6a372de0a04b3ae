/*
 * Plain data carriers passed with events: ErtdBaseArgs holds the command id, source text and
 * ErtdCmd value that every other class inherits, and each subclass adds the fields of one kind of
 * request or reply. Most sign-related classes inherit through ErtdSignArgs, so a play, queue or
 * dimming request also carries SignNumber. String properties default to empty strings and object
 * properties to new instances, so readers need no null checks unless a caller assigns null. The
 * only logic is in a few ToString overrides and in the list parsing of ErtdListServersArgs and
 * ErtdListFilesArgs, which split raw reply text into lines and tab-separated fields.
 */
using System;

namespace Privifen.CommLib
{
    // base class for other arguments, EventArgs derivative class
    //------------------------------------------------------------------
    public class ErtdBaseArgs : EventArgs
    {
        public int CommandID { get; set; }
        public string Source { get; set; } = string.Empty;
        /// <summary>
        /// Starts as ErtdCmdNull until a sender assigns a command.
        /// </summary>
        public ErtdCmd ErtdCmd { get; set; } = ErtdCmd.ErtdCmdNull;
    } // END ErtdBaseArgs

    // passed on to parsers that we have no idea about
    //-------------------------------------------------
    public class ErtdRawCmdArgs : ErtdBaseArgs
    {
        /// <summary>
        /// Has no default, so Data is null until the sender fills it, unlike the string fields
        /// elsewhere.
        /// </summary>
        public byte[] Data { get; set; }
    } // END

    // ErtdDataArgs
    //------------------------------------------------------------------
    public class ErtdDataArgs : ErtdBaseArgs
    {
        public UpdateMode Mode { get; set; }
        /// <summary>
        /// Defaults to BothBuffers, so a caller that leaves Dest unset sends BothBuffers.
        /// </summary>
        public BufferDestination Dest { get; set; } = BufferDestination.BothBuffers;
        public uint Offset { get; set; }
        public string Data { get; set; } = string.Empty;
    } // END ErtdDataArgs

    public class ErtdSignArgs : ErtdBaseArgs
    {
        public uint SignNumber { get; set; }
    } // END ErtdSignArgs

    public class ErtdBlankArgs : ErtdSignArgs
    {
        public bool PlayDefault { get; set; }
    }

    // ErtdDimmingArgs
    //------------------------------------------------------------------
    public class ErtdDimmingArgs : ErtdSignArgs
    {
        public DimmingMode DimmingMode { get; set; } = DimmingMode.ManualBright;
        /// <summary>
        /// Starts as a new instance so that ToString below can call Options.ToString without a null
        /// check; assigning null here makes ToString throw NullReferenceException.
        /// </summary>
        public DimmingOptions Options { get; set; } = new DimmingOptions();

        //Stringify
        //----------
        public override string ToString()
        {
            var result = new System.Text.StringBuilder();
            // With SignNumber 3 and the default mode this builds "Dimming SignNumber=3
            // Mode=ManualBright", and the next line appends the options in single quotes.
            result.AppendFormat("Dimming SignNumber={0} Mode={1}", SignNumber, DimmingMode);
            result.AppendFormat(" Options='{0}'", Options.ToString());
            return result.ToString();
        }
    } // END ErtdDimmingArgs

    // ErtdFrameArgs
    //------------------------------------------------------------------
    public class ErtdFrameArgs : ErtdSignArgs
    {
        public uint FrameNumber { get; set; }
    } // END ErtdFrameArgs

    public class ErtdWindowArgs : ErtdSignArgs
    {
        public ErtdWindowCmds Command { get; set; } = ErtdWindowCmds.Open;
        public uint WindowNumber { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
    }

    public class ErtdFileSpecArgs : ErtdSignArgs
    {
        /// <summary>
        /// Defaults to drive 'C' when a caller sets only Library and Filename.
        /// </summary>
        public char DriveLetter { get; set; } = 'C';
        public string Library { get; set; } = string.Empty;
        public string Filename { get; set; } = string.Empty;
    } // END ErtdFileSpecArgs

    // ErtdPlayFileArgs
    //------------------------------------------------------------------
    public class ErtdPlayFileArgs : ErtdFileSpecArgs
    {
        public DisplayMode Mode { get; set; }
        public uint Count { get; set; }
    } // END ErtdPlayFileArgs

    // ErtdCaptureRTDArgs
    //------------------------------------------------------------------
    public class ErtdCaptureRTDArgs : ErtdSignArgs
    {
        public bool DeleteExistingDestinationSequence { get; set; }
        /// <summary>
        /// Each spec starts as its own new instance, so source and destination share an object only
        /// if a caller assigns the same one to both.
        /// </summary>
        public ErtdCaptureFileSpec SourceFile { get; set; } = new ErtdCaptureFileSpec();
        public ErtdCaptureFileSpec DestinationFile { get; set; } = new ErtdCaptureFileSpec();
    }

    public class ErtdBlankRtdDataArgs : ErtdBaseArgs
    {
        public UpdateMode Mode { get; set; }
        public BufferDestination Dest { get; set; } = BufferDestination.BothBuffers;
        /// <summary>
        /// Pre-sized to ten elements, none of them filled here; the array length records nothing
        /// about how many entries are in use.
        /// </summary>
        public ErtdBlankData[] BlankData { get; set; } = new ErtdBlankData[10];
    } // END ErtdBlankRtdDataArgs

    // ErtdQueueFileArgs
    //------------------------------------------------------------------
    public class ErtdQueueFileArgs : ErtdPlayFileArgs
    {
        /// <summary>
        /// Nullable, so a caller can leave the run count unset, whereas Count inherited from
        /// ErtdPlayFileArgs is a plain uint and always has a value.
        /// </summary>
        public uint? NumRunTimes { get; set; }
    } // END ErtdQueueFileArgs

    public class ErtdQueueWindowArgs : ErtdWindowArgs
    {
    } // END ErtdQueueWindowArgs

    public class ErtdTimecodeArgs : ErtdBaseArgs
    {
        public FrameRate FrameRate { get; set; }
        public string Timecode { get; set; } = string.Empty;
    } // END Timecode

    public class ErtdRequestServersArgs : ErtdSignArgs
    {
        public ServerMode RequestType { get; set; }
    } // END RequestServers

    // a quick access parsing class for server lists
    public class ErtdListServersArgs : ErtdRequestServersArgs
    {
        public string RawData { get; set; } = string.Empty;
        /// <summary>
        /// Recomputed on every read. RawData "a\nb\n\n" gives two entries, "a" and "b", because
        /// empty pieces are dropped. Empty RawData gives an empty array, and setting RawData to
        /// null makes this getter throw.
        /// </summary>
        public string[] Servers { get { return RawData.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); } }
    } // ErtdListServersArgs

    // file lists
    //------------------------------------------------------------------
    public class ErtdRequestFilesArgs : ErtdSignArgs
    {
        public FileListMode RequestType { get; set; } = FileListMode.Files;
        public string Server { get; set; } = string.Empty;
        public string Library { get; set; } = string.Empty;
        public string Extention { get; set; } = string.Empty;
    }

    public class ErtdListFilesArgs : ErtdRequestFilesArgs
    {
        public string RawData { get; set; } = string.Empty;
        /// <summary>
        /// Unlike Servers, only trailing newlines are trimmed and inner empty lines survive:
        /// "a\n\nb\n" gives "a", "" and "b". Empty RawData gives one empty string, not an empty
        /// array.
        /// </summary>
        public string[] Files { get { return RawData.TrimEnd('\n').Split('\n'); } }

        /// <summary>
        /// Turns one tab-separated line into the richest ErtdListName subtype that its field count
        /// allows. Four or more fields give name, date-time, size and frames, and any extra fields
        /// are ignored. Three fields give name, date-time and size, and one or two give the name
        /// only. The date is parsed with invariant culture. Any exception while building the object
        /// leaves result null, so a bad date returns null rather than a partly filled item.
        /// </summary>
        public static ErtdListName ParseItem(string data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            ErtdListName result = null;
            try
            {
                string[] parts = data.Split('\t');
                if (parts.Length >= 4)
                {
                    result = new ErtdListNameDateTimeSizeFrames()
                    {
                        Name = parts[0],
                        DateTime = DateTime.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture),
                        Size = SafeConvert.ToInt64(parts[2]),
                        Frames = SafeConvert.ToUInt32(parts[3])
                    };
                }
                else if (parts.Length == 3)
                {
                    result = new ErtdListNameDateTimeSize()
                    {
                        Name = parts[0],
                        DateTime = DateTime.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture),
                        Size = SafeConvert.ToInt64(parts[2]),
                    };
                }
                else
                {
                    // Split always returns at least one element, so parts[0] exists even for an
                    // empty line, which gives an item with an empty Name; a second field, if
                    // present, is discarded.
                    result = new ErtdListName() { Name = parts[0] };
                }
            }
            catch {}

            return result;
        }
    } // END ErtdListFilesArgs

    public class ErtdListQueueArgs : ErtdSignArgs
    {
        public string RawData { get; set; } = string.Empty;
    } // END ErtdListQueueArgs

    public class ErtdSyncRequestArgs : ErtdBaseArgs
    {
        public uint SyncGroup { get; set; }
        public uint SyncFrame { get; set; }
    } // END ErtdSyncRequestArgs

    //------------------------------------------------------------------
    public class ERTDIntRequestStatsArgs : ErtdBaseArgs
    {
        public string InterfaceName { get; set; } = string.Empty;
        public string FormatName { get; set; } = string.Empty;
        public RequestPlayFile RequestPlayFile { get; set; } = new RequestPlayFile();
        public uint RTDOffset { get; set; }
        public bool AppendFormat { get; set; } = false;
        public string Data { get; set; } = string.Empty;
    } // END

    //------------------------------------------------------------------
    public class ERTDIntRequestConfigArgs : ErtdBaseArgs
    {
        public string InterfaceName { get; set; } = string.Empty;
    }

    public class ERTDIntConfigDataArgs : ErtdBaseArgs
    {
        public string InterfaceName { get; set; } = string.Empty;
        public string Data { get; set; } = string.Empty;
    }

    //------------------------------------------------------------------
    public class ERTDIntListDataRecord
    {
        public string Number { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Position { get; set; } = string.Empty;

        public override string ToString()
        {
            // Joins the fields with tabs in the order Number, Name, Position, so Number "7", Name
            // "A" and Position "B" give "7\tA\tB".
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\t{1}\t{2}", Number, Name, Position);
        }
    }

    //------------------------------------------------------------------
    public class ERTDIntListDataArgs : ErtdBaseArgs
    {
        public string InterfaceName { get; set; } = string.Empty;
        public string TeamName { get; set; } = string.Empty;
        public string Data { get; set; } = string.Empty;
        /// <summary>
        /// Has no default, so DataItems stays null unless it is filled, even when Data holds text.
        /// </summary>
        public ERTDIntListDataRecord[] DataItems { get; set; }
    }

    //------------------------------------------------------------------
    public class ErtdErrorArgs : ErtdBaseArgs
    {
        /// <summary>
        /// Defaults to ErrorCode.None, so a newly built ErtdErrorArgs reports no error until it is
        /// set.
        /// </summary>
        public ErrorCode ErrorCode { get; set; } = ErrorCode.None;
    }
} // END namespace Privifen.CommLib
