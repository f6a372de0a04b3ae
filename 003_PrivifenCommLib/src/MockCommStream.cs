using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Privifen.CommLib
{
    /// <summary>
    /// <para>A mock class used to test or simulate a commstream interface</para>
    /// </summary>
    [Serializable]
    public class MockCommStream : CommStreamBase, ISerializable
    {
        /// <summary>
        /// Open state is kept only in memory and is not serialized, so a deserialized mock starts
        /// closed.
        /// </summary>
        private bool isOpen;
        
        /// <summary>
        /// <para>The port number of this mock instance.  This way we can have a unique port number for error notifications,
        /// otherwise every mock port was generated as localhost:0 and all errors came up as being from the same port.
        /// </para>
        /// </summary>
        public static int PortCounter { get; set; } = 1024;

        #region Serialized Properties

        /// <summary>
        /// <para>If true, when data is sent to this comm stream, it will send an identical data to back as if it
        /// were a received event.  This is useful for testing deivces on their own, but for most integration tests, it is best to leave it as false.</para>
        /// </summary>
        public bool EchoMode { get; set; }

        /// <summary>
        /// <para>Contains the last bytes of data that were sent to the Mock Comm Stream</para>
        /// </summary>
        public byte[] LastTxData { get; set; }

        /// <summary>
        /// <para>Exposes the port number variable for the mock that is assigned on creation</para>
        /// </summary>
        public int SimulatedPortNumber { get; set; } = PortCounter++;
        #endregion

        /// <summary>
        /// An easier to read version of the parameters that are used to open this comm stream.
        /// </summary>
        public override string ConnectionInfo => string.Format(CultureInfo.CurrentCulture, ConnectionInfoFormat, SourceName);

        /// <summary>
        /// <para>Opens the mock communications</para>
        /// </summary>
        public override bool Open()
        {
            // The flag is set before base.Open so a caller that checks IsOpen from inside
            // base.Open already sees the mock as open.
            isOpen = true;
            return base.Open();
        }

        /// <summary>
        /// <para>Closes the mock communications</para>
        /// </summary>
        public override bool Close()
        {
            // Cleared before base.Close so IsOpen is already false during any close notification.
            isOpen = false;
            return base.Close();
        }

        /// <summary>
        /// <para>If the mock comm stream is open, it will raise an event asynchronously to gather the bytes that
        /// were sent to it as well as setting the LastTxData to the data.
        /// If the mock comm stream is closed, it will not perform any logic.</para>
        /// </summary>
        /// <returns>True if the mock comm stream is open, otherwise false if it is closed.</returns>
        public override bool SendData(byte[] data)
        {
            if (IsOpen() == false)
            {
                return false;
            }

            // The array is stored by reference, so a caller that changes it after sending also
            // changes LastTxData.
            LastTxData = data;
            base.SendData(data);

            if (EchoMode)
            {
                // The echo runs only after the base send, so listeners see the transmit before the
                // simulated receive.
                EmulateRxData(data);
            }

            return true;
        }

        /// <summary>
        /// <para>Simulates receiving the data, which callers can gather by registering for the
        /// CommStreamRxDataEvent.</para>
        /// </summary>
        /// <param name="data">The data to simulate being received.</param>
        public void EmulateRxData(byte[] data)
        {
            // The source includes SimulatedPortNumber so received data from different mocks can be
            // told apart. A null array throws at data.Length.
            AddRxData(data, 0, data.Length, SourceName + ":" + SimulatedPortNumber);            
        }

        public override bool IsOpen()
        {
            return isOpen;
        }

        /// <summary>
        /// Performs an equals comparison against an object
        /// </summary>
        public override bool Equals(object obj) => obj is MockCommStream instance && EchoMode == instance.EchoMode && base.Equals(obj);

        /// <summary>
        /// Calculates a hash code
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = -901759843;
                // Combines the same fields that Equals compares so equal mocks hash alike.
                hashCode = hashCode * -1521134295 + base.GetHashCode();
                hashCode = hashCode * -1521134295 + EchoMode.GetHashCode();
                return hashCode;
            }
        }

        public MockCommStream()
        {
        }

        /// <summary>
        /// Restores what GetObjectData wrote
        /// </summary>
        protected MockCommStream(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            EchoMode = info.GetBoolean("EchoMode");
        }

        /// <summary>
        /// Adds Serialization information
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            // Only EchoMode is added beyond the base. LastTxData and SimulatedPortNumber are not
            // written here.
            info.AddValue("EchoMode", EchoMode);
        }
    }
}
