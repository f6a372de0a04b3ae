/*
 * Immutable MvvmLight message carrying an Operation together with a mapping id and a workspace id.
 * The three constructors differ only in whether a sender and a target are passed to MessageBase;
 * each sets the payload the same way.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Privifen.Aurora.UIResources.Messages
{
    public sealed class ReceiveExternalSyncMessage : MessageBase
    {
        public ReceiveExternalSyncMessage(Operation operation, int mappingId, int workspaceId)
        {
            Operation = operation;
            MappingId = mappingId;
            WorkspaceId = workspaceId;
        }

        public ReceiveExternalSyncMessage(object sender, Operation operation, int mappingId, int workspaceId)
            : base(sender)
        {
            Operation = operation;
            MappingId = mappingId;
            WorkspaceId = workspaceId;
        }

        public ReceiveExternalSyncMessage(object sender, object target, Operation operation, int mappingId, int workspaceId)
            : base(sender, target)
        {
            Operation = operation;
            MappingId = mappingId;
            WorkspaceId = workspaceId;
        }

        public Operation Operation { get; }
        /// <summary>
        /// Both ids are stored as given; nothing checks that they are positive.
        /// </summary>
        public int MappingId { get; }
        public int WorkspaceId { get; }
    }
}
