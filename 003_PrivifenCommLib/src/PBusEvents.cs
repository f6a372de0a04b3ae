using System;

namespace Privifen.CommLib
{
    #region EventArgs

    /// <summary>
    /// Mask shared by all mask-addressed events; bit n stands for device n.
    /// </summary>
    public class PBusAddressMaskArgs : EventArgs
    {
        /// <summary>
        /// Argument reported on the PBus Unit Protocol
        /// </summary>
        public int AddressMask { get; set; }

        /// <summary>
        /// This address is a value of < 26
        /// </summary>
        public bool DoesAddressMatchMask(int address)
        {
            return (PBusAddressMaskArgs.CreateMaskFromAddress(address) & AddressMask) != 0;

        }

        /// <summary>
        /// Address is a value less than 26
        /// </summary>
        public static int CreateMaskFromAddress(int address)
        {
            // Address 0 gives 1 and address 5 gives 32; addresses of 32 or more wrap around
            // because C# masks the shift count.
            return 1 << address;
        }
    }

    public class PBusRegArgs : PBusAddressMaskArgs
    {
        /// <summary>
        /// Main argument on the PBus Unit Protocol
        /// </summary>
        public int Registry { get; set; }

        public string State { get; set; }
    }

    public class PBusTriggerArgs : PBusAddressMaskArgs
    {
        /// <summary>
        /// Main argument on the PBus Unit Protocol
        /// </summary>
        public int Function { get; set; }

        /// <summary>
        /// This is the registry state
        /// </summary>
        public string State { get; set; }
    }

    public class PBusAddressArgs : EventArgs
    {
        /// <summary>
        /// Default to an invalid address. 
        /// </summary>
        public int Address { get; set; } = -1;
    }

    public class PBusQueryArgs : PBusAddressArgs
    {
        /// <summary>
        /// 2nd Main argument on the PBus Unit Protocol
        /// </summary>
        public string DeviceId { get; set; }

    }

    public class PBusReadArgs : PBusAddressArgs
    {
        /// <summary>
        /// Main argument on the PBus Unit Protocol
        /// </summary>
        public int Registry { get; set; }

    }

    public class PBusWriteArgs : PBusReadArgs
    {
        /// <summary>
        /// 2nd Main argument on the PBus Unit Protocol
        /// </summary>
        public string Data { get; set; }
    }

    #endregion
}
