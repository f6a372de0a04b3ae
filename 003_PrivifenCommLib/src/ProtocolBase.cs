using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
  /// <summary>
  /// Provides basic functionality for all protocols, like buffering data for
  /// a source name, and for some the handling of duplicate messages.  This is
  /// serializable.
  /// </summary>
  [Serializable]
  // Have to be careful about circular dependancies due to this vital but recursive attribute
  [XmlInclude(typeof(CommStreamBase))]
  [XmlInclude(typeof(MockCommStream))]
  // Actual protocols
  [XmlInclude(typeof(SerialCommStream))]
  [XmlInclude(typeof(UdpCommStream))]
  [XmlInclude(typeof(TcpHostCommStream))]
  [XmlInclude(typeof(TcpClientCommStream))]
  [XmlInclude(typeof(MulticastHostCommStream))]
  [XmlInclude(typeof(MulticastClientCommStream))]
  [XmlInclude(typeof(ErtdProtocol))]
  [XmlInclude(typeof(SrtdProtocol))]
  [XmlInclude(typeof(RossTalkProtocol))]
  [XmlInclude(typeof(PBusProtocol))]
  [XmlInclude(typeof(Kstats.KstatsProtocol))]
  [XmlInclude(typeof(MDP.MdpProtocol))]
  [XmlInclude(typeof(ClosedCaptioning.ClosedCaptioningProtocol))]
  [XmlInclude(typeof(TvFeed.TvFeedProtocol))]
  public abstract class ProtocolBase : ISerializable, IEquatable<ProtocolBase>, IProtocolBase
  {

    #region Members

    /// <summary>
    /// Backs CommStream
    /// </summary>
    CommStreamBase commStream;

    /// <summary>
    /// Event handler called when ever data arrives on the backing comm stream
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">CommDataEventArgs containing stream data</param>
    protected abstract void CommStream_RxDataEvent(object sender, CommDataEventArgs e);

    /// <summary>
    /// Gets and sets the comm stream object used to send
    /// and receive all data from this protocol class
    /// </summary>
    public CommStreamBase CommStream
    {

      get
      {
        return commStream;
      }

      set
      {
        // Unhook from last commStream
        if (commStream != null)
        {
          // Unhooking before the field is replaced keeps a swapped-out stream from calling into
          // this protocol, and keeps a reassigned stream from holding two subscriptions that would
          // deliver each packet twice.
          commStream.RxDataEvent -= CommStream_RxDataEvent;
        }

        // Null is accepted. It leaves the protocol with no stream, and AssertCommStreamOpen then
        // throws ArgumentNullException.
        commStream = value;

        // Setup for new comm stream
        if (commStream != null)
        {
          // Source is set from the new stream's name before the handler is attached, so the first
          // received packet already buffers under the right key.
          Source = commStream.SourceName;
          commStream.RxDataEvent += CommStream_RxDataEvent;
        }
      }
    }

    /// <summary>
    /// The maximum data size a protocol can accumulate per SourceRxData byte list.
    /// </summary>
    public int MaxDataSize
    {
      get
      {
        return maxDataSize;
      }
      set
      {
        // No bounds check is made here. The value only sets the initial capacity of buffers
        // created after this point, so existing buffers keep their size, and a negative value
        // makes the List constructor throw when the next new source appears.
        maxDataSize = value;
      }
    }

    /// <summary>
    /// The maximum data size a protocol can accumulate per SourceRxData byte list.
    /// </summary>
    protected int maxDataSize = 16384;

    /// <summary>
    /// The source of the command the last time GetSourceRxData was called.  Remaining
    /// commands from this name may not include this source name.  If the command module
    /// parses parameters by searching for the source it could interpret a parameter as
    /// a source.  Keeping track of this source allows a command module to simply tell the
    /// device the proper source because the specific device only sent commands
    /// from the source it doesn't need to search.
    /// </summary>
    [XmlIgnore]
    protected string Source
    {
      get
      {
        return source;
      }

      set
      {
        // A null value is ignored and the previous source is kept, so Source is never null.
        if ( value != null )
        {
          // The stored value is upper-cased with the invariant culture. Dictionary lookups ignore
          // case anyway, but derived code that compares Source directly sees the upper-case form.
          source = value.ToUpper( CultureInfo.InvariantCulture );
        }
      }
    }

    /// <summary>
    /// Backing store for Source
    /// </summary>
    [NonSerialized]
    private string source = string.Empty;

    /// <summary>
    /// The received bytes for this protocol, but paritioned by source
    /// </summary>
    [NonSerialized]
    readonly Dictionary<string, BufferItem> _dataDictionary = new Dictionary<string, BufferItem>(1, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The received bytes for this protocol for the current source
    /// </summary>
    [XmlIgnore]
    protected List<byte> SourceRxData
    {
      get
      {
        // Each get goes through GetSourceRxData. For a source not seen before, or one that has
        // been cleaned up, this creates a fresh empty buffer and may also run cleanup.
        return GetSourceRxData( Source );
      }
    }

    /// <summary>
    /// Remove data buffers older than this timespan
    /// </summary>
    [XmlIgnore]
    public TimeSpan CleanupTimespan
    {
      // For example, an XML value of 2500 gives a 2.5 second timespan.
      get { return TimeSpan.FromMilliseconds( cleanupMS ); }
      // TotalMilliseconds is a double, so fractional milliseconds are kept. This is the same field
      // that XmlCleanup exposes to XML.
      set { cleanupMS = value.TotalMilliseconds; }
    }

    /// <summary>
    /// Remove data buffers older than this timespan
    /// </summary>
    protected double cleanupMS = TimeSpan.FromSeconds( 10 ).TotalMilliseconds;

    /// <summary>
    /// For serialization
    /// </summary>
    [XmlElement( "CleanupTimespan" )]
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Browsable( false )]
    public double XmlCleanup
    {
      // XmlSerializer cannot write a TimeSpan as a usable element, so the value is stored as a
      // double number of milliseconds under the element name CleanupTimespan.
      get { return cleanupMS; }
      set { cleanupMS = value; }
    }

    #endregion Members

    #region Construction

    /// <summary>
    /// Initializes a new <see cref="ProtocolBase" /> class.
    /// </summary>
    protected ProtocolBase()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ProtocolBase" /> class.
    /// </summary>
    /// <param name="stream">CommStreamBase for class</param>
    protected ProtocolBase( CommStreamBase stream )
    {
      // The property setter is used instead of the field, so Source is set and the receive handler
      // is attached in one place.
      CommStream = stream; // Use the stream property for setting the source name AND hooking events
    }

    #endregion Construction

    #region Functions

    /// <summary>
    /// Gets the byte Rx data for the specified source key
    /// </summary>
    /// <param name="sourceKey">Key of the item in the dictionary</param>
    /// <returns>A list of bytes for the source</returns>
    protected List<byte> GetSourceRxData( string sourceKey )
    {
      List<byte> list;
      // Every access to the dictionary locks on the dictionary itself, so receive callbacks on
      // different threads cannot add or remove entries at the same time.
      lock ( _dataDictionary )
      {
        if ( !_dataDictionary.ContainsKey( sourceKey ) )
        {
          // Capacity is only a starting size taken from MaxDataSize. For example, the default of
          // 16384 preallocates that many bytes per source, and nothing here stops the list from
          // growing past it.
          BufferItem bufferItem = new( new( MaxDataSize ) );
          _dataDictionary.Add( sourceKey, bufferItem );
          // Cleanup runs only when a new source is added. Reusing an existing source never evicts
          // anything, and the new item cannot be evicted in the same pass because its LastUsedTime
          // was just set to now.
          CleanupDataDictionary();
          list = bufferItem.Data;
        }
        else
        {
          BufferItem bufferItem = _dataDictionary[sourceKey];
          // Each use renews LastUsedTime, so only a buffer left unused for CleanupTimespan is
          // dropped when a new source arrives.
          bufferItem.LastUsedTime = DateTime.Now;
          list = bufferItem.Data;
        }
      }
      // The returned list is the live buffer, not a copy. Callers modify it outside the lock.
      return list;
    }

    /// <summary>
    /// Removes old buffers
    /// </summary>
    private void CleanupDataDictionary()
    {
      // For example, with the default 10 seconds, a buffer whose LastUsedTime is earlier than now
      // minus 10 seconds is removed.
      DateTime lastValidTime = DateTime.Now - CleanupTimespan;
      // Keys are collected first and removed in a second loop, because removing entries from a
      // Dictionary while enumerating it throws.
      List<string> bufferItemsToDelete = [];
      lock ( _dataDictionary )
      {
        foreach ( KeyValuePair<string, BufferItem> kvp in _dataDictionary )
        {
          if ( kvp.Value.LastUsedTime < lastValidTime )
          {
            bufferItemsToDelete.Add( kvp.Key );
          }
        }

        foreach ( string keyToDelete in bufferItemsToDelete )
        {
          // The call goes through the virtual method so overrides can clear their own per-source
          // state. This happens while the dictionary lock is held, so overrides must not block on
          // another thread that is waiting for the same lock.
          RemoveSourcePacketBuffer( keyToDelete );
        }
      }
    }

    /// <summary>
    /// Derived classes overload this to remove extra state information
    /// associated with a name
    /// </summary>
    /// <param name="sourceName">Name of buffered item</param>
    protected virtual void RemoveSourcePacketBuffer( string sourceName )
    {
      // Removing a key that is not present just returns false, so a second removal does nothing.
      _ = _dataDictionary.Remove( sourceName );
    }

    /// <summary>
    /// Throws if the commstream is null or isn't open to send/recieve data.
    /// </summary>
    protected void AssertCommStreamOpen()
    {
      if ( CommStream == null )
      {
        // The single string argument becomes the exception's parameter name, not its message.
        throw new ArgumentNullException( "CommStream is null!" );
      }
      if ( !CommStream.IsOpen() )
      {
        throw new InvalidOperationException( "CommStream is not open!" );
      }
    }
    #endregion Functions

    #region Equals

    #region Object Override

    /// <summary>
    /// Determines whether two object instances are equal.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>
    /// Whether two object instances are equal.
    /// </returns>
    public override bool Equals( object? obj )
    {
      if ( obj is not ProtocolBase other )
      {
        return false;
      }

      if ( !MaxDataSize.Equals( other.MaxDataSize ) )
      {
        return false;
      }

      // The static object.Equals is used here, so two null streams compare as equal.
      if ( !Equals( CommStream, other.CommStream ) )
      {
        return false;
      }

      // Don't compare below members:
      // _dataDictionary

      if ( !cleanupMS.Equals( other.cleanupMS ) )
      {
        return false;
      }

      // Only the fields that are serialized are compared here. Buffered data and Source do not
      // affect equality.
      return true;
    }

    #endregion Object Override

    #region IEquatable Members

    /// <summary>
    /// Determines whether the specified
    /// <see cref="ProtocolBase" />
    /// is equal to this instance.
    /// </summary>
    /// <param name="other">The <see cref="ProtocolBase" /> to compare with this instance.</param>
    /// <returns>
    /// <c>true</c> if the specified
    /// <see cref="ProtocolBase" />
    /// is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals( ProtocolBase? other )
    {
      // This uses the same three fields as Equals(object), so both overloads agree and stay
      // consistent with GetHashCode.
      if ( other is not null &&
        EqualityComparer<CommStreamBase>.Default.Equals( CommStream, other.CommStream ) &&
        MaxDataSize == other.MaxDataSize &&
        cleanupMS == other.cleanupMS )
      {
        return true;
      }
      return false;
    }
    #endregion IEquatable Members

    #region Miscellaneous

    /// <summary>
    /// Returns a hashcode for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
    /// </returns>
    public override int GetHashCode()
    {
      // Arithmetic here is unchecked, so overflow wraps instead of throwing. A null CommStream
      // contributes 0 through EqualityComparer.Default.
      int hashCode = 1925457427;
      hashCode = (hashCode * -1521134295) + EqualityComparer<CommStreamBase>.Default.GetHashCode( CommStream );
      hashCode = (hashCode * -1521134295) + MaxDataSize.GetHashCode();
      // The hash includes the settable MaxDataSize and cleanupMS, so changing either of them while
      // the instance is a key in a hashed collection leaves it unreachable.
      hashCode = (hashCode * -1521134295) + cleanupMS.GetHashCode();
      return hashCode;
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>
    /// The result of the operator.
    /// </returns>
    public static bool operator ==( ProtocolBase? left, ProtocolBase? right )
    {
      // The default comparer handles nulls: two nulls are equal, and a single null is not equal to
      // anything. Otherwise it calls Equals(ProtocolBase).
      return EqualityComparer<ProtocolBase>.Default.Equals( left, right );
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    /// <returns>
    /// The result of the operator.
    /// </returns>
    public static bool operator !=( ProtocolBase? left, ProtocolBase? right )
    {
      return !(left == right);
    }

    #endregion Miscellaneous

    #endregion Equals

    #region Serialization

    /// <summary>
    /// Special constructor needed for binary serialization
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Serializing context</param>
    protected ProtocolBase( SerializationInfo info, StreamingContext context )
    {
      if ( info == null )
      {
        throw new ArgumentNullException( nameof( info ) );
      }

      // Ensure our maxdata size gets initialized before bebig used, like with CommStream
      MaxDataSize = (int)info.GetValue( "MaxDataSize", typeof( int ) );
      // CommStream is assigned after MaxDataSize, and through the property, so the handler is
      // attached at this point.
      CommStream = (CommStreamBase)info.GetValue( "CommStream", typeof( CommStreamBase ) );
      cleanupMS = (double)info.GetValue( "CleanupTimespan", typeof( double ) );

      // These items built from above three items
      Source = CommStream?.SourceName;

    }

    /// <summary>
    /// Related to ComStreamBase.GetObjectData
    /// </summary>
    /// <param name="info">The
    /// <see cref="SerializationInfo">SerializationInfo</see>
    /// to populate with data</param>
    /// <param name="context">The reason and context for serialization</param>
    protected virtual void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      if ( info == null )
      {
        throw new ArgumentNullException( nameof( info ) );
      }

      // We only add serialized items
      info.AddValue( "MaxDataSize", MaxDataSize );
      // Only these three values go into the serialized data. Buffers and Source are rebuilt or
      // restarted after deserialization.
      info.AddValue( "CommStream", CommStream );
      // This key must match the one the serialization constructor reads back.
      info.AddValue( "CleanupTimespan", cleanupMS );
    }

    /// <summary>
    /// Populates a
    /// <see cref="SerializationInfo">SerializationInfo</see>
    /// with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info">The
    /// <see cref="SerializationInfo">SerializationInfo</see>
    /// to populate with data</param>
    /// <param name="context">The reason and context for serialization</param>
    void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
    {
      if ( info == null )
      {
        throw new ArgumentNullException( nameof( info ) );
      }

      // The explicit interface implementation forwards to the protected virtual method, so derived
      // classes can add their own values by overriding it and calling the base.
      GetObjectData( info, context );
    }

    #endregion Serialization
  }

  /// <summary>
  /// Holds the received bytes for one source and when the buffer was last used
  /// </summary>
  internal class BufferItem
  {
    /// <summary>
    /// Gets or sets the received bytes
    /// </summary>
    public List<byte> Data { get; set; }

    /// <summary>
    /// Gets or sets the time this buffer was last used
    /// </summary>
    public DateTime LastUsedTime { get; set; }

    /// <summary>
    /// Initializes a new <see cref="BufferItem" /> class.
    /// </summary>
    /// <param name="data">The byte list to hold</param>
    public BufferItem( List<byte> data )
    {
      Data = data;
      // The timestamp uses local time, which is the same clock the cleanup cutoff uses. A shift of
      // the local clock, such as a daylight-saving change, moves the point at which buffers
      // expire.
      LastUsedTime = DateTime.Now;
    }
  }
}
