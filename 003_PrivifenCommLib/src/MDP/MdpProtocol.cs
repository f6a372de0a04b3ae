using System;
using System.Runtime.Serialization;
using Privifen.CommLib.V1500;

namespace Privifen.CommLib.MDP
{
	// MDP data received from the communications port
	public class MdpDataEventArgs : EventArgs
	{
		public string Source { get; set; }

		public byte[] Data { get; set; }
	}

	// A validated MDP packet: MDP packets are V15 packets, with the same sync and command bytes
	public class MdpRawDataEventArgs : V1500CommandEventArgs
	{
	}

	// MDP protocol handler over the V15 packet layer
	[Serializable]
	public class MdpProtocol : V1500Protocol, IMdpProtocol
	{
		protected MdpProtocol()
		{
			V1500RawDataEvent += OnV1500RawData;
		}

		public MdpProtocol(CommStreamBase stream) : base(stream)
		{
			V1500RawDataEvent += OnV1500RawData;
		}

		protected MdpProtocol(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			V1500RawDataEvent += OnV1500RawData;
		}

		public bool AutoDimming { get; set; }

		public bool BlankOnLineBreak { get; set; }

		public bool IsColorRtd { get; set; }

		public bool LinearDimmingLevels { get; set; }

		public event EventHandler<MdpDataEventArgs> MdpDataEvent;

		public event EventHandler<MdpRawDataEventArgs> MdpRawDataEvent;

		// Send a raw payload under the current tag control code
		public bool SendData(byte Address, byte[] data)
		{
			return SendData(Address, TagCmd, data);
		}

		protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
		{
			MdpDataEvent?.Invoke(this, new MdpDataEventArgs { Source = e.Source, Data = e.Data });
			base.CommStream_RxDataEvent(sender, e);
		}

		private void OnV1500RawData(object sender, V1500CommandEventArgs e)
		{
			MdpRawDataEvent?.Invoke(this, new MdpRawDataEventArgs { Address = e.Address, Tag = e.Tag, Level1Command = e.Level1Command, Data = e.Data });
		}
	}
}
