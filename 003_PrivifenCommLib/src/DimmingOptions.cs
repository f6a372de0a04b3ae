using System.Text;

namespace Privifen.CommLib
{
    /// <summary>
    /// Contains user defined values that are sent over a serial Connection in order to control the dimming logic in the LED Sign
    /// </summary>
    public class DimmingOptions
    {
        /// <summary>
        /// User Defined value between 0-100, only used in Manual Mode
        /// </summary>
        public byte? DimValue {get;set;}
        /// <summary>
        /// User defined value between -720 and 720, used in Photocell and SRG Profile
        /// </summary>
        public short? PhotocellOffset {get;set;}
        /// <summary>
        /// User Defined value between 0-100, used in Photocell and SRG Profile
        /// </summary>
        public byte? MinValue {get;set;}
        /// <summary>
        /// User Defined value between 0-100, used in Photocell and SRG Profile
        /// </summary>
        public byte? MaxValue { get; set; }
        /// <summary>
        /// User Defined value between -720 and 720, used in SRG Sunset and Sunrise Profile
        /// </summary>
        public short? SunriseOffset { get; set; }
        public short? SunsetOffset { get; set; }

        public DimmingOptions() { }
        /// <summary>
        /// Lists only the options that hold a value, so an all-null instance yields an empty
        /// string. Every entry after DimValue carries its own leading space, so without DimValue
        /// the text starts with a space, e.g. " MinValue=10 MaxValue=90".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (DimValue.HasValue)
            {
                // No separator here because DimValue is always the first entry written.
                sb.AppendFormat("DimValue={0}", DimValue.Value);
            }
            if (PhotocellOffset.HasValue)
            {
                sb.AppendFormat(" PhotocellOffset={0}", PhotocellOffset.Value);
            }
            if (MinValue.HasValue)
            {
                sb.AppendFormat(" MinValue={0}", MinValue.Value);
            }
            if (MaxValue.HasValue)
            {
                sb.AppendFormat(" MaxValue={0}", MaxValue.Value);
            }
            if (SunriseOffset.HasValue)
            {
                sb.AppendFormat(" SunriseOffset={0}", SunriseOffset.Value);
            }
            if (SunsetOffset.HasValue)
            {
                sb.AppendFormat(" SunsetOffset={0}", SunsetOffset.Value);
            }
            return sb.ToString();
        }
    }
}
