using System;
using System.ServiceModel;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// Little helpers around WCF clients that make channel cleanup easier.
    /// </summary>
    public static class ClientChannelExtensions
    {
        /// <summary>
        /// Extension for safely closing a channel no matter what happens.
        /// If it fails to close gracefully the channel is aborted.
        /// </summary>
        /// <param name="clientChannel">Channel to close.</param>
        public static void SafeClose(this IClientChannel clientChannel)
        {
            // A null channel is ignored, so callers can pass the result of an "as" cast directly.
            if (clientChannel == null)
                return;

            try
            {
                // Close is tried only on an Opened channel; channels in other states go straight
                // to Abort.
                if (clientChannel.State == CommunicationState.Opened)
                {
                    clientChannel.Close();
                }
            }
            catch (Exception e)
            {
                // LocalAddress is null for some channels (a basicHttp client), so it is read with ?.
                LogHelper.LogError(e, $"Channel {clientChannel.LocalAddress?.ToString()} was aborted because it was not correctly closed.");
            }
            finally
            {
                // Abort runs even after a successful Close.
                clientChannel.Abort();
            }
        }
    }
}
