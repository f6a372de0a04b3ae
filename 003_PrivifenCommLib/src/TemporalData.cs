/*
 * Pairs a byte payload with a timestamp that stays DateTime.MinValue until it is set.
 */
using System;

namespace Privifen.CommLib
{
    public class TemporalData
    {
        public byte[] Data { get; set; }
        public DateTime Timestamp { get; set; } = DateTime.MinValue;
    }
}
