/*
 * Reuses the multicast client behaviour unchanged; it differs only in the label of its connection
 * info text, which each constructor sets after the base constructor has installed the client's
 * format.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Privifen.CommLib
{
    [Serializable]
    public class MulticastHostCommStream : MulticastClientCommStream
    {
        protected MulticastHostCommStream() : base()
        {
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        public MulticastHostCommStream(int port, string address) : base(port, address)
        {
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        /// <summary>
        /// Takes the same placeholders as the client format: port, bind, multicast and send
        /// addresses.
        /// </summary>
        static string getDefaultConnectionInfoFormat() => "MulticastHost: Port={0} Bind={1} Multicast={2} Send={3}";

        #region ISerializable Members

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected MulticastHostCommStream(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The client's deserialization constructor restores all state; nothing extra is stored
            // at this level.
            if (info == null) throw new ArgumentNullException("info");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
