// Device stand-in: a GPIO port with its outputs wired back to its inputs, output N to input N.
// The real ports (GpiSerialHandshakePort) need a serial device and SerialPort.PinChanged, which
// this machine lacks and Mono does not raise.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Privifen.CommLib;
using Privifen.CommLib.GPIO;

namespace Privifen.Stubs
{
    public class LoopbackGpioPort : IGeneralPurposeIOPort
    {
        public LoopbackGpioPort(int lines)
        {
            Inputs = new ReadOnlyCollection<IGeneralPurposeInput>(Enumerable.Range(1, lines)
                .Select(n => (IGeneralPurposeInput)new GeneralPurposeInput(this, "IN" + n)).ToList());
            Outputs = new ReadOnlyCollection<IGeneralPurposeOutput>(Enumerable.Range(1, lines)
                .Select(n => (IGeneralPurposeOutput)new GeneralPurposeOutput(this, "OUT" + n)).ToList());
            for (int n = 0; n < lines; n++)
            {
                var input = Inputs[n];
                // While open, a changed output drives its wired input.
                Outputs[n].Changed += (s, e) => { if (IsOpen) input.Trigger(e.State); };
            }
        }

        public string Name { get; set; } = "Loopback";

        public ReadOnlyCollection<IGeneralPurposeInput> Inputs { get; }

        public ReadOnlyCollection<IGeneralPurposeOutput> Outputs { get; }

        public bool IsOpen { get; private set; }

        public event EventHandler<CommStateEventArgs> StateChangeEvent;

        public bool Open()
        {
            IsOpen = true;
            StateChangeEvent?.Invoke(this, new CommStateEventArgs { Source = Name, IsOpen = true, IsConnected = true });
            return true;
        }

        public void Close()
        {
            IsOpen = false;
            StateChangeEvent?.Invoke(this, new CommStateEventArgs { Source = Name, IsOpen = false, IsConnected = false });
        }
    }
}
