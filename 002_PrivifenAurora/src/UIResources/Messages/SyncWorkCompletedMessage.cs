/*
 * MvvmLight message holding one text string, set by whichever constructor is used and read through
 * SyncCompletedMessage. Null or empty text is stored as given.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Privifen.Aurora.UIResources.Messages
{
    public sealed class SyncWorkCompletedMessage : MessageBase
    {
        /// <summary>
        /// Assigned only in the constructors, so the text never changes once the message is built.
        /// </summary>
        private string _syncCompletedMessage;

        public SyncWorkCompletedMessage(string message)
        {
            _syncCompletedMessage = message;
        }

        public SyncWorkCompletedMessage(object sender, string message) : base(sender)
        {
            _syncCompletedMessage = message;
        }

        public SyncWorkCompletedMessage(object sender, object target, string message) : base(sender, target)
        {
            _syncCompletedMessage = message;
        }

        public string SyncCompletedMessage
        {
            get { return _syncCompletedMessage; }
        }
    }
}
