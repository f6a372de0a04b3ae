/*
 * Declares the PBus contract: six addressed commands (learn, query, read, recall, trigger, write)
 * returning success flags, six matching events, and Address and DeviceId properties. Learn, Recall
 * and Trigger take an address mask rather than a single address, and Query and Read have response
 * calls.
 */
using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// The root interface of the PBus protocol layer.
    /// </summary>
    public interface IPBusProtocol
    {
        int Address { get; set; }
        string DeviceId { get; set; }

        /// <summary>
        /// Learn and Recall events share PBusRegArgs.
        /// </summary>
        event EventHandler<PBusRegArgs> LearnEvent;
        event EventHandler<PBusQueryArgs> QueryEvent;
        event EventHandler<PBusReadArgs> ReadEvent;
        event EventHandler<PBusRegArgs> RecallEvent;
        event EventHandler<PBusTriggerArgs> TriggerEvent;
        event EventHandler<PBusWriteArgs> WriteEvent;

        bool Learn(int addressMask, int registry);
        bool Query(int address);
        bool QueryResponse(string id);
        bool Read(int address, int registry);
        bool ReadResponce(int address, int registry, string writeData);
        bool Recall(int addressMask, int registry);
        bool Trigger(int addressMask, int function);
        bool Write(int address, int registry);
    }
}
