/*
 * Adds serial line settings to the comm stream contract, using the System.IO.Ports Parity and
 * StopBits types for framing.
 */
using System;
using System.IO.Ports;

namespace Privifen.CommLib
{
    public interface ISerialCommStream : ICommStream, IDisposable
    {
        int Baud { get; set; }
        int Databits { get; set; }
        string Port { get; set; }
        Parity Parity { get; set; }
        StopBits Stopbits { get; set; }
    }
}
