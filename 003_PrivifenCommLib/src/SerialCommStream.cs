/*
 * Adapts a System.IO.Ports serial port to the CommStreamBase contract. The five line settings are
 * plain fields that Open turns into a fresh SerialPort, whose DataReceived handler forwards
 * incoming bytes to QueueReceiveData tagged with the port name. Close unhooks and closes that port
 * and always raises a closed state change. Because Open calls Close first, a reopen reports closed
 * before open. Equality and hashing cover all line settings, EndpointEquals matches on the port
 * name alone, and the settings but not the live port travel through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    [Serializable]
    public class SerialCommStream : CommStreamBase, ISerialCommStream
    {
        /// <summary>
        /// The live port exists only between Open and Close or Dispose; null means closed.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        SerialPort _serialport;
        string _port;
        int _baud;
        Parity _parity;
        int _databits;
        StopBits _stopbits;

        public string Port { get { return _port; } set { _port = value; } }
        public int Baud { get { return _baud; } set { _baud = value; } }
        public Parity Parity { get { return _parity; } set { _parity = value; } }
        public int Databits { get { return _databits; } set { _databits = value; } }
        public StopBits Stopbits { get { return _stopbits; } set { _stopbits = value; } }

        /// <summary>
        /// Placeholder order is port, baud, data bits, parity, stop bits, for example
        /// "COM1,9600,8,None,One".
        /// </summary>
        static string getDefaultConnectionInfoFormat() => "{0},{1},{2},{3},{4}";
        public override string ConnectionInfo
        {
            get
            {
                // An empty format yields an empty string instead of calling string.Format.
                if (string.IsNullOrEmpty(ConnectionInfoFormat))
                {
                    return string.Empty;
                }

                return string.Format(CultureInfo.CurrentCulture, ConnectionInfoFormat, _port, _baud, _databits, _parity, _stopbits);
            }
        }

        /// <summary>
        /// Defaults to COM1 at 9600 baud with no parity, 8 data bits and one stop bit.
        /// </summary>
        protected SerialCommStream() : this("COM1", 9600, Parity.None, 8, StopBits.One)
        {
        }

        public SerialCommStream(string port, int baud= 9600, Parity parity= Parity.None, int dataBits= 8, StopBits stopBits= StopBits.One)
        {
            _port = port;
            _baud = baud;
            _parity = parity;
            _databits = dataBits;
            _stopbits = stopBits;
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        public override bool Open()
        {
            try
            {
                Close();
                // Base open runs before the port is created, so a failure in either lands in the
                // catch, which logs it and closes.
                base.Open();

                _serialport = new SerialPort(_port, _baud, _parity, _databits, _stopbits);
                _serialport.Open();
                // ReadTimeout is in milliseconds and grows with speed: 9600 baud gives 9600/1000+1
                // = 10 ms, and 115200 gives 116 ms.
                _serialport.ReadTimeout = (_baud / 1000) + 1;
                _serialport.RtsEnable = true;
                _serialport.DtrEnable = true;
                // The handler is attached only after the port is open and configured.
                _serialport.DataReceived += _serialport_DataReceived;

                OnStateChange(true, SourceName);
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            Close();
            return false;
        }

        public override bool Close()
        {
            try
            {
                base.Close();

                // The handler is removed before the port closes, so the old port delivers no more
                // DataReceived callbacks to this instance.
                if (_serialport != null && _serialport.IsOpen == true)
                {
                    _serialport.DataReceived -= _serialport_DataReceived;
                    _serialport.Close();
                }

                // Cleared even when the port was already closed, so IsOpen reports false
                // afterwards.
                _serialport = null;

                return true;
            }
            finally
            {
                // Raised on every Close, including the one Open performs before it creates the
                // port.
                OnStateChange(false, SourceName);
            }
        }

        public override bool IsOpen()
        {
            if (_serialport == null)
            {
                return false;
            }

            return _serialport.IsOpen;
        }

        public override bool SendData(byte[] ertdBuffer)
        {
            // The null check sits outside the try block, so the caller gets the exception rather
            // than a false result.
            if (ertdBuffer == null)
            {
                throw new ArgumentNullException("ertdBuffer");
            }

            try
            {
                // With no open port nothing is written, yet base.SendData still runs and its
                // result is returned.
                if (_serialport != null && _serialport.IsOpen == true)
                {
                    _serialport.Write(ertdBuffer, 0, ertdBuffer.Length);
                }

                return base.SendData(ertdBuffer);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }

            return false;
        }

        void _serialport_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the thread SerialPort uses to raise its events, not on the caller's thread.
            SerialPort serialPort = (SerialPort)sender;

            try
            {
                int bytesToRead = serialPort.BytesToRead;
                if (bytesToRead > 0)
                {
                    byte[] tempBytes = new byte[bytesToRead];
                    // Read may return fewer bytes than requested, so only bytesRead bytes are
                    // queued, with the port name as the source.
                    int bytesRead = serialPort.Read(tempBytes, 0, bytesToRead);
                    QueueReceiveData(tempBytes, 0, bytesRead, serialPort.PortName);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Endpoint identity is the port name alone; two streams on the same port with different
        /// baud rates still match.
        /// </summary>
        public override bool EndpointEquals(CommStreamBase ertd)
        {
            SerialCommStream tcp = ertd as SerialCommStream;
            if (tcp == null) return false;

            if (!this._port.Equals(tcp._port)) return false;

            return true;
        }

        /// <summary>
        /// Affects only the currently open port; the next Open resets it to the baud-based value.
        /// </summary>
        public void SetReadTimeout(int timeout)
        {
            if (_serialport != null)
            {
                _serialport.ReadTimeout = timeout;
            }
        }

        public override bool Equals(object obj)
        {
            SerialCommStream c = obj as SerialCommStream;
            // All five line settings and base equality must match.
            return c != null &&
                   this._port == c._port &&
                   this._baud == c._baud &&
                   this._parity == c._parity &&
                   this._databits == c._databits &&
                   this._stopbits == c._stopbits &&
                   base.Equals(obj);
        }

        public override int GetHashCode()
        {
            var hashCode = -1317756960;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_port);
            hashCode = hashCode * -1521134295 + _baud.GetHashCode();
            hashCode = hashCode * -1521134295 + _parity.GetHashCode();
            hashCode = hashCode * -1521134295 + _databits.GetHashCode();
            hashCode = hashCode * -1521134295 + _stopbits.GetHashCode();
            return hashCode;
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected SerialCommStream(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info");

            Port = (string)info.GetValue("Port", typeof(string));
            Baud = (int)info.GetValue("Baud", typeof(int));
            Parity = (Parity)info.GetValue("Parity", typeof(Parity));
            Databits = (int)info.GetValue("Databits", typeof(int));
            Stopbits = (StopBits)info.GetValue("Stopbits", typeof(StopBits));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            info.AddValue("Port", Port);
            info.AddValue("Baud", Baud);
            info.AddValue("Parity", Parity);
            info.AddValue("Databits", Databits);
            info.AddValue("Stopbits", Stopbits);
        }

        #endregion



        #region IDisposable Support
        private bool disposedValue = false;

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The field is cleared before the port closes, so other members already see
                    // the port as gone during shutdown.
                    var s = _serialport;
                    if (s != null)
                    {
                        _serialport = null;
                        if (s.IsOpen)
                        {
                            s.Close();
                        }

                        s.Dispose();
                    }
                }

                disposedValue = true;
            }
        }
        #endregion
    }
}
