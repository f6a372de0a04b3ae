/*
 * Event argument types that carry a take id or an optional buffer number, with or without a layer,
 * all built on RossBaseArgs.
 */
namespace Privifen.CommLib
{
    public class RossTakeIdEventArgs : RossBaseArgs
    {
        public int TakeId { get; set; }
    }

    public class RossBufferEventArgs : RossBaseArgs
    {
        public int? Buffer { get; set; }
    }

    public class RossTakeIdLayerEventArgs : RossTakeIdEventArgs
    {
        public int Layer { get; set; }
    }

    public class RossBufferLayerEventArgs : RossBufferEventArgs
    {
        public int? Layer { get; set; }
    }
}
